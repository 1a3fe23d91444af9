using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRATRA.Talnedor.StatePlayer
{
    /// <summary>
    /// The thumb of the horizontal scrollbar. It leaves mouse presses unhandled, so that a press
    /// reaches the scroll area, which starts the drag.
    /// </summary>
    public class ScrollIndicator : Border
    {
        public ScrollIndicator()
        {
            BorderBrush = SystemColors.ControlDarkBrush;
            BorderThickness = new Thickness(1);
        }
    }
}
