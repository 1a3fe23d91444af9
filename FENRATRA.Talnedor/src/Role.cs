/*
 * Defines a user role: a named project object holding an auto-logout period and a list of
 * permissions, with change notification for the period. Permissions are compared by the
 * collection's default equality, and lookups by name scan the list in order. Serialisation writes
 * the base object's XML first, then the period, then a Permissions block. Reading follows the same
 * order and rebuilds the list by resolving stored ids through the project's permission collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Attributes;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class Role : Sym3BaseObject, IRole
    {
        private ObservableCollection<IPermission> m_permissions = new ObservableCollection<IPermission>();

        /// <summary>
        /// Default period, used until a value is set or read from XML.
        /// </summary>
        private int m_autoLogoutPeriod = 15;

        public Role(IBaseProject project)
            : base(project)
        {
        }

        public override string TypeName
        {
            get { return "Role"; }
        }

        public override int ImageOpenedIndex
        {
            get { return 5; }
        }

        public override int ImageClosedIndex
        {
            get { return 4; }
        }

        public override object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_Role_16; }
        }

        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_Role_32; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Auto Logout Period")]
        public int AutoLogoutPeriod
        {
            get { return m_autoLogoutPeriod; }
            set
            {
                m_autoLogoutPeriod = value;
                NotifyPropertyChanged("AutoLogoutPeriod");
            }
        }

        /// <summary>
        /// Returns the live collection, so callers can change it directly and bypass the duplicate
        /// check in AddPermission.
        /// </summary>
        public ObservableCollection<IPermission> Permissions
        {
            get { return m_permissions; }
        }

        /// <summary>
        /// Linear scan that returns the first permission whose name matches exactly, case included;
        /// it returns null when none matches or the list is empty.
        /// </summary>
        public IPermission GetPermission(string name)
        {
            foreach (IPermission permission in m_permissions)
            {
                if (permission.Name == name)
                {
                    return permission;
                }
            }
            return null;
        }

        public bool HasPermission(IPermission id)
        {
            return m_permissions.Contains(id);
        }

        /// <summary>
        /// Adds only when the permission is not already present, so repeated calls keep a single
        /// entry.
        /// </summary>
        public void AddPermission(IPermission permission)
        {
            if (!m_permissions.Contains(permission))
            {
                m_permissions.Add(permission);
            }
        }

        /// <summary>
        /// Removes the first equal entry; an absent permission leaves the list unchanged.
        /// </summary>
        public void RemovePermission(IPermission permission)
        {
            if (m_permissions.Contains(permission))
            {
                m_permissions.Remove(permission);
            }
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper _helper = new ToolXmlFormatterHelper("Role");
            _helper.AddString(base.ToXmlString());
            _helper.AddElement("AutoLogoutPeriod", AutoLogoutPeriod);
            _helper.AddString("<Permissions>");
            foreach (IPermission permission in m_permissions)
            {
                _helper.AddElement("Permission", permission);
            }
            _helper.AddString("</Permissions>");
            return _helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper _helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(_helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper _helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(_helper);
        }

        /// <summary>
        /// Existing entries are kept, and stored ids are added without the duplicate check of
        /// AddPermission, so a repeated id in the XML gives a repeated entry. Each value must parse
        /// as a Guid or Guid.Parse throws; ids unknown to the project are dropped.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            helper.GetInteger("AutoLogoutPeriod", ref m_autoLogoutPeriod);
            XElement permissionsNode = helper.GetXElement("Permissions");
            if (permissionsNode != null)
            {
                foreach (XElement node in permissionsNode.Elements().Select(c => c))
                {
                    System.Guid permissionId = System.Guid.Parse(node.Value);
                    IPermission foundPermission = Sym3Project.Permissions.GetById(permissionId) as IPermission;
                    if (foundPermission != null)
                    {
                        m_permissions.Add(foundPermission);
                    }
                }
            }
        }
    }
}
