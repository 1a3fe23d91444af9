/*
 * Turns an enum value into display text: it uses the first description attribute on the matching
 * enum field when that attribute has non-empty text, and otherwise the member name.
 */
namespace FENRATRA.Talnedor.UI.WPF.Converters;
using System;
using System.Globalization;
using System.Windows.Data;

[ValueConversion(typeof(object), typeof(string))]
public class ConverterEnumToFriendlyName : IValueConverter
{
    public object? Convert(object? value,
                           Type targetType,
                           object? parameter,
                           CultureInfo culture)
    {
        if (value != null)
        {
            //Get the Enum Type
            var EnumEntry = value.GetType();
            // The field is looked up by the value's text name, so a value with no single named
            // member finds no field and falls through to an empty string; for example, an
            // undefined 42 has the text "42".
            var fInfo = EnumEntry.GetField(value.ToString()!);

            if (fInfo != null)
            {
                var attributes =
                (FENRATRA.Attributes.Sym3LocalizableDescriptionAttribute[])
                fInfo.GetCustomAttributes(typeof(FENRATRA.Attributes.Sym3LocalizableDescriptionAttribute),
                                         false);
                if (attributes.Length == 0 || string.IsNullOrEmpty(attributes[0].Description))
                    return value.ToString();
                else
                    return attributes[0].Description;
            }
        }
        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new Exception("Cant convert back");
    }
}
