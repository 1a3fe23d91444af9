/*
 * Defines a read-only, system-supplied property whose type and name are fixed when it is
 * constructed. It inherits value storage and conversion from SystemProperty but makes the Type and
 * Name setters do nothing. Its Value setter notifies on every assignment, and copy, cut, delete
 * and rename are all refused. Its XML methods write an empty string and read nothing, so its
 * content comes only from the constructor.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Represents a Pre-defined user property
    /// </summary>
    public class SystemPropertyPreDefined : SystemProperty, ISystemPredefinedProperty
    {

        public SystemPropertyPreDefined(IBaseProject project) : base(project) { }

        /// <summary>
        /// The base constructor sets the type, name and default value directly, before the no-op
        /// setters here could block them.
        /// </summary>
        public SystemPropertyPreDefined(IBaseProject project, Type type, string Name, string description)
            : base(project, type, Name)
        {
            // The only place the description is set for this class.
            this.Description = description;
        }

        #region IUserProperty Members

        /// <summary>
        /// ReadOnly only affects the property grid; code can still assign a value through this
        /// setter.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Value")]
        [ReadOnly(true)]
        public override object Value
        {
            get
            {
                return m_Value;
            }
            // Unlike the base setter, this raises a notification on every assignment, even when
            // the value is unchanged, and ignores SuspendUpdateNotification.
            set
            {
                try
                {
                    //Type conversion exception
                    if (value.GetType() != Type)
                    {
                        // if this is the first time we've been given a value, 
                        // then set the Type to the passed Value type.
                        if (Type==null)
                        {
                            // The Type setter of this class does nothing, so m_Type is set
                            // directly.
                            m_Type = value.GetType();
                        }
                        m_Value = Convert.ChangeType( value, Type );
                    }
                    else
                    {
                        m_Value = value;
                    }
                    //Type conversion exception end
                    NotifyPropertyChanged("Value");
                }
                catch (Exception ex)
                {
                    // Format and cast failures become a Sym3ConversionException naming the type;
                    // any other exception is rethrown.
                    if (ex is FormatException || ex is InvalidCastException)
                    {
                        throw new Sym3ConversionException(string.Format("The input can not be converted to the property type, input must be a type of {0}", Type.ToString()));
                    }
                    throw ex;
                }
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Type")]
        [ReadOnly(true)]
        public override Type Type
        {
            get
            {
                return m_Type;
            }
            // Type is fixed at construction, so assignments here are ignored.
            set
            {
            }
        }


        [Browsable(false)]
        public override bool IsRenamable
        {
            get
            {
                // Together these flags stop the property from being renamed, copied, cut or
                // deleted.
                return false;
            }
        }
        [Browsable(false)]
        public override bool IsCopyable
        {
            get
            {
                return false;
            }
        }
        [Browsable(false)]
        public override bool IsCutable
        {
            get
            {
                return false;
            }
        }
        [Browsable(false)]
        public override bool IsDeletable
        {
            get
            {
                return false;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        [ReadOnly(true)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            // Assignments are ignored, so the name given to the constructor stays in place.
            set
            {
            }
        }

        public override string TypeName
        {
            get
            {
                // Distinguishes these from user properties, which report "SystemUserProperty".
                return "SystemDefinedProperty";
            }
        }

        #endregion

        #region IStorable Members

        public override object Clone()
        {
            return null;
        }

        /// <summary>
        /// Opened and closed states share one image index, different from the user property's.
        /// </summary>
        public override int ImageOpenedIndex { get { return 24; } }
        public override int ImageClosedIndex { get { return 24; } }


        public override string ToXmlString() {
            // Contributes no XML, so neither the value nor the type is written out.
            return "";
        }


        public override void FromXmlString(string xmlText) {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement) {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Reads nothing, not even the base fields, so loading leaves the constructed values as
        /// they were.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper) {
        }

        #endregion

        #region IBaseObject Members

        public override object Image16
        {
            get { return Talnedor.Properties.Resources.SystemProperty_Predefined_16; }
        }

        public override object Image32
        {
            get { return Talnedor.Properties.Resources.SystemProperty_Predefined_32; }
        }

        #endregion
    }
}
