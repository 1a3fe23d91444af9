/*
 * Action contract with default X and Y values and a flag for display at the mouse position.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionOpenLoginForm : IBaseAction
    {
        uint DefaultX { get; set; }
        uint DefaultY { get; set; }
        bool DisplayAtMousePosition { get; set; }
    }
}
