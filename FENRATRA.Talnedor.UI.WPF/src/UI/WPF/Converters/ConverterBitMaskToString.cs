namespace FENRATRA.Talnedor.UI.WPF.Converters;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

public class ConverterBitMaskToString : IValueConverter
{
    public object? Convert(object value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        var DivertStatus = (ushort)0;

        if (value != null) DivertStatus = (ushort)value;

        //if the value passed in is not an enum, we cant do anything with it
        if (!value!.GetType().IsSubclassOf(typeof(Enum)))
        {
            throw new ArgumentException();
        }

        //get the actual range of values/descriptions from the enum we are passed
        var descArr = Enum.GetValues(value.GetType());

        string description = string.Empty;

        foreach (var val in descArr)
        {
            //Seperate each status with a space
            if (!string.IsNullOrWhiteSpace(description))
            {
                description += " | ";
            }

            //Append the Negitive statemnet for each enum
            var attrib = (DescriptionAttribute[])val.GetType().GetField(val.ToString()!)!.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // For example, a member named Jammed with no attribute gives "Jammed" when set and
            // "Not Jammed" when clear.
            var descAtt = (attrib.Length > 0) ? attrib[0].Description : val.ToString();

            // A flag counts as set only when all of its bits are present in the status; a
            // zero-valued member always passes this test.
            if ((DivertStatus & (ushort)val) == (ushort)val)
            {
                description += descAtt;
            }
            else
            {
                // Each unset flag is shown as "Not " plus its description, so every enum member
                // appears once in the output, in enum value order.
                description = description + "Not " + descAtt;
            }
        }
        return description;
    }

    public object ConvertBack(object value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
