/*
 * Exposes the colour settings of the selected objects as six WPF dependency properties, all
 * nullable or reference typed with a null default. All six register the same change callback,
 * OnPropertyValueChanged, from the base entity view model. When the editor's selection changes,
 * the base handling runs first and each property is then refreshed in turn.
 */
namespace FENRATRA.Talnedor.UI.WPF {
    using System;

    using FENRATRA.Talnedor.Interfaces;

    using Property = System.Windows.DependencyProperty;
    using DrawingColor = System.Drawing.Color;

    #region View model

    public class ViewModelColor : ViewModelBaseEntity {

        #region Properties

        /// <summary>
        /// A nullable System.Drawing.Color, rather than a WPF colour, so the property can hold "no
        /// value" through its null default.
        /// </summary>
        public static readonly Property PrimaryColorProperty =
            Property.Register("PrimaryColor",
                typeof(Nullable<DrawingColor>),
                typeof(ViewModelColor),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly Property SecondaryColorProperty =
            Property.Register("SecondaryColor",
                typeof(Nullable<DrawingColor>),
                typeof(ViewModelColor),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Nullable bool, so null is a third state besides on and off.
        /// </summary>
        public static readonly Property FlashProperty =
            Property.Register("Flash",
                typeof(Nullable<bool>),
                typeof(ViewModelColor),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Nullable uint, so the rate cannot be negative and null stands for no value.
        /// </summary>
        public static readonly Property FlashRateProperty =
            Property.Register("FlashRate",
                typeof(Nullable<uint>),
                typeof(ViewModelColor),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Holds an ISubSystem reference rather than a value type, with null as its default.
        /// </summary>
        public static readonly Property SubSystemProperty =
            Property.Register("SubSystem",
                typeof(ISubSystem),
                typeof(ViewModelColor),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// ActiveColor is refreshed in OnSelectedObjectsChanged with the other properties, so it
        /// follows the selection when it changes.
        /// </summary>
        public static readonly Property ActiveColorProperty =
            Property.Register("ActiveColor",
                typeof(Nullable<DrawingColor>),
                typeof(ViewModelColor),
                new System.Windows.UIPropertyMetadata
                (
                    null,
                    new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)
                )
            );

        #endregion

        #region Methods

        /// <summary>
        /// The editor goes straight to the base class, which owns the selection this view model
        /// reads from.
        /// </summary>
        public ViewModelColor(ISym3BaseEditor editor) : base(editor) { }

        /// <summary>
        /// Runs the base selection handling before the per-property refresh below.
        /// </summary>
        protected override void OnSelectedObjectsChanged() {
            base.OnSelectedObjectsChanged();

            //update view model properties to suit new selection
            SetValue(PrimaryColorProperty);
            // Each dependency property is refreshed through the single-argument SetValue overload
            // in turn, so a property added to this class also needs a line here to follow the
            // selection.
            SetValue(SecondaryColorProperty);
            SetValue(FlashProperty);
            SetValue(FlashRateProperty);
            SetValue(SubSystemProperty);
            // ActiveColor is refreshed last.
            SetValue(ActiveColorProperty);

        }

        #endregion

    }

    #endregion

}
