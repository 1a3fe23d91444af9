/*
 * Passes the manager behind a system folder selected in the project explorer.
 */
namespace FENRATRA.Talnedor
{
    public delegate void ProjectExplorerSystemFolderSelectedEventHandler(IBaseManager manager);
}
