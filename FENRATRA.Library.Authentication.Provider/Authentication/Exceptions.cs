using System;

namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// Base of every error the authentication libraries report; Code says which.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public ErrorCode Code { get; protected set; }

        public AuthenticationException(ErrorCode _code, string _message) : base(_message)
        {
            Code = _code;
        }

        public AuthenticationException(ErrorCode _code, string _message, Exception _inner) : base(_message, _inner)
        {
            Code = _code;
        }
    }

    /// <summary>The credentials or the user's state refused a logon.</summary>
    public class LogonFailedException : AuthenticationException
    {
        public LogonFailedException(ErrorCode _code, string _message) : base(_code, _message) { }
    }

    /// <summary>The caller asked for something the rules forbid or passed a bad value.</summary>
    public class CallerErrorException : AuthenticationException
    {
        public CallerErrorException(ErrorCode _code, string _message) : base(_code, _message) { }
    }

    /// <summary>The user lacks the role(s) an action needs.</summary>
    public class UserNotAuthorizedException : AuthenticationException
    {
        public UserNotAuthorizedException(ErrorCode _code, string _message) : base(_code, _message) { }
    }

    public static class MessageFactory
    {
        public const string LogonFailed = "Logon failed";
    }

    public static class ExceptionFactory
    {
        public static AuthenticationException ProviderError(string _message, string _detail)
        {
            return new AuthenticationException(ErrorCode.ProviderError, _message + ". " + _detail);
        }

        public static AuthenticationException ProviderError(string _message, Exception _inner)
        {
            return new AuthenticationException(ErrorCode.ProviderError, _message, _inner);
        }

        public static LogonFailedException UserDisabled(string _name)
        {
            return new LogonFailedException(ErrorCode.UserDisabled, "User [" + _name + "] is disabled.");
        }

        public static LogonFailedException UserDeleted(string _name)
        {
            return new LogonFailedException(ErrorCode.UserDeleted, "User [" + _name + "] is deleted.");
        }

        public static LogonFailedException UserLocked(string _name)
        {
            return new LogonFailedException(ErrorCode.UserLocked, "User [" + _name + "] is locked.");
        }

        public static UserNotAuthorizedException NotAuthorized(string _name, string _roles)
        {
            return new UserNotAuthorizedException(ErrorCode.NotAuthorized, "User [" + _name + "] is not authorized for [" + _roles + "].");
        }

        public static UserNotAuthorizedException AdminUserNotLoggedIn()
        {
            return new UserNotAuthorizedException(ErrorCode.AdminNotLoggedIn, "No administrator is logged on.");
        }

        public static AuthenticationException UserManagerOperationFault(Exception _inner)
        {
            return new AuthenticationException(ErrorCode.OperationFault, "User manager operation failed.", _inner);
        }

        public static CallerErrorException ContextReadOnly(string _name, Context _context)
        {
            return new CallerErrorException(ErrorCode.ContextReadOnly, "Context [" + _name + "] is read-only.");
        }

        public static CallerErrorException ContextNoDelete(string _name, Context _context)
        {
            return new CallerErrorException(ErrorCode.ContextNoDelete, "Context [" + _name + "] may not be deleted.");
        }

        public static CallerErrorException UserReadOnly(string _name)
        {
            return new CallerErrorException(ErrorCode.UserReadOnly, "User [" + _name + "] is read-only.");
        }

        public static CallerErrorException RoleReadOnly(string _name)
        {
            return new CallerErrorException(ErrorCode.RoleReadOnly, "Role [" + _name + "] is read-only.");
        }
    }
}
