/*
 * Declares an event-list control's contract: user filter and grouping switches, a date format and
 * border styling. Body text and header each get their own font family, size, style, alignment and
 * colour, alongside background colours, a selection-changed action and a custom layout string.
 * Unlike the alarm display, it has no prefilter and no row or day limits.
 */
using System.Drawing;

namespace FENRATRA.Talnedor.Controls
{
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
        FontStyle FontStyle { get; set; }
        System.Windows.Forms.HorizontalAlignment FontAlignment { get; set; }
        IResourceColor FontColor { get; set; }

        string HeaderFontFamily { get; set; }
        uint HeaderFontSize { get; set; }
        FontStyle HeaderFontStyle { get; set; }
        System.Windows.Forms.HorizontalAlignment HeaderFontAlignment { get; set; }
        IResourceColor HeaderFontColor { get; set; }

        IBaseAction OnSelectionChangedAction { get; set; }

        IResourceColor BackgroundColor { get; set; }
        IResourceColor HeaderBackgroundStartColor { get; set; }
        IResourceColor HeaderBackgroundEndColor { get; set; }

        string CustomLayout { get; set; }
    }
}
