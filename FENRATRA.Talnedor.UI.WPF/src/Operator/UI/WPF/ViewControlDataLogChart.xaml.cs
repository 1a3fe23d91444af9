/*
 * Builds a property panel for a data-log chart in the same way as the chart panel. The constructor
 * creates the XAML elements, sets their captions from LanguageService, and sets a
 * ViewModelControlDataLogChart as the DataContext. That view model registers five dependency
 * properties and calls SetValue on each of them, after the base handling, whenever the selected
 * objects change.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlDataLogChart.xaml 的互動邏輯
    /// </summary>
    public partial class ViewControlDataLogChart : FENRATRA.Talnedor.UI.WPF.UserControlBase
    {
        public ViewControlDataLogChart(ISym3BaseEditor editor) : base()
        {
            InitializeComponent();

            // The caption lookup depends on the named elements that InitializeComponent has just
            // created, so the order of these two calls cannot be swapped.
            UpdateUIText();

            this.DataContext = new ViewModelControlDataLogChart(editor);
        }

        /// <summary>
        /// 設定畫面上的文字與目前語系相符合
        /// </summary>
        private void UpdateUIText()
        {
            // This panel sets no binding expander header, unlike the chart panel, so only these
            // five captions are localized.
            expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = FENRATRA.LanguageService.Instance["StringTemplate"];
            expLayout.Header = FENRATRA.LanguageService.Instance["StringLayout"];
            expVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];
            cbVisible.Content = FENRATRA.LanguageService.Instance["StringVisible"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }
    }

    public class ViewModelControlDataLogChart : ViewModelSingleStateControl
    {
        public ViewModelControlDataLogChart(ISym3BaseEditor editor) : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            // All five properties registered below are refreshed here in declaration order; a new
            // property has to be added to this list as well to be touched when the selection
            // changes.
            base.OnSelectedObjectsChanged();

            SetValue(ShowChartNameProperty);
            SetValue(ChartNameProperty);
            SetValue(IsDarkThemeProperty);
            SetValue(IsPrintEnabledProperty);
            SetValue(IsExportEnabledProperty);
        }

        public static readonly DependencyProperty ShowChartNameProperty = DependencyProperty.Register("ShowChartName", typeof(bool), typeof(ViewModelControlDataLogChart), new UIPropertyMetadata(true, OnPropertyValueChanged));

        /// <summary>
        /// Until a value is set, the name reads the literal "Chart Name", and all four bool
        /// properties start as true.
        /// </summary>
        public static readonly DependencyProperty ChartNameProperty = DependencyProperty.Register("ChartName", typeof(string), typeof(ViewModelControlDataLogChart), new UIPropertyMetadata("Chart Name", OnPropertyValueChanged));

        public static readonly DependencyProperty IsDarkThemeProperty = DependencyProperty.Register("IsDarkTheme", typeof(bool), typeof(ViewModelControlDataLogChart), new UIPropertyMetadata(true, OnPropertyValueChanged));
        public static readonly DependencyProperty IsPrintEnabledProperty = DependencyProperty.Register("IsPrintEnabled", typeof(bool), typeof(ViewModelControlDataLogChart), new UIPropertyMetadata(true, OnPropertyValueChanged));
        public static readonly DependencyProperty IsExportEnabledProperty = DependencyProperty.Register("IsExportEnabled", typeof(bool), typeof(ViewModelControlDataLogChart), new UIPropertyMetadata(true, OnPropertyValueChanged));   
    }
}
