/*
 * Sets or reads the cursor position and sends mouse event flags.
 */
namespace FENRATRA.Talnedor
{
    public interface IMouseOperations
    {
        void SetCursorPosition(int x, int y);
        void SetCursorPosition(IMousePoint point);
        IMousePoint GetCursorPosition();
        void MouseEvent(MouseEventFlags value);
    }
}
