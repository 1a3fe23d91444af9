/*
 * Client script collection that imports a script file and joins all scripts into one string.
 */
namespace FENRATRA.Talnedor
{
    public interface IClientScriptManager : IBaseManagerCollection
    {
        string ConcatenateAllScripts();
        IClientScript ImportScript(string fileName);
    }
}
