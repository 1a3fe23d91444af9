/*
 * Wraps an inner IAuthenticationProvider, chosen and loaded by assembly name from a
 * semicolon-separated settings string or handed in directly, and keeps one logged-on user, a cache
 * of extra authorized users and an auto-logoff countdown around it. Logon asks the inner provider
 * for the user, rejects disabled, deleted or locked accounts, strips unusable roles and lets
 * UserLoggedon subscribers refuse before CurrentUser is kept; Logoff lets UserLoggedoff
 * subscribers refuse and then tells the inner provider. A thread-pool timer ticks every 30
 * seconds, counts m_TimeToAutoLogoff down and logs the user off when it reaches zero, and Logon
 * restarts the count. Logon, Logoff and second-user authorization serialize on m_SyncLock, and the
 * privilege checks scope an AutoReleaseLock over it; the user cache has its own lock on the list.
 * An inner provider must be set by InitializeFromConfiguration,
 * InitializeFromEncriptedConfiguration or InitializeFromInterface before Logon can succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Reflection;
using FENRATRA.Library.Authentication;
using FENRATRA.Library.Threading;

namespace FENRATRA.Library.Authentication.Provider
{
    public class AuthenticationProvider : IDisposable
    {
        // in milliseconds
        protected const int m_AutoLogoffTimerInterval = 30 * 1000;

        private Mutex m_ThreadLock;

        /// <summary>
        /// Inner provider that does the real authentication; null until an initialize method sets
        /// it, and disposed together with this object.
        /// </summary>
        private IAuthenticationProvider m_Provider;

        /// <summary>
        /// The user that the latest Logon replaced, or the user removed by the latest Logoff; may
        /// be null.
        /// </summary>
        protected User m_LastUser;

        /// <summary>
        /// Raised inside Logon while m_SyncLock is held, after CurrentUser is set; a subscriber
        /// that throws or leaves LogonSuccess false makes the logon fail and restores the previous
        /// user.
        /// </summary>
        public event UserLoggedonEventHandler UserLoggedon;
        /// <summary>
        /// Raised inside Logoff under m_SyncLock before the inner provider is told; its
        /// LogoffSuccess decides whether the user is actually logged off.
        /// </summary>
        public event UserLoggedoffEventHandler UserLoggedoff;

        /// <summary>
        /// Created with no schedule; the AutoLogoffInterval setter starts it on the 30-second tick
        /// or stops it.
        /// </summary>
        protected System.Threading.Timer m_AutoLogoffTimer;
        /// <summary>
        /// Auto-logoff period in milliseconds; 0 means the user stays logged on.
        /// </summary>
        protected int m_AutoLogoffInterval;

        /// <summary>
        /// Milliseconds left before automatic logoff. It is changed through Interlocked because the
        /// timer callback runs on a thread-pool thread while callers may reset it. It holds
        /// int.MaxValue when the period is 0.
        /// </summary>
        protected int m_TimeToAutoLogoff;

        /// <summary>
        /// Serializes Logon, Logoff, configuration and second-user authorization. A Mutex is owned
        /// by the thread that took it, so the same thread must release it, which each method does
        /// in finally or a using block.
        /// </summary>
        protected Mutex m_SyncLock;

        /// <summary>
        /// Users added by CacheAuthorizedUser besides the current user; guarded by locking the list
        /// itself, not m_SyncLock, and emptied by every Logon that gets past its argument checks
        /// and by each successful Logoff.
        /// </summary>
        protected List<User> m_UserCache;

        #region Public Properties

        /// <summary>
        /// Authentication provider is initialized and ready for operation
        /// </summary>
        public bool IsInitialized
        {
            get;
            protected set;
        }

        /// <summary>
        /// Type of authentication provider
        /// </summary>
        public ProviderType Provider
        {
            get;
            protected set;
        }

        /// <summary>
        /// Context in which user is operating.
        /// Application specific, such as [PRODUCTION, TEST, NEW_ALLOCATION_SYSTEM]
        /// </summary>
        public Identifier CurrentContext
        {
            get;
            protected set;
        }

        /// <summary>
        /// Terminal sent to the inner provider when a Logon or Logoff call gives none; defaults to
        /// the machine name and can be replaced by the TERMINAL setting.
        /// </summary>
        public Identifier TerminalId
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates user is logged in.
        /// </summary>
        public bool IsLoggedon
        {
            get { return CurrentUser != null; }            
        }

        /// <summary>
        /// Current User
        /// </summary>
        public User CurrentUser
        {
            get;
            protected set;
        }

        /// <summary>
        /// Defines a period of time in minutes that is associated with user logon.
        /// After elapse of this period, user is automatically logged off.
        /// Period renewed after each successful operation that provider performs.
        /// Interval of 0 makes user logged on indefinitely.
        /// </summary>
        public int AutoLogoffInterval
        {
            // Integer division back to whole minutes, e.g. 300000 ms gives 5.
            get { return m_AutoLogoffInterval / (60 * 1000); }

            set
            {
                // Minutes to milliseconds: 5 gives 300000. Zero or a negative value stops the
                // timer below.
                m_AutoLogoffInterval = value * (60 * 1000);
                
                if ( m_AutoLogoffInterval <= 0 )
                {
                    m_AutoLogoffTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                else
                {
                    // Each tick takes 30000 from the countdown, so a 5-minute period logs off
                    // after about 10 ticks; because the countdown is reset independently of the
                    // ticks, the logoff lands within one tick of the period.
                    m_AutoLogoffTimer.Change(m_AutoLogoffTimerInterval, m_AutoLogoffTimerInterval);
                }
                // Restarts the countdown with the new period, so a change takes effect from now
                // rather than from the last reset.
                ResetTimeToAutoLogoff();
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the timer must exist before AutoLogoffInterval is assigned, because its
        /// setter calls Change on it. A timeout of 0 minutes leaves the timer stopped.
        /// </summary>
        public AuthenticationProvider(int _autoLogoffTimeoutMin)
        {
            // Default context until configuration or SetCurrentContext replaces it; Logon uses it
            // when no context is given.
            CurrentContext = new Identifier { Text = "Talnedor" };
            TerminalId = new Identifier { Text = Environment.MachineName };
            m_ThreadLock = new Mutex();
            Provider = ProviderType.NotSpecified;
            m_AutoLogoffTimer = new System.Threading.Timer(OnAutoLogoffTimer);
            AutoLogoffInterval = _autoLogoffTimeoutMin;
            m_UserCache = new List<User>();
            m_SyncLock = new Mutex();
        }

        /// <summary>
        /// No auto-logoff: the timer stays stopped.
        /// </summary>
        public AuthenticationProvider() : this(0)
        {
        }
        #endregion Constructors
        protected void ClearCache()
        {
            lock (m_UserCache)
            {
                m_UserCache.Clear();
            }
        }

        /// <summary>
        /// Timer.Dispose(WaitHandle) signals the event only once any running callback has finished,
        /// so waiting here keeps OnAutoLogoffTimer from calling Logoff against a disposed
        /// m_SyncLock or provider.
        /// </summary>
        public virtual void Dispose()
        {
            using (AutoResetEvent autoEvent = new AutoResetEvent(false))
            {
                m_AutoLogoffTimer.Dispose(autoEvent);
                autoEvent.WaitOne();
            }
            m_AutoLogoffTimer = null;

            m_SyncLock.Dispose();

            if (m_Provider != null)
            {
                m_Provider.Dispose();
            }            
        }

        /// <summary>
        /// Reloads the countdown with the full period in milliseconds, or with int.MaxValue when
        /// the period is 0. Logon calls it on each attempt, and the timer calls it after an
        /// automatic logoff succeeds.
        /// </summary>
        public void ResetTimeToAutoLogoff()
        {
            Interlocked.Exchange(ref m_TimeToAutoLogoff, m_AutoLogoffInterval == 0 ? int.MaxValue : m_AutoLogoffInterval);
        }

        /// <summary>
        /// Guard for operations that need both a logged-on user and an inner provider; the user is
        /// checked first, and both failures throw a plain Exception.
        /// </summary>
        protected void ValidateCurrentUser()
        {
            if (!IsLoggedon)
            {
                throw new Exception("No User Logged-in");
            }

            if (m_Provider == null)
            {
                throw new Exception("Authentication Provider not initialized");
            }            
        }

        /// <summary>
        /// Applies the account checks Logon uses to users fetched for authorization: rejects null,
        /// disabled, deleted or locked in that order, then removes disabled or deleted roles from
        /// the user in place. Unlike Logon, it keeps password-only roles.
        /// </summary>
        protected void ValidateUser(User _user)
        {
            if (_user == null)
                throw ExceptionFactory.ProviderError(MessageFactory.LogonFailed, "Provider returned null");

            if (_user.IsDisabled)
                throw ExceptionFactory.UserDisabled(_user.LogonName);

            if (_user.IsDeleted)
                throw ExceptionFactory.UserDeleted(_user.LogonName);

            if (_user.IsLocked)
                throw ExceptionFactory.UserLocked(_user.LogonName);

            _user.Roles.RemoveAll(r => r.IsDisabled || r.IsDeleted);
        }

        /// <summary>
        /// Runs on a thread-pool thread every 30 s while the period is above 0. Example: a 1-minute
        /// period starts the countdown at 60000, and two ticks bring it to 0 and trigger an
        /// automatic Logoff. A refused logoff returns false, so the countdown stays at or below
        /// zero and the logoff is retried on every tick.
        /// </summary>
        protected void OnAutoLogoffTimer(Object _state)
        {
            Interlocked.Add(ref m_TimeToAutoLogoff, -m_AutoLogoffTimerInterval);

            if (m_TimeToAutoLogoff <= 0)
            {
                try
                {
                    if (Logoff(LogoffReason.Automatic, null))
                        ResetTimeToAutoLogoff();
                }
                catch (Exception)
                {
                    // A failed logoff leaves the countdown at or below zero, so it is tried again
                    // on the next tick.
                }
            }
        }

        #region Initializiation and Configuration

        /// <summary>
        /// Load Authentication Provider from [_settings] - previously saved configuration
        /// User Authentication Provider Configuration Settings indicates authentication model
        /// Should be set to one of the following: 
        /// WINDOWS_DOMAIN
        /// WINDOWS_SERVER
        /// WINDOWS_ADLDS
        /// FENRATRA_AUTHENTICATION_SERVICE
        /// FENRATRA_AUTHENTICATION_BASIC
        /// FENRATRA_AUTHENTICATION_DATABASE
        /// 
        /// Based on the value the matching provider assembly is loaded and initialized
        /// </summary>
        /// <param name="_settings">String that indicates provider type</param>
        public void InitializeFromConfiguration(string _settings)
        {
            // Runs once per object; a failed run leaves IsInitialized false, so it can be called
            // again.
            if (IsInitialized)
            {
                throw new Exception("Authentication provider allready Initialized");
            }

            try
            {
                // Parsing, assembly loading and inner initialization all happen under the lock;
                // IsInitialized is set only after the block completes.
                using (new AutoReleaseLock(m_SyncLock))
                {
                    // find all key pairs
                    String[] keyValuePair = _settings.Split(new char[] { ';' });

                    // find provider entry
                    var provider = keyValuePair.Where(t => t.ToUpper().Contains("PROVIDER")).FirstOrDefault();

                    // error if not found
                    if (string.IsNullOrEmpty(provider))
                    {
                        // The chosen entry is the first ';'-separated entry whose upper-cased text
                        // contains PROVIDER anywhere, key or value, e.g. 'Provider =
                        // windows_domain' in 'Provider = windows_domain;Server=x'.
                        throw new Exception("Configuration Error. User authentication PROVIDER = not found");                        
                    }

                    // find key/value separator
                    int idx = provider.IndexOf('=');
                    // '=' must be present and must not be the last character: 'PROVIDER' and
                    // 'PROVIDER=' both fail here, while 'PROVIDER= ' passes and then fails the
                    // empty check after trimming.
                    if (idx < 0 || idx >= (provider.Length - 1))
                    {
                        throw new Exception("Configuration Fromat Error.");
                    }

                    // isolate value
                    string providerKeyValue = provider.Substring(idx + 1).Trim().ToUpper();
                    if (string.IsNullOrEmpty(providerKeyValue))
                    {
                        throw new Exception("UserAuthenticationProvider element not found under <AppSettings> in configuration file. (app.config)");
                    }

                    // set provider type based on value
                    if (providerKeyValue == "WINDOWSDOMAIN" || providerKeyValue == "WINDOWS_DOMAIN")
                    {
                        // The value is trimmed and upper-cased before matching, so '
                        // windows_domain ' selects WindowsDomain; each type accepts the two
                        // spellings listed.
                        Provider = ProviderType.WindowsDomain;
                    }
                    else if (providerKeyValue == "WINDOWSSERVER" || providerKeyValue == "WINDOWS_SERVER")
                    {
                        Provider = ProviderType.WindowsMachine;
                    }
                    else if (providerKeyValue == "WINDOWSADLDS" || providerKeyValue == "WINDOWS_ADLDS")
                    {
                        Provider = ProviderType.WindowsADAM;
                    }
                    else if (providerKeyValue == "BCSAUTHENTICATIONSERVICE" || providerKeyValue == "FENRATRA_AUTHENTICATION_SERVICE")
                    {
                        Provider = ProviderType.FENRATRAAuthenticationService;
                    }
                    else if (providerKeyValue == "BCSAUTHENTICATIONBASIC" || providerKeyValue == "FENRATRA_AUTHENTICATION_BASIC")
                    {
                        Provider = ProviderType.FENRATRAAuthenticationBasic;
                    }
                    else if (providerKeyValue == "BCSAUTHENTICATIONDATABASE" || providerKeyValue == "FENRATRA_AUTHENTICATION_DATABASE")
                    {
                        Provider = ProviderType.FENRATRAAuthenticationDatabase;
                    }
                    else
                    {
                        // Any other value is rejected, and the upper-cased value is echoed in the
                        // message.
                        throw new Exception("Unknown authentication provider type. [" + providerKeyValue + "]");
                    }

                    // extract all key-value pairs into a dictionary
                    Dictionary<String, String> settingsDictionary = new Dictionary<String, String>();
                    // Second pass over all entries, the provider entry included: keys are trimmed
                    // and upper-cased, values only trimmed. 'Server = Host1' gives SERVER ->
                    // 'Host1'. An entry with no '=', or starting with '=', is stored whole as a
                    // key with an empty value. Blank entries, such as the one after a trailing
                    // ';', are skipped, and a repeated key keeps its last value.
                    foreach (string keyValue in keyValuePair)
                    {
                        idx = keyValue.IndexOf('=');
                        string key = keyValue.Trim();
                        string value = string.Empty;

                        if (idx > 0)
                        {
                            key = keyValue.Substring(0, idx).Trim();
                            if (idx < (keyValue.Length - 1))
                            {
                                value = keyValue.Substring(idx + 1).Trim();
                            }
                        }
                        if (!string.IsNullOrEmpty(key))
                        {
                            settingsDictionary[key.ToUpper()] = value;
                        }
                    }

                    // string representing assembly and namespace for provider
                    string authAssemblyName = null;
                    string authProviderName = null;

                    // find provider
                    if (Provider == ProviderType.WindowsADAM || Provider == ProviderType.WindowsDomain || Provider == ProviderType.WindowsMachine)
                    {
                        // All three Windows types share one assembly and class; the inner provider
                        // learns which type from the value passed to its
                        // InitializeFromConfiguration.
                        authAssemblyName = "FENRATRA.AuthenticationWindows";
                        authProviderName = "FENRATRA.Library.Authentication.Windows.WindowsAuthenticationProvider";
                    }
                    else if (Provider == ProviderType.FENRATRAAuthenticationService)
                    {
                        authAssemblyName = "FENRATRA.Library.AuthenticationServiceClient";
                        authProviderName = "FENRATRA.Library.Authentication.Client.Provider";
                    }
                    else if (Provider == ProviderType.FENRATRAAuthenticationBasic)
                    {
                        authAssemblyName = "FENRATRA.Library.Authentication.Basic";
                        authProviderName = "FENRATRA.Library.Authentication.Basic.AuthenticationProvider";
                    }
                    else if (Provider == ProviderType.FENRATRAAuthenticationDatabase)
                    {
                        authAssemblyName = "FENRATRA.Library.Authentication.Database";
                        authProviderName = "FENRATRA.Library.Authentication.Database.AuthenticationProvider";
                    }

                    // CreateInstance returns null for a type name the assembly lacks, and 'as'
                    // gives null if the type doesn't implement IAuthenticationProvider; in either
                    // case m_Provider ends up null.
                    if (!string.IsNullOrEmpty(authAssemblyName) && !string.IsNullOrEmpty(authProviderName))
                    {
                        // load provider
                        Assembly providerAssembly = Assembly.Load(authAssemblyName);

                        // create instance
                        m_Provider = providerAssembly.CreateInstance(authProviderName) as IAuthenticationProvider;
                    }

                    // A provider whose own initialization fails is disposed and cleared before the
                    // error is rethrown, so no half-configured provider stays in m_Provider.
                    if (m_Provider != null)
                    {
                        try
                        {
                            m_Provider.InitializeFromConfiguration(providerKeyValue, settingsDictionary);
                        }
                        catch
                        {
                            m_Provider.Dispose();
                            m_Provider = null;
                            throw;
                        }
                    }

                    // DEFAULTCONTEXT is resolved through the inner provider. Without it, the
                    // existing context name is resolved the same way, so CurrentContext becomes
                    // the provider's identifier when the provider knows that name.
                    if (settingsDictionary.ContainsKey("DEFAULTCONTEXT"))
                    {
                        SetCurrentContext(settingsDictionary["DEFAULTCONTEXT"]);
                    }
                    else
                    {
                        SetCurrentContext(CurrentContext.Text);
                    }

                    // TERMINAL replaces the machine-name default.
                    if (settingsDictionary.ContainsKey("TERMINAL"))
                    {
                        SetTerminalId(settingsDictionary["TERMINAL"]);
                    }
                }
                IsInitialized = true;

            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Errors that are not already an AuthenticationException, including the plain ones
                // thrown above and the NullReferenceException from a null _settings, are wrapped
                // with ErrorCode.ProviderInitialization.
                throw new AuthenticationException(ErrorCode.ProviderInitialization, "Authentication Provider Initialization Failed!.", ex);
            }

        }

        public void SetTerminalId(string _terminal)
        {
            TerminalId = new Identifier { Text = _terminal };
        }

        /// <summary>
        /// Clearing first means a lookup that throws, including the case of no inner provider yet,
        /// cannot leave the previous context in place. Both that case and a null result fall back
        /// to an identifier holding only the name.
        /// </summary>
        public void SetCurrentContext(string _name)
        {
            try
            {
                CurrentContext = null;
                CurrentContext = m_Provider.GetContextId(_name);
            }
            catch { }

            if (CurrentContext == null)
            {
                CurrentContext = new Identifier { Text = _name };
            }
        }

        /// <summary>
        /// The first Decript call only turns a decryption failure into an AuthenticationException;
        /// the text returned by the second call is what gets parsed.
        /// </summary>
        public void InitializeFromEncriptedConfiguration(string _settings)
        {
            using (AesCryptographyHelper cryptoHelper = new AesCryptographyHelper())
            {
                try
                {
                    cryptoHelper.Decript(_settings);
                }
                catch (Exception ex)
                {
                    throw new AuthenticationException(ErrorCode.ProviderInitialization, "Failed to decript User Authentication Configuration.", ex);
                }
                InitializeFromConfiguration(cryptoHelper.Decript(_settings));
            }
        }

        
        /// <summary>
        /// Sets the inner provider directly, with no parsing. IsInitialized and Provider are left
        /// unchanged, while Logon and the authorization methods need only a non-null m_Provider.
        /// </summary>
        public void InitializeFromInterface(IAuthenticationProvider _provider)
        {
            m_Provider = _provider;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The string overloads turn a null or empty context or terminal into null, which the main
        /// Logon replaces with CurrentContext and TerminalId.
        /// </summary>
        public User Logon(
            string _userName, 
            string _password, 
            string _context, 
            ValidationType _vt = ValidationType.Password)
        {
            return Logon(_userName, _password, TryCreateIdentifier(_context), null, _vt);
        }

        public User Logon(
            string _userName, 
            string _password, 
            string _context, 
            string _terminal, 
            ValidationType _vt = ValidationType.Password)
        {
            return Logon(_userName, _password, TryCreateIdentifier(_context), TryCreateIdentifier(_terminal), _vt);
        }
            

        public User Logon(
            string _userName,
            string _password,
            Identifier _context,
            ValidationType _vt = ValidationType.Password)
        {
            return Logon(_userName, _password, _context, null, _vt);
        }

        /// <summary>
        /// Initializie current user authentication based on Logon name and password and validation type.
        /// If logon is successful, authentication context and privileges will be populated with user information
        /// 
        /// </summary>
        /// <param name="_userName"></param>
        /// <param name="_password"></param>
        /// <param name="_vt"></param>
        /// <returns></returns>
        public User Logon(
            string _userName,
            string _password,
            Identifier _context,
            Identifier _terminal,
            ValidationType _vt = ValidationType.Password)
        {
            // Argument checks run before m_SyncLock is taken.
            if (_vt == ValidationType.NotSpecified)
                throw new AuthenticationException(ErrorCode.AuthModelNotSpecified, "Validation Type Not Specified");

            Int32 pin;
            // A PIN that is given must parse as Int32: '0420' passes, '12a4' throws. An empty PIN
            // goes on to the inner provider unchecked.
            if (_vt == ValidationType.PIN && !string.IsNullOrEmpty(_password) && !Int32.TryParse(_password, out pin))
            {
                throw new CallerErrorException(ErrorCode.InvalidPIN, "PIN Contains invalid entry");
            }

            // set up context
            if (_context == null)
            {
                _context = CurrentContext;
            }

            // set up terminal
            if (_terminal == null)
            {
                _terminal = TerminalId;
            }

            // From here the mutex is held until the finally below. The cache is cleared and the
            // countdown restarted for every attempt that reaches this point, whether or not it
            // succeeds.
            m_SyncLock.WaitOne();
            
            // Clean-up cache
            ClearCache();
            
            ResetTimeToAutoLogoff();
         
            // The previous user is restored if a UserLoggedon subscriber throws or refuses. On
            // success the new user replaces it without the inner provider being told to log it
            // off.
            User currentUser = CurrentUser;
            User user = null;
            try
            {
                bool logonSuccess = false;
                if (m_Provider == null) throw new LogonFailedException(ErrorCode.ProviderNotInitialized, "Authentication Provider Not Initialized.");

                if (String.IsNullOrEmpty(_userName)) throw new LogonFailedException(ErrorCode.InvalidParameterValue, "User name should not be empty.");

                // Ask provider to authenticate and authorize
                user =  m_Provider.Logon(_userName, _password, _context, _terminal, _vt);
                if (user == null)
                    throw ExceptionFactory.ProviderError(MessageFactory.LogonFailed, "Provider returned null");

                // These messages use the name the caller typed, whereas ValidateUser uses the
                // user's LogonName.
                if (user.IsDisabled)
                    throw ExceptionFactory.UserDisabled(_userName);

                if (user.IsDeleted)
                    throw ExceptionFactory.UserDeleted(_userName);

                if (user.IsLocked)
                    throw ExceptionFactory.UserLocked(_userName);

                user.Roles.RemoveAll(r => r.IsDisabled || r.IsDeleted);

                // Uses the validation the provider reports on the returned user, not _vt: after a
                // PIN logon, every role marked password-only is removed.
                if (user.Validation == ValidationType.PIN)
                {
                    user.Roles.RemoveAll(r => r.IsPasswordOnly);
                }

                CurrentUser = user;

                // With no subscriber the logon is accepted; with one, its LogonSuccess decides.
                if (UserLoggedon != null)
                {
                    try
                    {
                        UserLoggedonEventArg args = new UserLoggedonEventArg(CurrentUser, true, true);
                        UserLoggedon(this, args);
                        logonSuccess = args.LogonSuccess;
                    }
                    catch (Exception ex)
                    {
                        CurrentUser = currentUser;
                        user = null;
                        throw new AuthenticationException(ErrorCode.UnknownError, MessageFactory.LogonFailed, ex);
                    }
                    if (!logonSuccess)
                    {
                        CurrentUser = currentUser;
                        user = null;
                        throw new LogonFailedException(ErrorCode.LogonDeniedByApplication, "Denid by Application");
                    }
                }

                // A per-user timeout in minutes overrides the period; 0 or less keeps the period
                // already set.
                if (CurrentUser.AutoLogoutTime > 0)
                {
                    this.AutoLogoffInterval = CurrentUser.AutoLogoutTime;
                }

                // Records the user this logon replaced, which may be null.
                m_LastUser = currentUser;


            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped by ExceptionFactory.ProviderError with the
                // logon-failed message; AuthenticationException passes through unchanged.
                throw ExceptionFactory.ProviderError(MessageFactory.LogonFailed, ex);
            }
            finally
            {
                m_SyncLock.ReleaseMutex();
            }
            // Current user is reference - no need to lock
            return user;
        }

        /// <summary>
        /// Instructs provider to log current user off if any.
        /// </summary>
        public void Logoff()
        {
            Logoff(LogoffReason.UserAction, null);
        }

        public void Logoff(string _terminal)
        {
            Logoff(LogoffReason.UserAction, TryCreateIdentifier(_terminal));
        }        

        /// <summary>
        /// Returns args.LogoffSuccess, which the timer uses to decide whether to reset the
        /// countdown. The args capture the user before the lock is taken. With no user logged on,
        /// nothing is raised or called.
        /// </summary>
        protected bool Logoff(LogoffReason _reason, Identifier _terminal)
        {
            UserLoggedoffEventArg args = new UserLoggedoffEventArg(CurrentUser, _reason);
            m_SyncLock.WaitOne();
            try
            {
                if (CurrentUser != null)
                {
                    if (_terminal == null)
                    {
                        _terminal = TerminalId;
                    }

                    if (UserLoggedoff != null)
                    {
                        UserLoggedoff(this, args);
                    }

                    // The inner provider is told while CurrentUser still holds the user; if it
                    // throws, CurrentUser stays set and the cache keeps its entries.
                    if (args.LogoffSuccess)
                    {
                        if (m_Provider != null)
                        {
                            m_Provider.Logoff(CurrentUser, _terminal);
                        }

                        m_LastUser = CurrentUser;

                        ClearCache();

                        CurrentUser = null;
                    }
                }
            }
            catch (AuthenticationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.ProviderError("Operation Failed", ex);
            }
            finally
            {
                m_SyncLock.ReleaseMutex();
            }

           
            return args.LogoffSuccess;
        }

        /// <summary>
        /// Null or empty text gives null, so callers fall back to CurrentContext or TerminalId.
        /// </summary>
        private static Identifier TryCreateIdentifier(string _text)
        {
            if (!string.IsNullOrEmpty(_text))
                return new Identifier {Text = _text};
            return null;
        }

        /// <summary>
        /// Always builds an identifier, even from null, so the user id handed on is never null.
        /// </summary>
        private static Identifier CreateIdentifier(string _text)
        {
            return new Identifier { Text = _text };
        }
        #endregion

        /// <summary>
        /// Returns CurrentUser when _user == CurrentUser holds, then a cached entry matching the id
        /// and context. Otherwise it asks the inner provider and does not add the result to the
        /// cache.
        /// </summary>
        public User GetAuthorizedUser(Identifier _user, string _password, Identifier _context, Identifier _terminal)
        {
            if (_user == CurrentUser)
                return CurrentUser;

            User user = null;
            // A null context means the current one (as CacheAuthorizedUser stores it), so an
            // authorisation cached that way is found.
            if (_context == null) _context = CurrentContext;
            lock(m_UserCache)
            {
                user = m_UserCache.Where(u => u == _user && u.ContextId == _context).FirstOrDefault();
            }

            

            if (user ==  null)
                user = GetAuthorizedUserNoCache(_user, _password, _context, _terminal);
            return user;
        }

        public User GetAuthorizedUser(string _userNane, string _password, string _context, string _terminal)
        {
            return GetAuthorizedUser(CreateIdentifier(_userNane), _password, TryCreateIdentifier(_context), TryCreateIdentifier(_terminal));
        }

        /// <summary>
        /// Authorizes another user while someone is logged on, so it throws if nobody is. A null
        /// password fetches the user's authorization without checking credentials; any other
        /// password, even an empty one, runs a full password logon through the provider. This
        /// method never changes CurrentUser.
        /// </summary>
        protected User GetAuthorizedUserNoCache(Identifier _userId, string _password, Identifier _context, Identifier _terminal)
        {
            ValidateCurrentUser();
            
            if (_context == null)
                _context = CurrentContext;

            User authorizedUser = null;

            using (new AutoReleaseLock(m_SyncLock))
            {
                try
                {
                    if (_password == null)
                        authorizedUser = m_Provider.GetAuthorizedUser(_userId, _context);
                    else
                    {
                        authorizedUser = m_Provider.Logon(_userId.Text, _password, _context, _terminal, ValidationType.Password);
                    }
                }
                catch (UserNotAuthorizedException)
                {
                    throw;
                }
                catch (AuthenticationException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw ExceptionFactory.ProviderError("Operation Failed", ex);
                }
                // Runs inside the lock but outside the try, so its account errors pass through
                // unwrapped.
                ValidateUser(authorizedUser);
            }
            return authorizedUser;
        }

        public User CacheAuthorizedUser(string _userName, string _password, string _context, string _terminal)
        {
            return CacheAuthorizedUser(CreateIdentifier(_userName), _password, TryCreateIdentifier(_context), TryCreateIdentifier(_terminal));
        }

        /// <summary>
        /// Always asks the provider, then appends the result. Adding the same user twice keeps two
        /// entries: lookups return the first, and UncacheUser removes one entry per call. Entries
        /// last until removed, the next Logon, or a successful Logoff.
        /// </summary>
        public User CacheAuthorizedUser(Identifier _userId, string _password, Identifier _context, Identifier _terminal)
        {
            User user = GetAuthorizedUserNoCache(_userId, _password, _context, _terminal);
            lock (m_UserCache)
            {
                m_UserCache.Add(user);
            }
            return user;
        }

        public void UncacheUser(string _userName, string _context)
        {
            Identifier userId = new Identifier { Text = _userName };
            UncacheUser(userId, TryCreateIdentifier(_context));
        }

        public void UncacheUser(Identifier _id, Identifier _context)
        {
            // A null context means the current one, as when the user was cached.
            if (_context == null) _context = CurrentContext;
            lock (m_UserCache)
            {
                User user = m_UserCache.Where(u => u == _id && u.ContextId == _context).FirstOrDefault();
                if (user != null)
                {
                    m_UserCache.Remove(user);

                }
            }

        }

#region Privilege Methods
        /// <summary>
        /// Each privilege check runs in an AutoReleaseLock scope over m_SyncLock. It throws a plain
        /// Exception when no user is logged on or there is no inner provider, and otherwise leaves
        /// the decision to the matching method on CurrentUser.
        /// </summary>
        public bool IsCurrentUserAuthorized(string _role)
        {
            using (new AutoReleaseLock(m_SyncLock))
            {
                ValidateCurrentUser();
                return CurrentUser.IsAuthorized(_role);

            }
        }
        public bool IsCurrentUserAuthorizedForAll(IEnumerable<string> _roles)
        {
            using (new AutoReleaseLock(m_SyncLock))
            {
                ValidateCurrentUser();
                return CurrentUser.IsAuthorizedForAll(_roles);
            }
        }

        public bool IsCurrentUserAuthorizedAny(IEnumerable<string> _roles)
        {
            using (new AutoReleaseLock(m_SyncLock))
            {

                ValidateCurrentUser();
                return CurrentUser.IsAuthorizedForAny(_roles);
            }
        }

        /// <summary>
        /// The Throw variants return nothing; their only outcome comes from the User method they
        /// call.
        /// </summary>
        public void IsCurrentUserAuthorizedThrow(string _role)
        {
            using (new AutoReleaseLock(m_SyncLock))
            {
                ValidateCurrentUser();
                CurrentUser.IsAuthorizedThrow(_role);
            }
        }
        public void IsCurrentUserAuthorizedForAllThrow(IEnumerable<string> _roles)
        {
            using (new AutoReleaseLock(m_SyncLock))
            {
                ValidateCurrentUser();
                CurrentUser.IsAuthorizedForAllThrow(_roles);
            }
        }

        public void IsCurrentUserAuthorizedAnyThrow(IEnumerable<string> _roles)
        {
            using (new AutoReleaseLock(m_SyncLock))
            {
                ValidateCurrentUser();
                CurrentUser.IsAuthorizedForAnyThrow(_roles);
            }
        }
#endregion
    }
}
