/*
 * View model for the clock editor: it adds a DateTimeFormat string property to
 * ViewModelSingleStateControl. After the base selection-change handling runs, it passes that
 * property to the base SetValue.
 */
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public class ViewModelControlClock : ViewModelSingleStateControl
    {
        public static readonly DependencyProperty DateTimeFormatProperty = DependencyProperty.Register("DateTimeFormat", typeof(string), typeof(ViewModelControlClock), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public ViewModelControlClock(ISym3BaseEditor editor) : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(DateTimeFormatProperty);
        }
    }
}
