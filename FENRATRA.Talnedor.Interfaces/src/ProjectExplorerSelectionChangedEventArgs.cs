/*
 * Passes the list of project explorer items a selection change reports.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public delegate void ProjectExplorerSelectionChangedEventHandler(List<IBaseObject> items);
}
