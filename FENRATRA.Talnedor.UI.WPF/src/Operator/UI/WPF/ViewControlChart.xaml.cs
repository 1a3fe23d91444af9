/*
 * Builds a property panel for a chart element. The constructor loads the XAML, fills the captions
 * from LanguageService by key, and then sets a ViewModelControlChart, built from the given editor,
 * as the DataContext. The view model registers nine dependency properties, each with
 * OnPropertyValueChanged as its change callback. When the selection changes, it runs the base
 * handling and then calls SetValue on each of the nine properties in a fixed order.
 */
using FENRATRA.Talnedor.Reports;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlChart.xaml 的互動邏輯
    /// </summary>
    public partial class ViewControlChart : FENRATRA.Talnedor.UI.WPF.UserControlBase
    {
        public ViewControlChart(ISym3BaseEditor editor) : base()
        {
            // InitializeComponent must run first because it creates the named elements
            // (expGeneral, tbTemplate and the rest) that UpdateUIText writes to; before it runs
            // those fields are null.
            InitializeComponent();

            UpdateUIText();

            // The DataContext is set last, so the XAML bindings resolve against a view model built
            // from the same editor that was passed in.
            this.DataContext = new ViewModelControlChart(editor);
        }

        /// <summary>
        /// 設定畫面上的文字與目前語系相符合
        /// </summary>
        private void UpdateUIText()
        {
            // Each caption is looked up once by key; in this file the method runs only from the
            // constructor, so a later language change is not shown unless it is called again.
            expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = FENRATRA.LanguageService.Instance["StringTemplate"];
            expLayout.Header = FENRATRA.LanguageService.Instance["StringLayout"];
            expVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];
            cbVisible.Content = FENRATRA.LanguageService.Instance["StringVisible"];
            expBinding.Header = FENRATRA.LanguageService.Instance["StringBinding"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }
    }

    public class ViewModelControlChart : ViewModelSingleStateControl
    {
        public ViewModelControlChart(ISym3BaseEditor editor) : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            // The base handling runs first. The one-argument SetValue calls below are the base
            // class's helper, not DependencyObject.SetValue, which takes a value. A property
            // registered below but left out of this list is not touched here when the selection
            // changes.
            base.OnSelectedObjectsChanged();      
            
            SetValue(TitleProperty);
            SetValue(GraphTypeProperty);
            SetValue(StrokeWidthProperty);
            SetValue(StrokeColorProperty);
            SetValue(BackColorProperty);
            SetValue(ChartBackColorProperty);
            SetValue(ChartLineColorProperty);
            SetValue(IsTitleVisibleProperty);
            SetValue(TitleColorProperty);
        }

        /// <summary>
        /// Bindings find each property by its registered name, so the string has to match the name
        /// used in XAML; registering the same name twice on this owner type throws.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ViewModelControlChart), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty GraphTypeProperty = DependencyProperty.Register("GraphType", typeof(ReportGraphType), typeof(ViewModelControlChart), new UIPropertyMetadata(default(ReportGraphType), OnPropertyValueChanged));

        /// <summary>
        /// The default 1 is an int literal to match typeof(int); a default of another type, such as
        /// 1.0, makes Register throw.
        /// </summary>
        public static readonly DependencyProperty StrokeWidthProperty = DependencyProperty.Register("StrokeWidth", typeof(int), typeof(ViewModelControlChart), new UIPropertyMetadata(1, OnPropertyValueChanged));

        public static readonly DependencyProperty StrokeColorProperty = DependencyProperty.Register("StrokeColor", typeof(IResourceColor), typeof(ViewModelControlChart), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BackColorProperty = DependencyProperty.Register("BackColor", typeof(IResourceColor), typeof(ViewModelControlChart), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ChartBackColorProperty = DependencyProperty.Register("ChartBackColor", typeof(IResourceColor), typeof(ViewModelControlChart), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ChartLineColorProperty = DependencyProperty.Register("ChartLineColor", typeof(IResourceColor), typeof(ViewModelControlChart), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// The title starts visible because the default is true, while every colour property starts
        /// as null until a value is set.
        /// </summary>
        public static readonly DependencyProperty IsTitleVisibleProperty = DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(ViewModelControlChart), new UIPropertyMetadata((bool)true, OnPropertyValueChanged));

        public static readonly DependencyProperty TitleColorProperty = DependencyProperty.Register("TitleColor", typeof(IResourceColor), typeof(ViewModelControlChart), new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
