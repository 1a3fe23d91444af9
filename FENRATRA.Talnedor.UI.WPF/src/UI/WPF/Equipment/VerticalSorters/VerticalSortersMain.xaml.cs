/*
 * Builds the main editor panel for a vertical sorter. The constructor loads the XAML and sets the
 * localized expander headers. It then makes a ViewModelVerticalSorter over the given editor the
 * DataContext, so the bindings in the panel resolve against it. Attaching a project runs the base
 * handling first. For the server product, it also hides the visual layer of the visual part.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.VerticalSorters
{
    /// <summary>
    /// Interaction logic for VerticalSortersMain.xaml.
    /// </summary>
    public partial class VerticalSortersMain : UserControlBase
    {
        public VerticalSortersMain(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelVerticalSorter(editor);
        }

        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            expanderConnections.Header= LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            var res =  base.AttachProject(project);

            // The base result is returned unchanged; hiding the layer never affects whether the
            // attach counts as successful.
            if (project.Product == Sym3SuiteProduct.SERVER)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return res;
        }
    }
}
