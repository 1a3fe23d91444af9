/*
 * Translates the alarm display prefilter enum into the fixed English labels shown to the user, and
 * parses those labels back into enum values, so both switches must list the same seven strings
 * exactly. Convert and ConvertBack mirror each other: each label maps to one member and back
 * again. Unknown input in either direction falls to the None case rather than failing.
 */
namespace FENRATRA.Talnedor.UI.WPF.Converters;
using System;
using System.Globalization;
using System.Windows.Data;

public sealed class ConverterAlarmDisplayPrefilterEnum : IValueConverter
{
    public object? Convert(object value,
                           Type targetType,
                           object? parameter,
                           CultureInfo culture)
    {
        // A null binding value yields null instead of a label; any non-null value not of the
        // prefilter enum type fails at the cast below with an InvalidCastException.
        if (value == null) return null;

        var val = (FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter)(value);
        switch (val)
        {
            // An undefined numeric value, such as one cast from an out-of-range integer, shares
            // this case and is shown as "No Filter".
            default:
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.None:
                return "No Filter";
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OnOrUnacked:
                return "On or Unacknowledged";
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OnAndUnacked:
                return "On and Unacknowledged";
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OffOrAcked:
                return "Off or Acknowledged";
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OffAndAcked:
                return "Off and Acknowledged";
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.On:
                return "On";
            case FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.Unacked:
                return "Unacknowledged";
        }
    }

    public object ConvertBack(object value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        var prefilter = value?.ToString();
        if (prefilter == null) return null;
        // Labels are matched by exact, case-sensitive text, so "on" or a label with a trailing
        // space maps to None through the default case.
        switch (prefilter)
        {
            default:
            case "No Filter":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.None;
            case "On or Unacknowledged":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OnOrUnacked;
            case "On and Unacknowledged":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OnAndUnacked;
            case "Off or Acknowledged":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OffOrAcked;
            case "Off and Acknowledged":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.OffAndAcked;
            case "On":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.On;
            case "Unacknowledged":
                return FENRATRA.Talnedor.Controls.AlarmDisplayPrefilter.Unacked;
        }
    }
}
