/*
 * Event data for logon notifications: the user, whether the user or their roles changed, and a
 * LogonSuccess flag. The flag starts as true and is the only property that code outside derived
 * types can set.
 */
using System;

namespace FENRATRA.Library.Authentication.Provider
{
    public delegate void UserLoggedonEventHandler(object sender, UserLoggedonEventArg e);

    public class UserLoggedonEventArg : EventArgs
    {
        public User User { get; protected set; }
        public bool UserChanged { get; protected set; }
        public bool RolesChanged {get; protected set;}
        public bool LogonSuccess { get; set; }

        public UserLoggedonEventArg(User _user, bool _userChanged, bool _rolesChanged)
        {
            User = _user;
            UserChanged = _userChanged;
            RolesChanged = _rolesChanged;
            LogonSuccess = true;
        }
    }
}
