/*
 * Reports a script operation's outcome as a single success flag.
 */
namespace FENRATRA.Talnedor
{
    public delegate void ScriptEventHandler(bool success);   
}
