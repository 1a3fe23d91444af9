using FENRATRA.Talnedor.Equipment;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters
{
    /// <summary>
    /// Interaction logic for ShoeSortersMain.xaml
    /// </summary>
    public partial class ShoeSortersMain : UserControlBase
    {
        /// <summary>
        /// The view model becomes the DataContext that all parts inherit, including the shoe
        /// diverter button that reads it back.
        /// </summary>
        public ShoeSortersMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelShoeSorter(editor);
        }
        #region Private Methods
        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            expShoeDiverters.Header = LanguageService.Instance["StringShoeDiverters"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }
        #endregion //Private Methods

        #region Overrides
        /// <summary>
        /// Attaches to the project for Visual Overloading
        /// </summary>
        /// <param name="project">The project attached to</param>
        /// <returns>True if a Project Loaded Event is raised</returns>
        public override bool AttachProject(IBaseProject project)
        {
            // The base attach runs first, and its result is returned unchanged whatever happens to
            // the visual layer.
            bool ret = base.AttachProject(project);
            //Hide the loading
            if (project.Product == Sym3SuiteProduct.SuiteFlow)
            {
                //Hide Loading in Visual Tab for SuiteFlow
                this.partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }
            // Hiding the layer only changes visibility; the return value still reports whether a
            // project loaded event was raised.
            return ret;
        }
        #endregion //Overrides
    }
}
