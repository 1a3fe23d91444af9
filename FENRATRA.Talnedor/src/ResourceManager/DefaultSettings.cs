/*
 * Holds static defaults for fonts (size, family, style, alignment, file extension) and for colors
 * (transparency, flash rate in timer milliseconds, file extension).
 */
using System.Windows.Forms;

namespace FENRATRA.Talnedor.ResourceManager
{
    class DefaultSettings
    {
        public DefaultSettings()
        {
        }


        //fonts
        public static uint FontSize = 10;
        public static string FontFamily = "Arial";
        public static System.Drawing.FontStyle FontStyle = System.Drawing.FontStyle.Regular;
        public static HorizontalAlignment FontAlignment = HorizontalAlignment.Left;
        public static string FontExtension = ".fnt";

        //colors
        public static byte ColorTransparencyPercent = 0;
        public static uint ColorFlashRate = 500;
        public static string ColorExtension = ".col";
    }
}
