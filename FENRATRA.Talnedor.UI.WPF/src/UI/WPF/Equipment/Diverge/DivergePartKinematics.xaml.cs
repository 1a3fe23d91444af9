/*
 * Code-behind for the diverge kinematics section: once the XAML controls exist, it sets the divert
 * checkbox caption from the language service.
 */
#region Using Directives

using System.Windows;
using System.Xml.Serialization;
using System.Windows.Controls;


#endregion // Using Directives

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverge
{
    public partial class DivergePartKinematics : UserControlBase
    {
        #region Constructors
        public DivergePartKinematics()
        {
            InitializeComponent();
            UpdateUIText();
        }
		
		#endregion // Constructors

        #region Private Methods

        /// <summary>
        /// This runs only from the constructor, after cbDivert has been created.
        /// </summary>
        void UpdateUIText()
        {
            cbDivert.Content = LanguageService.Instance["StringDivert"];
        }

        #endregion // Private Methods
    }
}
