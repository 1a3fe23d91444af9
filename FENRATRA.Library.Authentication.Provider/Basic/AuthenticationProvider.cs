using System.Collections.Generic;
using System.Xml.Linq;

namespace FENRATRA.Library.Authentication.Basic
{
    /// <summary>
    /// Logs users on against the basic back end's XML file: the password or PIN must match the
    /// stored hash of that user in the given context.
    /// </summary>
    public class AuthenticationProvider : IAuthenticationProvider
    {
        private XmlStore m_Store;

        public void InitializeFromConfiguration(string _providerType, Dictionary<string, string> _settings)
        {
            m_Store = new XmlStore(_settings);
        }

        public User Logon(string _userName, string _password, Identifier _context, Identifier _terminal, ValidationType _vt)
        {
            return m_Store.Read(root =>
            {
                XElement context = XmlStore.FindContext(root, _context.Text);
                XElement user = XmlStore.FindUser(context, _userName, false);
                if (user == null || !XmlStore.CheckSecret(user, _vt, _password))
                    throw new LogonFailedException(ErrorCode.InvalidCredentials, "Invalid user name or " + (_vt == ValidationType.PIN ? "PIN." : "password."));
                User u = XmlStore.ToUser(context, user);
                u.Validation = _vt;
                return u;
            });
        }

        public void Logoff(User _user, Identifier _terminal)
        {
        }

        public User GetAuthorizedUser(Identifier _user, Identifier _context)
        {
            return m_Store.Read(root =>
            {
                XElement context = XmlStore.FindContext(root, _context.Text);
                return XmlStore.ToUser(context, XmlStore.FindUser(context, _user.Text));
            });
        }

        public Identifier GetContextId(string _name)
        {
            return m_Store.Read(root => new Identifier { Text = (string)XmlStore.FindContext(root, _name).Attribute("Name") });
        }

        public void Dispose()
        {
        }
    }
}
