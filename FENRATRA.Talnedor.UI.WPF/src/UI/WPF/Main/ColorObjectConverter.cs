using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace FENRATRA.Talnedor.UI.WPF.Main.Globals
{
    /// <summary>
    /// Used as a markup extension in a binding whose source is a colour lookup: hands that lookup on
    /// as the converter a colour editor uses (any other value gives null).
    /// </summary>
    public class ColorObjectConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as IValueConverter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
