/*
 * Declares the styling of a single-state control: corner radius, a gradient or image background,
 * border, shadow, hatch and font. The numeric, property and text display interfaces inherit it
 * through IControlTextDisplayBase and list it directly as well.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public interface ISingleStateControlLogic : IControlLogic
    {
        /// <summary>
        /// Unsigned, like the border width, shadow distance and font size, so none of these can
        /// hold a negative value.
        /// </summary>
        uint Radius { get; set; }
        IResourceColor BackgroundColorStart { get; set; }
        IResourceColor BackgroundColorEnd { get; set; }
        IResourceImage BackgroundImage { get; set; }
        ControlGradientStyle GradientMode { get; set; }
        ControlImageWrapMode BackgroundImageWrapMode { get; set; }
        IResourceColor BorderColor { get; set; }
        uint BorderWidth { get; set; }
        ControlBorderStyle BorderStyle { get; set; }
        IResourceColor ShadowColor { get; set; }
        uint ShadowDistance { get; set; }
        IResourceColor HatchColor { get; set; }
        ControlHatchStyle HatchStyle { get; set; }
        string FontFamily { get; set; }
        uint FontSize { get; set; }
        FontStyle FontStyle { get; set; }
        HorizontalAlignment FontAlignment { get; set; }
        IResourceColor FontColor { get; set; }
    }
}
