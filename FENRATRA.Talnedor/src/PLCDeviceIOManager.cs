/*
 * Keeps the project's list of device IO items, reads and writes them as CSV or TSV text, checks
 * their bit layout and bindings, and tracks their live values while a simulation runs. The base
 * collection stores the items in the project's compound XML file, using the converters registered
 * here for versions 1 to 3. Just before the simulation state changes, one handler either hands all
 * items to the PLC device manager before a run or drops all observer subscriptions and cached
 * values before a stop. During a run, SubscribeDeviceIOByID registers an item with the observer
 * and records the subscription id against the item's position in m_objects. Observer callbacks
 * then use that position to write the item's current value, so the list must not be reordered
 * while subscriptions are live.
 */
using FENRATRA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.ComponentModel;
using FENRATRA.Talnedor.Converters;
using FENRATRA.Attributes;
using System.Windows;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Acts both as the collection manager for DeviceIO objects and as the receiver of the
    /// observer's item-state and user-property callbacks.
    /// </summary>
    [Sym3Explorable(true)]
    public class PLCDeviceIOManager : Sym3BaseManagerCollection, IDeviceIOManager, IItemStateUpdateReceiver, IUserPropertyUpdateReceiver
    {
        private ILogger _Logger;
        /// <summary>
        /// Maps an observer subscription id to the index of the subscribed item in m_objects; it is
        /// emptied when the simulation stops.
        /// </summary>
        private Dictionary<int, int> subscribedHandles;

        public PLCDeviceIOManager(IBaseProject project) : base(project)
        {
            // Sets up the logger category and an empty subscription map, so callbacks that arrive
            // before any subscription are ignored.
            _Logger = LoggerFactory.Instance.Create("Sym3Integrator.PLCIOManager");
            subscribedHandles = new Dictionary<int, int>();
        }

        /// <summary>
        /// Without a project no handler is attached, so items are never handed to the PLC device
        /// manager and subscriptions are never cleared on stop.
        /// </summary>
        public override void Initialize()
        {
            if (Sym3Project != null)
                Sym3Project.OnSimulationStateChanging += new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);
        }

        protected override void InitConverters()
        {
            // Files of versions 1, 2 and 3 are all read with the same converter type.
            this.Converters.Add(1, new ConverterPLCDeviceIOsV2());
            this.Converters.Add(2, new ConverterPLCDeviceIOsV2());
            this.Converters.Add(3, new ConverterPLCDeviceIOsV2());
        }

        public override string Name
        {
            // The getter always returns the fixed display name, so a value passed to the setter is
            // stored in the base but not read back through this property.
            get { return this.DisplayName; }
            set { base.Name = value; }
        }

        public override string CompoundFilePath
        {
            // Name of the entry inside the project's compound file that holds these items.
            get { return "PLCDeviceIOs.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "PLCDeviceIOs"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(DeviceIO); }
        }

        public override string DisplayName
        {
            get { return "Device IOs"; }
        }

        public override string ObjectBaseName
        {
            get { return "DeviceIO"; }
        }

        protected override void ReleaseManagedResources()
        {
            // Removing a newly built delegate works because delegate equality compares the target
            // and the method, so this detaches the handler added in Initialize.
            if (Sym3Project != null)
                Sym3Project.OnSimulationStateChanging -= new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            // Also used by ImportFile to create one item per data line.
            return new DeviceIO(baseProject);
        }

        public override int ImageOpenedIndex
        {
            // The same image index is used whether the node is open or closed.
            get { return 26; }
        }

        public override int ImageClosedIndex
        {
            get { return 26; }
        }

        /// <summary>
        /// For legacy import support
        /// </summary>
        public void Import(string fileName, bool deleteExisting = true)
        {
            // The extension is compared in lower case, so ".CSV" also works; any other extension
            // does nothing and raises no error.
            if (Path.GetExtension(fileName).ToLower() == ".csv")
                ImportFile(fileName, ',', deleteExisting);
            else if (Path.GetExtension(fileName).ToLower() == ".tsv")
                ImportFile(fileName, '\t', deleteExisting);
        }

        /// <summary>
        /// For legacy export support
        /// </summary>
        public void Export(string fileName, bool isBomFormat = false)
        {
            // As with Import, only .csv and .tsv are written; any other extension writes no file.
            if (Path.GetExtension(fileName).ToLower() == ".csv")
                ExportFile(fileName, ',', isBomFormat);
            else if (Path.GetExtension(fileName).ToLower() == ".tsv")
                ExportFile(fileName, '\t', isBomFormat);
        }

        /// <summary>
        /// For legacy validation support
        /// </summary>
        public bool ValidateConfig(out List<string> error, out List<string> warnings)
        {
            // Nothing in this method adds to warnings, so callers always get an empty list.
            error = new List<string>();
            warnings = new List<string>();
            try
            {
                List<IDeviceIO> deviceIOs = new List<IDeviceIO>();
                // Items without a device are reported at once and left out of the layout checks
                // below, which group by device name.
                foreach (var obj in m_objects)
                {
                    IDeviceIO dio = obj as IDeviceIO;
                    if (dio.Device != null)
                    {
                        deviceIOs.Add(obj as IDeviceIO);
                    }
                    else
                    {
                        error.Add(string.Format("No device assigned to IO item, Equipment({0}), start address({1})", dio.EquipmentName, dio.StartBit));
                    }
                }

                // Groups items by device name, then by message type, then sorts by StartBit and
                // splits by input or output; the outer grouping is by message type, so each inner
                // group holds one device's inputs or outputs for one message, in bit order.
                var sortedData =
                    from Group1 in deviceIOs.GroupBy(data => data.Device.Name)
                    from Group2 in Group1.GroupBy(data => data.MessageType)
                    from Group3 in Group2.OrderBy(data => data.StartBit).GroupBy(data => data.DeviceIOType.ToString())
                    group Group3 by Group2.Key;

                foreach (var dataGroup in sortedData)
                {
                    foreach (var executedData in dataGroup)
                    {
                        // Holds the end bit of the previous item in the group; it restarts at 0
                        // for each group, so items on different devices or messages never clash.
                        int negativeSize = 0;

                        foreach (var deviceData in executedData)
                        {

                            // Check if inputs overlap
                            if (deviceData.StartBit < negativeSize)
                                error.Add(string.Format("Overlap in bit assignment for equipment {0}, start address {1}", deviceData.EquipmentName, deviceData.StartBit));

                            // For example, an item at StartBit 0 with Size 8 sets this to 8, and a
                            // following item at StartBit 6 is then reported as an overlap.
                            negativeSize = (deviceData.StartBit + deviceData.Size);
                            // Marshal.SizeOf gives 4, 2 and 1 for these types, so ElementSize must
                            // be one of those byte counts.
                            if ((deviceData.ElementSize != Marshal.SizeOf(typeof(UInt32))) &&
                               (deviceData.ElementSize != Marshal.SizeOf(typeof(UInt16))) &&
                                (deviceData.ElementSize != Marshal.SizeOf(typeof(byte))))
                            {
                                error.Add(string.Format("Each IO item Element Size to be 1,2 or 4 bytes, Equipment {0}, start address {1}",
                                                    deviceData.EquipmentName, deviceData.StartBit));
                            }

                            if (deviceData.DeviceIOType == DeviceIOType.Input)
                            {
                                // Checks that an input does not cross an element boundary: with
                                // ElementSize 1 (8-bit blocks), StartBit 6 and Size 4 give an end
                                // of 10, 10 % 8 = 2 and 2 - 4 < 0, so it is reported; StartBit 4
                                // with Size 4 gives 8 % 8 = 0 and passes.
                                if ((negativeSize % (deviceData.ElementSize * 8)) > 0 &&
                                    (negativeSize % (deviceData.ElementSize * 8)) - deviceData.Size < 0)
                                {
                                    error.Add(string.Format("Each IO item needs to be within a {2}-bit block, Equipment {0}, start address {1}",
                                                        deviceData.EquipmentName, deviceData.StartBit, deviceData.ElementSize * 8));
                                }
                            }


                            if (deviceData.Device == null)
                            {
                                error.Add(string.Format("No Device assigned for equipment {0}, start address {1}",
                                                    deviceData.EquipmentName, deviceData.StartBit));
                            }

                            // Outputs need both an internal name and an identifier; inputs are
                            // handled by the two checks below.
                            if ((deviceData.InternalName == "") || (deviceData.Identifier == ""))
                            {
                                if ((deviceData.DeviceIOType == DeviceIOType.Output))
                                {
                                    error.Add(string.Format("No identifier/property assigned for device output for equipment {0}, start address {1}",
                                                        deviceData.EquipmentName, deviceData.StartBit));
                                }
                            }

                            // An input with a script handler skips both input checks; without one
                            // it needs both an identifier and an internal name.
                            if ((deviceData.Identifier == "") && (deviceData.ScriptHandler == "") && (deviceData.DeviceIOType == DeviceIOType.Input))
                            {
                                error.Add(string.Format("No script handler/property assigned for device input for equipment {0}, start address {1}",
                                                    deviceData.EquipmentName, deviceData.StartBit));
                            }

                            if ((deviceData.InternalName == "") && (deviceData.ScriptHandler == "") && (deviceData.DeviceIOType == DeviceIOType.Input))
                            {
                                error.Add(string.Format("No identifier/property assigned for device input for equipment {0}, start address {1}",
                                                    deviceData.EquipmentName, deviceData.StartBit));
                            }


                            // The equipment is first looked up by name alone, so the type message
                            // appears only when the name exists but not under the given type.
                            if (((baseProject as ISym3Project).Equipment.Get(deviceData.EquipmentName)) == null)
                            {
                                error.Add(string.Format("Failed to find equipment {0}, start address {1}",
                                                    deviceData.EquipmentName, deviceData.StartBit));
                            }
                            else if (((baseProject as ISym3Project).Equipment).GetByType(deviceData.EquipmentType, deviceData.EquipmentName) == null)
                            {
                                error.Add(string.Format("Equipment type name is wrong for {0}, start address {1}",
                                                    deviceData.EquipmentName, deviceData.StartBit));
                            }
                            // Device IO Identifier allows user property of type double or string in Legacy. 
                            // Only 'Bool' up supported in Talnedor.
                            if (string.IsNullOrWhiteSpace(deviceData.ScriptHandler))
                            {
                                // The property type is checked only for items without a script
                                // handler and only when the equipment and the user property can be
                                // found; every type other than Double, String and Integer passes.
                                var equipment = deviceData.Equipment;
                                if (equipment != null)
                                {
                                    var userProperty = equipment.GetUserPropertyInstance(deviceData.Identifier);

                                    if (userProperty != null)
                                    {
                                        if (userProperty.UserProperty.PropertyType == UserPropertyType.Double)
                                            error.Add(string.Format("The 'Identifier/Property' for equipment {0}, start address {1} is a User Property of type 'Double'. Talnedor supports only 'Boolean' type.", deviceData.EquipmentName, deviceData.StartBit));
                                        else if (userProperty.UserProperty.PropertyType == UserPropertyType.String)
                                            error.Add(string.Format("The 'Identifier/Property' for equipment {0}, start address {1} is a User Property of type 'String'. Talnedor supports only 'Boolean' type.", deviceData.EquipmentName, deviceData.StartBit));
                                        else if (userProperty.UserProperty.PropertyType == UserPropertyType.Integer)
                                            error.Add(string.Format("The 'Identifier/Property' for equipment {0}, start address {1} is a User Property of type 'Integer'. Talnedor supports only 'Boolean' type.", deviceData.EquipmentName, deviceData.StartBit));
                                    }
                                }
                            }
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops validation; the errors found so far are kept and a generic
                // message is added, so the method returns false.
                _Logger.Error("Internal error occured during validation: " + ex.Message);
                error.Add("Internal error occured, please try again or check the logs.");
            }
            // Returns true only when no error was recorded.
            return (error.Count == 0 ? true : false);
        }

        private IObserver Observer
        {
            // Read from the simulation context on every use; all subscription calls go through it.
            get { return SimulationContext.FutureObserver; }
        }

        private void ImportFile(string fileName, char separator, bool deleteExisting = true)
        {
            try
            {
                // The file is opened before existing items are cleared, so a missing or locked
                // file throws and leaves the collection unchanged.
                using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        if (deleteExisting)
                            this.m_objects.Clear();

                        //discard first line that has header labels
                        string oneLine = sr.ReadLine();

                        //Now its data
                        while ((oneLine = sr.ReadLine()) != null)
                        {
                            // Blank lines are skipped.
                            if (!string.IsNullOrEmpty(oneLine))
                            {
                                DeviceIO obj = this.NewObject() as DeviceIO;
                                // A line that cannot be parsed is logged and skipped, and the
                                // import carries on with the next line.
                                if (obj.ConfigureFromImport(oneLine, separator))
                                {
                                    // When merging, existing items with the same StartBit,
                                    // MessageType and DeviceName are removed first, so a
                                    // reimported line replaces its old entry.
                                    if (!deleteExisting)
                                        RemoveMatchingDIOs(obj);

                                    this.Add(obj);
                                }
                                else
                                {
                                    this._Logger.Error("Import Error Failed to configure item - " + oneLine);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown; items added before the failure stay in the
                // collection.
                this._Logger.Error("Import Error - " + ex.Message);
                throw ex;
            }
        }

        private void ExportFile(string fileName, char separator, bool isBomFormat = false)
        {
            try
            {
                List<string> error, warnings;
                ValidateConfig(out error, out warnings);

                var dataStr = new StringBuilder();
                // The header has thirteen labels joined by the separator; ImportFile discards the
                // first line, so an exported file can be imported again.
                dataStr.AppendLine(String.Format("Equipment Name{0}Equipment Type{0}Bit Start Position{0}Size in Bits{0}ElementSize{0}Script Handler Function{0}Identifier{0}Input/Output{0}Device Name{0}Message Number{0}Inverted Logic{0}Comment{0}Output UpdateRate", separator));

                List<DeviceIO> deviceIOData = new List<DeviceIO>();

                foreach (var obj in m_objects)
                    deviceIOData.Add(obj as DeviceIO);

                // Uses the same grouping as ValidateConfig, but items without a device fall under
                // an empty device name instead of being left out, so every item is written.
                var sortedData =
                        from PLCGroup1 in deviceIOData.GroupBy(data => GetDeviceName(data.Device))
                        from PLCGroup2 in PLCGroup1.GroupBy(data => data.MessageType)
                        from PLCGroup3 in PLCGroup2.OrderBy(data => data.StartBit).GroupBy(data => data.DeviceIOType.ToString())
                        group PLCGroup3 by PLCGroup2.Key;

                foreach (var deviceIOGroup in sortedData)
                {
                    foreach (var messageGroup in deviceIOGroup)
                    {
                        foreach (var executedData in messageGroup)
                        {
                            // Rows come out grouped by message type, then by device within it, and
                            // in StartBit order inside each input or output group.
                            dataStr.AppendLine(executedData.GetDataForExport(separator));
                        }
                    }
                }

                // Removes the line break after the last row so the file does not end with an empty
                // line, whatever the length of Environment.NewLine.
                dataStr.Remove(dataStr.Length - Environment.NewLine.Length, Environment.NewLine.Length);

                // ToolCSVFile writes the text, with or without a byte order mark as requested.
                ToolCSVFile.WriteToFile(fileName, dataStr, isBomFormat);
            }
            catch (Exception ex)
            {
                this._Logger.Error("Export Error - " + ex.Message);
                throw ex;
            }
        }

        private string GetDeviceName(IDevice device)
        {
            // Lets items without a device be grouped under an empty name during export.
            if (device == null)
                return "";

            // Conveyor.etc.. inherits from IDevice. But the device name should be BaseDevice.Name.. so return that.
            return device.Name;
        }

        private string GetCurrentValueString(DeviceIO deviceIoData, Object value)
        {
            if (deviceIoData == null)
                return string.Empty;

            // A single bit is shown as True or False; wider values are shown in binary,
            // zero-padded to Size, so 5 with Size 4 gives "0101".
            if (deviceIoData.Size == 1)
            {
                return Convert.ToBoolean(value).ToString();
            }
            else
            {
                return Convert.ToString((long)value, 2).PadLeft(deviceIoData.Size, '0');
            }
        }

        #region Generic Sym3ApplicationInterface methods

        /// <summary>
        /// Runs just before the state changes, so the state read here is the one being left.
        /// </summary>
        public void OnProjectSimulationRunningChanging(ISym3Project project, System.ComponentModel.CancelEventArgs args)
        {
            if (project == null)
                return;

            if (Observer == null) //This happens when the tests are running...
                return;

            // NotRunning means a run is about to start, so the PLC device manager receives the
            // whole item list.
            if (project.SimulationState == SimulationRunningState.NotRunning) //Before we prepare to run the simulation
            {
                SimulationContext.PLCDeviceManager.SetIODeviceData(m_objects);
            }
            else //We are currently running the simulation - before we stop the simulation...
            {
                // Each handle is removed from both the item-state and the user-property channels,
                // because the map does not record which one created it.
                foreach (int key in subscribedHandles.Keys)
                {
                    Observer.UnsubscribeToItemStateUpdate(key);
                    Observer.UnsubscribeToItemStatUserPropertyUpdate(key);
                }

                foreach (var obj in m_objects)
                {
                    DeviceIO deviceIOData = obj as DeviceIO;
                    if (deviceIOData != null)
                    {
                        // Clears cached values so a later run does not start with values from this
                        // one.
                        deviceIOData._CurrentValue = null;
                    }
                }

                subscribedHandles.Clear();
            }
        }

        /// <summary>
        /// Returns the index of the item whose Id matches as a string; when none matches it returns
        /// the item count and leaves plcDeviceIO null.
        /// </summary>
        private int GetDeviceIOIndex(string deviceIoID, out DeviceIO plcDeviceIO)
        {
            int i = 0;
            plcDeviceIO = null;

            for (i = 0; i < m_objects.Count(); i++)
            {
                DeviceIO deviceIOData = m_objects[i] as DeviceIO;

                if (deviceIoID.Equals(deviceIOData.Id.ToString()))
                {
                    plcDeviceIO = deviceIOData;
                    break;
                }
            }
            return i;
        }

        private void RemoveMatchingDIOs(DeviceIO plcDeviceIO)
        {
            for (int i = 0; i < m_objects.Count(); i++)
            {
                DeviceIO deviceIOData = m_objects[i] as DeviceIO;

                if ((plcDeviceIO.StartBit == deviceIOData.StartBit) && (plcDeviceIO.MessageType == deviceIOData.MessageType) && (plcDeviceIO.DeviceName == deviceIOData.DeviceName))
                {
                    this.Remove(deviceIOData);
                }
            }
        }

        /// <summary>
        /// Same search without returning the item; a missing id gives the item count, which is
        /// never stored in subscribedHandles.
        /// </summary>
        private int GetDeviceIOIndex(string deviceIoID)
        {
            int i = 0;
            for (i = 0; i < m_objects.Count(); i++)
            {
                DeviceIO deviceIOData = m_objects[i] as DeviceIO;

                if (deviceIoID.Equals(deviceIOData.Id.ToString()))
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Looks up the item by id and subscribes to its equipment property, first as item state
        /// and then, if that fails, as a user property.
        /// </summary>
        public void SubscribeDeviceIOByID(string deviceIoId)
        {
            DeviceIO deviceIO = null;
            int index = GetDeviceIOIndex(deviceIoId, out deviceIO);

            // Requires an equipment name and identifier, though the subscription itself uses
            // EquipmentID and InternalName.
            if ((deviceIO != null) && (!string.IsNullOrEmpty(deviceIO.EquipmentName)) && (!string.IsNullOrEmpty(deviceIO.Identifier)))
            {
                // Subscribe to ItemState updates
                IMComponent3D componentData = Observer.GetComponent(deviceIO.EquipmentID);
                if (componentData == null)
                {
                    _Logger.Warn("Failed to get component with component name {0}", deviceIO.EquipmentName);
                    return;
                }

                bool subscribed = false;
                // A zero id means the item-state subscription failed, which triggers the
                // user-property attempt below.
                int subscriptionId = Observer.SubscribeToItemStateUpdate(this, deviceIO.EquipmentID, componentData.TypeName, deviceIO.InternalName);
                if (subscriptionId != 0)
                {
                    // Dictionary.Add throws if the observer returns an id that is already in the
                    // map.
                    subscribedHandles.Add(subscriptionId, index);

                    long currentValue;
                    // The current value is read once as text; if it does not parse as a long, the
                    // subscription stays registered but a warning is logged below.
                    if (long.TryParse(componentData.GetPropertyString(deviceIO.InternalName), out currentValue))
                    {
                        deviceIO._CurrentValue = currentValue;
                        subscribed = true;
                    }
                }
                else
                {
                    subscriptionId = Observer.SubscribeToItemStatUserPropertyUpdate(this, deviceIO.EquipmentID, componentData.TypeName, deviceIO.InternalName);
                    if (subscriptionId != 0)
                    {
                        subscribedHandles.Add(subscriptionId, index);

                        object userPropertyValueObj = componentData.GetUserPropertyValue(deviceIO.InternalName);
                        if (userPropertyValueObj != null)
                        {
                            var userPropertyValueStr = userPropertyValueObj.ToString();
                            
                            // Booleans become "1" or "0", because long.TryParse does not accept
                            // "True" or "False".
                            if (userPropertyValueObj is bool)
                            {
                                if ((bool)userPropertyValueObj)
                                    userPropertyValueStr = "1";
                                else
                                    userPropertyValueStr = "0";
                            }

                            long currentValue;
                            if (long.TryParse(userPropertyValueStr.ToString(), out currentValue))
                            {
                                deviceIO._CurrentValue = currentValue;
                                subscribed = true;
                            }
                        }
                    }
                }

                // Logged when neither subscription succeeded or the initial value could not be
                // read.
                if (!subscribed)
                {
                    _Logger.Warn(string.Format("Can't subscribe to itemstate change: type {0}, property {1}.", deviceIO.EquipmentType, deviceIO.Identifier));
                }
            }
            else
            {
                _Logger.Warn(string.Format("Invalid Equipment name or invalid property name."));
            }
        }

        public void UnsubscribeDeviceIOByID(string deviceIoId)
        {
            int index = GetDeviceIOIndex(deviceIoId);
            // FirstOrDefault on no match gives a default pair whose Key is 0, so 0 means no
            // subscription, which matches the zero-means-failure rule used when subscribing.
            int deviceIOSubscrptionId = subscribedHandles.Where(x => x.Value == index).FirstOrDefault().Key;

            if (deviceIOSubscrptionId != 0)
            {
                // Both channels are unsubscribed because the map does not record which one the id
                // came from.
                Observer.UnsubscribeToItemStateUpdate(deviceIOSubscrptionId);
                Observer.UnsubscribeToItemStatUserPropertyUpdate(deviceIOSubscrptionId);
                subscribedHandles.Remove(deviceIOSubscrptionId);
            }
        }

        public void UpdateIODeviceData()
        {
            // Hands the current item list, with its cached values, to the PLC device manager.
            SimulationContext.PLCDeviceManager.UpdateIODeviceData(m_objects);
        }

        /// <summary>
        /// Both observer callbacks share one handler, because item-state and user-property values
        /// are stored the same way.
        /// </summary>
        public void ItemStateUpdate(int subscriberId, long componentId, string propertyName, long time, object value)
        {
            OnValueUpdated(subscriberId, componentId, propertyName, time, value);
        }

        public void UserPropertyUpdate(int subscriberId, long componentId, string propertyName, long time, object value)
        {
            OnValueUpdated(subscriberId, componentId, propertyName, time, value);
        }

        private void OnValueUpdated(int subscriberId, long componentId, string propertyName, long time, object value)
        {
            // Ids not in the map are ignored, for example callbacks that arrive after the stop
            // handler has emptied it.
            if (subscribedHandles.ContainsKey(subscriberId))
            {
                int index = subscribedHandles[subscriberId];
                DeviceIO deviceIOData = m_objects[index] as DeviceIO;
                try
                {
                    if (value != null)
                    {
                        long longValue;
                        // Numeric text is stored as a long; a bool fails the parse, because its
                        // text is "True" or "False", so it becomes 1 or 0 through Convert.ToInt64;
                        // any other value clears the cache, and a null value leaves it unchanged.
                        if (long.TryParse(value.ToString(), out longValue))
                        {
                            deviceIOData._CurrentValue = longValue;
                        }
                        else
                        {
                            if (value is bool)
                            {
                                deviceIOData._CurrentValue = Convert.ToInt64(value);
                            }
                            else
                            {
                                deviceIOData._CurrentValue = null;
                            }
                        }
                    }
                }
                catch(Exception )
                { }
            }
        }
        #endregion
    }
}
