/*
 * Represents a permission that carries a text value. It is saved as a UserPermission XML element
 * that wraps the base object's XML, and every load path goes through the helper overload.
 */
using System;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Describes a user permission.
    /// </summary>
    [Sym3ExplorableAttribute(false)]
    public class Permission : Sym3BaseObject, IPermission
    {
        #region Private variables
        /// <summary>
        /// Backing store for Text. FromXmlString writes it directly, so loading raises no change
        /// notification.
        /// </summary>
        private String _text;
        #endregion

        #region Constructor
        public Permission(IBaseProject project)
            : base(project)
        {
        }
        public Permission(IBaseProject project, Boolean userDefined)
            : base(project)
        {
        }
        #endregion

        #region BaseObject
        public override String TypeName
        {
            get { return "Permission"; }
        }

        public override Object Clone()
        {
            return null;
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
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_UserPermission_16; }
        }

        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_UserPermission_32; }
        }

        public override String ToXmlString()
        {
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper("UserPermission");

            // The base class content is written first, then the Text element, all inside the
            // UserPermission element.
            formatter.AddString(base.ToXmlString());
            formatter.AddElement("Text", _text);
            return formatter.ToString();
        }

        public override void FromXmlString(String xmlText)
        {
            // The string and element overloads only wrap their input in a helper and pass it on,
            // so all loading logic sits in the helper overload.
            IToolXmlToObjectHelper tool = new ToolXmlToObjectHelper(xmlText);
            
            FromXmlString(tool);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper tool = new ToolXmlToObjectHelper(rootElement);
            
            FromXmlString(tool);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            // When the XML has no Text element, the current _text keeps its value and is not
            // cleared.
            if (helper.Exists("Text"))
            {
                _text = helper.GetString("Text");
            }
        }
        #endregion

        #region Properties
        public String Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                // The notification is raised after the value is stored, so listeners read the new
                // text.
                NotifyPropertyChanged("Text");
            }
        }
        #endregion

    }
}
