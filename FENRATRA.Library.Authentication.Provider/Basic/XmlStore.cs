using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace FENRATRA.Library.Authentication.Basic
{
    /// <summary>
    /// The basic back end's data, one XML file read afresh for every operation:
    /// &lt;Authentication&gt;&lt;Context Name=..&gt;&lt;Role Name=../&gt;&lt;User Name=.. Password=.. PIN=..&gt;&lt;Role Name=../&gt;&lt;/User&gt;&lt;/Context&gt;&lt;/Authentication&gt;.
    /// Names match ignoring letter case; passwords and PINs are kept as salted PBKDF2 hashes, and a
    /// user without one cannot log on with it.
    /// </summary>
    internal class XmlStore
    {
        private static readonly object s_Lock = new object();
        private readonly string m_Path;

        public XmlStore(Dictionary<string, string> _settings)
        {
            string path;
            if (_settings == null || !_settings.TryGetValue("FILE", out path) || string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FENRATRA", "Authentication.xml");
            m_Path = path;
        }

        public T Read<T>(Func<XElement, T> _f)
        {
            lock (s_Lock)
            {
                return _f(Load().Root);
            }
        }

        public T Write<T>(Func<XElement, T> _f)
        {
            lock (s_Lock)
            {
                XDocument doc = Load();
                T result = _f(doc.Root);
                string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
                Directory.CreateDirectory(dir);
                doc.Save(m_Path);
                return result;
            }
        }

        private XDocument Load()
        {
            return File.Exists(m_Path) ? XDocument.Load(m_Path) : new XDocument(new XElement("Authentication"));
        }

        private static XElement Find(XElement _parent, string _kind, string _name)
        {
            return _parent.Elements(_kind).FirstOrDefault(e => string.Equals((string)e.Attribute("Name"), _name, StringComparison.OrdinalIgnoreCase));
        }

        public static XElement FindContext(XElement _root, string _name, bool _required = true)
        {
            XElement e = Find(_root, "Context", _name);
            if (e == null && _required)
                throw new AuthenticationException(ErrorCode.ContextNotFound, "Context [" + _name + "] not found.");
            return e;
        }

        public static XElement FindUser(XElement _context, string _name, bool _required = true)
        {
            XElement e = Find(_context, "User", _name);
            if (e == null && _required)
                throw new AuthenticationException(ErrorCode.UserNotFound, "User [" + _name + "] not found.");
            return e;
        }

        public static XElement FindRole(XElement _context, string _name, bool _required = true)
        {
            XElement e = Find(_context, "Role", _name);
            if (e == null && _required)
                throw new AuthenticationException(ErrorCode.RoleNotFound, "Role [" + _name + "] not found.");
            return e;
        }

        private static bool Flag(XElement _e, string _name)
        {
            return (bool?)_e.Attribute(_name) ?? false;
        }

        private static void SetFlag(XElement _e, string _name, bool _value)
        {
            _e.SetAttributeValue(_name, _value ? (object)true : null);
        }

        private static string By(Identifier _id)
        {
            return ReferenceEquals(_id, null) ? null : _id.Text;
        }

        private static Identifier Id(XElement _e, string _name)
        {
            string text = (string)_e.Attribute(_name);
            return text == null ? null : new Identifier { Text = text };
        }

        public static ContextInfo ToContextInfo(XElement _e)
        {
            return FillContext(new ContextInfo(), _e);
        }

        public static Context ToContext(XElement _e)
        {
            Context c = FillContext(new Context(), _e);
            c.Roles.AddRange(_e.Elements("Role").Select(ToRole));
            c.Users.AddRange(_e.Elements("User").Select(u => ToUser(_e, u)));
            return c;
        }

        private static T FillContext<T>(T _c, XElement _e) where T : ContextInfo
        {
            _c.Name = (string)_e.Attribute("Name");
            _c.DisplayName = (string)_e.Attribute("DisplayName");
            _c.Description = (string)_e.Attribute("Description");
            _c.UpdatedBy = Id(_e, "UpdatedBy");
            _c.IsReadOnly = Flag(_e, "ReadOnly");
            _c.IsNoDelete = Flag(_e, "NoDelete");
            return _c;
        }

        public static void SetContext(XElement _e, ContextInfo _c)
        {
            _e.SetAttributeValue("Name", _c.Name);
            _e.SetAttributeValue("DisplayName", _c.DisplayName);
            _e.SetAttributeValue("Description", _c.Description);
            _e.SetAttributeValue("UpdatedBy", By(_c.UpdatedBy));
        }

        public static Role ToRole(XElement _e)
        {
            return new Role((string)_e.Attribute("Name"))
            {
                DisplayName = (string)_e.Attribute("DisplayName"),
                Description = (string)_e.Attribute("Description"),
                UpdatedBy = Id(_e, "UpdatedBy"),
                IsDisabled = Flag(_e, "Disabled"),
                IsReadOnly = Flag(_e, "ReadOnly"),
                IsPasswordOnly = Flag(_e, "PasswordOnly")
            };
        }

        public static void SetRole(XElement _e, Role _r)
        {
            _e.SetAttributeValue("Name", _r.Name);
            _e.SetAttributeValue("DisplayName", _r.DisplayName);
            _e.SetAttributeValue("Description", _r.Description);
            _e.SetAttributeValue("UpdatedBy", By(_r.UpdatedBy));
            SetFlag(_e, "Disabled", _r.IsDisabled);
            SetFlag(_e, "ReadOnly", _r.IsReadOnly);
            SetFlag(_e, "PasswordOnly", _r.IsPasswordOnly);
        }

        /// <summary>
        /// The user with its roles resolved against the context; a role the context no longer
        /// defines is left out.
        /// </summary>
        public static User ToUser(XElement _context, XElement _e)
        {
            User u = new User((string)_e.Attribute("Name"))
            {
                DisplayName = (string)_e.Attribute("DisplayName"),
                Description = (string)_e.Attribute("Description"),
                UpdatedBy = Id(_e, "UpdatedBy"),
                ContextId = new Identifier { Text = (string)_context.Attribute("Name") },
                AutoLogoutTime = (int?)_e.Attribute("AutoLogoutTime") ?? 0,
                IsDisabled = Flag(_e, "Disabled"),
                IsLocked = Flag(_e, "Locked"),
                IsReadOnly = Flag(_e, "ReadOnly")
            };
            foreach (XElement r in _e.Elements("Role"))
            {
                XElement role = FindRole(_context, (string)r.Attribute("Name"), false);
                if (role != null)
                    u.Roles.Add(ToRole(role));
            }
            return u;
        }

        public static void SetUser(XElement _e, User _u)
        {
            _e.SetAttributeValue("Name", _u.LogonName);
            _e.SetAttributeValue("DisplayName", _u.DisplayName);
            _e.SetAttributeValue("Description", _u.Description);
            _e.SetAttributeValue("UpdatedBy", By(_u.UpdatedBy));
            _e.SetAttributeValue("AutoLogoutTime", _u.AutoLogoutTime > 0 ? (object)_u.AutoLogoutTime : null);
            SetFlag(_e, "Disabled", _u.IsDisabled);
            SetFlag(_e, "Locked", _u.IsLocked);
            SetFlag(_e, "ReadOnly", _u.IsReadOnly);
            _e.Elements("Role").Remove();
            foreach (Role r in _u.Roles)
                _e.Add(new XElement("Role", new XAttribute("Name", r.Name)));
        }

        /// <summary>The attribute that holds the secret a validation type checks.</summary>
        public static string SecretAttribute(ValidationType _vt)
        {
            return _vt == ValidationType.PIN ? "PIN" : "Password";
        }

        public static void SetSecret(XElement _user, ValidationType _vt, string _secret)
        {
            _user.SetAttributeValue(SecretAttribute(_vt), string.IsNullOrEmpty(_secret) ? null : Hash(_secret));
        }

        public static bool CheckSecret(XElement _user, ValidationType _vt, string _secret)
        {
            string stored = (string)_user.Attribute(SecretAttribute(_vt));
            if (string.IsNullOrEmpty(stored) || _secret == null)
                return false;
            string[] parts = stored.Split(':');
            byte[] salt = Convert.FromBase64String(parts[0]);
            byte[] expected = Convert.FromBase64String(parts[1]);
            byte[] actual = Derive(_secret, salt);
            int diff = expected.Length ^ actual.Length;
            for (int i = 0; i < Math.Min(expected.Length, actual.Length); i++)
                diff |= expected[i] ^ actual[i];
            return diff == 0;
        }

        private static string Hash(string _secret)
        {
            byte[] salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Derive(_secret, salt));
        }

        private static byte[] Derive(string _secret, byte[] _salt)
        {
            using (var kdf = new Rfc2898DeriveBytes(_secret, _salt, 1000))
                return kdf.GetBytes(32);
        }
    }
}
