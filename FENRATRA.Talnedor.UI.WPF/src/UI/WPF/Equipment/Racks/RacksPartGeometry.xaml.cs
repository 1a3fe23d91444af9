/*
 * Code-behind for the rack geometry section: once the XAML is loaded, it fills the size expander
 * header and every field label with localized strings.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Racks {
    /// <summary>
    /// Interaction logic for RacksPartGeometry.xaml
    /// </summary>
    public partial class RacksPartGeometry : UserControlBase {
        public RacksPartGeometry() {
            InitializeComponent();           
            UpdateUIText();
        }
        /// <summary>
        /// Each text is looked up by key in LanguageService.Instance. This runs from the
        /// constructor, after InitializeComponent has created the named text blocks.
        /// </summary>
        void UpdateUIText() {
            this.expSize.Header = FENRATRA.LanguageService.Instance["StringSize"];
            this.tbHeight.Text = FENRATRA.LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = FENRATRA.LanguageService.Instance["StringWidth"];
            this.tbLength.Text = FENRATRA.LanguageService.Instance["StringLength"];
            this.tbCellGap.Text = FENRATRA.LanguageService.Instance["StringCellGap"];
            this.tbNumberofHorizontalCells.Text = FENRATRA.LanguageService.Instance["StringNumberofHorizontalCells"];
            this.tbNumberofVerticalCells.Text = FENRATRA.LanguageService.Instance["StringNumberofVerticalCells"];
            this.tbProductCount.Text = FENRATRA.LanguageService.Instance["StringProductCount"];
        }
    }
}
