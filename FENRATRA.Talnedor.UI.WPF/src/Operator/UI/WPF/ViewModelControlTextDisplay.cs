/*
 * View model for the text display property panel. It adds five dependency properties to those
 * inherited from ViewModelSingleStateControl: read-only flag, value, mapping list, and the two
 * event-log settings. Each property defaults to null and reports changes through the shared
 * OnPropertyValueChanged callback. When the selection changes, each of the five is passed to the
 * base class's SetValue after the base handling has run.
 */
using System.Collections.ObjectModel;
using System.Windows;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public class ViewModelControlTextDisplay : ViewModelSingleStateControl
    {
        #region Constructors

        public ViewModelControlTextDisplay(ISym3BaseEditor editor) : base(editor)
        {
        }

        #endregion //Constructors

        #region Properties


        #endregion //Properties

        #region DependencyProperties

        /// <summary>
        /// Typed bool?, so null is a valid value alongside true and false.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
            typeof(bool?), typeof(ViewModelControlTextDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof(string), typeof(ViewModelControlTextDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Holds the text-to-value mapping items that the panel's grid edits.
        /// </summary>
        public static readonly DependencyProperty MappingProperty = DependencyProperty.Register("Mapping",
            typeof(ObservableCollection<ITextDisplayMappingItem>), typeof(ViewModelControlTextDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty OnValueChangedEventLogEnabledProperty = DependencyProperty.Register("OnValueChangedEventLogEnabled",
           typeof(bool?), typeof(ViewModelControlTextDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty OnValueChangedEventLogTextProperty = DependencyProperty.Register("OnValueChangedEventLogText",
            typeof(string), typeof(ViewModelControlTextDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion //DependencyProperties

        #region Events

        /// <summary>
        /// The base handling runs first; then each added property is passed to the single-argument
        /// SetValue in turn.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(IsReadOnlyProperty);
            SetValue(ValueProperty);
            SetValue(MappingProperty);
            SetValue(OnValueChangedEventLogEnabledProperty);
            SetValue(OnValueChangedEventLogTextProperty);
        }

        #endregion //Events
    }
}
