/*
 * Implements a named project property holding one value whose type is String, Int32, Double or
 * Boolean. The Value setter converts incoming values to the current Type and raises a change
 * notification only when the value actually changes. Changes to Type and Name are forwarded to the
 * simulation context's observer. CreateInstance supplies a default value for the current type.
 * Serialisation writes the type as a short name and the value as text, and reading converts the
 * text back using the type read just before it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Schema;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor
{
    //system defined property and user properties

    /// <summary>
    /// Represents a user property
    /// </summary>
    public class SystemProperty : Sym3BaseObject, ISystemProperty
    {
        /// <summary>
        /// If true changes to the user property are not propagated to the project.
        /// </summary>
        [Browsable(false)]
        public bool SuspendUpdateNotification { get; set; }

        /// <summary>
        /// Create a new user property.
        /// </summary>
        /// <param name="project">The project that owns the new object.</param>
        public SystemProperty(IBaseProject project) :  base(project) { }

        /// <summary>
        /// The type must be set before CreateInstance, which reads it to choose the default value.
        /// </summary>
        public SystemProperty(IBaseProject project, Type type, string Name)
            : base(project)
        {
            m_Type = type;
            m_name = Name;
            this.Description = "";
            // Gives the new property a default value, e.g. 0 for Int32 or "" for String.
            CreateInstance();
        }
        /// <summary>
        /// Holds the value already converted to m_Type; it stays null until a value or default is
        /// assigned.
        /// </summary>
        protected object m_Value;
        protected Type m_Type;

        #region ISystemProperty Members

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Value")]
        public virtual object Value
        {
            // Returns the stored, converted value, not necessarily the object that was last
            // assigned.
            get
            {
                return m_Value;
            }
            // A null value makes value.GetType() throw a NullReferenceException, which is rethrown
            // by the last catch. With Type Int32, the string "42" is stored as the integer 42.
            set
            {
                try
                {
                    // converts value to the specific type
                    // e.g.
                    // Type = typeof(Int32)
                    // Pass in a double "10.111"
                    // m_Value = 10
                    var oldValue = m_Value;
                    // Just just the type is not either of the discrete objects below: System.String, System.Int32, System.Double
                    if (value.GetType() != Type)
                    {
                        // if this is the first time we've been given a value, 
                        // then set the Type to the passed Value type.
                        if (Type == null)
                        {
                            // Going through the Type property also runs CreateInstance and
                            // Update_PropertyChanged. The conversion that follows is then to the
                            // value's own type. The old value was captured before this, so the
                            // change check below still compares with the earlier value.
                            Type = value.GetType();
                        }

                        // try to convert the new object to the type given previously and set that value.
                        m_Value = Convert.ChangeType(value, Type);
                    }
                    else
                    {
                        // just set the new value from the passed-in object.
                        m_Value = value;
                    }

                    // must broadcast the change to the variable
                    if (!m_Value.Equals(oldValue) && !SuspendUpdateNotification)
                    {
                        // Reached only when the converted value differs from the previous one and
                        // notifications are not suspended; setting 5 when 5 is already stored
                        // raises nothing.
                        NotifyPropertyChanged("Value");
                    }
                }
                catch (FormatException ex)
                {
                    // For example, the string "abc" with Type Int32 fails parsing and is reported
                    // as a Sym3ConversionException naming the expected type.
                    throw new Sym3ConversionException(string.Format("The input can not be converted to the property type, input must be a type of {0}", Type.ToString()));
                }
                catch (InvalidCastException ex)
                {
                    // Raised when Convert.ChangeType has no conversion between the two types.
                    throw new Sym3ConversionException(string.Format("The input can not be converted to the property type, input must be a type of {0}", Type.ToString()));
                }
                catch (Exception ex)
                {
                    //other exceptions
                    throw ex;
                }
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Type")]
        [ReadOnly(true)]
        public virtual Type Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                // Changing the type discards the current value.
                m_Type = value;
                // Resets the value to the new type's default, so a Double of 3.5 becomes 0 after
                // switching to Int32.
                CreateInstance();
                // The observer receives the property name in the old name slot, an empty new name
                // and the freshly reset value.
                Update_PropertyChanged("Type", Name,"", Value);
            }
        }

        public virtual string Description { get; set; }

        #endregion

        #region UserProperty related contents

        [Browsable(false)]
        public override bool IsRenamable
        {
            get
            {
                return true;
            }
        }
        [Browsable(false)]
        public override bool IsCopyable
        {
            get
            {
                return true;
            }
        }
        [Browsable(false)]
        public override bool IsCutable
        {
            get
            {
                return true;
            }
        }
        [Browsable(false)]
        public override bool IsDeletable
        {
            get
            {
                return true;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        [Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.IgnoredAsEditOption)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The old name is read before the base setter runs so the observer can match the
                // renamed object.
                var oldName = base.Name;
                base.Name = value;
                Update_PropertyChanged("Name", oldName, value, null);
            }
        }

        public override string TypeName
        {
            get
            {
                // This tag is also the root element name written by ToXmlString.
                return "SystemUserProperty";
            }
        }

        #endregion

        #region IStorable Members

        public override object Clone()
        {
            return null;
        }

        /// <summary>
        /// Opened and closed states use the same image index.
        /// </summary>
        public override int ImageOpenedIndex { get { return 18; } }
        public override int ImageClosedIndex { get { return 18; } }


        public override string ToXmlString() {

            // The output wraps the base object's XML inside a SystemUserProperty element.
            var toolXmlFormatterHelper = new ToolXmlFormatterHelper("SystemUserProperty");
            toolXmlFormatterHelper.AddString(base.ToXmlString());

            // Uses the short names read back by TypeFromString, e.g. typeof(int) becomes
            // "Integer".
            toolXmlFormatterHelper.AddElement("PropertyType", TypeToString(m_Type));
            // Writes the value as text; a null m_Value would throw here.
            toolXmlFormatterHelper.AddElementAsData("Value",m_Value.ToString()); 

            return toolXmlFormatterHelper.ToString();
        }


        public override void FromXmlString(string xmlText) {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement) {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper) {
            // Base fields are read first, then the type, then the value.
            base.FromXmlString(helper);
            // PropertyType must be read before Value, because the conversion below needs m_Type;
            // if it is absent, m_Type keeps its current value.
            if(helper.Exists("PropertyType")){
                m_Type = TypeFromString(helper.GetString("PropertyType"));
            }
            if (helper.Exists("Value")) {
                // Converts the stored text back to the type, e.g. "Integer" with "7" gives the
                // Int32 7.
                m_Value = Convert.ChangeType(helper.GetString("Value"),m_Type);
            } else {
                // With no stored value the property gets its type's default.
                CreateInstance();
            }
        }

        #endregion

        #region IBaseObject Members

        public override object Image16
        {
            get { return Talnedor.Properties.Resources.SystemProperty_UserDefined_16; }
        }

        public override object Image32
        {
            get { return Talnedor.Properties.Resources.SystemProperty_UserDefined_32; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Matches on the short type name only; any unlisted type, such as Single, is written as
        /// "String".
        /// </summary>
        public static string TypeToString(Type t)
        {
            if (t.Name == "String")
            {
                return "String";
            }
            else if (t.Name == "Int32")
            {
                // Int32 is written as "Integer", which TypeFromString maps back to int.
                return "Integer";
            }
            else if (t.Name == "Double")
            {
                return "Double";
            }
            else if (t.Name == "Boolean")
            {
                return "Boolean";
            }

            //default
            return "String";
        }

        public static Type TypeFromString(string str)
        {
            // Comparison ignores case, so "INTEGER" and "integer" both give int.
            if (str.ToLower() == "string")
            {
                return typeof(string);
            }
            else if (str.ToLower() == "integer")
            {
                return typeof(int);
            }
            else if (str.ToLower() == "double")
            {
                return typeof(double);
            }
            else if (str.ToLower() == "boolean")
            {
                return typeof(bool);
            }

            // An unknown name gives null, which leaves the property without a type.
            return null;
        }

        /// <summary>
        /// m_Type must be set before this is called; for an unlisted type m_Value is left
        /// unchanged.
        /// </summary>
        protected void CreateInstance()
        {
            string type = m_Type.ToString();
            switch (type)
            {
                case "System.String":
                    // Strings default to the empty string, not null, so ToXmlString can call
                    // ToString on the value.
                    m_Value = "";
                    return;
                case "System.Int32":
                    // Activator returns the default for value types, 0 here and 0.0 for Double.
                    m_Value = Activator.CreateInstance(m_Type);
                    return;
                case "System.Double":
                    m_Value = Activator.CreateInstance(m_Type);
                    return;
                case "System.Boolean":
                    // The result is the Boolean default, false.
                    m_Value = Activator.CreateInstance(m_Type, false);
                    return;
            }
        }

        /// <summary>
        /// Added 12-8-11 - Update the SimulationObject
        /// </summary>
        private void Update_PropertyChanged(string property, string oldname, string newname, object value)
        {
            // Without a simulation context the change is not forwarded anywhere.
            if (SimulationContext != null)
                SimulationContext.FutureObserver.UpdateProperty(property, oldname, newname, value);
        }

        #endregion
    }

}
