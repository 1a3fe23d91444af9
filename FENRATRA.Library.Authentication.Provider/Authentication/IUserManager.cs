using System;
using System.Collections.Generic;

namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// The administration side of a back end: contexts, roles, users and their secrets.
    /// </summary>
    public interface IUserManager : IDisposable
    {
        void InitializeFromConfiguration(string _managerType, Dictionary<string, string> _settings);

        bool ContextExsists(string _name);
        List<ContextInfo> GetRootContexts();
        Context AddRootContext(ContextInfo _context);
        Context GetContext(string _name);
        void UpdateContext(Context _context, ContextInfo _info);
        void DeleteContext(Context _context, Identifier _by);

        User AddUser(User _user, string _password, Context _context);
        void DeleteUser(User _user, Context _context, Identifier _by);
        void UpdateUser(User _user, Context _context);
        User RefreshUser(User _user, Context _context);
        void SetPassword(User _user, string _password, Context _context, ValidationType _vt, Identifier _by);
        bool CheckPassword(User _user, string _password, Context _context);

        Role AddRole(Role _role, Context _context);
        void DeleteRole(Role _role, Context _context, Identifier _by);
        void UpdateRole(Role _role, Context _context);
    }
}
