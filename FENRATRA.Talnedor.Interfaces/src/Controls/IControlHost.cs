/*
 * Adds an assembly path, class name and parameter string to the shared control members.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlHost : IControlLogic
    {
        string AssemblyPathName { get; set; }
        string ClassName { get; set; }
        string Parameters { get; set; }
    }
}
