/*
 * View model for the user control property panel; it adds no properties and only inherits
 * ViewModelSingleStateControl's behaviour, including its selection handling.
 */
using System.Windows;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class ViewModelControlUser : ViewModelSingleStateControl
    {
        #region Constructors

        public ViewModelControlUser(ISym3BaseEditor editor) : base(editor)
        {
        }

        #endregion //Constructors

        #region Properties


        #endregion //Properties

        #region DependencyProperties

        #endregion //DependencyProperties

        #region Events

        /// <summary>
        /// Only the base handling runs here.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
      
        }

        #endregion //Events
    }
}
