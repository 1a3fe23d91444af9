/*
 * Adds a text and its font settings to the shared control members, using the System.Drawing style
 * and Windows Forms alignment types.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlLabel : IControlLogic
    {
        string Text { get; set; }
        string FontFamily { get; set; }
        uint FontSize { get; set; }
        FontStyle FontStyle { get; set; }
        HorizontalAlignment FontAlignment { get; set; }
        IResourceColor FontColor { get; set; }
    }
}
