// Stand-in for Infragistics' value editors (Infragistics.Windows.Editors): an editor shows its Value as text,
// formatted with Format (a .NET format string), and edits it in a text box.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    public abstract class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).ShowValue()));

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            "Format", typeof(string), typeof(ValueEditor), new PropertyMetadata(null, (d, e) => ((ValueEditor)d).ShowValue()));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The format string the value is shown with (as in string.Format's "{0:format}").</summary>
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>The value as shown.</summary>
        public string DisplayText
        {
            get
            {
                if (Value == null) return string.Empty;
                if (!string.IsNullOrEmpty(Format) && Value is IFormattable formattable) return formattable.ToString(Format, CultureInfo.CurrentCulture);
                return Convert.ToString(Value, CultureInfo.CurrentCulture);
            }
        }

        protected abstract void ShowValue();
    }

    public class XamTextEditor : ValueEditor
    {
        private readonly TextBox box = new TextBox { BorderThickness = new Thickness(0) };

        public XamTextEditor()
        {
            box.LostFocus += (s, e) => Commit();
            AddVisualChild(box);
            AddLogicalChild(box);
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return box;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            box.Measure(constraint);
            return box.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            box.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        /// <summary>Takes the text typed as the value, of the value's own type when the text converts to it.</summary>
        private void Commit()
        {
            if (box.Text == DisplayText) return;
            object value = box.Text;
            if (Value is IConvertible && !(Value is string))
            {
                try
                {
                    value = Convert.ChangeType(box.Text, Value.GetType(), CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                    ShowValue();
                    return;
                }
            }
            Value = value;
        }

        protected override void ShowValue()
        {
            if (!box.IsKeyboardFocusWithin) box.Text = DisplayText;
        }
    }
}
