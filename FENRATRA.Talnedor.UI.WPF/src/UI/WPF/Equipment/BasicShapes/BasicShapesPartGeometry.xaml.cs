
/*
 * Geometry section of the basic-shape panel; its only logic fills the size header and the height,
 * width, length and model labels with localized text at construction.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment.BasicShapes
{
    /// <summary>
    /// Interaction logic for BasicShapesPartGeometry.xaml
    /// </summary>
    public partial class BasicShapesPartGeometry : UserControlBase
    {

        #region Constructor
        public BasicShapesPartGeometry()
        {
            // Creates the named labels that UpdateUIText writes to, so it must come first.
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];

            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbModel.Text = LanguageService.Instance["StringModel"];
        }
        #endregion Constructor

    }
}
