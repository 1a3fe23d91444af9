/*
 * DeviceIO maps a bit range of a device (start bit, size and element size) onto one property of a
 * piece of project equipment, and stores that mapping as XML or as one separator-delimited text
 * line. Setting EquipmentName or EquipmentType runs SetInternal, which looks up the equipment in
 * the project and assigns it through Equipment. That setter and the Identifier setter both call
 * SetUnmanagedName to work out InternalName, the equipment property name used in the simulation.
 * Equipment and Device are stored as Guids and loaded from the project on first read. While
 * Overridden is true, a parsed OverrideValue is written into the simulation component's property.
 * The IDataErrorInfo members report errors for the equipment name, equipment type and device
 * columns.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// DeviceIO
    /// </summary>
    [Sym3ExplorableAttribute(false)]
    public class DeviceIO : Sym3BaseObject, IDeviceIO, System.ComponentModel.IDataErrorInfo
    {
        #region members
        protected int _StartBit;
        /// <summary>
        /// Zero means unset: the ElementSize getter replaces it with Marshal.SizeOf(UInt32), which
        /// is 4.
        /// </summary>
        protected int _ElementSize;
        protected DeviceIOType _DeviceIOType;
        protected int _MessageType;
        protected string _Comment;
        protected bool _InvertedLogic;
        protected bool _Override;
        /// <summary>
        /// Null means no override. Only the OverrideValue setter changes it, and only while
        /// Overridden is true.
        /// </summary>
        protected long? _OverrideValue;
        protected long? _InternalCurrentValue;
        /// <summary>
        /// These Guids are what gets persisted; _Equipment and _Device are caches that the getters
        /// fill from the project when empty.
        /// </summary>
        protected Guid? _EquipmentId;
        protected Guid? _DeviceId;
        protected IBaseEquipment _Equipment;
        protected IBaseObject _Device;
        /// <summary>
        /// This holds the last name given to DeviceName, but the DeviceName getter does not read
        /// it; it returns Device.Name.
        /// </summary>
        private string _DeviceName;
        /// <summary>
        /// Raises "CurrentValue" only on a real change, so a repeated value causes no notification.
        /// </summary>
        internal long? _CurrentValue
        {
            get
            {
                return _InternalCurrentValue;
            }
            set
            {
                long? oldValue = _InternalCurrentValue;
                long? newValue = value;

                // Presence is compared as well as value, because GetValueOrDefault alone treats
                // null and 0 as equal; for example, old null and new 0 both give 0, but HasValue
                // differs, so this still counts as a change.
                if (oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() || oldValue.HasValue != newValue.HasValue)
                {
                    _InternalCurrentValue = value;
                    this.NotifyPropertyChanged("CurrentValue");
                }
            }
        }
        protected int _Size = 1;
        protected string _ScriptHandler = "";
        protected string _Identifier = "";
        protected string _InternalName = "";
        protected string _EquipmentName = "";
        protected string _EquipmentType = "";
        /// <summary>
        /// Default rate, which stays in place when the XML has no UpdateRate element.
        /// </summary>
        protected uint _UpdateRate = 50;
        #endregion
        #region constructors

        public DeviceIO(IBaseProject project)
            : base(project)
        {
            if (project != null)
            {
                // Runs the EquipmentName setter on the initial empty name so that SetInternal
                // tries to resolve Equipment against the project.
                EquipmentName = _EquipmentName;
            }
        }

        #endregion

        #region overrides
        /// <summary>
        /// The display name is always the object's Id as a string; assigned names are discarded.
        /// </summary>
        public override string Name
        {
            get
            {
                return Id.ToString();
            }
            set
            {
            }
        }

        public override string TypeName
        {
            get
            {
                return "DeviceIO";
            }
        }
        public override int ImageOpenedIndex
        {
            get
            {
                return 26;
            }
        }

        public override int ImageClosedIndex
        {
            get
            {
                return 26;
            }
        }
        /// <summary>
        /// Writes the base XML first, then the fields; DeviceIOType is written as its integer value
        /// and read back by casting. The Equipment and Device objects go under EquipmentId and
        /// DeviceId, which FromXmlString reads as Guids.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper xml = new ToolXmlFormatterHelper("DeviceIO");

            xml.AddString(base.ToXmlString());

            xml.AddElement("EquipmentId", Equipment);
            xml.AddElement("StartBit", StartBit);
            xml.AddElement("Size", Size);
            xml.AddElement("ElementSize", ElementSize);
            xml.AddElement("ScriptHandler", ScriptHandler);
            xml.AddElement("Identifier", Identifier);
            xml.AddElement("UpdateRate", UpdateRate);
            xml.AddElement("DeviceIOType", (int)this.DeviceIOType);
            xml.AddElement("DeviceId", Device);
            xml.AddElement("MessageType", MessageType);
            xml.AddElement("EquipmentName", _EquipmentName);
            xml.AddElement("EquipmentType", _EquipmentType);
            xml.AddElement("Comment", Comment);
            xml.AddElement("InvertedLogic", InvertedLogic);
            xml.AddElement("InternalName", InternalName);
            return xml.ToString();
        }
        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Optional elements keep their current field values when absent, except ElementSize, which
        /// falls back to 4. EquipmentName and EquipmentType are assigned through their setters, so
        /// SetInternal resolves Equipment twice: first with the old type, then with the final one.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            _EquipmentId = helper.GetGuid("EquipmentId");
            helper.GetInteger("StartBit", ref _StartBit);
            helper.GetInteger("Size", ref _Size);
            if (helper.Exists("ElementSize"))
            {
                helper.GetInteger("ElementSize", ref _ElementSize);
            }
            else
            {
                _ElementSize = Marshal.SizeOf(typeof(UInt32));
            }
            helper.GetString("ScriptHandler", ref _ScriptHandler);
            helper.GetString("Identifier", ref _Identifier);
            if (helper.Exists("UpdateRate"))
            {
                helper.GetUInteger("UpdateRate", ref _UpdateRate);
            }

            if (helper.Exists("InternalName"))
            {
                helper.GetString("InternalName", ref _InternalName);
            }

            if (helper.Exists("DeviceIOType"))
            {
                _DeviceIOType = (DeviceIOType)helper.GetInteger("DeviceIOType");
            }

            // PLCDeviceId is accepted as another element name for the device; when both are
            // present, DeviceId is read second and wins.
            if (helper.Exists("PLCDeviceId"))
            {
                _DeviceId = helper.GetGuid("PLCDeviceId");
            }

            if (helper.Exists("DeviceId"))
            {
                _DeviceId = helper.GetGuid("DeviceId");
            }

            helper.GetInteger("MessageType", ref _MessageType);
            helper.GetString("Comment", ref _Comment);
            helper.GetBoolean("InvertedLogic", ref _InvertedLogic);
            string equipmentName = "";
            helper.GetString("EquipmentName", ref equipmentName);
            // Assigned through the property rather than the field, so that the equipment lookup
            // runs.
            EquipmentName = equipmentName;
            string equipmentType = "";
            helper.GetString("EquipmentType", ref equipmentType);

            // With no stored type, the type is taken from equipment found by name alone, so the
            // EquipmentType setter below then resolves by type and name.
            if (string.IsNullOrEmpty(equipmentType))
            {
                IBaseEquipment oldEquip = null;
                oldEquip = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
                if (oldEquip != null)
                {
                    equipmentType = oldEquip.TypeName;
                }
            }

            EquipmentType = equipmentType;
        }
        public override object Image16
        {
            get
            {
                return Properties.Resources.PLC_IO_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.PLC_IO_32;
            }
        }
        #endregion

        #region BaseObject (Equipment, StartBit, Size, ScriptHandler, DeviceType, MessageType, Comment, InvertedLogic)
        /// <summary>
        /// Equipment
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        [Sym3MergeIgnore]
        public IBaseEquipment Equipment
        {
            get
            {
                // The lookup is retried on every read while it returns null, and the result is
                // cached once found.
                if (_EquipmentId.HasValue && _Equipment == null && Sym3Project != null)
                {
                    _Equipment = (Sym3Project as IBaseProject).GetObjectById(_EquipmentId.Value) as IBaseEquipment;
                }
                return _Equipment;
            }
            set
            {
                // A non-null value records its Guid and recomputes InternalName for the current
                // Identifier. A null value only clears the cache and keeps _EquipmentId, so a
                // later read with a project may load the previous equipment again.
                if (value != null)
                {
                    _EquipmentId = value.Id;
                    _Equipment = value;

                    SetUnmanagedName((IBaseEquipment)_Equipment, this.Identifier);
                }

                _Equipment = value;
                NotifyPropertyChanged("Equipment");
            }
        }

        /// <summary>
        /// Leaves _InternalName unchanged when the name is blank or the equipment is null.
        /// Otherwise it clears _InternalName, then uses the unmanaged name of the property with
        /// that display name (or "" if that name is null). Failing that, it uses the display name
        /// itself when the equipment has a user property of that name; if neither exists, the
        /// result stays "".
        /// </summary>
        private void SetUnmanagedName(IBaseEquipment equipment, string propertyDisplayName)
        {
            if (string.IsNullOrWhiteSpace(propertyDisplayName))
            {
                return;
            }

            if (equipment == null)
            {
                return;
            }

            _InternalName = "";
            PropertyInfo propertyInfo = ReflectionSupport.GetPropertyByDisplayName(equipment, propertyDisplayName);

            if (propertyInfo != null)
            {
                _InternalName = ToolSym3ReflectionSupport.GetPropertyUnmanagedName(propertyInfo);

                if (_InternalName == null)
                {
                    _InternalName = "";
                    return;
                }
            }
            else if (equipment.GetUserPropertyInstance(propertyDisplayName) != null)
            {
                _InternalName = propertyDisplayName;
            }
        }

        /// <summary>
        /// StartBit
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public int StartBit
        {
            get
            {
                return _StartBit;
            }
            set
            {
                // Zero is allowed; any negative value throws before the field changes.
                if (value < 0)
                {
                    throw new Exception("Value cannot be < 0");
                }
                _StartBit = value;
                NotifyPropertyChanged("StartBit");
            }
        }

        /// <summary>
        /// Size
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public int Size
        {
            get
            {
                return _Size;
            }
            set
            {
                if (value < 0)
                {
                    throw new Exception("Value cannot be < 0");
                }
                _Size = value;
                NotifyPropertyChanged("Size");
            }
        }

        /// <summary>
        /// How many bits consists one element of plc Array data type.
        /// </summary>
        /// <remarks>
        /// Because plc arrays are consisted of elements with the same size(up to 32 bits) this property eliminates problem with setting up StartBit for inner Array elements.
        /// </remarks>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public int ElementSize
        {
            get
            {
                // Filled lazily, so objects created in code without an ElementSize also report 4.
                if (_ElementSize == 0)
                {
                    _ElementSize = Marshal.SizeOf(typeof(UInt32));
                }
                return _ElementSize;
            }
            set
            {
                _ElementSize = value;
                NotifyPropertyChanged("ElementSize");
            }
        }

        /// <summary>
        /// UpdateRate (Hz)
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public uint UpdateRate
        {
            get
            {
                return _UpdateRate;
            }
            set
            {
                _UpdateRate = value;
                NotifyPropertyChanged("UpdateRate");
            }
        }

        /// <summary>
        /// Alias of DeviceName that also raises its own change notification.
        /// </summary>
        public string PLCDeviceName
        {
            get
            {
                return this.DeviceName;
            }
            set
            {
                this.DeviceName = value;
                this.NotifyPropertyChanged("PLCDeviceName");
            }
        }

        /// <summary>
        /// DeviceName
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DeviceName")]
        public string DeviceName
        {
            get
            {
                // Reads the resolved Device, not _DeviceName, so a name that did not resolve shows
                // as null.
                if (this.Device == null)
                {
                    return null;
                }

                return this.Device.Name;
            }
            set
            {
                _DeviceName = value;
                this.NotifyPropertyChanged("DeviceName");

                // A blank name leaves Device unchanged. A name that does not resolve to an IDevice
                // sets Device to null.
                if (!string.IsNullOrWhiteSpace(_DeviceName) && this.Sym3Project != null)
                {
                    this.Device = this.Sym3Project.Devices.Get(_DeviceName) as IDevice;
                }
            }
        }

        /// <summary>
        /// Equipment Name
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("EquipmentName")]
        public string EquipmentName
        {
            get
            {
                return _EquipmentName;
            }
            set
            {
                _EquipmentName = value;
                NotifyPropertyChanged("EquipmentName");

                SetInternal();
            }
        }

        /// <summary>
        /// Equipment Type
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("EquipmentType")]
        public string EquipmentType
        {
            get
            {
                return _EquipmentType;
            }
            set
            {
                _EquipmentType = value;
                NotifyPropertyChanged("EquipmentType");

                SetInternal();
            }
        }

        /// <summary>
        /// Without a project this does nothing. With a blank type it looks up the equipment by name
        /// only, otherwise by type and name. A failed lookup assigns null through the Equipment
        /// setter.
        /// </summary>
        private void SetInternal()
        {
            if (this.Sym3Project == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(_EquipmentType))
            {
                this.Equipment = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
                return;
            }

            this.Equipment = Sym3Project.Equipment.GetByType(_EquipmentType, _EquipmentName) as IBaseEquipment;
        }

        /// <summary>
        /// EquipmentID
        /// </summary>
        [Sym3MergeIgnore]
        public long EquipmentID
        {
            // Runs the same lookup as SetInternal on every read without caching, and returns the
            // equipment's numeric Identifier. It returns 0 when the name is blank, there is no
            // project, or nothing is found. OverrideValue uses this to find the simulation
            // component.
            get
            {
                if (!String.IsNullOrWhiteSpace(_EquipmentName) && Sym3Project != null)
                {
                    IBaseEquipment equipment = null;

                    if (string.IsNullOrWhiteSpace(_EquipmentType))
                    {
                        equipment = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
                    }
                    else
                    {
                        equipment = Sym3Project.Equipment.GetByType(_EquipmentType, _EquipmentName) as IBaseEquipment;
                    }

                    if (equipment != null)
                    {
                        return equipment.Identifier;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// ScriptHandler
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public string ScriptHandler
        {
            get
            {
                return _ScriptHandler;
            }
            set
            {
                _ScriptHandler = value;
                NotifyPropertyChanged("ScriptHandler");
            }
        }

        /// <summary>
        /// Identifier
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public string Identifier
        {
            get
            {
                return _Identifier;
            }
            set
            {
                // Only a real change recomputes InternalName. It uses the _Equipment field rather
                // than the lazy getter, so if the equipment has not been loaded yet, InternalName
                // is left unchanged.
                if (value != _Identifier)
                {
                    _Identifier = value;

                    SetUnmanagedName(_Equipment, this.Identifier);

                    NotifyPropertyChanged("Identifier");
                }
            }
        }

        /// <summary>
        /// InternalName
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string InternalName
        {
            get
            {
                return _InternalName;
            }
            protected set
            {
                _InternalName = value;
            }
        }

        /// <summary>
        /// DeviceIOType
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public DeviceIOType DeviceIOType
        {
            get
            {
                return _DeviceIOType;
            }
            set
            {
                _DeviceIOType = value;
                NotifyPropertyChanged("DeviceIOType");
            }
        }

        [System.Obsolete("Please use 'Device'")]
        public IProgammableLogicController PLCDevice
        {
            get
            {
                // Returns null when the device is not an IProgammableLogicController.
                return this.Device as IProgammableLogicController;
            }
            set
            {
                this.Device = value;
                this.NotifyPropertyChanged("PLCDevice");
            }
        }

        /// <summary>
        /// Getter Device
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Device")]
        public IDevice Device
        {
            get
            {
                if (_DeviceId.HasValue && _Device == null && Sym3Project != null)
                {
                    _Device = (Sym3Project as IBaseProject).GetObjectById(_DeviceId.Value);
                }

                return _Device as IDevice;
            }
            set
            {
                // Unlike Equipment, a null device clears the Guid too, so the getter does not
                // reload it.
                if (value != null)
                {
                    _DeviceId = value.Id;
                }
                else
                {
                    _DeviceId = null;
                }

                _Device = value;
                NotifyPropertyChanged("Device");
            }
        }

        /// <summary>
        /// MessageType
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Configuration")]
        public int MessageType
        {
            get
            {
                return _MessageType;
            }
            set
            {
                if (value < 0)
                {
                    throw new Exception("Value cannot be < 0");
                }
                _MessageType = value;
                NotifyPropertyChanged("MessageType");
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Comment")]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                _Comment = value;
                NotifyPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// InvertedLogic
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Inverted Logic")]
        public bool InvertedLogic
        {
            get
            {
                return _InvertedLogic;
            }
            set
            {
                _InvertedLogic = value;
                NotifyPropertyChanged("InvertedLogic");
            }
        }

        /// <summary>
        /// Override
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Override")]
        public bool Overridden
        {
            get
            {
                return _Override;
            }
            set
            {

                // Acts only on a change. It calls UpdateIODeviceData on the project's DeviceIOs,
                // so Sym3Project must be set. The state change is reported as "Override" along
                // with "CurrentValue".
                if (_Override != value)
                {
                    if (!value)
                    {
                        // Must run before _Override becomes false, because the OverrideValue
                        // setter ignores writes while Overridden is false.
                        OverrideValue = null;
                        NotifyPropertyChanged("OverrideValue");
                    }

                    _Override = value;
                    this.Sym3Project.DeviceIOs.UpdateIODeviceData();
                    NotifyPropertyChanged("Override");
                    NotifyPropertyChanged("CurrentValue");
                }
            }
        }

        /// <summary>
        /// OverrideValue
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Override")]
        public string OverrideValue
        {
            get
            {
                // For example: with Size 1, a value of 1 gives "True"; with Size 5, a value of 5
                // gives "101", padded to "00101".
                if (!_OverrideValue.HasValue)
                {
                    return string.Empty;
                }

                if (this.Size == 1)
                {
                    return Convert.ToBoolean(_OverrideValue).ToString();
                }

                return System.Convert.ToString(_OverrideValue.Value, 2).PadLeft(this.Size, '0').ToString();
            }
            set
            {
                // Ignored unless overridden, which is why Overridden clears the value before
                // switching off.
                if (!this.Overridden)
                {
                    return;
                }

                long? tempOverrideValue = null;
                var parsedBoolOverride = ToolBoolean.StringToBoolean(value);
                var isBoolean = Size == 1;
                var result = 0L;
                var isLong = long.TryParse(value, out result);
                // With Size 1, any non-null string is turned into 1 or 0 by
                // ToolBoolean.StringToBoolean. Otherwise the text must parse as a long, and
                // anything unparsable becomes null.
                if (isBoolean && value != null)
                {
                    tempOverrideValue = parsedBoolOverride ? 1 : 0;
                }
                else if (isLong)
                {
                    tempOverrideValue = result;
                }
                else
                {
                    tempOverrideValue = null;
                }

                // Rejects values wider than Size bits. For example, with Size 4, "20" is 10100 in
                // binary, which is 5 digits, so it becomes null. A negative long has 64 binary
                // digits, so it only passes when Size is 64 or more.
                if (tempOverrideValue.HasValue && Convert.ToString(tempOverrideValue.Value, 2).Length > Size)
                {
                    tempOverrideValue = null;
                }

                long? oldOverrideValue = _OverrideValue;
                long? newOverrideValue = tempOverrideValue;
                // Acts only on a real change. The new override is pushed to the simulation, or,
                // when it was cleared, the last current value is written back.
                if (oldOverrideValue.GetValueOrDefault() != newOverrideValue.GetValueOrDefault() || oldOverrideValue.HasValue != newOverrideValue.HasValue)
                {
                    _OverrideValue = tempOverrideValue;
                    this.NotifyPropertyChanged("OverrideValue");

                    long? setValue = null;
                    if (tempOverrideValue != null)
                    {
                        setValue = tempOverrideValue;
                    }
                    else if (_CurrentValue.HasValue)
                    {
                        setValue = _CurrentValue;
                    }

                    if (setValue.HasValue)
                    {
                        // The component is found by the equipment's numeric Identifier; an
                        // EquipmentID of 0 is passed on as it is.
                        var sceneComponent = SimulationContext.FutureObserver.GetComponent(this.EquipmentID);
                        if (sceneComponent != null)
                        {
                            try
                            {
                                // This read happens before any write, so a FormatException from it
                                // skips both setters; the exception is caught and only the
                                // CurrentValue notification follows.
                                var testCurrentPropertyExists = sceneComponent.GetPropertyInt64(InternalName);
                                if (this.Size == 1)
                                {
                                    // With Size 1 the property is written as a boolean, where any
                                    // nonzero value is true; otherwise it is written as Int64.
                                    sceneComponent.SetPropertyBoolean(this.InternalName, setValue.Value == 0 ? false : true);
                                }
                                else
                                {
                                    sceneComponent.SetPropertyInt64(this.InternalName, setValue.Value);
                                }
                            }
                            catch (FormatException)
                            {
                            }
                            this.NotifyPropertyChanged("CurrentValue");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CurrentValue
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("CurrentValue")]
        public string CurrentValue
        {
            get
            {
                // An active, non-empty override hides the simulated value; otherwise the same
                // boolean or padded-binary formatting as OverrideValue applies.
                if (this.Overridden && !OverrideValue.IsNullOrEmpty())
                {
                    return OverrideValue;
                }

                if (!_CurrentValue.HasValue)
                {
                    return string.Empty;
                }

                if (Size == 1)
                {
                    return Convert.ToBoolean(_CurrentValue).ToString();
                }

                return Convert.ToString(_CurrentValue.Value, 2).PadLeft(this.Size, '0').ToString();
            }
        }

        /// <summary>
        /// Reads one exported line. If field 1 is not an integer, it is taken as EquipmentType and
        /// every later index shifts by one. For example, "Conv1;Belt;0;8;..." gives offset 1 and
        /// StartBit 0. Any exception, such as a missing field or a bad number, returns false and
        /// leaves the fields assigned before it changed.
        /// </summary>
        public bool ConfigureFromImport(string data, char separator)
        {
            string[] importData = data.Split(separator);
            try
            {
                // Assigned first, so SetInternal runs for the name before EquipmentType is known.
                this.EquipmentName = importData[0];
                int identifier;
                int equipmentTypeOffset = 0;
                if (!int.TryParse(importData[1], out identifier))
                {
                    equipmentTypeOffset = 1;
                    this.EquipmentType = importData[1];
                }
                this.StartBit = System.Convert.ToInt32(importData[1+equipmentTypeOffset]);
                this.Size = System.Convert.ToInt32(importData[2+equipmentTypeOffset]);
                this.ElementSize = System.Convert.ToInt32(importData[3 + equipmentTypeOffset]);
                this.ScriptHandler = importData[4 + equipmentTypeOffset];
                this.Identifier = importData[5 + equipmentTypeOffset];
                // Any text containing "input", in any case, gives Input; everything else gives
                // Output.
                this.DeviceIOType = ((importData[6 + equipmentTypeOffset].ToLower()).Contains("input")) ? DeviceIOType.Input : DeviceIOType.Output;
                // A device name that does not resolve sets Device to null. Without a project this
                // throws and the method returns false.
                this.Device = Sym3Project.Devices.Get(importData[7 + equipmentTypeOffset]) as IDevice;
                this.MessageType = System.Convert.ToInt32(importData[8 + equipmentTypeOffset]);
                this.InvertedLogic = System.Convert.ToBoolean(importData[9 + equipmentTypeOffset]);
                this.Comment = importData[10 + equipmentTypeOffset];

                // Only Output lines of exactly 13 fields carry UpdateRate. GetDataForExport writes
                // 13 fields for Output, including EquipmentType, so UpdateRate lands at index 12.
                if(this.DeviceIOType == DeviceIOType.Output && importData.Length == 13)
                {
                    this.UpdateRate = Convert.ToUInt32(importData[11 + equipmentTypeOffset]);
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// The field order matches ConfigureFromImport, with EquipmentType always present: 12
        /// fields for Input and 13 for Output, with UpdateRate last. DeviceIOType is written by
        /// name, and the device name is empty when there is no device.
        /// </summary>
        public string GetDataForExport(char separator)
        {

            string deviceName = "";
            if (this.Device != null)
            {
                deviceName = this.Device.Name;
            }

            if (this.DeviceIOType == DeviceIOType.Output)
            {
                return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}{0}{9}{0}{10}{0}{11}{0}{12}{0}{13}",
                                separator, this.EquipmentName, this.EquipmentType, this.StartBit, this.Size, this.ElementSize, this.ScriptHandler, this.Identifier, this.DeviceIOType, deviceName, this.MessageType, this.InvertedLogic, this.Comment, this.UpdateRate);
            }
            else
            {
                return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}{0}{9}{0}{10}{0}{11}{0}{12}",
                    separator, this.EquipmentName, this.EquipmentType, this.StartBit, this.Size, this.ElementSize, this.ScriptHandler, this.Identifier, this.DeviceIOType, deviceName, this.MessageType, this.InvertedLogic, this.Comment);
            }
        }

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only EquipmentName, EquipmentType and DeviceName are validated; every other column
        /// reports an empty string, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = String.Empty;
                if (columnName == "EquipmentName")
                {
                    return this.ValidateEquipmentName();
                }

                if (columnName == "EquipmentType")
                {
                    return this.ValidateEquipmentType();
                }

                if (columnName == "DeviceName")
                {
                    return this.ValidateDevice();
                }

                return result;
            }
        }

        private string ValidateEquipmentName()
        {
            string result = "";

            // The existence check uses GetByType even when EquipmentType is blank.
            if (String.IsNullOrWhiteSpace(EquipmentName))
            {
                result = "Equipment Name can not be empty";
            }
            else if (Sym3Project.Equipment.GetByType(this.EquipmentType, this.EquipmentName) == null)
            {
                result = "Equipment doesn't exist in project";
            }

            return result;
        }

        private string ValidateEquipmentType()
        {
            string result = "";

            if (String.IsNullOrWhiteSpace(EquipmentType))
            {
                result = "Equipment Type can not be empty";
            }
            else if (Sym3Project.Types.GetEquipmentTypeByTypeName(this.EquipmentType) == null)
            {
                result = "Equipment Type doesn't exist";
            }

            return result;
        }

        private string ValidateDevice()
        {
            string result = "";

            // DeviceName comes from the resolved Device, so a name that did not resolve is
            // reported as empty rather than missing.
            if (String.IsNullOrWhiteSpace(this.DeviceName))
            {
                result = "Device can not be empty";
            }
            else if (Sym3Project.Devices.Get(this.DeviceName) == null)
            {
                result = "Device doesn't exist";
            }

            return result;
        }

        #endregion
    }
}
