/*
 * Code-behind for the diverge editor panel. The constructor builds the controls, fills the
 * expander headers from the language service, and binds a ViewModelDiverge for the given editor.
 * Attaching a project runs the base attach first, hides the visual layer for EUFlex projects and
 * seeds the mode combo once. It then points the rule list at the project's equipment.
 */
#region Using Directives

using FENRATRA.Talnedor.UI.WPF.Converters;
using Infragistics.Windows.DataPresenter;
using System.Windows;
using System.Windows.Controls;

#endregion // Using Directives

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverge
{
	/// <summary>
	/// Interaction logic for DivergeMain.xaml
	/// </summary>
	public partial class DivergeMain : UserControlBase
	{
        #region Constructors

        public DivergeMain(ISym3BaseEditor editor)
            : base()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the named expanders exist only once it
            // has run.
            UpdateUIText();
            DataContext = new ViewModelDiverge(editor);
        }
		
		#endregion // Constructors
		
		#region Private Methods

        void UpdateUIText()
        {
            this.expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            this.expanderConnections.Header = LanguageService.Instance["StringConnections"];
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        /// <summary>
        /// Any change of mode hides both the rule label and the rule list. Nothing in this file
        /// shows them again.
        /// </summary>
        private void comboMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tbRule.Visibility = Visibility.Collapsed;
            adapterRule.Visibility = Visibility.Collapsed;
        }

        #endregion // Private Methods
		
		#region Base Overrides


        public override bool AttachProject(IBaseProject project)
        {
            // The base result is returned unchanged; the steps below only adjust controls.
            bool result = base.AttachProject(project);
            if (project.Product == Sym3SuiteProduct.EUFlex)
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            // The Items.Count check stops repeated attach calls from adding the two mode entries
            // again. The first entry is preselected only on that first fill.
            if (comboMode.Items.Count == 0) {
                comboMode.Items.Add("External Control");
                comboMode.Items.Add("Simulation");
                comboMode.SelectedIndex = 0;
            }
     
            // The rule choices are only equipment exposing the FENRATRA.IRule.1 interface. With no
            // editor or no project, the rule list keeps its previous source.
            if (CurrentEditor != null && CurrentEditor.Project != null) {
                adapterRule.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
            }
            return result;
        }

        #endregion // Base Overrides
	}
}
