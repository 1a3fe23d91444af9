/*
 * Holds one datalog definition and moves it to and from XML and CSV. The definition is an
 * expression, an optional equipment link with a property name, a sampling type and period, a
 * trigger and a stored data type. The equipment link is kept as a nullable id and looked up in the
 * project on each read, with the equipment name stored beside it. Property setters skip unchanged
 * values and raise change notifications. XML and CSV loading write the backing fields directly, so
 * they raise no notifications, except for the Equipment assignment during CSV loading. The column
 * order written by ToCSVString is the order FromCSVString_V1 reads back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    [Sym3ExplorableAttribute(false)]
    public class Datalog : Sym3BaseObject, IDatalog
    {
        string _Expression;
        IBaseEquipment _Equipment;
        string _EquipmentProperty;
        DatalogSamplingType _SamplingType;
        int _SamplingPeriod;
        DatalogTriggerType _Trigger;
        /// <summary>
        /// Decimal is the starting value and also the value CSV loading falls back to when the
        /// eighth column is absent.
        /// </summary>
        StoreDataType _StoreDataType = StoreDataType.Decimal;

        public Datalog(IBaseProject project) : base(project)
        {
        }

        public override string TypeName
        {
            get { return "Datalog"; }
        }

        public override object Image16
        {
            get
            {
                return Resources.Talnedor_Datalog_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Resources.Talnedor_Datalog_32;
            }
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("Datalog");

            helper.AddString(base.ToXmlString());
            helper.AddElement("Expression", _Expression);
            // The equipment is saved by id, and its name is written only when the id still
            // resolves to an object in the project.
            helper.AddElement("Equipment", EquipmentId);
            if (Equipment != null)
            {
                helper.AddElement("EquipmentName", Equipment.Name);
            }
            helper.AddElement("EquipmentProperty", _EquipmentProperty);
            helper.AddElement("SamplingType", (int)_SamplingType);
            helper.AddElement("SamplingPeriod", _SamplingPeriod);
            helper.AddElement("Trigger", (int)_Trigger);
            // Enum values are saved as their integer values and cast back on load.
            helper.AddElement("StoreDataType", (int)_StoreDataType);

            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper;

            helper = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper;

            helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        /// <summary>
        /// Each element is optional, so a field keeps its current or default value when its element
        /// is absent. For example, XML with no StoreDataType element leaves StoreDataType as
        /// Decimal.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            if (helper.Exists("Expression"))
            {
                _Expression = helper.GetString("Expression");
            }

            if (helper.Exists("Equipment"))
            {
                EquipmentId = helper.GetGuid("Equipment");
            }

            if (helper.Exists("EquipmentName"))
            {
                EquipmentName = helper.GetString("EquipmentName");
            }

            if (helper.Exists("EquipmentProperty"))
            {
                _EquipmentProperty = helper.GetString("EquipmentProperty");
            }

            if (helper.Exists("SamplingType"))
            {
                // The integer is cast straight to the enum, so a stored number that matches no
                // named member is kept as it is.
                _SamplingType = (DatalogSamplingType)helper.GetInteger("SamplingType");
            }

            if (helper.Exists("SamplingPeriod"))
            {
                _SamplingPeriod = helper.GetInteger("SamplingPeriod");
            }

            if (helper.Exists("Trigger"))
            {
                _Trigger = (DatalogTriggerType)helper.GetInteger("Trigger");
            }

            if (helper.Exists("StoreDataType"))
            {
                _StoreDataType = (StoreDataType)helper.GetInteger("StoreDataType");
            }
        }

        public string Expression
        {
            get
            {
                return _Expression;
            }
            set
            {
                // Returning early on an equal value keeps listeners from receiving change events
                // for no-op assignments. The other setters follow the same pattern.
                if (value == _Expression) return;

                _Expression = value;

                NotifyPropertyChanged("Expression");
            }
        }

        public string EquipmentProperty
        {
            get
            {
                return _EquipmentProperty;
            }
            set
            {
                if (value == EquipmentProperty) return;

                _EquipmentProperty = value;

                NotifyPropertyChanged("EquipmentProperty");
            }
        }

        public DatalogSamplingType SamplingType
        {
            get
            {
                return _SamplingType;
            }
            set
            {
                if (value == _SamplingType) return;

                _SamplingType = value;

                NotifyPropertyChanged("SamplingType");
            }
        }

        public int SamplingPeriod
        {
            get
            {
                return _SamplingPeriod;
            }
            set
            {
                if (value == _SamplingPeriod) return;

                _SamplingPeriod = value;

                NotifyPropertyChanged("SamplingPeriod");
            }
        }

        public DatalogTriggerType Trigger
        {
            get
            {
                return _Trigger;
            }
            set
            {
                if (value == _Trigger) return;

                _Trigger = value;

                NotifyPropertyChanged("Trigger");
            }
        }

        public StoreDataType StoreDataType
        {
            get
            {
                return _StoreDataType;
            }
            set
            {
                if (value == _StoreDataType)
                    return;

                _StoreDataType = value;

                NotifyPropertyChanged("StoreDataType");
            }
        }

        /// <summary>
        /// Filled by the Equipment setter and by XML loading. It is empty after the equipment is
        /// cleared.
        /// </summary>
        public string EquipmentName { get; private set; }

        [Browsable(true)]
        public IBaseEquipment Equipment
        {
            get
            {
                // Without an id there is nothing to look up. When an id does not match an
                // equipment object in the project, the cast yields null as well.
                if (!EquipmentId.HasValue)
                {
                    return null;
                }

                return baseProject.GetObjectById(EquipmentId.Value) as IBaseEquipment;
            }
            set
            {
                _Equipment = value;

                // Clearing the equipment also clears the id and the name, so the getter returns
                // null afterwards.
                if (value == null)
                {
                    EquipmentId = null;
                    EquipmentName = "";
                }
                else
                {
                    EquipmentId = value.Id;
                    // Equipment is read back through the getter, which resolves the id that was
                    // just assigned.
                    EquipmentName = Equipment.Name;
                }

                NotifyPropertyChanged("Equipment");
            }
        }

        [Browsable(false), DisplayName("Equipment")]
        [Sym3ExportImport]
        public Guid? EquipmentId { get; set; }

        /// <summary>
        /// Writes eight fields in the order Name, Expression, equipment name, EquipmentProperty,
        /// SamplingType, SamplingPeriod, Trigger, StoreDataType. Enums are written as member names.
        /// For example, with splitter ';' the result is "DL1;A+B;Pump1;Speed;…;10;…;Decimal". An
        /// unresolved equipment produces an empty third field.
        /// </summary>
        public override string ToCSVString(char splitter = ',')
        {
            string equipmentName = "";

            if (Equipment != null)
            {
                equipmentName = Equipment.Name;
            }

            return string.Format(
                "{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}",
                splitter, Name, Expression, equipmentName, EquipmentProperty, SamplingType.ToString(), SamplingPeriod, Trigger.ToString(), StoreDataType.ToString());
        }

        public override bool FromCSVString(string[] values, int lineIndex, ref List<string> errorList)
        {
            return FromCSVString_V1(values, lineIndex, ref errorList);
        }


        /// <summary>
        /// Reads columns in the order ToCSVString writes them. The first seven columns are required
        /// and the eighth is optional. Problems are appended to errorList using lineIndex. The
        /// method returns false when there is no project, when there are too few values or when
        /// parsing throws. Fields assigned before an exception keep their new values.
        /// </summary>
        protected bool FromCSVString_V1(string[] values, int lineIndex, ref List<string> errorList)
        {
            // Returns false without adding an error, because equipment names cannot be resolved
            // without a project.
            if (Sym3Project == null)
                return false;

            if (values.Length == 0)
            {
                errorList.Add("Error: empty line");
                return false;
            }

            if (values.Length < 7)
            {
                errorList.Add("Error: line doesn't contain at least 7 values");
                return false;
            }

            try
            {
                m_name = values[0];
                _Expression = values[1];
                string equipmentName = values[2];

                // An empty equipment column leaves the current equipment link unchanged.
                if (!string.IsNullOrEmpty(equipmentName))
                {
                    IBaseEquipment equipment = Sym3Project.Equipment.Get(equipmentName) as IBaseEquipment;
                    if (equipment == null)
                    {
                        // A missing equipment is only recorded as an error. The link is then
                        // cleared by assigning null, and the row can still load successfully.
                        errorList.Add($"Line {lineIndex}: Equipment with name '{equipmentName}' not found for object '{Name}'");
                    }

                    Equipment = equipment;
                }

                _EquipmentProperty = values[3];
                // Enum.Parse accepts the member names that ToCSVString writes and also numeric
                // strings. An unknown name throws, and the catch below records that throw as a
                // parsing error.
                _SamplingType = (DatalogSamplingType)Enum.Parse(typeof(DatalogSamplingType), values[4]);
                // Convert.ToInt32 throws on non-numeric text, such as an empty column, and that
                // throw also reaches the catch below.
                _SamplingPeriod = Convert.ToInt32(values[5]);
                _Trigger = (DatalogTriggerType)Enum.Parse(typeof(DatalogTriggerType), values[6]);

                if (values.Length > 7)
                {
                    _StoreDataType = (StoreDataType)Enum.Parse(typeof(StoreDataType), values[7]);
                }
                else
                {
                    _StoreDataType = StoreDataType.Decimal;
                }
            }
            catch (Exception ex)
            {
                errorList.Add($"Line {lineIndex}: Parsing error: {ex.Message}");
                return false;
            }

            return true;
        }

    }
}
