/*
 * Action contract naming a window, whether it opens modal, and its default X and Y values or
 * mouse-position placement flag.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionOpenWindow : IBaseAction
    {
        bool IsModal { get; set; }
        IWindow Window { get; set; }
        uint DefaultX { get; set; }
        uint DefaultY { get; set; }
        bool DisplayAtMousePosition { get; set; }
    }
}
