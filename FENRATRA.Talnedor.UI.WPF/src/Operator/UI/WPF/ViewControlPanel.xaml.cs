/*
 * Builds a property view with General, Layout, Visual, Background, Border, Shadow and Binding
 * sections, and fills their headers, labels and tooltips with localized text. The view takes an
 * editor and passes it to a new ViewModelControlPanel, which becomes its DataContext. The view
 * model derives from ViewModelSingleStateControl. Its only override calls the base, so it handles
 * selection changes exactly as the base class does. The view keeps no state of its own beyond the
 * elements that InitializeComponent creates.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ViewControlPanel : UserControlBase
    {
        /// <summary>
        /// ViewControlPanel
        /// </summary>
        /// <param name="editor"></param>
        public ViewControlPanel(ISym3BaseEditor editor)
        {
            // The named elements exist only after InitializeComponent, so the text update has to
            // follow it.
            this.InitializeComponent();
            this.UpdateUIText();
            // DataContext is set last, and the XAML bindings resolve against this view model. The
            // view model receives the same editor that was passed to the view.
            this.DataContext = new ViewModelControlPanel(editor);
        }

        /// <summary>
        /// Assigns each caption once by key from LanguageService.Instance. Expander captions go to
        /// Header, labels go to Text, and hint text goes to ToolTip.
        /// </summary>
        void UpdateUIText()
        {
            this.expGeneral.Header = LanguageService.Instance["StringGeneral"];
            this.tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            this.expLayout.Header = LanguageService.Instance["StringLayout"]; 
            this.expVisual.Header = LanguageService.Instance["StringVisual"];
            this.cbVisible.Content = LanguageService.Instance["StringVisible"];
            this.expBackground.Header = LanguageService.Instance["StringBackground"];
            this.tbStartColor.Text = LanguageService.Instance["StringStartColor"];
            this.tbEndColor.Text = LanguageService.Instance["StringEndColor"];
            this.tbGradientMode.Text = LanguageService.Instance["StringGradientMode"];
            // tooltip1 to tooltip7 get the hints for seven gradient modes, in order: no gradient
            // (start color only), vertical, horizontal, forward diagonal, backward diagonal,
            // radial and radial inverse.
            this.tooltip1.ToolTip = LanguageService.Instance["StringNogradientuseonlystartcolor"];
            this.tooltip2.ToolTip = LanguageService.Instance["StringVerticalgradient"];
            this.tooltip3.ToolTip = LanguageService.Instance["StringHorizontalgradient"];
            this.tooltip4.ToolTip = LanguageService.Instance["StringForwarddiagonalgradient"];
            this.tooltip5.ToolTip = LanguageService.Instance["StringBackwarddiagonalgradient"];
            this.tooltip6.ToolTip = LanguageService.Instance["StringRadialgradient"];
            this.tooltip7.ToolTip = LanguageService.Instance["StringRadialinversegradient"];
            this.tbImage.Text = LanguageService.Instance["StringImage"];
            this.tbImageLayout.Text = LanguageService.Instance["StringImageLayout"];
            this.expBorder.Header = LanguageService.Instance["StringBorder"];
            this.tbCornerRadius.Text = LanguageService.Instance["StringCornerRadius"];
            this.tbThickness.Text = LanguageService.Instance["StringThickness"];
            this.tbColor.Text = LanguageService.Instance["StringColor"];
            this.tbDashStyle.Text = LanguageService.Instance["StringDashStyle"];
            // dashtooltip1 to dashtooltip5 get the hints for five dash styles, in order: solid,
            // dashes, dots, dash-dot and dash-dot-dot.
            this.dashtooltip1.ToolTip = LanguageService.Instance["StringSpecifiesasolidline"];
            this.dashtooltip2.ToolTip = LanguageService.Instance["StringSpecifiesalineconsistingofdashes"];
            this.dashtooltip3.ToolTip = LanguageService.Instance["StringSpecifiesalineconsistingofdots"];
            this.dashtooltip4.ToolTip = LanguageService.Instance["Stringrepeatingpatternofdashdot"];
            this.dashtooltip5.ToolTip = LanguageService.Instance["Stringrepeatingpatternofdashdotdot"];
            this.expShadow.Header = LanguageService.Instance["StringShadow"];
            // tbColor2 uses the same "StringColor" key as tbColor, so both labels always show the
            // same word.
            this.tbColor2.Text = LanguageService.Instance["StringColor"];
            this.tbDistance.Text = LanguageService.Instance["StringDistance"];
            this.expBinding.Header = LanguageService.Instance["StringBinding"];
        }
    }

    /// <summary>
    /// ViewModelControlPanel
    /// </summary>
    public class ViewModelControlPanel : ViewModelSingleStateControl
    {
        /// <summary>
        /// ViewModelControlPanel
        /// </summary>
        /// <param name="editor"></param>
        public ViewModelControlPanel(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// OnSelectedObjectsChanged
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // Only forwards to the base, so selection handling stays as defined in
            // ViewModelSingleStateControl.
            base.OnSelectedObjectsChanged();
        }
    }
}
