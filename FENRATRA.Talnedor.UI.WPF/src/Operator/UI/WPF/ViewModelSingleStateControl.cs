/*
 * Adds appearance settings to the common control properties as WPF dependency properties
 * registered on ViewModelSingleStateControl: font, corner radius, background gradient or image,
 * border, shadow and hatch. Each one defaults to null and reports edits through the inherited
 * OnPropertyValueChanged callback. On a selection change, the override first lets ViewModelControl
 * set its sixteen properties, then refreshes all eighteen added here through the base's
 * one-argument SetValue. The types mix WPF with Windows Forms, System.Drawing and the project's
 * own control enums, so some names must be written in full.
 */
using System.Windows;
using FENRATRA.Talnedor.UI.WPF;
using System.Windows.Forms;
using System.Drawing;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Extends ViewModelControl the same way the 3D and web browser view models do, so a panel
    /// bound to it also gets the common position, size and anchoring properties.
    /// </summary>
    public class ViewModelSingleStateControl : ViewModelControl
    {
        #region "Dependency Properties"
        /// <summary>
        /// The font group is declared first but refreshed last in OnSelectedObjectsChanged, because
        /// the order of registration and the order of refresh are independent.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty =
           DependencyProperty.Register("FontFamily", typeof(string), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// FontSize, Radius, BorderWidth and ShadowDistance use uint?, so a negative number cannot
        /// be stored; the range is 0 to 4294967295, plus null.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
           DependencyProperty.Register("FontSize", typeof(uint?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Written in full because System.Windows and System.Drawing, both imported above, each
        /// define a type named FontStyle, and the short name would be ambiguous and fail to
        /// compile.
        /// </summary>
        public static readonly DependencyProperty FontStyleProperty =
           DependencyProperty.Register("FontStyle", typeof(System.Drawing.FontStyle?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Written in full for the same reason: System.Windows and System.Windows.Forms both define
        /// HorizontalAlignment, and this property stores the Windows Forms enum.
        /// </summary>
        public static readonly DependencyProperty FontAlignmentProperty =
           DependencyProperty.Register("FontAlignment", typeof(System.Windows.Forms.HorizontalAlignment?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// The font colour, like the other colours and the background image, is a resource
        /// interface, so null already serves as its empty value; the numeric and enum settings need
        /// nullable wrappers to get one.
        /// </summary>
        public static readonly DependencyProperty FontColorProperty =
           DependencyProperty.Register("FontColor", typeof(IResourceColor), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty RadiusProperty =
           DependencyProperty.Register("Radius", typeof(uint?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BackgroundColorStartProperty =
           DependencyProperty.Register("BackgroundColorStart", typeof(IResourceColor), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BackgroundColorEndProperty =
           DependencyProperty.Register("BackgroundColorEnd", typeof(IResourceColor), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BackgroundImageProperty =
           DependencyProperty.Register("BackgroundImage", typeof(IResourceImage), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// ControlImageWrapMode, ControlGradientStyle, ControlBorderStyle and ControlHatchStyle
        /// come from FENRATRA.Talnedor.Controls, which is the reason for that using directive.
        /// </summary>
        public static readonly DependencyProperty BackgroundImageWrapModeProperty =
           DependencyProperty.Register("BackgroundImageWrapMode", typeof(ControlImageWrapMode?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty GradientModeProperty =
           DependencyProperty.Register("GradientMode", typeof(ControlGradientStyle?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BorderColorProperty =
           DependencyProperty.Register("BorderColor", typeof(IResourceColor), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BorderWidthProperty =
           DependencyProperty.Register("BorderWidth", typeof(uint?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty BorderStyleProperty =
           DependencyProperty.Register("BorderStyle", typeof(ControlBorderStyle?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ShadowColorProperty =
           DependencyProperty.Register("ShadowColor", typeof(IResourceColor), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ShadowDistanceProperty =
           DependencyProperty.Register("ShadowDistance", typeof(uint?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HatchColorProperty =
           DependencyProperty.Register("HatchColor", typeof(IResourceColor), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HatchStyleProperty =
           DependencyProperty.Register("HatchStyle", typeof(ControlHatchStyle?), typeof(ViewModelSingleStateControl),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion

        #region "Constructors"
        public ViewModelSingleStateControl(ISym3BaseEditor editor) : base(editor)
        {
        }
        #endregion

        #region "Base Overrides"
        protected override void OnSelectedObjectsChanged()
        {
            // Runs the ViewModelControl override first, which also stores the project, so the
            // eighteen properties below are set after the common ones are already current.
            base.OnSelectedObjectsChanged();

            // Background, border, shadow and hatch come first, then the font group. Each listed
            // property matches one registration above, and any property left out would keep its
            // value from the previous selection.
            SetValue(RadiusProperty);
            SetValue(BackgroundColorStartProperty);
            SetValue(BackgroundColorEndProperty);
            SetValue(BackgroundImageProperty);
            SetValue(GradientModeProperty);
            SetValue(BackgroundImageWrapModeProperty);
            SetValue(BorderColorProperty);
            SetValue(BorderWidthProperty);
            SetValue(BorderStyleProperty);
            SetValue(ShadowColorProperty);
            SetValue(ShadowDistanceProperty);
            SetValue(HatchColorProperty);
            SetValue(HatchStyleProperty);
            SetValue(FontFamilyProperty);
            SetValue(FontSizeProperty);
            SetValue(FontStyleProperty);
            SetValue(FontAlignmentProperty);
            SetValue(FontColorProperty);
        }
        #endregion
    }
}
