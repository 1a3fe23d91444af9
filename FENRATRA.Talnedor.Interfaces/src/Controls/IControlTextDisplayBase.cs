/*
 * Shared base of the numeric, property and text display controls. It holds a read-only flag, a
 * settable permission list beside a get-only permission set, and a log option for value changes.
 */
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlTextDisplayBase : ISingleStateControlLogic
    {
        bool IsReadOnly { get; set; }
        ObservableCollection<IPermission> Permissions { get; set; }
        IPermissionSet PermissionSet { get; }
        bool OnValueChangedEventLogEnabled { get; set; }
        string OnValueChangedEventLogText { get; set; }
    }
}
