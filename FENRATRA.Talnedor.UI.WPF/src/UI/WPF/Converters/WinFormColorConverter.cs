using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace FENRATRA.Talnedor.UI.WPF.Converters
{
    /// <summary>Turns a Windows Forms colour into the WPF colour of the same channels, and back.</summary>
    public sealed class WinFormColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is System.Drawing.Color color)) return null;
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Color color)) return null;
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
