/*
 * Code-behind for a user control that, once its XAML is loaded in the constructor, fills the size
 * expander header and the height, width, length, model and diameter labels with localized text.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsBasicShapesGeometry : UserControlBase
    {
        public PhysicsBasicShapesGeometry()
        {
            InitializeComponent();
            // UpdateUIText must follow InitializeComponent, because the named elements only exist
            // after it.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbModel.Text = LanguageService.Instance["StringModel"];
            tbDiameter.Text = LanguageService.Instance["StringDiameter"];
        }
    }
}
