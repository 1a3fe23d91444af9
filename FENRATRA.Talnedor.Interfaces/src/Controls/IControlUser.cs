/*
 * Adds only font settings to the shared control members, the same five that IControlLabel has, but
 * without its Text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlUser : IControlLogic
    {
        string FontFamily { get; set; }
        uint FontSize { get; set; }
        FontStyle FontStyle { get; set; }
        HorizontalAlignment FontAlignment { get; set; }
        IResourceColor FontColor { get; set; }
    }
}
