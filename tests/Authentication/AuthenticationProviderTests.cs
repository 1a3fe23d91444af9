using System;
using System.IO;
using System.Threading;
using FENRATRA.Library;
using FENRATRA.Library.Authentication;
using FENRATRA.Library.Authentication.Provider;
using Xunit;
using UserManager = FENRATRA.Library.Authentication.Provider.UserManager;

namespace FENRATRA.Tests.Authentication
{
    /// <summary>The provider with its idle timer made to tick quickly (each tick still counts 30 s).</summary>
    public class FastProvider : AuthenticationProvider
    {
        public void Tick(int _ms) { m_AutoLogoffTimer.Change(_ms, _ms); }
    }

    /// <summary>
    /// Each test runs on its own basic back-end file: a first run of the user manager has made the
    /// context Plant with the Admin user (password Admin) and the PlatformAdmin role.
    /// </summary>
    public class AuthenticationProviderTests : IDisposable
    {
        readonly string m_File = Path.Combine(Path.GetTempPath(), "fenratra-auth-" + Guid.NewGuid().ToString("N") + ".xml");
        readonly string m_Config;
        readonly FastProvider m_Auth = new FastProvider();
        readonly UserManager m_Users;

        public AuthenticationProviderTests()
        {
            m_Config = "PROVIDER=BCSAuthenticationBasic;DEFAULTCONTEXT=Plant;TERMINAL=T7;FILE=" + m_File;
            m_Users = new UserManager(m_Auth, "Talnedor");
            m_Users.InitializeFromConfiguration(m_Config);
            m_Auth.InitializeFromConfiguration(m_Config);
        }

        public void Dispose()
        {
            m_Users.Dispose();
            m_Auth.Dispose();
            File.Delete(m_File);
        }

        /// <summary>Admin logs on and adds a user with the given roles (created in Plant) and password.</summary>
        User AddUser(string _name, string _password, params Role[] _roles)
        {
            if (!m_Auth.IsLoggedon) m_Auth.Logon("Admin", "Admin", (string)null);
            Context plant = m_Users.GetContext("Plant");
            User user = new User(_name);
            foreach (Role r in _roles)
                user.Roles.Add(m_Users.AddRole(r, plant));
            return m_Users.AddUser(user, _password, plant);
        }

        [Fact]
        public void ConfiguresFromSettingsString()
        {
            using (var p = new AuthenticationProvider())
            {
                p.InitializeFromConfiguration(m_Config);
                Assert.True(p.IsInitialized);
                Assert.Equal(ProviderType.FENRATRAAuthenticationBasic, p.Provider);
                Assert.Equal("T7", p.TerminalId.Text);
                Assert.Equal("Plant", p.CurrentContext.Text);
                Assert.Equal("Admin", p.Logon("Admin", "Admin", (string)null).LogonName);
                Assert.Throws<Exception>(() => p.InitializeFromConfiguration(m_Config));
            }
        }

        [Fact]
        public void ConfiguresFromEncryptedSettings()
        {
            string encrypted;
            using (var aes = new AesCryptographyHelper())
                encrypted = aes.Encript(m_Config);
            Assert.DoesNotContain("PROVIDER", encrypted);
            using (var p = new AuthenticationProvider())
            {
                var bad = Assert.Throws<AuthenticationException>(() => p.InitializeFromEncriptedConfiguration("not encrypted"));
                Assert.Equal(ErrorCode.ProviderInitialization, bad.Code);
                p.InitializeFromEncriptedConfiguration(encrypted);
                Assert.Equal("T7", p.TerminalId.Text);
                Assert.Equal("Admin", p.Logon("Admin", "Admin", (string)null).LogonName);
            }
        }

        [Fact]
        public void SignInServiceBackEndsAreNotThere()
        {
            using (var p = new AuthenticationProvider())
            {
                var e = Assert.Throws<AuthenticationException>(() => p.InitializeFromConfiguration("PROVIDER=WINDOWS_DOMAIN"));
                Assert.Equal(ErrorCode.ProviderInitialization, e.Code);
                Assert.False(p.IsInitialized);
            }
        }

        [Fact]
        public void FirstRunCreatesAdminOnce()
        {
            User admin = m_Auth.Logon("Admin", "Admin", (string)null);
            Assert.True(admin.IsAuthorized("PlatformAdmin"));
            using (var again = new UserManager())
            {
                again.InitializeFromConfiguration(m_Config);
                Context plant = again.GetContext(null);
                Assert.Equal("Plant", plant.Name);
                Assert.Single(plant.Users);
                Assert.Single(plant.Roles);
            }
        }

        [Fact]
        public void LogonChecksThePassword()
        {
            var e = Assert.Throws<LogonFailedException>(() => m_Auth.Logon("Admin", "admin", (string)null));
            Assert.Equal(ErrorCode.InvalidCredentials, e.Code);
            Assert.False(m_Auth.IsLoggedon);
            Assert.Throws<LogonFailedException>(() => m_Auth.Logon("Nobody", "Admin", (string)null));
            User user = m_Auth.Logon("admin", "Admin", (string)null);
            Assert.Same(user, m_Auth.CurrentUser);
            Assert.Equal("Plant", user.ContextId.Text);
        }

        [Fact]
        public void LockedUserCannotLogOn()
        {
            m_Auth.Logon("Admin", "Admin", (string)null);
            m_Users.AddUser(new User("op") { IsLocked = true }, "secret", m_Users.GetContext("Plant"));
            m_Auth.Logoff();
            var e = Assert.Throws<LogonFailedException>(() => m_Auth.Logon("op", "secret", (string)null));
            Assert.Equal(ErrorCode.UserLocked, e.Code);
            Assert.False(m_Auth.IsLoggedon);
        }

        [Fact]
        public void LogonByPinDropsPasswordOnlyRoles()
        {
            User op = AddUser("op", "secret", new Role("Operator"), new Role("Engineer") { IsPasswordOnly = true });
            m_Users.SetPassword(op, "4711", m_Users.GetContext("Plant"), ValidationType.PIN);
            m_Auth.Logoff();
            Assert.Throws<LogonFailedException>(() => m_Auth.Logon("op", "4711", (string)null));
            Assert.Throws<LogonFailedException>(() => m_Auth.Logon("op", "1111", (string)null, ValidationType.PIN));
            Assert.Equal(ErrorCode.InvalidPIN, Assert.Throws<CallerErrorException>(() => m_Auth.Logon("op", "47a", (string)null, ValidationType.PIN)).Code);
            m_Auth.Logon("op", "4711", (string)null, ValidationType.PIN);
            Assert.True(m_Auth.IsCurrentUserAuthorized("Operator"));
            Assert.False(m_Auth.IsCurrentUserAuthorized("Engineer"));
        }

        [Fact]
        public void LogoffRaisesEvents()
        {
            UserLoggedonEventArg on = null;
            UserLoggedoffEventArg off = null;
            m_Auth.UserLoggedon += (s, e) => on = e;
            m_Auth.UserLoggedoff += (s, e) => off = e;
            m_Auth.Logon("Admin", "Admin", (string)null);
            Assert.Equal("Admin", on.User.LogonName);
            Assert.Null(off);
            m_Auth.Logoff();
            Assert.False(m_Auth.IsLoggedon);
            Assert.Equal("Admin", off.User.LogonName);
            Assert.Equal(LogoffReason.UserAction, off.LogoffReason);
        }

        [Fact]
        public void HandlerCanRefuseLogonAndLogoff()
        {
            m_Auth.Logon("Admin", "Admin", (string)null);
            AddUser("op", "secret");
            m_Auth.UserLoggedon += (s, e) => e.LogonSuccess = false;
            m_Auth.UserLoggedoff += (s, e) => e.LogoffSuccess = false;
            var e1 = Assert.Throws<LogonFailedException>(() => m_Auth.Logon("op", "secret", (string)null));
            Assert.Equal(ErrorCode.LogonDeniedByApplication, e1.Code);
            Assert.Equal("Admin", m_Auth.CurrentUser.LogonName);
            m_Auth.Logoff();
            Assert.True(m_Auth.IsLoggedon);
        }

        [Fact]
        public void IdleUserIsLoggedOffAutomatically()
        {
            User op = new User("op") { AutoLogoutTime = 1 };
            m_Auth.Logon("Admin", "Admin", (string)null);
            m_Users.AddUser(op, "secret", m_Users.GetContext("Plant"));
            var off = new ManualResetEventSlim();
            LogoffReason reason = LogoffReason.Unspecified;
            m_Auth.UserLoggedoff += (s, e) => { reason = e.LogoffReason; off.Set(); };
            m_Auth.Logon("op", "secret", (string)null);
            Assert.Equal(1, m_Auth.AutoLogoffInterval);
            m_Auth.Tick(20);
            Assert.True(off.Wait(5000));
            Assert.Equal(LogoffReason.Automatic, reason);
            // The user is taken off after the event's handlers, on the timer's thread.
            Assert.True(SpinWait.SpinUntil(() => !m_Auth.IsLoggedon, 5000));
        }

        [Fact]
        public void AuthorisesAnotherUserForOneAction()
        {
            Assert.Throws<Exception>(() => m_Auth.GetAuthorizedUser("sup", "s3cret", "Plant", null));
            AddUser("sup", "s3cret", new Role("Supervisor"));
            Assert.Throws<LogonFailedException>(() => m_Auth.GetAuthorizedUser("sup", "wrong", "Plant", null));
            User sup = m_Auth.GetAuthorizedUser("sup", "s3cret", "Plant", null);
            Assert.True(sup.IsAuthorized("Supervisor"));
            Assert.Equal("Admin", m_Auth.CurrentUser.LogonName);
        }

        [Fact]
        public void CachedAuthorisationHoldsUntilUncachedOrLogoff()
        {
            AddUser("sup", "s3cret", new Role("Supervisor"));
            User sup = m_Auth.CacheAuthorizedUser("sup", "s3cret", "Plant", null);
            Assert.Same(sup, m_Auth.GetAuthorizedUser("sup", "wrong", "Plant", null));
            m_Auth.UncacheUser("sup", "Plant");
            Assert.Throws<LogonFailedException>(() => m_Auth.GetAuthorizedUser("sup", "wrong", "Plant", null));
            sup = m_Auth.CacheAuthorizedUser("sup", "s3cret", null, null);
            Assert.Same(sup, m_Auth.GetAuthorizedUser("sup", "wrong", null, null));
            m_Auth.UncacheUser("sup", null);
            Assert.Throws<LogonFailedException>(() => m_Auth.GetAuthorizedUser("sup", "wrong", null, null));
            m_Auth.CacheAuthorizedUser("sup", "s3cret", "Plant", null);
            m_Auth.Logoff();
            m_Auth.Logon("Admin", "Admin", (string)null);
            Assert.Throws<LogonFailedException>(() => m_Auth.GetAuthorizedUser("sup", "wrong", "Plant", null));
        }

        [Fact]
        public void ChecksRolesOfCurrentUser()
        {
            AddUser("op", "secret", new Role("Operator"), new Role("Engineer"), new Role("Retired") { IsDisabled = true });
            m_Auth.Logon("op", "secret", (string)null);
            Assert.True(m_Auth.IsCurrentUserAuthorized("operator"));
            Assert.False(m_Auth.IsCurrentUserAuthorized("Retired"));
            Assert.True(m_Auth.IsCurrentUserAuthorizedForAll(new[] { "Operator", "Engineer" }));
            Assert.False(m_Auth.IsCurrentUserAuthorizedForAll(new[] { "Operator", "PlatformAdmin" }));
            Assert.True(m_Auth.IsCurrentUserAuthorizedAny(new[] { "PlatformAdmin", "Engineer" }));
            m_Auth.IsCurrentUserAuthorizedAnyThrow(new[] { "Engineer" });
            Assert.Throws<UserNotAuthorizedException>(() => m_Auth.IsCurrentUserAuthorizedThrow("PlatformAdmin"));
            Assert.Throws<UserNotAuthorizedException>(() => m_Auth.IsCurrentUserAuthorizedForAllThrow(new[] { "Operator", "Retired" }));
            m_Auth.Logoff();
            Assert.Throws<Exception>(() => m_Auth.IsCurrentUserAuthorized("Operator"));
        }

        [Fact]
        public void AddsAndRemovesContextsRolesAndUsers()
        {
            Assert.Throws<UserNotAuthorizedException>(() => m_Users.AddRootContext(new ContextInfo { Name = "Yard" }));
            m_Auth.Logon("Admin", "Admin", (string)null);
            Context yard = m_Users.AddRootContext(new ContextInfo { Name = "Yard" });
            Role driver = m_Users.AddRole(new Role("Driver"), yard);
            User dan = m_Users.AddUser(new User("dan") { Roles = { driver } }, "pw", yard);
            Assert.True(m_Auth.GetAuthorizedUser("dan", "pw", "Yard", null).IsAuthorized("Driver"));

            m_Users.DeleteRole(driver, yard);
            Assert.False(m_Users.GetContext("Yard").Users[0].IsAuthorized("Driver"));
            m_Users.DeleteUser(dan, yard);
            Assert.Empty(m_Users.GetContext("Yard").Users);
            Assert.Equal(ErrorCode.NotBelongToContext,
                Assert.Throws<CallerErrorException>(() => m_Users.RemoveContext(m_Users.GetContext("Plant"))).Code);
            m_Users.RemoveContext(yard);
            Assert.False(m_Users.ContextExists("Yard"));
        }
    }
}
