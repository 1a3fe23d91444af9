/*
 * Holds a set of Windows Forms AnchorStyles flags in the Anchor dependency property and exposes
 * each of the four edges as its own bool property. Each bool getter tests its flag through
 * IsAnchor, and each setter rewrites Anchor through SetAnchor, so Anchor stays the single store
 * for all four edges.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for AnchorEditor.xaml
    /// </summary>
    public partial class AnchorEditor : System.Windows.Controls.UserControl
    {
        public AnchorEditor() { InitializeComponent(); }

        /// <summary>
        /// Registered with AnchorStyles.None as the default, so every edge reads false until
        /// something sets Anchor.
        /// </summary>
        public static readonly DependencyProperty AnchorProperty =
                     DependencyProperty.Register("Anchor", typeof(AnchorStyles), typeof(AnchorEditor),
                        new UIPropertyMetadata(AnchorStyles.None));

        public AnchorStyles Anchor
        {
            get { return (AnchorStyles)GetValue(AnchorProperty); }
            set { SetValue(AnchorProperty, value); }
        }

        public bool IsAnchorLeft
        {
            get { return IsAnchor(AnchorStyles.Left); }
            set { SetAnchor(value, AnchorStyles.Left); }
        }

        public bool IsAnchorRight
        {
            get { return IsAnchor(AnchorStyles.Right); }
            set { SetAnchor(value, AnchorStyles.Right); }
        }

        public bool IsAnchorTop
        {
            get { return IsAnchor(AnchorStyles.Top); }
            set { SetAnchor(value, AnchorStyles.Top); }
        }

        public bool IsAnchorBottom
        {
            get { return IsAnchor(AnchorStyles.Bottom); }
            set { SetAnchor(value, AnchorStyles.Bottom); }
        }

        /// <summary>
        /// Sets or clears one flag and keeps the others: with Anchor at Top|Left, clearing Left
        /// gives Top, and setting Left again gives Top|Left.
        /// </summary>
        private void SetAnchor(bool value, AnchorStyles anchorStyle)
        {
            if (value)
                Anchor |= anchorStyle;
            else
                Anchor &= ~anchorStyle;
        }

        private bool IsAnchor(AnchorStyles anchorStyle)
        { return (Anchor & anchorStyle) == anchorStyle; }
    }
}
