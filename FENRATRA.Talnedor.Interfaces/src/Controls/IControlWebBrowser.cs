/*
 * Adds only a URL string to the shared control members.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlWebBrowser : IControlLogic
    {
        string URL { get; set; }
    }
}
