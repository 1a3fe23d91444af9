using System.Collections.ObjectModel;
using System.Windows;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Supports objects that are able to manage a set of permissions.
    /// </summary>
    public interface IPermissionSet
    {
        /// <summary>
        /// Settable collection; replacing it swaps the whole permission set instead of editing
        /// items.
        /// </summary>
        ObservableCollection<IPermission> Permissions { get; set; }
    }
}
