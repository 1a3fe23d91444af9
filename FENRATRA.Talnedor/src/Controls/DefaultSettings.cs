/*
 * Supplies fixed defaults for drawing controls: a text colour, font and alignment; general
 * background, border, shadow and hatch colours; button colours for active, inactive and unknown
 * states; text display colours and sizes for normal and unknown states; and bar colours. Every
 * member is a static getter that builds its value on each read, so no state is shared between
 * callers. The Font and HatchBrush getters create a new disposable GDI+ object on each call, owned
 * by the caller. Every FromArgb colour has alpha 255 except BackgroundColorContainer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace FENRATRA.Talnedor.Controls
{
    public class DefaultSettings
    {
        public static System.Drawing.Color TextColor { get { return Color.Black; } }

        /// <summary>
        /// Each read allocates a new 8.25-point regular Font, so two reads never return the same
        /// instance and each one must be disposed by whoever takes it.
        /// </summary>
        public static System.Drawing.Font TextFont { get { return new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular); } }

        public static System.Windows.Forms.HorizontalAlignment TextAlignment { get { return HorizontalAlignment.Left; } }

        public static System.Drawing.Color BackgroundColor { get { return Color.FromArgb(255, 229, 224, 212); } }

        public static System.Drawing.Color BorderColor { get { return Color.FromArgb(255, 10, 10, 10); } }

        public static System.Drawing.Color ShadowColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color HatchColor { get { return Color.FromArgb(255, 240, 240, 240); } }
        
        /// <summary>
        /// The single-int overload reads its value as 0xAARRGGBB, so 0x00000000 has alpha 0: fully
        /// transparent black that paints nothing visible.
        /// </summary>
        public static System.Drawing.Color BackgroundColorContainer { get { return Color.FromArgb(0x00000000); } }

        /// <summary>
        /// This is a 25 percent hatch of black on white, with a new brush created per read and
        /// owned by the caller.
        /// </summary>
        public static System.Drawing.Drawing2D.HatchBrush BadQualityBrush { get { return new HatchBrush(HatchStyle.Percent25, Color.Black, Color.White); } }

        /// <summary>
        /// Each button state has a Start/End pair of greys: active runs from 207 to 158 and
        /// inactive from 242 to 207, so the inactive shades are lighter.
        /// </summary>
        public static System.Drawing.Color ButtonActiveBackgroundColorStart { get { return Color.FromArgb(255, 207, 207, 207); } }

        public static System.Drawing.Color ButtonActiveBackgroundColorEnd { get { return Color.FromArgb(255, 158, 158, 158); } }

        public static System.Drawing.Color ButtonActiveBorderColor { get { return Color.FromArgb(255, 112, 112, 112); } }

        public static System.Drawing.Color ButtonActiveShadowColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color ButtonActiveFontColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color ButtonInactiveBackgroundColorStart { get { return Color.FromArgb(255, 242, 242, 242); } }

        public static System.Drawing.Color ButtonInactiveBackgroundColorEnd { get { return Color.FromArgb(255, 207, 207, 207); } }

        public static System.Drawing.Color ButtonInactiveBorderColor { get { return Color.FromArgb(255, 112, 112, 112); } }

        public static System.Drawing.Color ButtonInactiveShadowColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color ButtonInactiveFontColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        /// <summary>
        /// The unknown-state start colour is mostly red (242, 10, 10), which sets it apart from the
        /// grey pairs; text displays reuse the same red and grey for their unknown state.
        /// </summary>
        public static System.Drawing.Color ButtonUnknownBackgroundColorStart { get { return Color.FromArgb(255, 242, 10, 10); } }

        public static System.Drawing.Color ButtonUnknownBackgroundColorEnd { get { return Color.FromArgb(255, 207, 207, 207); } }

        public static System.Drawing.Color ButtonUnknownBorderColor { get { return Color.FromArgb(255, 112, 112, 112); } }

        public static System.Drawing.Color ButtonUnknownShadowColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color ButtonUnknownFontColor { get { return Color.FromArgb(255, 0, 0, 0); } }


        /// <summary>
        /// Normal text displays use white for both the start and end colours, so the pair gives a
        /// flat white fill.
        /// </summary>
        public static System.Drawing.Color TextDisplayBackgroundColorStart { get { return Color.FromArgb(255, 255, 255, 255); } }

        public static System.Drawing.Color TextDisplayBackgroundColorEnd { get { return Color.FromArgb(255, 255, 255, 255); } }

        public static System.Drawing.Color TextDisplayBorderColor { get { return Color.FromArgb(255, 112, 112, 112); } }

        public static System.Drawing.Color TextDisplayShadowColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color TextDisplayFontColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        /// <summary>
        /// The sizes are unsigned: border width 1, radius 2 and shadow distance 0.
        /// </summary>
        public static System.UInt32 TextDisplayBorderWidth { get { return 1; } }

        public static System.UInt32 TextDisplayRadius { get { return 2; } }

        public static System.UInt32 TextDisplayShadowDistance { get { return 0; } }

        public static System.Drawing.Color TextDisplayUnknownBackgroundColorStart { get { return Color.FromArgb(255, 242, 10, 10); } }

        public static System.Drawing.Color TextDisplayUnknownBackgroundColorEnd { get { return Color.FromArgb(255, 207, 207, 207); } }

        public static System.Drawing.Color TextDisplayUnknownBorderColor { get { return Color.FromArgb(255, 112, 112, 112); } }

        public static System.Drawing.Color TextDisplayUnknownShadowColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color TextDisplayUnknownFontColor { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static System.Drawing.Color BarBackColor { get { return Color.Black; } }

        public static System.Drawing.Color BarValueColor { get { return Color.Green; } }
    }
}
