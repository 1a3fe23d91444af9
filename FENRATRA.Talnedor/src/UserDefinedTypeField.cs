/*
 * Holds the name, data type and byte size of one field in a user-defined type, and raises
 * PropertyChanged from each setter. It also writes the field as XML, reads it back, and compares
 * two fields property by property. Store writes the output of ToXmlString. The three FromXmlString
 * overloads all end in the helper-based one, which fills the backing fields directly, so loading
 * raises no change events. Compare uses reflection to find the properties marked Browsable(true).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Describes the type of a single field within a UserDefinedType.
    /// </summary>
    [Sym3Explorable(true)]
    public class UserDefinedTypeField: IUserDefinedTypeField, FENRATRA.IStorable, INotifyPropertyChanged
    {
        public UserDefinedTypeField()
        {
        }

        /// <summary>
        /// Raised by every setter after the backing field is assigned, even when the new value
        /// equals the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(true)]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        [Browsable(true)]
        public FieldType FieldDataType
        {
            get { return _FieldDataType; }
            set
            {
                _FieldDataType = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FieldDataType"));
                }
            }
        }

        [Browsable(true)]
        public UInt16 FieldSize
        {
            get { return _FieldSize; }
            set
            {
                _FieldSize = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FieldSize"));
                }
            }
        }

        /// <summary>
        /// The defaults pair SInt32 with a size of 4. Nothing here keeps FieldSize in step with
        /// FieldDataType when either one changes.
        /// </summary>
        private string _Name = "";
        private FieldType _FieldDataType = FieldType.SInt32;
        private UInt16 _FieldSize = 4;

        /// <summary>
        /// Generated when the object is built. With no setter, only FromXmlString can replace it,
        /// and only when the XML has an ID element.
        /// </summary>
        private Guid? _ID = Guid.NewGuid();
        public Guid? ID
        {
            get { return _ID; }
        }

        #region IStorable implementation

        /// <summary>
        /// Writes the object data to the stream writer provided as
        /// a single string of XML that can be used later to populate
        /// an object of the same type with the stored data.
        /// </summary>
        public virtual void Store(StreamWriter writer)
        {
            writer.Write(this.ToXmlString());
        }

        #endregion

        #region ISerializable implementation

        public string ToXmlString()
        {
            ToolXmlFormatterHelper xmlHelper = new ToolXmlFormatterHelper();

            // These element names must match the ones read in FromXmlString. The last two,
            // FieldType and Size, differ from the property names.
            xmlHelper.AddElement("ID", this._ID.ToString());
            xmlHelper.AddElement("Name", this._Name);
            // The enum is written by its name, for example "SInt32", which Enum.Parse reads back.
            xmlHelper.AddElement("FieldType", this._FieldDataType.ToString());
            xmlHelper.AddElement("Size", this._FieldSize.ToString());


            return xmlHelper.ToString();
        }

        public void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            this.FromXmlString(helper);
        }

        public void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // If the helper leaves this empty, the Enum.Parse call at the end throws.
            string fieldType = "";

            if (helper.Exists("ID"))
            {
                this._ID = helper.GetGuid("ID");
            }

            // Passing the backing fields by ref puts the values in place without going through the
            // setters, so no PropertyChanged fires.
            helper.GetString("Name", ref this._Name);
            helper.GetString("FieldType", ref fieldType);
            helper.GetUInteger16("Size", ref this._FieldSize);

            // Parsing ignores case, so "sint32" gives FieldType.SInt32. An unknown name throws
            // after Name and Size have already been overwritten.
            this._FieldDataType = (FieldType)Enum.Parse(typeof(FieldType), fieldType, true);
        }

        #endregion

        public FENRATRA.ICompareResult Compare(IUserDefinedTypeField rightUserDefinedTypeField)
        {
            // The as cast gives null when the argument is null or is another IUserDefinedTypeField
            // implementation.
            UserDefinedTypeField rightUDTField = rightUserDefinedTypeField as UserDefinedTypeField;
            CompareResult udtDiff = new CompareResult
            {
                ObjectType = "UserDefinedTypeField",
                LeftObject = this as IBaseObject,
                RightObject = rightUDTField as IBaseObject
            };

            List<PropertyInfo> propertyInfoList;

            // BrowsableAttribute equality compares the Browsable flag. Name, FieldDataType and
            // FieldSize are selected, while ID, which has no such attribute, is left out.
            propertyInfoList = typeof(UserDefinedTypeField).GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList();
            foreach (PropertyInfo propInfo in propertyInfoList)
            {
                object leftFieldValue = propInfo.GetValue(this);
                object rightFieldValue = propInfo.GetValue(rightUDTField);
                // Values are compared by their ToString text, with null read as "". A null Name
                // therefore matches an empty one, and sizes 4 and 8 differ as "4" versus "8".
                string leftFieldString = (leftFieldValue != null ? propInfo.GetValue(this).ToString() : "");
                string rightFieldString = (rightFieldValue != null ? propInfo.GetValue(rightUDTField).ToString() : "");
                if (!leftFieldString.Equals(rightFieldString))
                {
                    udtDiff.PropertyDifference.Add(new PropertyDifference(propInfo, propInfo.Name, leftFieldString, rightFieldString, leftFieldValue, rightFieldValue));
                }
            }

            // Returned even when nothing differs, in which case PropertyDifference stays empty.
            return udtDiff;
        }
    }
}
