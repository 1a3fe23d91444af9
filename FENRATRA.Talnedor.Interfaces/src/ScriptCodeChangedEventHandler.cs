/*
 * Notifies that script code changed, passing only the sender object.
 */
namespace FENRATRA.Talnedor
{
    public delegate void ScriptCodeChangedEventHandler(object sender);
}
