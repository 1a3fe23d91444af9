/*
 * Declares a clock control's contract: a date-time format string plus font family, size, style,
 * alignment and colour for its text.
 */
using System.Drawing;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlClock : IControlLogic
    {
        string DateTimeFormat { get; set; }
        string FontFamily { get; set; }
        uint FontSize { get; set; }

        System.Drawing.FontStyle FontStyle { get; set; }
        System.Windows.Forms.HorizontalAlignment FontAlignment { get; set; }
        IResourceColor FontColor { get; set; }
    }

}
