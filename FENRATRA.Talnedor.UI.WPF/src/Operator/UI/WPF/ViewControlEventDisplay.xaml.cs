/*
 * Builds an editor panel for a group of display settings: filtering, grouping, border, fonts,
 * header and background colors, and a date-time format. The view fills localized captions,
 * attaches a view model built from the editor it is given, and loads the system font list into the
 * font combo box. The view model declares one dependency property per setting. Each property
 * starts at null and shares the change callback OnPropertyValueChanged. When the base class raises
 * a selection change, the override first runs the base handler and then passes the listed
 * properties, group by group, to the single-argument SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlEventDisplay.xaml 的互動邏輯
    /// </summary>
    public partial class ViewControlEventDisplay : UserControlBase
    {
        /// <summary>
        /// The steps run in this order because named elements such as expBehavior exist only after
        /// InitializeComponent has loaded the XAML, so calling UpdateUIText earlier would
        /// dereference null fields. The DataContext is set after the captions, so from that point
        /// on the XAML bindings resolve against the new view model.
        /// </summary>
        public ViewControlEventDisplay(ISym3BaseEditor editor) 
        {
            InitializeComponent();

            UpdateUIText();

            this.DataContext = new ViewModelControlEventDisplay(editor);
            // The font combo box receives AllFonts only after InitSystemFonts has been called, so
            // it shows whatever that call left in AllFonts.
            InitSystemFonts();
            comboFont.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Reads each caption from the LanguageService.Instance indexer by key and writes it to an
        /// expander header, a check box's Content or a text element's Text. The constructor calls
        /// this once, so the captions show the strings available at construction. A new caption
        /// needs both a named element in the XAML and its key here.
        /// </summary>
        private void UpdateUIText()
        {
            expBehavior.Header = LanguageService.Instance["StringBehavior"];
            cbUserFiltering.Content = LanguageService.Instance["StringUserFiltering"];
            cbUserGrouping.Content = LanguageService.Instance["StringUserGrouping"];

            expLayout.Header = LanguageService.Instance["StringLayout"];

            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];
            tbDateTimeFormat.Text = LanguageService.Instance["StringDateTimeFormat"];

            expBorder.Header = LanguageService.Instance["StringBorder"];
            tbBorderThickness.Text = LanguageService.Instance["StringBorderThickness"];
            tbBorderColor.Text = LanguageService.Instance["StringBorderColor"];

            expFont.Header = LanguageService.Instance["StringFont"];
            tbFamily.Text = LanguageService.Instance["StringFamily"];
            tbSize.Text = LanguageService.Instance["StringSize"];
        }        

        /// <summary>
        /// The as cast returns null rather than throwing when the DataContext is null or holds
        /// another type, so callers must check the result before use.
        /// </summary>
        protected ViewModelControlEventDisplay ViewModelEventDisplay
        {
            get { return DataContext as ViewModelControlEventDisplay; }
        }
    }

    #region ViewModel

    /// <summary>
    /// Every property defaults to null, which is why value-typed settings are declared as nullable
    /// types such as bool? and uint?. A non-nullable value type would reject the null default when
    /// the property is registered.
    /// </summary>
    public class ViewModelControlEventDisplay : ViewModelControl
    {
        public ViewModelControlEventDisplay(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// Runs the base handler first, then hands properties to SetValue in groups: behavior,
        /// border, body font, header font, background colors, date-time format and the
        /// selection-changed action. A property registered below but missing from this list skips
        /// this step, so a new setting needs a line here as well as its registration.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(CanUserFilterProperty);
            SetValue(CanUserGroupProperty);

            SetValue(BorderColorProperty);
            SetValue(BorderWidthProperty);
            SetValue(BorderStyleProperty);

            SetValue(FontFamilyProperty);
            SetValue(FontSizeProperty);
            SetValue(FontStyleProperty);
            SetValue(FontAlignmentProperty);
            SetValue(FontColorProperty);

            SetValue(HeaderFontFamilyProperty);
            SetValue(HeaderFontSizeProperty);
            SetValue(HeaderFontStyleProperty);
            SetValue(HeaderFontAlignmentProperty);
            SetValue(HeaderFontColorProperty);

            SetValue(BackgroundColorProperty);
            SetValue(HeaderBackgroundStartColorProperty);
            SetValue(HeaderBackgroundEndColorProperty);

            SetValue(DateTimeFormatProperty);

            // MaxRows is registered below but is not reloaded here.
            SetValue(OnSelectionChangedActionProperty);
        }
        #region Property
        /// <summary>
        /// Each registration names its property with a string that must be unique for this owner
        /// type, because registering the same name twice for one owner throws.
        /// </summary>
        public static readonly DependencyProperty CanUserFilterProperty = DependencyProperty.Register("CanUserFilter", typeof(bool?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty CanUserGroupProperty = DependencyProperty.Register("CanUserGroup", typeof(bool?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty MaxRowsProperty = DependencyProperty.Register("MaxRows", typeof(int?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DateTimeFormatProperty = DependencyProperty.Register("DateTimeFormat", typeof(string), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Colors are held as IResourceColor references rather than WPF Color values, so null here
        /// means no color object has been assigned.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor", typeof(IResourceColor), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(uint?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BorderStyleProperty = DependencyProperty.Register("BorderStyle", typeof(FENRATRA.Talnedor.Controls.ControlBorderStyle?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(string), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(uint?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// This is the System.Drawing flags enum, not the WPF FontStyle, so one value can combine
        /// members, for example Bold | Italic.
        /// </summary>
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(System.Drawing.FontStyle?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Alignment uses the Windows Forms HorizontalAlignment enum (Left, Right, Center), not the
        /// WPF one, so any value stored here must be of that type.
        /// </summary>
        public static readonly DependencyProperty FontAlignmentProperty = DependencyProperty.Register("FontAlignment", typeof(System.Windows.Forms.HorizontalAlignment?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty FontColorProperty = DependencyProperty.Register("FontColor", typeof(IResourceColor), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty HeaderFontFamilyProperty = DependencyProperty.Register("HeaderFontFamily", typeof(string), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize", typeof(uint?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeaderFontStyleProperty = DependencyProperty.Register("HeaderFontStyle", typeof(System.Drawing.FontStyle?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeaderFontAlignmentProperty = DependencyProperty.Register("HeaderFontAlignment", typeof(System.Windows.Forms.HorizontalAlignment?), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeaderFontColorProperty = DependencyProperty.Register("HeaderFontColor", typeof(IResourceColor), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(IResourceColor), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeaderBackgroundStartColorProperty = DependencyProperty.Register("HeaderBackgroundStartColor", typeof(IResourceColor), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeaderBackgroundEndColorProperty = DependencyProperty.Register("HeaderBackgroundEndColor", typeof(IResourceColor), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty OnSelectionChangedActionProperty = DependencyProperty.Register("OnSelectionChangedAction", typeof(IBaseAction), typeof(ViewModelControlEventDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion
    }
    #endregion
}
