using System.Drawing;
using System.Windows.Forms;
using FENRATRA.Talnedor.Controls;
using System.Drawing.Design;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Label appearance. The trailing comment on each value describes its border and background.
    /// </summary>
    public enum LabelStyle
    {
        labelStyleNoBackdrop = 0,       //  No Border, no backcolor.
        labelStyleBoxBackdrop = 1,      //  Border Line, backcolor filled
        labelStylePointLeftBackdrop = 2,//  NO Border, backcolor filled.
        labelStyleAnnotation = 3,      //  Black Border, white backcolor.
        labelStyleTooltip = 4,           //  Border Line, backcolor filled.
        None = labelStyleNoBackdrop,     //  Equipment labels: plain, or a one-colour font with an outline or a drop shadow.
        SingleColorFont = 5,
        SingleColorFontWithOutline = 6,
        SingleColorFontWithDropShadow = 7,
    }

    /// <summary>
    /// Designer window that contains controls, with position, size, background and preview image.
    /// </summary>
    public interface IWindow : IBaseObject, IApplicationTab, IControlContainer
    {
        /// <summary>
        /// Title of the window, is nullable
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// If true then the window border is used, else its disabled
        /// </summary>
        bool UseWindowBorder { get; set; }

        /// <summary>
        /// Gets or sets the backcolor of the window.
        /// </summary>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets/Sets the background image
        /// </summary>
        IResourceImage BackgroundImage { get; set; }

        /// <summary>
        /// Gets/Sets the background image layout setting
        /// </summary>
        ImageLayout BackgroundImageLayout { get; set; }

        /// <summary>
        /// Gets/Sets the window X location
        /// </summary>
        int X { get; set; }

        /// <summary>
        /// Gets/Sets the window Y location
        /// </summary>
        int Y { get; set; }

        /// <summary>
        /// Gets/Sets the width of the window
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Gets/Sets the height of the window
        /// </summary>
        int Height { get; set; }

        /// <summary>
        /// Gets a new control name based on baseName param and any necessary required
        /// MGR indexing. IE: "button" -> "Mgr2_button_MGR3_6"
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        string GenerateNewControlName(string baseName);

        /// <summary>
        /// Gets a image preview. Can be null if not available/not exists
        /// </summary>
        Image PreviewImage { get; }

        /// <summary>
        /// Calls touch on window and all controls
        /// </summary>
        void Touch();

        /// <summary>
        /// Flag that enables or disables updates of this window.
        /// </summary>
        bool IsUpdateEnabled { get; set; }

        /// <summary>
        /// Reorders the controls to match the given UI. Both out values are set so the change can
        /// be recorded as before and after.
        /// </summary>
        void ReorderControls(Control windowUi, out object beforeValue1, out object afterValue1);
    }
}
