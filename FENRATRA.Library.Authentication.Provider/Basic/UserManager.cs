using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Library.Authentication.Basic
{
    /// <summary>
    /// Keeps the basic back end's contexts, roles and users in its XML file.
    /// </summary>
    public class UserManager : IUserManager
    {
        private XmlStore m_Store;

        public void InitializeFromConfiguration(string _managerType, Dictionary<string, string> _settings)
        {
            m_Store = new XmlStore(_settings);
        }

        public bool ContextExsists(string _name)
        {
            return m_Store.Read(root => XmlStore.FindContext(root, _name, false) != null);
        }

        public List<ContextInfo> GetRootContexts()
        {
            return m_Store.Read(root => root.Elements("Context").Select(XmlStore.ToContextInfo).ToList());
        }

        public Context AddRootContext(ContextInfo _context)
        {
            return m_Store.Write(root =>
            {
                if (XmlStore.FindContext(root, _context.Name, false) != null)
                    throw new AuthenticationException(ErrorCode.ContextExists, "Context [" + _context.Name + "] exists.");
                XElement e = new XElement("Context");
                XmlStore.SetContext(e, _context);
                root.Add(e);
                return XmlStore.ToContext(e);
            });
        }

        public Context GetContext(string _name)
        {
            return m_Store.Read(root => XmlStore.ToContext(XmlStore.FindContext(root, _name)));
        }

        public void UpdateContext(Context _context, ContextInfo _info)
        {
            m_Store.Write(root =>
            {
                XElement e = XmlStore.FindContext(root, _context.Name);
                XmlStore.SetContext(e, _info);
                e.SetAttributeValue("UpdatedBy", _context.UpdatedBy == null ? null : _context.UpdatedBy.Text);
                return e;
            });
        }

        public void DeleteContext(Context _context, Identifier _by)
        {
            m_Store.Write(root =>
            {
                XmlStore.FindContext(root, _context.Name).Remove();
                return root;
            });
        }

        public User AddUser(User _user, string _password, Context _context)
        {
            return m_Store.Write(root =>
            {
                XElement context = XmlStore.FindContext(root, _context.Name);
                if (XmlStore.FindUser(context, _user.LogonName, false) != null)
                    throw new AuthenticationException(ErrorCode.UserExists, "User [" + _user.LogonName + "] exists.");
                XElement e = new XElement("User");
                XmlStore.SetUser(e, _user);
                XmlStore.SetSecret(e, ValidationType.Password, _password);
                context.Add(e);
                return XmlStore.ToUser(context, e);
            });
        }

        public void DeleteUser(User _user, Context _context, Identifier _by)
        {
            m_Store.Write(root =>
            {
                XmlStore.FindUser(XmlStore.FindContext(root, _context.Name), _user.LogonName).Remove();
                return root;
            });
        }

        public void UpdateUser(User _user, Context _context)
        {
            m_Store.Write(root =>
            {
                XElement e = XmlStore.FindUser(XmlStore.FindContext(root, _context.Name), _user.LogonName);
                XmlStore.SetUser(e, _user);
                return e;
            });
        }

        public User RefreshUser(User _user, Context _context)
        {
            return m_Store.Read(root =>
            {
                XElement context = XmlStore.FindContext(root, _context.Name);
                return XmlStore.ToUser(context, XmlStore.FindUser(context, _user.LogonName));
            });
        }

        public void SetPassword(User _user, string _password, Context _context, ValidationType _vt, Identifier _by)
        {
            m_Store.Write(root =>
            {
                XElement e = XmlStore.FindUser(XmlStore.FindContext(root, _context.Name), _user.LogonName);
                XmlStore.SetSecret(e, _vt, _password);
                return e;
            });
        }

        public bool CheckPassword(User _user, string _password, Context _context)
        {
            return m_Store.Read(root =>
                XmlStore.CheckSecret(XmlStore.FindUser(XmlStore.FindContext(root, _context.Name), _user.LogonName), ValidationType.Password, _password));
        }

        public Role AddRole(Role _role, Context _context)
        {
            return m_Store.Write(root =>
            {
                XElement context = XmlStore.FindContext(root, _context.Name);
                if (XmlStore.FindRole(context, _role.Name, false) != null)
                    throw new AuthenticationException(ErrorCode.RoleExists, "Role [" + _role.Name + "] exists.");
                XElement e = new XElement("Role");
                XmlStore.SetRole(e, _role);
                context.Add(e);
                return XmlStore.ToRole(e);
            });
        }

        /// <summary>Removes the role and every user's membership of it.</summary>
        public void DeleteRole(Role _role, Context _context, Identifier _by)
        {
            m_Store.Write(root =>
            {
                XElement context = XmlStore.FindContext(root, _context.Name);
                XmlStore.FindRole(context, _role.Name).Remove();
                foreach (XElement u in context.Elements("User"))
                    u.Elements("Role").Where(r => string.Compare((string)r.Attribute("Name"), _role.Name, true) == 0).Remove();
                return context;
            });
        }

        public void UpdateRole(Role _role, Context _context)
        {
            m_Store.Write(root =>
            {
                XmlStore.SetRole(XmlStore.FindRole(XmlStore.FindContext(root, _context.Name), _role.Name), _role);
                return root;
            });
        }

        public void Dispose()
        {
        }
    }
}
