using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>A text box for editing inside a grid cell: it takes the focus with its text selected.</summary>
    public class CellTextBox : TextBox
    {
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }
    }

    /// <summary>A colour picker for a grid cell; the display options are kept as set.</summary>
    public class ColorBox : XamColorPicker
    {
        public bool AreStandardColorsShown { get; set; }

        public bool IsColorPreviewShown { get; set; }

        public bool IsCustomColorsShown { get; set; }

        public bool ShowArrow { get; set; }
    }
}
