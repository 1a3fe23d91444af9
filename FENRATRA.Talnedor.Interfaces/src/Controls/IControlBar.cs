/*
 * Declares a bar control's contract: a Value with Minimum and Maximum bounds, a vertical or
 * horizontal orientation, and value and back colours.
 */
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public enum Orientations
    {
        Vertical,
        Horizontal
    }

    public interface IControlBar : IControlLogic
    {
        double Value { get; set; }
        double Maximum { get; set; }
        double Minimum { get; set; }
        Orientations Orientation { get; set; }
        IResourceColor ValueColor { get; set; }
        IResourceColor BackColor { get; set; }
    }
}
