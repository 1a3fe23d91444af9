/*
 * Editor panel for a merge: the constructor builds the XAML tree, sets localized expander headers,
 * then makes a ViewModelMerge around the given editor its DataContext. AttachProject hides the
 * visual layer for SCS projects and fills the mode list.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Merge
{
    /// <summary>
    /// MergeMain.xaml 的互動邏輯
    /// </summary>
    public partial class MergeMain
    {
        public MergeMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelMerge(editor);
        }

        private void UpdateUIText()
        {
            // Expander header
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(FENRATRA.IBaseProject project)
        {
            bool res = base.AttachProject(project);

            if (project.Product == Sym3SuiteProduct.SCS)
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            // The empty check stops a second AttachProject call from adding both modes twice;
            // index 0 selects External Control.
            if (comboMode.Items.Count == 0)
            {
                comboMode.Items.Add("External Control");
                comboMode.Items.Add("Simulation");
                comboMode.SelectedIndex = 0;
            }

            return res;
        }
    }
}
