using System.Drawing;

namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// Event list control. It mirrors the alarm display but has no prefilter and no row or day
    /// limits.
    /// </summary>
    public interface IControlEventDisplay : IControlLogic
    {
        bool CanUserFilter { get; set; }
        bool CanUserGroup { get; set; }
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

        /// <summary>
        /// Layout stored as a string.
        /// </summary>
        string CustomLayout { get; set; }
    }
}
