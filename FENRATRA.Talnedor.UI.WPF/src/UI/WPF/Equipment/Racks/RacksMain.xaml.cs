/*
 * Code-behind for the rack editor panel. It sets localized expander headers and binds the panel to
 * a ViewModelRack built from the editor. When a project is attached, it hides the part visual
 * layer for Project3D.
 */
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Racks {
    /// <summary>
    /// Interaction logic for RacksMain.xaml
    /// </summary>
    public partial class RacksMain : UserControlBase {
        /// <summary>
        /// InitializeComponent must run first, because it creates the named expanders that
        /// UpdateUIText writes to. The DataContext set last is inherited by child elements that do
        /// not set their own.
        /// </summary>
        public RacksMain(ISym3BaseEditor editor) : base() {
            InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelRack(editor);
        }
        #region Start of UpdateUIText generated method
        /// <summary>
        /// In this file it runs once, from the constructor, so the headers keep the strings looked
        /// up at that moment.
        /// </summary>
        private void UpdateUIText() {
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];   
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"] ;
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"] ;
        }
        #endregion end of UpdateUIText generated method 

        /// <summary>
        /// Returns the base result unchanged. project must not be null, since its Product is read
        /// after the base call. For any other product the layer's visibility is left as it is.
        /// </summary>
        public override bool AttachProject(IBaseProject project) {
            bool returnVal = base.AttachProject(project);
            if(project.Product == Sym3SuiteProduct.Project3D){
                this.partVisual.myPartVisualLayer.Visibility = System.Windows.Visibility.Collapsed;
            }
            return returnVal;
        }
    }
}
