/*
 * Code-behind for the diverge connections section. Its labels come from the language service at
 * construction. After each source change, the source, straight destination and diverge destination
 * pickers get the project's equipment that exposes "Transport Interface". The two conveyor labels
 * get text here but no item list.
 */
#region Using Directives

using System.Windows;
using System.Xml.Serialization;
using System.Windows.Controls;


#endregion // Using Directives

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverge
{
    public partial class DivergePartConnections : UserControlBase
    {
        #region Constructors

        public DivergePartConnections()
        {
            InitializeComponent();
            UpdateUIText();
        }
		
		#endregion // Constructors

        #region Private Methods

        void UpdateUIText()
        {
            this.tbSource.Text = LanguageService.Instance["StringSource"];
            this.tbStraightConveyor.Text = LanguageService.Instance["StringStraightConveyor"];
            this.tbDivergeConveyor.Text = LanguageService.Instance["StringDivergeConveyor"];
            this.tbStraightDestination.Text = LanguageService.Instance["StringStraightDestination"];
            this.tbDivergeDestination.Text = LanguageService.Instance["StringDivergeDestination"];
        }

        /// <summary>
        /// The base handling runs first. With no editor or no project, the three pickers keep
        /// whatever lists they had before.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            if (CurrentEditor != null && CurrentEditor.Project != null) {
                // The same interface query is made once for each picker, so all three offer the
                // same set of equipment.
                adapterSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterStraightDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterDivergeDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }

        #endregion // Private Methods
    }
}
