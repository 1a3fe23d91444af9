/*
 * Event data for logoff notifications. It carries the user, the reason and a success flag that
 * starts as true.
 */
using System;
using FENRATRA.Library.Authentication;

namespace FENRATRA.Library.Authentication.Provider
{
    public delegate void UserLoggedoffEventHandler(object sender, UserLoggedoffEventArg e);

    public class UserLoggedoffEventArg : EventArgs
    {
        public User User { get; protected set; }
        public LogoffReason LogoffReason { get; protected set; }
        public bool LogoffSuccess { get; set; }
        public UserLoggedoffEventArg(User _user, LogoffReason _r)
        {
            User = _user;
            // LogoffSuccess is the only property handlers can change, since the others have
            // protected setters.
            LogoffSuccess = true;
            LogoffReason = _r;
        }
    }
}
