/*
 * Represents one simulated PLC device in a project and mirrors its settings to the simulation's
 * PLC device manager. Most setters store the value, push it with UpdatePLC keyed by the object's
 * Id text, and raise a change notice. The DeviceID and ConfigData setters first check the
 * project's other devices, throwing when the numeric id or the listen/local port is taken, with
 * the check skipped in some project states such as loading. XML loading assigns most values
 * through these setters, so reading a file also pushes them to the device manager and may renumber
 * a clashing DeviceID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
	[Sym3Explorable(true)]
	public class Device : Sym3BaseObject, IDevice
	{
		private int m_DeviceID;
		private bool m_UseOnMessageReceivedHandler;
		/// <summary>
		/// Default address; ToXmlString leaves out the element while this default is kept.
		/// </summary>
		private string m_IPAddress = "127.0.0.1";
		/// <summary>
		/// "(None)" means no type and is sent to the manager as an empty string.
		/// </summary>
		private string m_TypeName = "(None)";
		private string m_ConfigData = "";
		private string m_OnMessageReceivedHandler = "MyMessageHandler";

		public Device(IBaseProject project)
			: base(project)
		{
		}


		public Device(IBaseProject project, string xml)
			: base(project, xml)
		{
		}


		#region Public Properties
		/// <summary>
		/// Types offered by the device manager, or an empty list when there is no simulation
		/// context or manager.
		/// </summary>
		public IList<string> DeviceTypes
		{
			get
			{
				if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
				{
					return SimulationContext.PLCDeviceManager.GetDeviceTypes();
				}
				return new List<string>();
			}
		}

		[Browsable(true)]
		[DisplayName("Name")]
		[Category("General")]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
				// The manager is told of a rename only when the device belongs to a project.
				if (Sym3Project != null && SimulationContext != null && SimulationContext.PLCDeviceManager != null)
				{
					SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.Name, value);
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Device Type")]
		[Category("General")]
		public string DeviceType
		{
			get
			{
				return m_TypeName;
			}
			set
			{
				m_TypeName = value;
				if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
				{
					string textValue = value;
					// "(None)" is what users see, but the manager receives an empty type.
					if (textValue == "(None)")
					{
						textValue = "";
					}
					SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.TypeName, textValue);
				}
				NotifyPropertyChanged("DeviceType");
			}
		}

		[Browsable(true)]
		[DisplayName("IP Address")]
		[Category("General")]
		public string IPAddress
		{
			get
			{
				return m_IPAddress;
			}
			set
			{
				m_IPAddress = value;
				NotifyPropertyChanged("IPAddress");
			}
		}

		[Browsable(true)]
		[DisplayName("Device ID")]
		[Category("General")]
		public int DeviceID
		{
			get
			{
				return m_DeviceID;
			}
			set
			{
				// Sym3Project must be set here. Setting 3 throws when another device already has
				// 3, but re-setting a device's own id does not, because IsDuplicateId skips this
				// instance.
				if (!Sym3Project.IsLoading && !Sym3Project.Is3dDisable)
				{
					if (IsDuplicateId(value))
					{
						throw new Exception("Device Id already exists");
					}
				}
				m_DeviceID = value;
				if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
				{
					SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.InstanceId, m_DeviceID.ToString());
				}
				NotifyPropertyChanged("DeviceID");
			}

		}

		[Browsable(true)]
		[DisplayName("Configuration Data")]
		[Category("General")]
		public string ConfigData
		{
			get
			{
				return m_ConfigData;
			}
			set
			{
				string updatedConfig;
				// Besides detecting a clash, this builds the text sent to the manager, with the
				// port line moved to the end.
				var alreadyused = UpdateConfigPortInUse(value, out updatedConfig);
				// While loading, a clash does not throw; the config is still stored but is not
				// sent to the manager.
				if (!Sym3Project.IsLoading & alreadyused)
				{
					throw new Exception("Another device already using listenport/localport");
				}
				m_ConfigData = value;
				if (!alreadyused && (SimulationContext != null && SimulationContext.PLCDeviceManager != null))
				{
					SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.Configuration, updatedConfig);
				}
				NotifyPropertyChanged("ConfigData");
			}
		}

		[Browsable(true)]
		public Guid? LogicalProcessorId
		{
			get;
			set;
		}

		[Browsable(true)]
		[Category("General")]
		[DisplayName("Logical Processor")]
		public ILogicalProcessor LogicalProcessor
		{
			// Null when there is no id, project or processor collection, or when the id matches
			// nothing.
			get
			{
				if (!LogicalProcessorId.HasValue)
				{
					return null;
				}
				if (this.Sym3Project == null)
				{
					return null;
				}
				if (this.Sym3Project.LogicalProcessors == null)
				{
					return null;
				}
				return this.Sym3Project.LogicalProcessors.GetById(LogicalProcessorId.Value) as ILogicalProcessor;
			}
			set
			{

				// Clearing sends nothing to the manager; only a non-null processor pushes its
				// name.
				if (value == null)
				{
					LogicalProcessorId = null;
				}
				else
				{
					LogicalProcessorId = value.Id;
					if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
					{
						SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.LogicalProcessor, value.Name);
					}
				}
				NotifyPropertyChanged("LogicalProcessor");
			}
		}

		/// <summary>
		/// Empty when no processor resolves; this is the value the manager gets on add and on every
		/// property change.
		/// </summary>
		[Browsable(true)]
		[Category("General")]
		[DisplayName("Logical Processor Name")]
		[Sym3MergeIgnore]
		public string LogicalProcessorName
		{
			get
			{
				var processor = this.LogicalProcessor;
				if (processor == null)
				{
					return "";
				}
				return processor.Name;
			}
		}

		[Browsable(true)]
		public Guid? SubSystemId
		{
			get;
			set;
		}

		/// <summary>
		/// Kept by id only and never sent to the device manager.
		/// </summary>
		[Browsable(true)]
		[Category("General")]
		[DisplayName("Sub-System")]
		public ISubSystem SubSystem
		{
			get
			{
				if (!SubSystemId.HasValue)
				{
					return null;
				}
				if (this.Sym3Project == null)
				{
					return null;
				}
				if (this.Sym3Project.SubSystems == null)
				{
					return null;
				}
				return this.Sym3Project.SubSystems.GetById(SubSystemId.Value) as ISubSystem;
			}
			set
			{
				if (value == null)
				{
					SubSystemId = null;
				}
				else
				{
					SubSystemId = value.Id;
				}
				NotifyPropertyChanged("SubSystem");
			}
		}

		[Browsable(true)]
		[DisplayName("OnMessageReceived Handler")]
		[Category("General")]
		public string OnMessageReceivedHandler
		{
			get
			{
				return m_OnMessageReceivedHandler;
			}
			set
			{
				m_OnMessageReceivedHandler = value;
				if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
				{
					SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.OnMessageReceivedHandler, value);
				}
				NotifyPropertyChanged("OnMessageReceivedHandler");
			}
		}


		[Browsable(true)]
		[DisplayName("Use OnMessageReceived Handler")]
		[Category("General")]
		public bool UseOnMessageReceivedHandler
		{
			get
			{
				return m_UseOnMessageReceivedHandler;
			}
			set
			{
				m_UseOnMessageReceivedHandler = value;
				if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
				{
					// The manager takes the flag as "1" or "0" text.
					string textValue = "0";
					if (value)
					{
						textValue = "1";
					}
					SimulationContext.PLCDeviceManager.UpdatePLC(this.Id.ToString(), UpdateType.HasOnMessageReceivedHandler, textValue);
				}
				NotifyPropertyChanged("UseOnMessageReceivedHandler");
			}
		}
		#endregion Public Properties

		#region Private Methods
		private bool IsDuplicateId(int id)
		{
			// Compares by reference, so this device is never counted against itself.
			foreach (var device in Sym3Project.Devices.Objects.Where(x => (x as IDevice).DeviceID == id))
			{
				if (device != this)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps each DeviceID to the first listenport/localport value found in its config, where a
		/// matching line looks like "listenport=5000". When two devices share a DeviceID, the later
		/// device's port replaces the earlier one. A port value that is not an integer makes
		/// int.Parse throw.
		/// </summary>
		private Dictionary<int, int> GetPortsInUseWithDevice()
		{
			Dictionary<int, int> usedPorts = new Dictionary<int, int>();
			foreach (IDevice d in Sym3Project.Devices.Objects)
			{
				string[] lines = d.ConfigData.Split('\n');
				foreach (string line in lines)
				{
					if (line.Contains("listenport") || line.Contains("localport"))
					{
						// Only the text after the first '=' is used; "listenport = 5000 " gives
						// 5000 after Trim. The key may appear anywhere in the line.
						string[] tokens = line.Split('=');
						if (tokens.Count() > 1)
						{
							usedPorts[d.DeviceID] = int.Parse(tokens[1].Trim());
							break;
						}
					}
				}

			}
			return usedPorts;
		}

		/// <summary>
		/// Returns true when the port in configData belongs to another device. updatedConfig keeps
		/// every non-port line with a newline and, if there is no clash, appends the last port
		/// line: "a=1\nlistenport=5000\nb=2" gives "a=1\nb=2\nlistenport=5000".
		/// </summary>
		public bool UpdateConfigPortInUse(string configData, out string updatedConfig)
		{
			Dictionary<int, int> usedPorts = GetPortsInUseWithDevice();
			// Stays -1 when no port line has a value, and then no clash check runs.
			int currentPort = -1;
			string[] lines = configData.Split('\n');
			updatedConfig = string.Empty;
			string portLine = string.Empty;
			foreach (string line in lines)
			{
				if (line.Contains("listenport") || line.Contains("localport"))
				{
					portLine = line;
					string[] tokens = line.Split('=');
					if (tokens.Count() > 1)
					{
						currentPort = int.Parse(tokens[1].Trim());
					}
				}
				else
				{
					updatedConfig = updatedConfig + line + "\n";
				}
			}
			if (currentPort != -1)
			{
				// Make sure port is not already in use.
				foreach (var pair in usedPorts.Where(x => x.Value == currentPort))
				{
					// Already in use so we will not send data to PLCCommManager
					foreach (var otherplc in Sym3Project.Devices.Objects.Where(x => (x as IDevice).DeviceID == pair.Key))
					{
						// Matching is by DeviceID, so a device other than this one that shares the
						// port owner's DeviceID counts as a clash.
						if (otherplc != this)
						{
							return true;
						}
					}
				}
			}
			updatedConfig = updatedConfig + portLine;
			return false;
		}
		#endregion Private Methods

		#region Public Methods
		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void ReleaseManagedResources()
		{
			base.ReleaseManagedResources();
		}
		public override string TypeName
		{
			get
			{
				return "Device";
			}
		}

		public override int ImageOpenedIndex
		{
			get { return 25; }
		}

		public override int ImageClosedIndex
		{
			get { return 25; }
		}
		#endregion

		#region  XML Methods
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helperFrame = new ToolXmlFormatterHelper("Device");

			helperFrame.AddString(base.ToXmlString());

			// Default or empty values are left out, so on load those fields keep their constructor
			// defaults.
			if (!String.IsNullOrEmpty(m_IPAddress) && (m_IPAddress != "127.0.0.1"))
			{
				helperFrame.AddElement("IPAddress", m_IPAddress);
			}

			if (!String.IsNullOrEmpty(DeviceType))
			{
				helperFrame.AddElement("DeviceType", DeviceType);
			}

			// An id of 0 is not written and loads back as the field default 0.
			if (DeviceID > 0)
			{
				helperFrame.AddElement("DeviceID", DeviceID);
			}

			if (!String.IsNullOrEmpty(ConfigData))
			{
				helperFrame.AddElement("ConfigData", ConfigData);
			}

			// Always written, unlike the optional elements around it.
			helperFrame.AddElement("UseOnMessageReceivedHandler", UseOnMessageReceivedHandler);
			if (!String.IsNullOrEmpty(OnMessageReceivedHandler))
			{
				helperFrame.AddElement("OnMessageReceivedHandler", OnMessageReceivedHandler);
			}

			if (LogicalProcessorId.HasValue)
			{
				helperFrame.AddElement("LogicalProcessor", LogicalProcessorId);
			}

			if (SubSystemId.HasValue)
			{
				helperFrame.AddElement("SubSystem", SubSystemId);
			}

			return helperFrame.ToString();
		}


		public override void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helperFrame = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helperFrame);
		}


		public override void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helperFrame = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helperFrame);
		}


		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			// The address goes straight to the field; the values below use setters and so reach
			// the device manager.
			if (helper.Exists("IPAddress"))
			{
				m_IPAddress = helper.GetString("IPAddress");
			}

			if (helper.Exists("DeviceType"))
			{
				DeviceType = helper.GetString("DeviceType");
			}

			if (helper.Exists("DeviceID"))
			{
				int deviceId = helper.GetInteger("DeviceID");
				// When any device already holds this id, the loaded device gets the lowest free id
				// instead.
				if (Sym3Project.Devices.IsDeviceIdSet(deviceId))
				{
					deviceId = Sym3Project.Devices.GenerateNewDeviceID();
				}
				DeviceID = deviceId;
			}

			if (helper.Exists("ConfigData"))
			{
				// The setter throws on a port clash unless the project is loading.
				ConfigData = helper.GetString("ConfigData");
			}

			if (helper.Exists("UseOnMessageReceivedHandler"))
			{
				UseOnMessageReceivedHandler = helper.GetBoolean("UseOnMessageReceivedHandler");
			}

			if (helper.Exists("OnMessageReceivedHandler"))
			{
				OnMessageReceivedHandler = helper.GetString("OnMessageReceivedHandler");
			}

			if (helper.Exists("LogicalProcessor"))
			{
				LogicalProcessorId = helper.GetGuid("LogicalProcessor");
			}

			if (helper.Exists("SubSystem"))
			{
				SubSystemId = helper.GetGuid("SubSystem");
			}
		}
		#endregion

		#region Generic Images
		public override object Image16
		{
			get
			{
				return FENRATRA.Resources.SharedResources.Talnedor_PLC_16;
			}
		}

		public override object Image32
		{
			get
			{
				return FENRATRA.Resources.SharedResources.Talnedor_PLC_32;
			}
		}
		#endregion Generic Images

	}
}
