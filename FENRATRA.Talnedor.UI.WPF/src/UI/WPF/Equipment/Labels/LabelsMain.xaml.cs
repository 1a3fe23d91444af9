/*
 * Editor panel for labels. The constructor localizes the expander headers and sets a
 * ViewModelLabel built from the editor as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Main;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Labels
{
    /// <summary>
    /// Interaction logic for LabelsMain.xaml
    /// </summary>
    public partial class LabelsMain : UserControlBase
    {
        #region Constructor

        public LabelsMain(ISym3BaseEditor editor)
        {
            this.InitializeComponent();

            UpdateUIText();

            this.DataContext = new ViewModelLabel(editor);
        }

        #endregion

        #region Properties

        private void UpdateUIText()
        {
        
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base attach runs first and its result is returned unchanged. For a Publisher project
        /// the visual layer section is collapsed, which, unlike Hidden, also removes it from
        /// layout.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            bool res = base.AttachProject(project);
            if (project.Product == Sym3SuiteProduct.Publisher)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }
            return res;
        }

        #endregion

    }
}
