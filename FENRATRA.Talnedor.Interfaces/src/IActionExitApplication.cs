/*
 * Action contract with one flag that controls showing a confirmation message.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionExitApplication : IBaseAction
    {
        bool DisplayConfirmationMessage { get; set; }
    }
}
