/*
 * Wraps a pluggable user-store backend behind one class that checks the caller, records who made a
 * change and keeps in-memory Context objects in step. The backend is chosen from a
 * semicolon-separated settings string and loaded by reflection. InitializeFromConfiguration must
 * run first: it picks the backend type, builds a key/value map for it, creates the default context
 * with an admin role and user when missing, and initializes an internally owned
 * AuthenticationProvider. Mutating calls pass ValidatePlatformAdmin, call the backend, then update
 * the local Context lists only after the backend succeeds. Each method rethrows
 * AuthenticationException unchanged and wraps any other exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENRATRA.Library.Authentication;
using FENRATRA.Library;
using System.Reflection;
using System.Configuration;

namespace FENRATRA.Library.Authentication.Provider
{
    public class UserManager : IDisposable
    {
        /// <summary>
        /// Backend kinds. Settings tokens map onto them in InitializeFromConfiguration, e.g.
        /// WINDOWSSERVER gives WindowsMachine and WINDOWSADLDS gives WindowsADAM. NotSpecified, the
        /// default, means no token matched and makes initialization throw.
        /// </summary>
        public enum ManagerType
        {
            NotSpecified = 0,
            FENRATRAAuthenticationService,
            FENRATRAAuthenticationBasic,
            FENRATRAAuthenticationDatabase,
            WindowsDomain,
            WindowsMachine,
            WindowsADAM
        }

        /// <summary>
        /// Backend that does the actual storage work. It is null until InitializeFromConfiguration
        /// loads it, and Dispose sets it back to null.
        /// </summary>
        private IUserManager m_UserManager;
        public ManagerType UserManagerType { get; protected set; }
        /// <summary>
        /// True when the constructor created Authorizer itself. Only then does Dispose dispose it
        /// and InitializeFromConfiguration initialize it.
        /// </summary>
        private bool m_InternalAutorizer = false;
        public string DefaultContext { get; protected set; }
        public AuthenticationProvider Authorizer { get; protected set; }
        public string PlatformAdminRole { get; set; }
        /// <summary>
        /// Off by default, so ValidatePlatformAdmin then only requires some logged-in user. When
        /// on, that user must also be authorized for PlatformAdminRole.
        /// </summary>
        public bool CheckIsPlatformAdmin { get; set; }

        /// <summary>
        /// Passes a null provider so the main constructor builds and owns one.
        /// </summary>
        public UserManager(string _defaultContext = "Talnedor")
            : this((AuthenticationProvider)null, _defaultContext)
        {
        }

        public UserManager(AuthenticationProvider _provider, string _defContext)
        {
            Authorizer = _provider;
            DefaultContext = _defContext;
            PlatformAdminRole = "PlatformAdmin";
            // With no provider supplied, one is created here and flagged as owned, so its lifetime
            // is tied to this manager.
            if (Authorizer == null)
            {
                Authorizer = new AuthenticationProvider();
                m_InternalAutorizer = true;
            }
        }

        public virtual void Dispose()
        {
            if (m_UserManager != null)
            {
                m_UserManager.Dispose();
                m_UserManager = null;
            }

            // A provider handed in by the caller is not disposed; the reference is cleared either
            // way.
            if (Authorizer != null && m_InternalAutorizer)
            {
                Authorizer.Dispose();
            }
            Authorizer = null;
        }

        /// <summary>
        /// Guard for changes. Throws when no one is logged in, or when CheckIsPlatformAdmin is on
        /// and the current user lacks PlatformAdminRole.
        /// </summary>
        protected void ValidatePlatformAdmin()
        {
            if (Authorizer.CurrentUser == null || (CheckIsPlatformAdmin && !Authorizer.CurrentUser.IsAuthorized(PlatformAdminRole)))
            {
                throw ExceptionFactory.AdminUserNotLoggedIn();
            }
        }

        /// <summary>
        /// Expects segments like "Provider=WindowsDomain;DefaultContext=Main". Any failure other
        /// than an AuthenticationException is rethrown as an AuthenticationException with
        /// ErrorCode.ConfigureFault, keeping the original as the inner exception.
        /// </summary>
        public void InitializeFromConfiguration(string _settings)
        {
            try
            {
                string[] ss = _settings.Split(new char[] {';'});
                // Takes the first segment whose text contains PROVIDER in any letter case, in key
                // or value. For the example above that is "Provider=WindowsDomain".
                string item = ss.Where(t => t.ToUpper().Contains("PROVIDER")).FirstOrDefault();
                if (string.IsNullOrEmpty(item))
                {
                    throw new Exception("Configuration Error. User authentication PROVIDER = not found");
                }
                
                int n = item.IndexOf('=');
                // Needs an '=' that is not the last character, so "Provider=" fails here. For
                // "Provider=WindowsDomain" n is 8 and the token becomes WINDOWSDOMAIN.
                if (n < 0 || n >= item.Length - 1)
                {
                    throw new Exception("Configuration Fromat Error.");
                }
                string strManagerType = item.Substring(n + 1).Trim().ToUpper();
                if (string.IsNullOrEmpty(strManagerType))
                {
                    throw new Exception("UserAuthenticationProvider element not found under <AppSettings> in configuration file. (app.config)");
                }

                // Tokens are matched exactly after upper-casing. An unknown token leaves
                // UserManagerType unchanged.
                if (strManagerType.ToUpper() == "WINDOWSDOMAIN")
                {
                    UserManagerType = ManagerType.WindowsDomain;
                }
                else if (strManagerType.ToUpper() == "WINDOWSSERVER")
                {
                    UserManagerType = ManagerType.WindowsMachine;
                }
                else if (strManagerType.ToUpper() == "WINDOWSADLDS")
                {
                    UserManagerType = ManagerType.WindowsADAM;
                }
                else if (strManagerType.ToUpper() == "BCSAUTHENTICATIONSERVICE")
                {
                    UserManagerType = ManagerType.FENRATRAAuthenticationService;
                }
                else if (strManagerType.ToUpper() == "BCSAUTHENTICATIONBASIC")
                {
                    UserManagerType = ManagerType.FENRATRAAuthenticationBasic;
                }
                else if (strManagerType.ToUpper() == "BCSAUTHENTICATIONDATABASE")
                {
                    UserManagerType = ManagerType.FENRATRAAuthenticationDatabase;
                }
                if (UserManagerType == ManagerType.NotSpecified)
                {
                    throw new Exception("Not supported User Manager type. [" + strManagerType + "]");
                }

                // Builds the backend's settings map. Keys are trimmed and upper-cased and values
                // are trimmed. A segment without '=' becomes a key with an empty value, empty
                // segments are dropped, and a repeated key keeps its last value. The example
                // yields PROVIDER and DEFAULTCONTEXT.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                foreach (string s in ss)
                {
                    n = s.IndexOf('=');
                    string left = s.Trim();
                    string right = string.Empty;
                    if (n > 0)
                    {
                        left = s.Substring(0, n).Trim();
                        if (n < s.Length - 1)
                        {
                            right = s.Substring(n + 1).Trim();
                        }
                    }
                    if (!string.IsNullOrEmpty(left))
                    {
                        dic[left.ToUpper()] = right;
                    }
                }

                // Each backend kind names an assembly and a class. All three Windows kinds share
                // one implementation and are passed the token as given.
                string assemblyName = null;
                string className = null;
                if (UserManagerType == ManagerType.FENRATRAAuthenticationBasic)
                {
                    assemblyName = "FENRATRA.Library.Authentication.Basic";
                    className = "FENRATRA.Library.Authentication.Basic.UserManager";
                }
                else if (UserManagerType == ManagerType.FENRATRAAuthenticationService)
                {
                    assemblyName = "FENRATRA.Library.AuthenticationServiceClient";
                    className = "FENRATRA.Library.Authentication.Client.UserManager";
                }
                else if (UserManagerType == ManagerType.FENRATRAAuthenticationDatabase)
                {
                    assemblyName = "FENRATRA.Library.Authentication.Database";
                    className = "FENRATRA.Library.Authentication.Database.UserManager";
                }
                else if (UserManagerType == ManagerType.WindowsADAM
                    || UserManagerType == ManagerType.WindowsDomain
                    || UserManagerType == ManagerType.WindowsMachine)
                {
                    assemblyName = "FENRATRA.AuthenticationWindows";
                    className = "FENRATRA.Library.Authentication.Windows.WindowsUserManager";
                }

                if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(className))
                {
                    // Loads the assembly by name and creates the class through its parameterless
                    // constructor. If the type is not found or does not implement IUserManager,
                    // m_UserManager is null and the backend setup below is skipped.
                    Assembly assembly = Assembly.Load(assemblyName);
                    m_UserManager = assembly.CreateInstance(className) as IUserManager;
                }

                if (m_UserManager != null)
                {
                    m_UserManager.InitializeFromConfiguration(strManagerType, dic);
                    // A DEFAULTCONTEXT setting replaces the name given to the constructor before
                    // the existence check below uses it.
                    if (dic.ContainsKey("DEFAULTCONTEXT"))
                    {
                        DefaultContext = dic["DEFAULTCONTEXT"];
                    }
                    string defPassword = null;
                    if (dic.ContainsKey("DEFAULTPASSWORD"))
                    {
                        defPassword = dic["DEFAULTPASSWORD"];
                    }
                    // Runs when the store has no default context. It creates that root context, a
                    // PlatformAdminRole role in it, and an Admin user holding the role. The
                    // protected overloads are called with validation off, because no administrator
                    // can be logged in yet, and they keep the UpdatedBy values set here.
                    if (!ContextExists(DefaultContext))
                    {
                        Context newContext = null;
                        bool success = false;
                        try
                        {
                            newContext = AddRootContext(new ContextInfo { 
                                Name = DefaultContext,
                                UpdatedBy = IdentifierFactory.InernalUaer}, false);

                            Role role = new Role(PlatformAdminRole)
                            {
                                Description = "Automaticaly created role",
                                DisplayName = "Platform Administrator",
                                UpdatedBy = IdentifierFactory.InernalUaer
                            };
                            role = AddRole(role, newContext, false);
                            
                            User user = new User("Admin")
                            {
                                Description = "Automatically created administrator",
                                UpdatedBy = IdentifierFactory.InernalUaer
                            };
                            user.Roles.Add(role);
                            bool r = false;
                            try
                            {
                                // Uses DEFAULTPASSWORD when configured, else a built-in default.
                                // If the backend reports UserExists, the add is repeated once with
                                // an empty password; any other AuthenticationException propagates.
                                AddUser(user, defPassword != null ? defPassword : "Admin", newContext, false);
                            }
                            catch (AuthenticationException ex)
                            {
                                if (ex.Code == ErrorCode.UserExists)
                                {
                                    r = true;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            if (r)
                            {
                                AddUser(user, string.Empty, newContext, false);
                            }

                            success = true;
                        }
                        finally
                        {
                            // If any step threw after the context was created, the context is
                            // deleted again, so the next initialization finds it missing and runs
                            // this setup anew. The original exception still propagates.
                            if (!success && newContext != null)
                            {
                                m_UserManager.DeleteContext(newContext, new Identifier() { Text = "System" });
                            }
                        }
                    }
                }

                // Only a provider this manager created is initialized, with the same settings
                // string, and only if it is not initialized yet.
                if (Authorizer != null && m_InternalAutorizer && !Authorizer.IsInitialized)
                {
                    Authorizer.InitializeFromConfiguration(_settings);
                }
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new AuthenticationException(ErrorCode.ConfigureFault, "User Manager Initialization Failed!", ex);
            }
        }
        
        /// <summary>
        /// Null or empty names fall back to DefaultContext. This requires
        /// InitializeFromConfiguration to have loaded the backend.
        /// </summary>
        public bool ContextExists(string _name)
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = DefaultContext;
            }
            try
            {
                return m_UserManager.ContextExsists(_name);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// Read-only queries like this one skip ValidatePlatformAdmin. Non-authentication errors
        /// are wrapped by ExceptionFactory.UserManagerOperationFault, and the same pattern repeats
        /// in the methods below.
        /// </summary>
        public List<ContextInfo> GetRootContexts()
        {
            try
            {
                return m_UserManager.GetRootContexts();
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// Public entry point with validation on, so a platform admin check runs and UpdatedBy is
        /// set to the current user's id.
        /// </summary>
        public Context AddRootContext(ContextInfo _context)
        {
            return AddRootContext(_context, true);
        }

        /// <summary>
        /// With _validate false, the caller's UpdatedBy is kept and no login is needed.
        /// Initialization creates the default context this way.
        /// </summary>
        protected Context AddRootContext(ContextInfo _context, bool _validate)
        {
            if (_validate)
            {
                ValidatePlatformAdmin();
                _context.UpdatedBy = Authorizer.CurrentUser.UserId;
            }

            try
            {
                return m_UserManager.AddRootContext(_context);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        public Context GetContext(string _name)
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = DefaultContext;
            }
            try
            {
                var context = m_UserManager.GetContext(_name);
                // Works on a new Context built from the backend's result. It then normalizes each
                // user's roles against that context before returning it.
                context = new Context(context);
                foreach (var user in context.Users)
                {
                    DataProcessor.NormalizeRoles(user, context);
                }

                return context;
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }

        }

        /// <summary>
        /// The backend is updated first, and the local object takes the new info only after that
        /// succeeds. A failure therefore leaves _context unchanged apart from UpdatedBy.
        /// </summary>
        public void UpdateContext(Context _context, ContextInfo _info)
        {
            ValidatePlatformAdmin();
            _context.UpdatedBy = Authorizer.CurrentUser;
            if (_context.IsReadOnly)
            {
                throw ExceptionFactory.ContextReadOnly(_context.Name, _context);
            }
            try
            {
                m_UserManager.UpdateContext(_context, _info);
                _context.Update(_info);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// Refuses, in this order, the current user's own context, a read-only context and a
        /// no-delete context. Only then does it ask the backend to delete, with the current user's
        /// id as the actor.
        /// </summary>
        public void RemoveContext(Context _context)
        {
            ValidatePlatformAdmin();
            if (Authorizer.CurrentUser.ContextId == _context)
            {
                throw new CallerErrorException(ErrorCode.NotBelongToContext, "Unable to delete context of current user.");
            }
            if (_context.IsReadOnly)
            {
                throw ExceptionFactory.ContextReadOnly(_context.DisplayName, _context);
            }
            if (_context.IsNoDelete)
            {
                throw ExceptionFactory.ContextNoDelete(_context.DisplayName, _context);
            }
            try
            {
                m_UserManager.DeleteContext(_context, Authorizer.CurrentUser.UserId);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        public User AddUser(User _user, string _password, Context _context)
        {
            return AddUser(_user, _password, _context, true);
        }

        /// <summary>
        /// Validation works as in AddRootContext. On success, the user returned by the backend is
        /// appended to _context.Users.
        /// </summary>
        protected User AddUser(User _user, string _password, Context _context, bool _validate)
        {
            if (_validate)
            {
                ValidatePlatformAdmin();
                _user.UpdatedBy = Authorizer.CurrentUser.UserId;
            }
            try
            {
                User u = m_UserManager.AddUser(_user, _password, _context);
                _context.Users.Add(u);
                return _user;
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// Refuses to delete the logged-in user, a user tied to another context (a null ContextId
        /// passes) or a read-only user. The local list is trimmed only after the backend delete
        /// succeeds.
        /// </summary>
        public void DeleteUser(User _user, Context _context)
        {
            ValidatePlatformAdmin();
            if (Authorizer.CurrentUser == _user)
            {
                throw new CallerErrorException(ErrorCode.InvalidParameter, "Unable to delete current user.");
            }
            if (_user.ContextId != null && _user.ContextId != _context)
            {
                throw new CallerErrorException(ErrorCode.NotBelongToContext, "User does not belong to the context specified.");
            }
            if (_user.IsReadOnly)
            {
                throw ExceptionFactory.UserReadOnly(_user.DisplayName);
            }
            try
            {
                m_UserManager.DeleteUser(_user, _context, Authorizer.CurrentUser.UserId);
                _context.Users.Remove(_user);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// UpdatedBy is set to the current user's id before the backend call; the local Context is
        /// not touched here.
        /// </summary>
        public void UpdateUser(User _user, Context _context)
        {
            ValidatePlatformAdmin();
            if (_user.IsReadOnly)
            {
                throw ExceptionFactory.UserReadOnly(_user.DisplayName);
            }
            try
            {
                _user.UpdatedBy = Authorizer.CurrentUser.UserId;
                m_UserManager.UpdateUser(_user, _context);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// No admin check. Fetches a fresh copy from the backend, normalizes its roles, and puts it
        /// into _context.Users in place of the passed object, which is no longer in the list
        /// afterwards.
        /// </summary>
        public User RefreshUser(User _user, Context _context)
        {
            try
            {
                var x = m_UserManager.RefreshUser(_user, _context);
                DataProcessor.NormalizeRoles(x, _context);
                _context.Users.Remove(_user);
                _context.Users.Add(x);
                return x;
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// _vt defaults to ValidationType.Input and is passed through with the current user's id as
        /// the acting identity.
        /// </summary>
        public void SetPassword(User _user, string _password, Context _context, ValidationType _vt = ValidationType.Input)
        {
            ValidatePlatformAdmin();
            try
            {
                m_UserManager.SetPassword(_user, _password, _context, _vt, Authorizer.CurrentUser.UserId);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// No admin check and no logged-in user needed; the result comes straight from the backend.
        /// </summary>
        public bool CheckPassword(User _user, string _password, Context _context)
        {
            try
            {
                return m_UserManager.CheckPassword(_user, _password, _context);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        public Role AddRole(Role _role, Context _context)
        {
            return AddRole(_role, _context, true);
        }

        /// <summary>
        /// Validation works as in AddRootContext. The role object returned by the backend, not the
        /// one passed in, is cached in _context.Roles and returned.
        /// </summary>
        protected Role AddRole(Role _role, Context _context, bool _validate)
        {
            if (_validate)
            {
                ValidatePlatformAdmin();
                _role.UpdatedBy = Authorizer.CurrentUser.UserId;
            }
            try
            {
                var r = m_UserManager.AddRole(_role, _context);
                _context.Roles.Add(r);
                return r;
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// After the backend delete succeeds, the role is removed from every user in the context
        /// and then from the context's role list, so the cached objects stay consistent.
        /// </summary>
        public void DeleteRole(Role _role, Context _context)
        {
            ValidatePlatformAdmin();
            if (_role.IsReadOnly)
            {
                throw ExceptionFactory.RoleReadOnly(_role.Name);
            }
            try
            {
                m_UserManager.DeleteRole(_role, _context, Authorizer.CurrentUser.UserId);
                foreach (var u in _context.Users)
                {
                    u.Roles.Remove(_role);
                }
                _context.Roles.Remove(_role);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }

        /// <summary>
        /// Only the backend is updated; the Role object passed in already carries the changes.
        /// </summary>
        public void UpdateRole(Role _role, Context _context)
        {
            ValidatePlatformAdmin();
            _role.UpdatedBy = Authorizer.CurrentUser;
            if (_role.IsReadOnly)
            {
                throw ExceptionFactory.RoleReadOnly(_role.Name);
            }
            try
            {
                m_UserManager.UpdateRole(_role, _context);
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.UserManagerOperationFault(ex);
            }
        }
        
    
    }
}
