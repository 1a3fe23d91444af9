/*
 * Exposes a button control's editable settings as WPF dependency properties so an editor view can
 * bind to them. These are a button type, two matching groups of appearance settings for the Active
 * and Inactive states, an action for each state, and click-logging settings. Every property is
 * registered with a null default and the same shared change callback, OnPropertyValueChanged. When
 * the selection changes, the base handler runs first and then each property is handed to the base
 * class's single-argument SetValue. The properties handled on a selection change are exactly those
 * listed in OnSelectedObjectsChanged.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows;
using FontStyle = System.Drawing.FontStyle;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Adds button-specific properties to ViewModelControl; all per-selection work happens in
    /// OnSelectedObjectsChanged.
    /// </summary>
    public class ViewModelControlButton : ViewModelControl
    {
        /// <summary>
        /// Value types are registered as nullable (ButtonType?, uint?, enum?) so they can take the
        /// null default metadata, like the string and resource-reference properties do. Registering
        /// a non-nullable value type with a null default would make Register throw when the class
        /// is initialized.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register("ButtonType", typeof(ButtonType?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// The 17 Active properties here match the 17 Inactive ones below one for one, with the
        /// same suffixes and types. Colors and images are held as IResourceColor and IResourceImage
        /// references rather than raw values. A setting added to one state would need its twin in
        /// the other and an entry in both matching blocks of OnSelectedObjectsChanged.
        /// </summary>
        public static readonly DependencyProperty ActiveTextProperty = DependencyProperty.Register("ActiveText", typeof(string), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveRadiusProperty = DependencyProperty.Register("ActiveRadius", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBackgroundColorStartProperty = DependencyProperty.Register("ActiveBackgroundColorStart", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBackgroundColorEndProperty = DependencyProperty.Register("ActiveBackgroundColorEnd", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBackgroundImageProperty = DependencyProperty.Register("ActiveBackgroundImage", typeof(IResourceImage), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBackgroundImageWrapModeProperty = DependencyProperty.Register("ActiveBackgroundImageWrapMode", typeof(ControlImageWrapMode?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveGradientModeProperty = DependencyProperty.Register("ActiveGradientMode", typeof(ControlGradientStyle?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBorderColorProperty = DependencyProperty.Register("ActiveBorderColor", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBorderWidthProperty = DependencyProperty.Register("ActiveBorderWidth", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveBorderStyleProperty = DependencyProperty.Register("ActiveBorderStyle", typeof(ControlBorderStyle?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveShadowColorProperty = DependencyProperty.Register("ActiveShadowColor", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveShadowDistanceProperty = DependencyProperty.Register("ActiveShadowDistance", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveFontFamilyProperty = DependencyProperty.Register("ActiveFontFamily", typeof(string), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveFontSizeProperty = DependencyProperty.Register("ActiveFontSize", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveFontStyleProperty = DependencyProperty.Register("ActiveFontStyle", typeof(FontStyle?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveFontAlignmentProperty = DependencyProperty.Register("ActiveFontAlignment", typeof(HorizontalAlignment?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ActiveFontColorProperty = DependencyProperty.Register("ActiveFontColor", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Inactive twins of the Active properties above, with identical types, default and
        /// callback. Registered names must be unique for this owner type, so a copied line whose
        /// name string is not changed makes Register throw during type initialization.
        /// </summary>
        public static readonly DependencyProperty InactiveTextProperty = DependencyProperty.Register("InactiveText", typeof(string), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveRadiusProperty = DependencyProperty.Register("InactiveRadius", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBackgroundColorStartProperty = DependencyProperty.Register("InactiveBackgroundColorStart", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBackgroundColorEndProperty = DependencyProperty.Register("InactiveBackgroundColorEnd", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBackgroundImageProperty = DependencyProperty.Register("InactiveBackgroundImage", typeof(IResourceImage), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBackgroundImageWrapModeProperty = DependencyProperty.Register("InactiveBackgroundImageWrapMode", typeof(ControlImageWrapMode?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveGradientModeProperty = DependencyProperty.Register("InactiveGradientMode", typeof(ControlGradientStyle?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBorderColorProperty = DependencyProperty.Register("InactiveBorderColor", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBorderWidthProperty = DependencyProperty.Register("InactiveBorderWidth", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveBorderStyleProperty = DependencyProperty.Register("InactiveBorderStyle", typeof(ControlBorderStyle?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveShadowColorProperty = DependencyProperty.Register("InactiveShadowColor", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveShadowDistanceProperty = DependencyProperty.Register("InactiveShadowDistance", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveFontFamilyProperty = DependencyProperty.Register("InactiveFontFamily", typeof(string), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveFontSizeProperty = DependencyProperty.Register("InactiveFontSize", typeof(uint?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveFontStyleProperty = DependencyProperty.Register("InactiveFontStyle", typeof(FontStyle?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveFontAlignmentProperty = DependencyProperty.Register("InactiveFontAlignment", typeof(HorizontalAlignment?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty InactiveFontColorProperty = DependencyProperty.Register("InactiveFontColor", typeof(IResourceColor), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Behavior settings: an IBaseAction reference for each state, a bool? switch for click
        /// logging where null stays distinct from false, and the text to log.
        /// </summary>
        public static readonly DependencyProperty OnActiveActionProperty = DependencyProperty.Register("OnActiveAction", typeof(IBaseAction), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty OnInactiveActionProperty = DependencyProperty.Register("OnInactiveAction", typeof(IBaseAction), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty OnButtonClickedEventLogEnabledProperty = DependencyProperty.Register("OnButtonClickedEventLogEnabled", typeof(bool?), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty OnButtonClickedEventLogTextProperty = DependencyProperty.Register("OnButtonClickedEventLogText", typeof(string), typeof(ViewModelControlButton), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Passes the editor straight to ViewModelControl and sets up no state of its own; every
        /// property starts at its registered null default.
        /// </summary>
        public ViewModelControlButton(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// Selection-change hook: the base work runs first, then the 39 properties of this class
        /// are handled in three blocks.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // Called first so that whatever the base class does for the new selection, including
            // its own properties, finishes before this class's properties are handed to SetValue.
            // A subclass overriding this method should keep the same order.
            base.OnSelectedObjectsChanged();

            // This single-argument SetValue is the base class's overload, not
            // DependencyObject.SetValue(property, value), so each entry needs only the property.
            // The order here differs slightly from declaration order, with GradientMode before
            // BackgroundImageWrapMode. It is this list, not the registrations, that decides which
            // properties are passed on a selection change.
            SetValue(ButtonTypeProperty);
            SetValue(ActiveTextProperty);
            SetValue(ActiveRadiusProperty);
            SetValue(ActiveBackgroundColorStartProperty);
            SetValue(ActiveBackgroundColorEndProperty);
            SetValue(ActiveBackgroundImageProperty);
            SetValue(ActiveGradientModeProperty);
            SetValue(ActiveBackgroundImageWrapModeProperty);
            SetValue(ActiveBorderColorProperty);
            SetValue(ActiveBorderWidthProperty);
            SetValue(ActiveBorderStyleProperty);
            SetValue(ActiveShadowColorProperty);
            SetValue(ActiveShadowDistanceProperty);
            SetValue(ActiveFontFamilyProperty);
            SetValue(ActiveFontSizeProperty);
            SetValue(ActiveFontStyleProperty);
            SetValue(ActiveFontAlignmentProperty);
            SetValue(ActiveFontColorProperty);

            // The same 17 properties as the Active block, in the same order, for the Inactive
            // state.
            SetValue(InactiveTextProperty);
            SetValue(InactiveRadiusProperty);
            SetValue(InactiveBackgroundColorStartProperty);
            SetValue(InactiveBackgroundColorEndProperty);
            SetValue(InactiveBackgroundImageProperty);
            SetValue(InactiveGradientModeProperty);
            SetValue(InactiveBackgroundImageWrapModeProperty);
            SetValue(InactiveBorderColorProperty);
            SetValue(InactiveBorderWidthProperty);
            SetValue(InactiveBorderStyleProperty);
            SetValue(InactiveShadowColorProperty);
            SetValue(InactiveShadowDistanceProperty);
            SetValue(InactiveFontFamilyProperty);
            SetValue(InactiveFontSizeProperty);
            SetValue(InactiveFontStyleProperty);
            SetValue(InactiveFontAlignmentProperty);
            SetValue(InactiveFontColorProperty);

            // Action and logging properties come last. Together with ButtonType, the three blocks
            // cover all 39 registered properties: 1 + 17 + 17 + 4.
            SetValue(OnActiveActionProperty);
            SetValue(OnInactiveActionProperty);
            SetValue(OnButtonClickedEventLogEnabledProperty);
            SetValue(OnButtonClickedEventLogTextProperty);
        }
    }
}
