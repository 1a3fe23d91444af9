/*
 * Maps the two diverge mode labels to integer codes and back.
 */
namespace FENRATRA.Talnedor.UI.WPF.Converters;
using System.Globalization;
using System.Windows.Data;

public sealed class DivergeOperationMode : IValueConverter
{
    public object? Convert(object value, System.Type targetType,
             object? parameter, CultureInfo culture)
    {
        var raw = (string)value;

        // "External Control" and every unrecognised or null label share code 0, so an unknown
        // label such as "Manual" reads back as "External Control".
        return raw switch
        {
            "External Control" => 0,
            "Simulation" => 1,
            _ => 0,
        };
    }

    public object? ConvertBack(object value, System.Type targetType,
                object? parameter, CultureInfo culture)
    {
        var raw = (int)value;

        return raw switch
        {
            0 => "External Control",
            1 => "Simulation",
            _ => 0,
        };
    }
}
