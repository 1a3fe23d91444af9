/*
 * Exposes a text resource's key and value as two string dependency properties with a null default
 * and the shared base change callback. After each selection change the base handling runs and then
 * both properties are refreshed.
 */
namespace FENRATRA.Talnedor.UI.WPF {
    using System;

    using FENRATRA.Talnedor.Interfaces;

    using Property = System.Windows.DependencyProperty;
    using DrawingColor = System.Drawing.Color;

    #region View model

    public class ViewModelText : ViewModelBaseEntity {

        #region Properties

        /// <summary>
        /// String typed with a null default.
        /// </summary>
        public static readonly Property KeyProperty =
            Property.Register("Key",
                typeof(String),
                typeof(ViewModelText),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly Property ValueProperty =
            Property.Register("Value",
                typeof(String),
                typeof(ViewModelText),
                new System.Windows.UIPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnPropertyValueChanged)));

        #endregion

        #region Methods

        public ViewModelText(ISym3BaseEditor editor) : base(editor) { }

        protected override void OnSelectedObjectsChanged() {
            base.OnSelectedObjectsChanged();

            //update view model properties to suit new selection
            SetValue(KeyProperty);
            // Any further property added to this class needs its own refresh line here to follow
            // the selection.
            SetValue(ValueProperty);

        }

        #endregion

    }

    #endregion

}
