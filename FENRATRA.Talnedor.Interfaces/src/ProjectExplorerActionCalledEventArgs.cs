/*
 * Passes the project explorer items an action was called on, with the action's name.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public delegate void ProjectExplorerActionCalledEventHandler(List<IBaseObject> items, string action);
}
