/*
 * Hosts the cross-belt sorter editor panel. The constructor loads the XAML tree, fills the
 * expander headers from LanguageService and then sets a ViewModelCrossBeltSorter built from the
 * given editor as the DataContext. When a project is attached, the base attach runs first, and
 * then the visual layer of partVisual is collapsed if the project's product is SORTER_MANAGER.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters;
using LanguageService = FENRATRA.LanguageService;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Interaction logic for CrossBeltSortersMain.xaml
    /// </summary>
    public partial class CrossBeltSortersMain : UserControlBase
    {
        public CrossBeltSortersMain(ISym3BaseEditor editor)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because the named expanders it sets only exist once
            // the XAML has been loaded.
            UpdateUIText();

            this.DataContext = new ViewModelCrossBeltSorter(editor);
        }

        private void UpdateUIText()
        {
            this.expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            this.expExitPoints.Header = LanguageService.Instance["StringExitPoints"];
            this.expAllocationPoints.Header = LanguageService.Instance["StringAllocationPoints"];
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            bool result = base.AttachProject(project);

            // The base result is returned unchanged. This check only collapses the layer and never
            // sets it back to Visible for other products.
            if (project.Product == Sym3SuiteProduct.SORTER_MANAGER)
                this.partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            return result;
        }

    }
}
