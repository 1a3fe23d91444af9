/*
 * Represents a user account holding an encrypted password and a reference to a role by id. The
 * Password property is the editable face: it returns a mask in place of any non-empty stored value
 * and encrypts what is typed. EncriptedPassword exposes the stored form, and serialisation writes
 * that form. The role is kept only as RoleId and is resolved through the project's role collection
 * on each read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class User : Sym3BaseObject, IUser
    {
        string m_password;

        public User(IBaseProject project)
            : base(project)
        {
        }

        [Sym3ExportImport]
        public Guid? RoleId { get; set; }

        public override string TypeName
        {
            get { return "User"; }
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
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_User_16; }
        }

        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_User_32; }
        }

        /// <summary>
        /// A value made only of '*' characters, such as the "***" mask the getter returns, is
        /// ignored and leaves the stored password unchanged; null or empty clears it. Example:
        /// "abc" is encrypted and stored, "***" changes nothing, and "" clears the password.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Password")]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(m_password))
                    return m_password;
                else
                    return "***";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    m_password = value;
                    NotifyPropertyChanged("Password");
                }
                else if (value.Any(c => c != '*'))
                {
                    m_password = Encriptor.Encrypt(value);
                    NotifyPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Reads and writes the stored value as is, with no encryption and no change notification.
        /// </summary>
        public string EncriptedPassword
        {
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>
        /// Returns null when no id is set or the project has no role collection; the setter stores
        /// only the role's Id.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Role")]
        public IRole Role
        {
            get
            {
                if (!RoleId.HasValue) return null;
                if (Sym3Project.Roles == null) return null;

                return this.Sym3Project.Roles.GetById(RoleId.Value) as IRole;
            }
            set
            {
                if (value == null)
                    RoleId = null;
                else
                    RoleId = value.Id;

                NotifyPropertyChanged("Role");
            }
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper _helper = new ToolXmlFormatterHelper("User");
            _helper.AddString(base.ToXmlString());
            _helper.AddElement("Password", EncriptedPassword);
            _helper.AddElement("RoleId", this.Role);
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
        /// The password is read straight into the field rather than through the Password setter, so
        /// the stored encrypted text is not encrypted a second time.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            helper.GetString("Password", ref m_password);

            RoleId = helper.GetGuid("RoleId");
        }
    }
}
