/*
 * Declares a button control's contract, plus the border, gradient and image-wrap enums it uses;
 * the alarm and event displays also use the border style. A button is push, latch or set. Its look
 * comes in matching Active and Inactive property sets covering text, corner radius, gradient or
 * image background, border, shadow and font, with an action for each state, permissions and click
 * event logging.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public enum ButtonType
    {
        Push,
        Latch,
        Set
    }

    /// <summary>
    /// Values 0 to 4 line up with the DashStyle members in the comments. The frame styles sit
    /// outside that range: None is -1, and Fixed3D through Rounded count on from FixedSingle = 5 as
    /// 6, 7, 8 and 9.
    /// </summary>
    public enum ControlBorderStyle
    {
        Solid = 0,          // DashStyle.Solid,
        Dash = 1,           // DashStyle.Dash,
        Dot = 2,            // DashStyle.Dot,
        DashDot = 3,        // DashStyle.DashDot,
        DashDotDot = 4,      // DashStyle.DashDotDot
        // Frame styles the control logic and the WPF border converter name.
        None = -1, FixedSingle = 5, Fixed3D, Fixed3DRaised, Fixed3DStock, Rounded
    }

    /// <summary>
    /// Horizontal to BackwardDiagonal (0 to 3) line up with LinearGradientMode. Radial 4,
    /// RadialInverse 5, LightToDark 6, DarkToLight 7, None -1 and Undefined -2 have no
    /// LinearGradientMode counterpart.
    /// </summary>
    public enum ControlGradientStyle
    {
        None = -1,
        Horizontal = 0,// LinearGradientMode.Horizontal,
        Vertical = 1,// LinearGradientMode.Vertical,
        ForwardDiagonal = 2,// LinearGradientMode.ForwardDiagonal,
        BackwardDiagonal = 3,// LinearGradientMode.BackwardDiagonal,
        Radial = 4,// Not supported by Windows LinearGradientMode.
        RadialInverse = 5,
        // Named by the control logic (no style chosen yet) and the WPF views' gradient converter.
        Undefined = -2, LightToDark = 6, DarkToLight = 7
    }

    /// <summary>
    /// Numbers follow WinForms ImageLayout for None (0), Tile (1) and Stretch (3); no member takes
    /// 2.
    /// </summary>
    public enum ControlImageWrapMode
    {
        None,
        Tile,
        Stretch = 3

    }

    public interface IControlButton : IControlLogic
    {
        ButtonType ButtonType { get; set; }

        bool Active { get; set; }
        string ActiveText { get; set; }
        uint ActiveRadius { get; set; }
        IResourceColor ActiveBackgroundColorStart { get; set; }
        IResourceColor ActiveBackgroundColorEnd { get; set; }
        IResourceImage ActiveBackgroundImage { get; set; }
        ControlGradientStyle ActiveGradientMode { get; set; }
        ControlImageWrapMode ActiveBackgroundImageWrapMode { get; set; }
        IResourceColor ActiveBorderColor { get; set; }
        uint ActiveBorderWidth { get; set; }
        ControlBorderStyle ActiveBorderStyle { get; set; }
        IResourceColor ActiveShadowColor { get; set; }
        uint ActiveShadowDistance { get; set; }
        string ActiveFontFamily { get; set; }
        uint ActiveFontSize { get; set; }
        System.Drawing.FontStyle ActiveFontStyle { get; set; }

        System.Windows.Forms.HorizontalAlignment ActiveFontAlignment { get; set; }
        IResourceColor ActiveFontColor { get; set; }

        /// <summary>
        /// The Inactive properties from here on mirror the 17 Active ones above, one for one and in
        /// the same order.
        /// </summary>
        string InactiveText { get; set; }
        uint InactiveRadius { get; set; }
        IResourceColor InactiveBackgroundColorStart { get; set; }
        IResourceColor InactiveBackgroundColorEnd { get; set; }
        IResourceImage InactiveBackgroundImage { get; set; }
        ControlGradientStyle InactiveGradientMode { get; set; }
        ControlImageWrapMode InactiveBackgroundImageWrapMode { get; set; }
        IResourceColor InactiveBorderColor { get; set; }
        uint InactiveBorderWidth { get; set; }
        ControlBorderStyle InactiveBorderStyle { get; set; }
        IResourceColor InactiveShadowColor { get; set; }
        uint InactiveShadowDistance { get; set; }
        string InactiveFontFamily { get; set; }
        uint InactiveFontSize { get; set; }
        System.Drawing.FontStyle InactiveFontStyle { get; set; }
        System.Windows.Forms.HorizontalAlignment InactiveFontAlignment { get; set; }
        IResourceColor InactiveFontColor { get; set; }

        IBaseAction OnActiveAction { get; set; }
        IBaseAction OnInactiveAction { get; set; }

        /// <summary>
        /// Get-only, so callers change permissions inside the collection rather than replacing it.
        /// </summary>
        ObservableCollection<IPermission> Permissions { get; }
        IPermissionSet PermissionSet { get; }

        bool OnButtonClickedEventLogEnabled { get; set; }
        string OnButtonClickedEventLogText { get; set; }
    }

}
