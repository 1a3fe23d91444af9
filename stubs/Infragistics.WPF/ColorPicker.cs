// Stand-in for Infragistics' XamColorPicker (Infragistics.Controls.Editors): a swatch button opening a popup of
// colours; SelectedColor is the colour picked.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Infragistics.Controls.Editors
{
    public class XamColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        private readonly Button swatch = new Button { MinWidth = 40, MinHeight = 16 };

        public XamColorPicker()
        {
            var palette = new WrapPanel { Width = 8 * 20 };
            foreach (var property in typeof(Colors).GetProperties())
            {
                var color = (Color)property.GetValue(null);
                var choice = new Button { Width = 20, Height = 20, Background = new SolidColorBrush(color), ToolTip = property.Name };
                choice.Click += (s, e) =>
                {
                    SelectedColor = color;
                    DropDownPopup.IsOpen = false;
                };
                palette.Children.Add(choice);
            }
            DropDownPopup = new Popup { Child = new Border { Background = Brushes.White, Child = palette }, PlacementTarget = swatch };
            DropDownPopup.Opened += (s, e) => DropDownOpened?.Invoke(this, EventArgs.Empty);
            DropDownPopup.Closed += (s, e) => DropDownClosed?.Invoke(this, EventArgs.Empty);
            swatch.Click += (s, e) => DropDownPopup.IsOpen = true;
            AddVisualChild(swatch);
            AddLogicalChild(DropDownPopup);
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>The popup holding the colours.</summary>
        public Popup DropDownPopup { get; }

        public event EventHandler DropDownOpened;

        public event EventHandler DropDownClosed;

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index)
        {
            return swatch;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            swatch.Measure(constraint);
            return swatch.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            swatch.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (XamColorPicker)d;
            var color = (Color?)e.NewValue;
            picker.swatch.Background = color.HasValue ? new SolidColorBrush(color.Value) : null;
        }
    }
}
