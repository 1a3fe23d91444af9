/*
 * Shows the width, height and anchor labels and the four anchor buttons for a part's layout. Their
 * text and tooltips are filled from LanguageService once, when the control is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// PartLayout.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PartLayout : UserControlBase
    {
        /// <summary>
        /// PartLayout
        /// </summary>
        public PartLayout()
        {
            // InitializeComponent creates the named elements declared in the XAML, so it must run
            // before UpdateUIText assigns their text.
            this.InitializeComponent();
            this.UpdateUIText();
        }

        /// <summary>
        /// Looks up each caption by key through LanguageService.Instance and assigns the result
        /// directly, rather than binding to it.
        /// </summary>
        void UpdateUIText()
        {
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbAnchor.Text = LanguageService.Instance["StringAnchor"];
            ButtonLeft.ToolTip = LanguageService.Instance["StringLeftAnchor"];
            ButtonRight.ToolTip = LanguageService.Instance["StringRightAnchor"];
            ButtonTop.ToolTip = LanguageService.Instance["StringTopAnchor"];
            ButtonBottom.ToolTip = LanguageService.Instance["StringBottomAnchor"];
        }
    }
}
