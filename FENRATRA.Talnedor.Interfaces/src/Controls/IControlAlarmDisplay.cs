/*
 * Declares the alarm-list control's contract. It covers a prefilter that picks which alarms show,
 * switches for user filtering and grouping, row and day limits and a date format. It also covers
 * border, font, header and background styling, a selection-changed action and a custom layout
 * string.
 */
using System.ComponentModel;
using System.Drawing;

namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// There are seven distinct values, 0 to 6, each with Description text for display. Every later
    /// member only aliases one of them.
    /// </summary>
    public enum AlarmDisplayPrefilter
    {
        [Description("No Filter")]
        NoFilter,
        [Description("On or Unacknowledged")]
        OnOrUnacknowledged,
        [Description("On and Unacknowledged")]
        OnAndUnacknowledged,
        [Description("Off or Acknowledged")]
        OffOrAcknowledged,
        [Description("Off and Acknowledged")]
        OffAndAcknowledged,
        [Description("On")]
        On,
        [Description("Unacknowledged")]
        Unacknowledged,
        // The name the alarm display tests for showing every displayed alarm.
        All = NoFilter,
        // The shorter names the prefilter converter uses.
        None = NoFilter,
        /// <summary>
        /// Aliases share numbers, so ToString or Enum.GetName on a shared value may yield either
        /// name. Compare values, not names.
        /// </summary>
        OnOrUnacked = OnOrUnacknowledged,
        OnAndUnacked = OnAndUnacknowledged,
        OffOrAcked = OffOrAcknowledged,
        OffAndAcked = OffAndAcknowledged,
        Unacked = Unacknowledged
    }

    public interface IControlAlarmDisplay : IControlLogic
    {
        AlarmDisplayPrefilter Prefilter { get; set; }
        bool CanUserFilter { get; set; }
        bool CanUserGroup { get; set; }
        int MaxRows { get; set; }
        int MaxDays { get; set; }
        string DateTimeFormat { get; set; }

        IResourceColor BorderColor { get; set; }
        uint BorderWidth { get; set; }
        ControlBorderStyle BorderStyle { get; set; }

        string FontFamily { get; set; }
        uint FontSize { get; set; }

        IBaseAction OnSelectionChangedAction { get; set; }

        IResourceColor BackgroundColor { get; set; }
        IResourceColor HeaderBackgroundStartColor { get; set; }
        IResourceColor HeaderBackgroundEndColor { get; set; }

        string CustomLayout { get; set; }
    }
}
