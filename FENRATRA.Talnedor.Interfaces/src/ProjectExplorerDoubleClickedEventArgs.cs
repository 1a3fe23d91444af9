/*
 * Passes the double-clicked project explorer item, typed only as object.
 */
namespace FENRATRA.Talnedor
{
    public delegate void ProjectExplorerDoubleClickedEventHandler(object item);
}
