/*
 * Operator client contract for showing a login dialog, optionally at a given screen position,
 * logging off, holding the current user name and checking permission sets.
 */
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    [ApiDoc()]
    public interface IAuthenticationService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        event EventHandler UserChanged;
        string CurrentUserName { get; set; }
        bool DisplayLoginDialog();
        bool DisplayLoginDialog(bool atMousePosition, uint x, uint y);
        void Logoff();
        bool IsAuthorized(IPermissionSet _ps);
    }
}
