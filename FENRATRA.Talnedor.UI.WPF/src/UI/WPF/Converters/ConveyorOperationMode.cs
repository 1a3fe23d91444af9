/*
 * Maps controller type names to integer mode codes 1 to 5 for binding, and back, with 0 standing
 * for any unrecognised or null name.
 */
namespace FENRATRA.Talnedor.UI.WPF.Converters;
using System;
using System.Globalization;
using System.Windows.Data;

public sealed class ConveyorOperationMode : IValueConverter
{
    public object? Convert(object value, Type targetType,
             object? parameter, CultureInfo culture)
    {
        var raw = (string)value;

        return raw switch
        {
            "ScreeningStationController" => 1,
            "CascadeController" => 2,
            "MergeSourceController" => 3,
            "InductorController" => 4,
            "ExternalController" => 5,
            _ => 0,
        };
    }

    public object? ConvertBack(object value, Type targetType,
                object? parameter, CultureInfo culture)
    {
        // The bound value must be a boxed int; the switch then returns the matching controller
        // name for codes 1 to 5.
        var raw = (int)value;

        return raw switch
        {
            1 => "ScreeningStationController",
            2 => "CascadeController",
            3 => "MergeSourceController",
            4 => "InductorController",
            5 => "ExternalController",
            _ => 0,
        };
    }
}
