/*
 * A project object that binds a tag to one property of a piece of equipment. Setting EquipmentName
 * or EquipmentType runs SetInternal, which looks the equipment up by name, and by type when one is
 * given, and assigns it to Equipment. The Equipment setter records the id and, when a property
 * name is set, turns that display name into InternalName and the bit flags. The display name may
 * be wrapped as HIGH(...) or LOW(...). Store and ToXmlString save the state. FromXmlString
 * restores it and assigns the names through their setters, so the same lookup chain runs again.
 * When only an id is known, Equipment is resolved by that id on first read.
 */
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Equipment;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class TagEquipmentProperty : Sym3BaseObject, ITagEquipmentProperty
    {
        protected TagEquipmentIOType _EquipmentIOType;

        protected bool _InvertedLogic;
        protected bool _LowBits;
        protected bool _HighBits;

        protected string _EquipmentName = "";
        protected string _EquipmentType = "";
        protected string _EquipmentPropertyName = "";
        /// <summary>
        /// Null means no equipment has been bound. When it has a value, the Equipment getter uses
        /// it to resolve the object on first read.
        /// </summary>
        protected Nullable<Guid> _EquipmentId;

        protected IBaseObject _Equipment;

        protected string _ScriptHandler = "";
        protected string _Comment = "";

        /// <summary>
        /// Holds the unmanaged name of the bound property as found by reflection, or empty when the
        /// property could not be resolved.
        /// </summary>
        protected string _InternalName = "";

        public TagEquipmentProperty(IBaseProject project) : base(project)
        {
            if (project != null)
                EquipmentName = _EquipmentName; // trigger update internal/external equipment property name mappings and UI controls.
        }

        public override string Name
        {
            // The name always follows Id, and the empty setter discards any assignment.
            get { return Id + ""; }
            set { }
        }

        public override string TypeName
        {
            get { return "TagEquipmentProperty"; }
        }

        public override int ImageOpenedIndex
        {
            get { return 26; }
        }

        public override int ImageClosedIndex
        {
            get { return 26; }
        }

        /// <summary>
        /// Writes a fixed element for each field: text values go in as they are, the Comment is
        /// wrapped in CDATA, and booleans are written through ToString. Unlike ToXmlString, it
        /// writes neither the base object's XML nor EquipmentId.
        /// </summary>
        public override void Store(StreamWriter writer)
        {
            writer.WriteLine("<TagEquipmentProperty>");
            writer.WriteLine("<EquipmentName>" + EquipmentName + "</EquipmentName>");
            writer.WriteLine("<EquipmentType>" + EquipmentType + "</EquipmentType>");
            writer.WriteLine("<EquipmentPropertyName>" + EquipmentPropertyName + "</EquipmentPropertyName>");
            writer.WriteLine("<InternalName>" + InternalName + "</InternalName>");
            writer.WriteLine("<ScriptHandler>" + ScriptHandler + "</ScriptHandler>");
            writer.WriteLine("<EquipmentIOType>" + EquipmentIOType.ToString() + "</EquipmentIOType>");
            writer.WriteLine("<InvertedLogic>" + InvertedLogic.ToString() + "</InvertedLogic>");
            writer.WriteLine($"<LowBits>{LowBits}</LowBits>");
            writer.WriteLine($"<HighBits>{HighBits}</HighBits>");
            writer.WriteLine("<Comment><![CDATA[" + Comment + "]]></Comment>");
            writer.WriteLine("</TagEquipmentProperty>");
        }

        /// <summary>
        /// The base object's XML comes first, then the fields; EquipmentId is taken from the
        /// Equipment property.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("TagEquipmentProperty");

            helper.AddString(base.ToXmlString());

            helper.AddElement("EquipmentName", _EquipmentName);
            helper.AddElement("EquipmentType", _EquipmentType);
            helper.AddElement("EquipmentPropertyName", _EquipmentPropertyName);
            helper.AddElement("InternalName", InternalName);
            helper.AddElement("ScriptHandler", _ScriptHandler);
            helper.AddElement("EquipmentIOType", _EquipmentIOType);
            helper.AddElement("InvertedLogic", _InvertedLogic);
            helper.AddElement("LowBits", _LowBits);
            helper.AddElement("HighBits", _HighBits);

            helper.AddElementAsData("Comment", _Comment);

            helper.AddElement("EquipmentId", Equipment);
            // required in case equipment has been renamed otherwise RestoreRelations() will not be able to resolve relations by Id.
            helper.AddElement("InternalName", InternalName);

            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Both string and element inputs are wrapped in a helper and handled by the helper
            // overload below.
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            // The id is read first so the Equipment getter can resolve the equipment by id even if
            // the name no longer matches.
            _EquipmentId = helper.GetGuid("EquipmentId");

            helper.GetString("EquipmentPropertyName", ref _EquipmentPropertyName);

            // InternalName is only overwritten when present, so XML without it leaves the current
            // value in place.
            if (helper.Exists("InternalName"))
                helper.GetString("InternalName", ref _InternalName);

            helper.GetString("ScriptHandler", ref _ScriptHandler);

            // When GetEnumeration reports failure, the IO type falls back to script API
            // addressing.
            if (!helper.GetEnumeration<TagEquipmentIOType>("EquipmentIOType", ref _EquipmentIOType))
            {
                _EquipmentIOType = TagEquipmentIOType.Addressed_by_a_MyEquipment_script_API;
            }

            helper.GetBoolean("InvertedLogic", ref _InvertedLogic);
            helper.GetBoolean("LowBits", ref _LowBits);
            helper.GetBoolean("HighBits", ref _HighBits);
            helper.GetString("Comment", ref _Comment);


            // equipment name/id may have been removed from when tag was created however equipment type may still exist,
            // (a special case), this maintains TagEquipmentProperty's equipment type for this circumstance.
            string value = "";
            helper.GetString("EquipmentName", ref value);
            // Assigning through the setter runs SetInternal while EquipmentType still holds its
            // previous value. Assigning EquipmentType at the end runs the lookup again with both
            // values.
            EquipmentName = value;

            value = "";
            helper.GetString("EquipmentType", ref value);
            // An empty saved type is filled from the type name of the equipment found by name
            // alone.
            if (String.IsNullOrEmpty(value) && Sym3Project != null)
            {
                IBaseEquipment eq = null;
                eq = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
                if (eq != null)
                    value = eq.TypeName;
            }
            EquipmentType = value;
        }

        [Browsable(true), Category("Configuration")]
        public IBaseEquipment Equipment
        {
            get
            {
                // The lookup by id runs only while nothing is cached, so later reads return the
                // cached object.
                if (_EquipmentId.HasValue && _Equipment == null && Sym3Project != null)
                    _Equipment = Sym3Project.GetObjectById(_EquipmentId.Value);

                return _Equipment as IBaseEquipment;
            }

            set
            {
                // Assigning null keeps _EquipmentId. The cache is then cleared below, so the next
                // read resolves the equipment by the old id again.
                if (value != null)
                {
                    _EquipmentId = value.Id;
                    _Equipment = value;
                }

                if (!string.IsNullOrWhiteSpace(_EquipmentPropertyName))
                {
                    // For a non-null value this uses the new equipment; for null it uses the
                    // object cached before the assignment.
                    SetUnmanagedName(_Equipment, _EquipmentPropertyName);
                }
                _Equipment = value;

                // If equipment has already been set then assume tag has been initlized and
                // calling NotifyPropertyChanged will cause a parameter script to be generated.
                NotifyPropertyChanged("Equipment");
            }
        }

        /// <summary>
        /// Strips a HIGH(...) or LOW(...) wrapper, sets the bit flags, and then finds the property
        /// by its display name. For example, HIGH(Speed) sets HighBits to true and LowBits to
        /// false, then looks up Speed. InternalName ends up empty when the property is missing or
        /// has no unmanaged name.
        /// </summary>
        private void SetUnmanagedName(object equipment, string propertyDisplayName)
        {
            bool highBits, lowBits;
            var erAndProperty = ProcessTagPropertyName(propertyDisplayName, out highBits, out lowBits);
            HighBits = highBits;
            LowBits = lowBits;

            PropertyInfo pi = ReflectionSupport.GetPropertyByDisplayName(equipment, erAndProperty);
            if (pi != null)
            {
                _InternalName = ToolSym3ReflectionSupport.GetPropertyUnmanagedName(pi);

                if (_InternalName == null)
                {
                    _InternalName = "";
                }
            }
            else
            {
                _InternalName = "";
            }
        }

        [Browsable(true), Category("EquipmentName")]
        public string EquipmentName
        {
            get { return _EquipmentName; }
            set
            {
                _EquipmentName = value;
                NotifyPropertyChanged("EquipmentName");

                // Any lookup result, including null, is passed on to the Equipment setter.
                SetInternal();
            }
        }

        [Browsable(true), Category("EquipmentType")]
        public string EquipmentType
        {
            get { return _EquipmentType; }
            set
            {
                _EquipmentType = value;
                NotifyPropertyChanged("EquipmentType");

                SetInternal();
            }
        }

        [Browsable(true), Category("Configuration")]
        public string EquipmentPropertyName
        {
            get { return _EquipmentPropertyName; }
            set
            {
                _EquipmentPropertyName = value;
                NotifyPropertyChanged("EquipmentPropertyName");
                // A blank property name leaves InternalName and the bit flags unchanged.
                if (!string.IsNullOrWhiteSpace(_EquipmentPropertyName))
                {
                    SetUnmanagedName(_Equipment, _EquipmentPropertyName);
                }
            }
        }

        private void SetInternal()
        {
            if (Sym3Project == null)
                return; 

            // Without a type, the equipment is found by name alone; otherwise by both type and
            // name.
            if (string.IsNullOrWhiteSpace(_EquipmentType))
            {
                Equipment = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
            }
            else
            {
                Equipment = Sym3Project.Equipment.GetByType(_EquipmentType, _EquipmentName) as IBaseEquipment;
            }
        }

        /// <summary>
        /// Runs a fresh lookup on every read instead of using the cached Equipment. It returns 0
        /// when the name is blank, there is no project, or nothing is found.
        /// </summary>
        public long EquipmentID
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_EquipmentName) && Sym3Project != null)
                {
                    IBaseEquipment eq = null;
                    if (string.IsNullOrWhiteSpace(_EquipmentType))
                    {
                        eq = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
                    }
                    else
                    {
                        eq = Sym3Project.Equipment.GetByType(_EquipmentType, _EquipmentName) as IBaseEquipment;
                    }
                    if (eq != null)
                    {
                        return eq.Identifier;
                    }
                }
                return 0;
            }
        }

        [Browsable(true), Category("Configuration")]
        public string ScriptHandler
        {
            get { return _ScriptHandler; }
            set
            {
                _ScriptHandler = value;
                NotifyPropertyChanged("ScriptHandler");
            }
        }

        [Browsable(true), Category("Configuration")]
        public TagEquipmentIOType EquipmentIOType
        {
            get { return _EquipmentIOType; }
            set
            {
                _EquipmentIOType = value;
                NotifyPropertyChanged("EquipmentIOType");
            }
        }

        [Browsable(true), Category("Inverted Logic")]
        public bool InvertedLogic
        {
            get { return _InvertedLogic; }
            set
            {
                _InvertedLogic = value;
                NotifyPropertyChanged("InvertedLogic");
            }
        }

        [Browsable(false)]
        public bool LowBits
        {
            get { return _LowBits; }
            set
            {
                // Assigning the current value returns early, so no change notification is raised.
                if (_LowBits == value)
                    return;
                _LowBits = value;
                NotifyPropertyChanged("LowBits");
            }
        }

        [Browsable(false)]
        public bool HighBits
        {
            get { return _HighBits; }
            set
            {
                if (_HighBits == value)
                    return;
                _HighBits = value;
                NotifyPropertyChanged("HighBits");
            }
        }

        [Browsable(true), Category("Comment")]
        public string Comment
        {
            get { return _Comment; }
            set
            {
                _Comment = value;
                NotifyPropertyChanged("Comment");
            }
        }


        // Hidden from proerties UI, for UI editing use: EquipmentPropertyName
        [Browsable(false)]
        public string InternalName
        {
            get { return _InternalName; }
            // SetUnmanagedName writes the backing field directly and bypasses this setter.
            protected set
            {
                _InternalName = value;
            }
        }

        /// <summary>
        /// Field 0 becomes the equipment name, field 10 (9 plus addIndex 1) InvertedLogic, and
        /// field 11 the Comment; all other fields are ignored. With fewer than 12 fields, or a
        /// field 10 that is not True or False in any case, it returns false. By then EquipmentName
        /// has already been set.
        /// </summary>
        public bool ConfigureFromImport(string data, char separator)
        {
            string[] allData = data.Split(separator);
            try
            {
                EquipmentName = allData[0];
                int addIndex = 1;
                InvertedLogic = Convert.ToBoolean(allData[9 + addIndex]);
                Comment = allData[10 + addIndex];
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public string GetDataForExport(char separator)
        {
            return "";
        }

        /// <summary>
        /// The match ignores case and allows whitespace around the keyword and parentheses. For
        /// example, low(Flow) returns Flow with lowBits true, and low ( Flow ) returns " Flow "
        /// with its inner spaces kept. Input that does not match comes back unchanged with both
        /// flags false.
        /// </summary>
        public static string ProcessTagPropertyName(string propertyName, out bool highBits, out bool lowBits)
        {
            highBits = false;
            lowBits = false;

            Regex highLowMatch = new Regex(@"^\s*(HIGH|LOW)\s*\((.*)\)\s*$", RegexOptions.IgnoreCase);
            Match m = highLowMatch.Match(propertyName);
            var groups = m.Groups;

            if (!m.Success || groups.Count != 3)
                return propertyName;
            // The keyword is uppercased because the pattern also matches lowercase or mixed-case
            // forms.
            var cmd = groups[1].ToString().ToUpper();
            if (cmd == "HIGH")
            {
                highBits = true;
            }
            else if (cmd == "LOW")
            {
                lowBits = true;
            }
            else
                return propertyName;

            return m.Groups[2].ToString();
        }
    }
}
