/*
 * Holds the settings of one control zone: a linked equipment object and trigger (PE sensor) object
 * or, when those are unset, their numeric identifiers, plus order, operation mode, delay, status
 * flags and motion values. Most property setters go through SetPropertyValue, which stores the
 * value and then raises PropertyChanged followed by UndoPropertyChanged with the old and new
 * values. Two separate XML formats exist: a lowercase-tagged fragment (ToXmlString /
 * FromXmlString) that can resolve identifiers to objects through the project, and a capitalised
 * element set built and read through tool helpers (ToFileXmlString / FromFileXmlString) that keeps
 * identifiers only. Max speed is kept in metres and converted to the current distance unit only at
 * the property boundary. Compare walks the browsable properties by reflection and compares their
 * text.
 */
using FENRATRA.Attributes;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Control Zone
    /// </summary>
    public class ControlZone :
        IControlZone
    {
        #region delegate

        /// <summary>
        /// Property change delegate
        /// </summary>
        /// <param name="controlZone">control zone</param>
        /// <param name="propertyName">property name</param>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">new value</param>
        public delegate void ControlZonePropertyChanged(
            object controlZone, string propertyName, object oldValue, object newValue);

        #endregion delegate

        #region Constructor

        /// <summary>
        /// Control Zone
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="parentId">parent id</param>
        public ControlZone(
            ISym3Project project, Guid parentId)
        {
            // The project is used only by FromXmlString to look up equipment by identifier; a null
            // project is tolerated there and simply skips that lookup.
            m_project = project;

            // Defaults are written straight to the fields, so construction raises neither
            // PropertyChanged nor UndoPropertyChanged; the max speed default goes into the
            // metre-based field unconverted.
            m_delayTime = DEFAULT_DELAY_TIME;
            m_maxSpeed = DEFAULT_MAX_SPEED;
            m_speed = DEFAULT_SPEED_PERCENT;
            m_acceleration = DEFAULT_ACCELERATION;
            m_deceleration = DEFAULT_DECELERATION;

            // With the single-argument constructor this is Guid.Empty.
            ParentId = parentId;
        }

        /// <summary>
        /// Control Zone
        /// </summary>
        /// <param name="project">project</param>
        public ControlZone(
            ISym3Project project) : this(project, Guid.Empty)
        {
        }

        #endregion Constructor

        #region Members

        /// <summary>
        /// Default values used by the constructor; for example a new zone reports Speed 65 and
        /// DelayTime 2000 until changed or loaded.
        /// </summary>
        private const ushort DEFAULT_DELAY_TIME = 2000;
        private const ushort DEFAULT_MAX_SPEED = 2;
        private const ushort DEFAULT_SPEED_PERCENT = 65;
        private const double DEFAULT_ACCELERATION = 3.33;
        private const double DEFAULT_DECELERATION = 3.33;

        private ISym3Project m_project;
        /// <summary>
        /// Resolved objects for the zone's equipment and trigger; when either is null, both
        /// serializers write the matching identifier field instead.
        /// </summary>
        private IBaseEquipment m_equipment;
        private IBaseEquipment m_trigger;
        private ushort m_order;
        private Equipment.OperationMode m_operationMode;
        private bool m_disableArriveTimeout;
        private ushort m_delayTime;
        private Status m_status;
        private bool m_accumulate;
        private bool m_running;
        private bool m_isReverse;

        /// <summary>
        /// Max speed in metres; both serializers read and write this field directly, so stored
        /// files hold metres whatever unit is shown.
        /// </summary>
        private double m_maxSpeed;
        private double m_speed;
        private double m_acceleration;
        private double m_deceleration;

        /// <summary>
        /// Identifiers filled from XML; the identifier setters assign them without raising any
        /// event.
        /// </summary>
        private long m_equipmentIdentifier;
        private long m_triggerIdentifier;
        #endregion Members




        #region Common Properties

        /// <summary>
        /// Property Changed Event Handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Undo property changed event
        /// </summary>
        public event ControlZonePropertyChanged UndoPropertyChanged;

        /// <summary>
        /// Parent id
        /// </summary>

        public Guid ParentId
        {
            // Plain auto-property: changing it raises no PropertyChanged or undo event.
            get; set;
        }

        #endregion Common Properties




        #region Properties

        /// <summary>
        /// Control Zone Equipment
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Equipment")]
        [Sym3Editor("Component3DEditor", new string[]
        {
            "ACCELERATION TRANSPORT INTERFACE"
        })]
        public IBaseEquipment Equipment
        {
            get
            {
                return m_equipment;
            }
            set
            {
                // Setting the object does not update EquipmentIdentifier; the identifier only
                // matters when this object is null.
                SetPropertyValue("Equipment", ref m_equipment, value);
            }
        }

        /// <summary>
        /// Control Zone Equipment
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Equipment")]
        public long EquipmentIdentifier
        {
            get
            {
                return m_equipmentIdentifier;
            }
            set
            {
                // Plain assignment, so no change notification or undo entry is produced for
                // identifier changes.
                m_equipmentIdentifier = value;
            }
        }

        /// <summary>
        /// Control Zone PESensor
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone PESensor")]
        [Sym3Editor("Component3DEditor", new string[]
        {
            "FENRATRA.ITriggerPoint.1"
        })]
        public IBaseEquipment PESensor
        {
            get
            {
                return m_trigger;
            }
            set
            {
                // As with Equipment, PESensorIdentifier is left untouched here.
                SetPropertyValue("PESensor", ref m_trigger, value);
            }
        }

        /// <summary>
        /// Control Zone PESensor
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone PESensor")]
        public long PESensorIdentifier
        {
            get
            {
                return m_triggerIdentifier;
            }
            set
            {
                m_triggerIdentifier = value;
            }
        }

        /// <summary>
        /// Control Zone Order
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Order")]
        public ushort Order
        {
            get
            {
                return m_order;
            }
            set
            {
                // SetPropertyValue does not compare values, so assigning the current value still
                // raises both events.
                SetPropertyValue("Order", ref m_order, value);
            }
        }

        /// <summary>
        /// Control Zone Operation Mode
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Operation Mode")]
        public OperationMode OperationMode
        {
            get
            {
                return m_operationMode;
            }
            set
            {
                SetPropertyValue("OperationMode", ref m_operationMode, value);
            }
        }

        /// <summary>
        /// Disable Control Zone Arrive Timeout
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Disable Control Zone Arrive Timeout")]
        public bool DisableArriveTimeout
        {
            get
            {
                return m_disableArriveTimeout;
            }
            set
            {
                SetPropertyValue("DisableArriveTimeout", ref m_disableArriveTimeout, value);
            }
        }

        /// <summary>
        /// Control Zone Delay Time
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Delay Time")]
        public ushort DelayTime
        {
            get
            {
                return m_delayTime;
            }
            set
            {
                SetPropertyValue("DelayTime", ref m_delayTime, value);
            }
        }

        /// <summary>
        /// Control Zone Status
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Status")]
        public Status Status
        {
            // Status is read by FromXmlString, but neither serializer writes this field;
            // ToXmlString emits a fixed 0 for it.
            get { return m_status; }
            set
            {
                SetPropertyValue("Status", ref m_status, value);
            }
        }

        /// <summary>
        /// Accumulate
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Accumulate")]
        public bool Accumulate
        {
            get
            {
                return m_accumulate;
            }
            set
            {
                SetPropertyValue("Accumulate", ref m_accumulate, value);
            }
        }

        /// <summary>
        /// Control Zone Running
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Running")]
        public bool Running
        {
            get
            {
                return m_running;
            }
            set
            {
                SetPropertyValue("Running", ref m_running, value);
            }
        }

        /// <summary>
        /// Control Zone Reverse
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Reverse")]
        public bool IsReverse
        {
            get
            {
                return m_isReverse;
            }
            set
            {
                SetPropertyValue("IsReverse", ref m_isReverse, value);
            }
        }

        /// <summary>
        /// Control Zone Max Speed
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Max Speed")]
        public double MaxSpeed
        {
            get
            {
                // Each read converts the stored metre value into the current distance unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_maxSpeed);
            }
            set
            {
                // The incoming value is converted to metres before storing, so the old and new
                // values passed to UndoPropertyChanged are in metres, not in the unit the caller
                // used.
                SetPropertyValue("MaxSpeed", ref m_maxSpeed, Sym3DistanceUnit.ConvertCurrentUnitToMetres(value));
            }
        }

        /// <summary>
        /// Control Zone Speed (%)
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Speed (%)")]
        public double Speed
        {
            get
            {
                // Stored as given with no range check; the default of 65 is a percentage.
                return m_speed;
            }
            set
            {
                SetPropertyValue("Speed", ref m_speed, value);
            }
        }

        /// <summary>
        /// Control Zone Acceleration
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Acceleration")]
        public double Acceleration
        {
            get
            {
                return m_acceleration;
            }
            set
            {
                // Unlike MaxSpeed, acceleration and deceleration are stored and returned without
                // unit conversion.
                SetPropertyValue("Acceleration", ref m_acceleration, value);
            }
        }

        /// <summary>
        /// Control Zone Deceleration
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Control Zone Deceleration")]
        public double Deceleration
        {
            get
            {
                return m_deceleration;
            }
            set
            {
                SetPropertyValue("Deceleration", ref m_deceleration, value);
            }
        }
        #endregion Properties




        #region Common Functions

        /// <summary>
        /// Notify the properry change
        /// </summary>
        /// <param name="info">message</param>
        protected void NotifyPropertyChanged(string info)
        {
            // Raises the event only when there are subscribers; called by SetPropertyValue and
            // directly by FromXmlString for MaxSpeed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Save all data to file
        /// </summary>
        /// <param name="writer"></param>
        public virtual void Store(StreamWriter writer)
        {
            // Writes the fragment with no enclosing element; the writer is neither flushed nor
            // closed here, so the caller keeps ownership of it.
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// All data to string<br />
        /// </summary>
        public virtual string ToXmlString()
        {
            // Builds a fragment of sibling elements with no root, which FromXmlString(string)
            // wraps before parsing. Booleans become 1 or 0, the arrive, delay and status fields
            // other than delayTime are written as constant zeros, and doubles use the "r"
            // round-trip format so reading them back restores the same value. Each identifier
            // comes from the linked object when set, otherwise from the stored identifier.
            var xmlText = string.Format(
                "<equipmentId>{0}</equipmentId><triggerId>{1}</triggerId>" +
                "<orderId>{2}</orderId><operationMode>{3}</operationMode>\r\n            " +
                "<disableArriveTimeout>{4}</disableArriveTimeout><arriveTimeout>0</arriveTimeout>" +
                "<arrived>0</arrived>\r\n            " +
                "<delayTime>{5}</delayTime><delayStart>0</delayStart><delayElapsed>0</delayElapsed>" +
                "<delayPaused>0</delayPaused>\r\n            " +
                "<status>0</status>" +
                "<accumulate>{6}</accumulate>" +
                "<running>{7}</running>\r\n            " +
                "<isReverse>{8}</isReverse>" +
                "<maxSpeed>{9}</maxSpeed>" +
                "<speed>{10}</speed>" +
                "<acceleration>{11}</acceleration>" +
                "<deceleration>{12}</deceleration>",
                m_equipment == null ? EquipmentIdentifier : m_equipment.Identifier,
                m_trigger == null ? PESensorIdentifier : m_trigger.Identifier,
                Order,
                (ushort)OperationMode,
                DisableArriveTimeout ? 1 : 0,
                DelayTime,
                Accumulate ? 1 : 0,
                Running ? 1 : 0,
                IsReverse ? 1 : 0,
                m_maxSpeed.ToString("r"),
                Speed.ToString("r"),
                Acceleration.ToString("r"),
                Deceleration.ToString("r"));

            return xmlText;
        }

        /// <summary>
        /// Convert project file info to xml string
        /// </summary>
        public virtual string ToFileXmlString()
        {
            // The element names here are capitalised and differ from ToXmlString's tags, so output
            // from one format cannot be read by the other format's parser.
            var result = new ToolXmlFormatterHelper();


            // Same fallback as the fragment format: the linked object's identifier wins over the
            // stored number.
            result.AddElement("EquipmentId", m_equipment == null ? EquipmentIdentifier : m_equipment.Identifier);

            result.AddElement("PESensorId", m_trigger == null ? PESensorIdentifier : m_trigger.Identifier);

            result.AddElement("OrderId", Order);

            result.AddElement("OperationMode", (ushort)OperationMode);

            result.AddElement("DisableArriveTimeout", DisableArriveTimeout ? 1 : 0);

            result.AddElement("DelayTime", DelayTime);

            result.AddElement("Accumulate", Accumulate ? 1 : 0);

            result.AddElement("Running", Running ? 1 : 0);

            result.AddElement("IsReverse", IsReverse ? 1 : 0);
            // The raw metre field is written rather than MaxSpeed, which would give the
            // current-unit value.
            result.AddElement("MaxSpeed", m_maxSpeed.ToString("r"));
            result.AddElement("Speed", Speed.ToString("r"));
            result.AddElement("Acceleration", Acceleration.ToString("r"));
            result.AddElement("Deceleration", Deceleration.ToString("r"));

            return result.ToString();
        }

        /// <summary>
        /// Parse xml string to this object
        /// </summary>
        /// <param name="xmlText">xml string</param>
        public virtual void FromFileXmlString(string xmlText)
        {
            // Both overloads wrap their input in a helper and share the helper-based parser.
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromFileXmlString(helper);
        }

        /// <summary>
        /// Parse element to this object
        /// </summary>
        /// <param name="root">root</param>
        public virtual void FromFileXmlString(XElement root)
        {
            var helper = new ToolXmlToObjectHelper(root);
            FromFileXmlString(helper);
        }
        /// <summary>
        /// Parse file xml helper to this object
        /// </summary>
        /// <param name="helper">helper</param>
        public virtual void FromFileXmlString(IToolXmlToObjectHelper helper)
        {
            // Every element is optional; a missing one leaves the current value, such as a
            // constructor default. Only identifiers are loaded here, so Equipment and PESensor
            // keep whatever objects they already held, and on a fresh zone they stay null.
            if (helper.Exists("EquipmentId"))
            {
                EquipmentIdentifier = helper.GetLong("EquipmentId");
            }
            if (helper.Exists("PESensorId"))
            {
                PESensorIdentifier = helper.GetLong("PESensorId");
            }
            if (helper.Exists("OrderId"))
            {
                Order = helper.GetUInteger16("OrderId");
            }
            if (helper.Exists("OperationMode"))
            {
                // The integer is cast to the enum with no check that it names a defined member.
                OperationMode = (OperationMode)(ushort)helper.GetInteger("OperationMode");
            }
            if (helper.Exists("DisableArriveTimeout"))
            {
                // Only exactly 1 counts as true; any other integer, for example 2, gives false,
                // whereas FromXmlString treats any text other than "0" as true.
                DisableArriveTimeout = helper.GetInteger("DisableArriveTimeout") == 1;
            }
            if (helper.Exists("DelayTime"))
            {
                DelayTime = helper.GetUInteger16("DelayTime");
            }
            if (helper.Exists("Accumulate"))
            {
                Accumulate = helper.GetInteger("Accumulate") == 1;
            }
            if (helper.Exists("Running"))
            {
                Running = helper.GetInteger("Running") == 1;
            }
            if (helper.Exists("IsReverse"))
            {
                IsReverse = helper.GetInteger("IsReverse") == 1;
            }
            if (helper.Exists("MaxSpeed"))
            {
                // Assigned to the field so the stored metre value is kept as is; this raises no
                // PropertyChanged or undo event for MaxSpeed, unlike the other elements.
                m_maxSpeed = helper.GetDouble("MaxSpeed");
            }
            if (helper.Exists("Speed"))
            {
                Speed = helper.GetDouble("Speed");
            }
            if (helper.Exists("Acceleration"))
            {
                Acceleration = helper.GetDouble("Acceleration");
            }
            if (helper.Exists("Deceleration"))
            {
                Deceleration = helper.GetDouble("Deceleration");
            }
        }
        /// <summary>
        /// Parse xml string
        /// </summary>
        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // The helper's root element is handed to the fragment parser, so it must hold the
            // lowercase tags of ToXmlString, not the file format's names.
            FromXmlString(helper.RootElement);
        }

        /// <summary>
        /// Parse xml string to this object
        /// </summary>
        /// <param name="xmlText">xml string</param>
        public virtual void FromXmlString(string xmlText)
        {
            // Wrapping turns the root-less fragment of ToXmlString into one parseable element;
            // XElement.Parse throws on malformed text.
            xmlText = "<Item>" + xmlText + "</Item>";
            XElement root = XElement.Parse(xmlText);
            FromXmlString(root);
        }

        /// <summary>
        /// Parse xml string
        /// </summary>
        public virtual void FromXmlString(XElement root)
        {
            // Identifier elements are read only when a project with an equipment collection
            // exists; otherwise they are ignored and the identifiers stay unchanged.
            if (m_project != null &&
                m_project.Equipment != null)
            {
                var rootEquipId = root.Element("equipmentId");
                if (rootEquipId != null)
                {
                    // Convert.ToInt64 throws on non-numeric text, which stops parsing of the
                    // remaining elements.
                    EquipmentIdentifier = Convert.ToInt64(rootEquipId.Value);

                    if (m_project.Equipment != null)
                    {
                        // The lookup result replaces Equipment; if it yields null, later
                        // serialization falls back to EquipmentIdentifier.
                        Equipment = m_project.Equipment.GetByIdentifier(EquipmentIdentifier);
                    }
                }

                var rootTriggerId = root.Element("triggerId");
                if (rootTriggerId != null)
                {
                    PESensorIdentifier = Convert.ToInt64(rootTriggerId.Value);

                    if (m_project.Equipment != null)
                    {
                        PESensor = m_project.Equipment.GetByIdentifier(PESensorIdentifier);
                    }
                }
            }

            var elementOrderId = root.Element("orderId");
            if (elementOrderId != null)
            {
                Order = Convert.ToUInt16(elementOrderId.Value);
            }

            var elementOperationMode = root.Element("operationMode");
            if (elementOperationMode != null)
            {
                // Any numeric value is cast to the enum without validation.
                OperationMode = (OperationMode)Convert.ToUInt16(elementOperationMode.Value);
            }

            var elementDisableArriveTimeout = root.Element("disableArriveTimeout");
            if (elementDisableArriveTimeout != null)
            {
                // Anything other than the exact text "0" counts as true, so "1", "true" and even
                // an empty element all give true.
                DisableArriveTimeout = (elementDisableArriveTimeout.Value != "0");
            }

            var elementDelayTime = root.Element("delayTime");
            if (elementDelayTime != null)
            {
                DelayTime = Convert.ToUInt16(elementDelayTime.Value);
            }

            var status = root.Element("status");
            if (status != null)
            {
                // Status is set only here; the stored field is not written back by either
                // serializer.
                Status = (Status)Convert.ToUInt16(status.Value);
            }

            var elementAccumulate = root.Element("accumulate");
            if (elementAccumulate != null)
            {
                Accumulate = elementAccumulate.Value != "0";
            }

            var elementRunning = root.Element("running");
            if (elementRunning != null)
            {
                Running = elementRunning.Value != "0";
            }

            var elementIsReverse = root.Element("isReverse");
            if (elementIsReverse != null)
            {
                IsReverse = elementIsReverse.Value != "0";
            }

            var elementMaxSpeed = root.Element("maxSpeed");
            if (elementMaxSpeed != null)
            {
                m_maxSpeed = this.toDouble(elementMaxSpeed.Value.ToLower());
                NotifyPropertyChanged("MaxSpeed");
            }

            var elementSpeed = root.Element("speed");
            if (elementSpeed != null)
            {
                // Speed, acceleration and deceleration go through their setters and so raise both
                // events.
                Speed = this.toDouble(elementSpeed.Value.ToLower());
            }

            var elementAcceleration = root.Element("acceleration");
            if (elementAcceleration != null)
            {
                Acceleration = this.toDouble(elementAcceleration.Value.ToLower());
            }

            var elementDeceleration = root.Element("deceleration");
            if (elementDeceleration != null)
            {
                Deceleration = this.toDouble(elementDeceleration.Value.ToLower());
            }
        }

        /// <summary>
        /// To Double
        /// </summary>
        /// <param name="text">text</param>
        /// <returns></returns>
        private double toDouble(string text)
        {
            double result;
            // Empty text maps to 0 instead of failing.
            if (string.IsNullOrEmpty(text))
            {
                result = 0;
            }
            else if (double.MaxValue.ToString().ToLower() == text)
            {
                // The default text of double.MaxValue is rounded, so it is matched as text and
                // mapped to the exact extreme instead of relying on parsing that text; both sides
                // are lowercased, for example to line up the "E" of the exponent.
                result = double.MaxValue;
            }
            else if (double.MinValue.ToString().ToLower() == text)
            {
                result = double.MinValue;
            }
            else
            {
                // The TryParse result is ignored: on failure the output is 0, so text such as
                // "abc" silently loads as 0. Parsing uses the current culture.
                double.TryParse(text, out result);
            }
            return result;
        }

        /// <summary>
        /// Compare control zone
        /// </summary>
        /// <param name="rightControlZone">control zone</param>
        public ICompareResult Compare(IControlZone rightControlZone)
        {
            // If the argument is null or another IControlZone type, right is null and the first
            // property.GetValue(right) on an instance property throws.
            ControlZone right = rightControlZone as ControlZone;
            CompareResult compareResult = new CompareResult()
            {
                ObjectType = "ControlZone",
                LeftObject = this as IBaseObject,
                RightObject = right as IBaseObject
            };
            // Only properties marked Browsable(true) are compared, which includes the identifier
            // and object properties and MaxSpeed in the current unit; ParentId carries no such
            // attribute and is skipped.
            foreach (var property in typeof(ControlZone).GetProperties().Where(pi =>
            pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList<PropertyInfo>())
            {
                object objAValue = property.GetValue(this);
                object objBValue = property.GetValue(right);
                // Values are compared by their ToString text with null taken as empty, so linked
                // equipment is compared by its text form and doubles match when their text
                // matches.
                string valueA = objAValue != null ? property.GetValue(this).ToString() : "";
                string valueB = objBValue != null ? property.GetValue(right).ToString() : "";
                if (!valueA.Equals(valueB))
                {
                    // Each difference records the property, its name, both texts and both raw
                    // values for later display or use.
                    compareResult.PropertyDifference.Add(new
                    PropertyDifference(property,
                    property.Name, valueA, valueB, objAValue, objBValue));
                }
            }
            return compareResult;
        }
        #endregion Common Functions




        #region Common Functions

        /// <summary>
        /// Set the property value
        /// </summary>
        /// <typeparam name="T">Type T</typeparam>
        /// <param name="propertyName">property name</param>
        /// <param name="memberVariable">member variable</param>
        /// <param name="newValue">new value</param>
        private void SetPropertyValue<T>(string propertyName, ref T memberVariable, T newValue)
        {
            // No equality check is made, so every assignment fires the events, even with an
            // unchanged value.
            T oldValue = memberVariable;
            memberVariable = newValue;
            // The field is already updated, so PropertyChanged handlers that read the property see
            // the new value; the undo event follows with both values.
            this.NotifyPropertyChanged(propertyName);
            if (UndoPropertyChanged != null)
            {
                UndoPropertyChanged(this, propertyName, oldValue, newValue);
            }
        }
        #endregion Common Functions
    }
}
