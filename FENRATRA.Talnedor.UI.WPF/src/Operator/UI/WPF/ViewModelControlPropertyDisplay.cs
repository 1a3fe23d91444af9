/*
 * Holds the property-display editor's settings as five dependency properties. All of them default
 * to null and use OnPropertyValueChanged as their change callback. After the base reacts to a
 * selection change, each one is passed in turn to the base's one-argument SetValue helper.
 */
using System;
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public class ViewModelControlPropertyDisplay : ViewModelSingleStateControl
    {
        public ViewModelControlPropertyDisplay(ISym3BaseEditor editor) : base(editor)
        {
            
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(IsReadOnlyProperty);
            SetValue(SourceObjectProperty);
            // This is the PropertyProperty field declared below in this class, written with its
            // qualified name.
            SetValue(Talnedor.Operator.UI.WPF.ViewModelControlPropertyDisplay.PropertyProperty);
            SetValue(OnValueChangedEventLogEnabledProperty);
            SetValue(OnValueChangedEventLogTextProperty);
        }


        /// <summary>
        /// IsReadOnly and OnValueChangedEventLogEnabled are nullable bools. Null is therefore a
        /// third state besides true and false, and it is also their default.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool?), typeof(ViewModelControlPropertyDisplay),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(string), typeof(ViewModelControlPropertyDisplay),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty PropertyProperty =
            DependencyProperty.Register("Property", typeof(string), typeof(ViewModelControlPropertyDisplay),
                new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty OnValueChangedEventLogEnabledProperty =
            DependencyProperty.Register("OnValueChangedEventLogEnabled", typeof(Nullable<bool>), typeof(ViewModelControlPropertyDisplay),
                new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty OnValueChangedEventLogTextProperty =
            DependencyProperty.Register("OnValueChangedEventLogText", typeof(string), typeof(ViewModelControlPropertyDisplay),
                new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
