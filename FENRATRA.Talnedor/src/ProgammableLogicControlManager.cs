/*
 * Holds the project's Device objects, saved in PLCs.xml under a PLCs node, and keeps the
 * simulation's PLC device manager in step with them. Adding a device creates its PLC entry and
 * pushes all its settings; removing it deletes the entry and its messages. While a device is in
 * the collection, any property change on it resends its name, type, config, id and processor name.
 * The manager also hands out free device ids and reports taken ones.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
	/// <summary>
	/// Manages collection of PLCs
	/// </summary>
	[Sym3Explorable(true)]
	public class ProgammableLogicControlManager : Sym3BaseManagerCollection, IProgammableLogicControlManager
	{
		public ProgammableLogicControlManager(IBaseProject project)
			: base(project)
		{
		}

		public override string CompoundFilePath
		{
			get
			{
				return "PLCs.xml";
			}
		}

		public override string CompoundFileMainNode
		{
			get
			{
				return "PLCs";
			}
		}

		public override Type ManagedObjectType
		{
			get
			{
				return typeof(Device);
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Devices";
			}
		}

		public override string ObjectBaseName
		{
			get
			{
				return "Device";
			}
		}

		public override int ImageOpenedIndex
		{
			get
			{
				return 1;
			}
		}

		public override int ImageClosedIndex
		{
			get
			{
				return 0;
			}
		}

		protected override void ReleaseManagedResources()
		{
			base.ReleaseManagedResources();
		}

		protected override IBaseObject NewObject()
		{
			// Each new device is initialized before the base collection receives it.
			Device plcToAdd = new Device(baseProject);
			plcToAdd.Initialize();
			return plcToAdd;
		}

		protected override IBaseObject NewObjectFromXml(string xml)
		{
			Device plcToAdd = new Device(baseProject, xml);
			plcToAdd.Initialize();
			return plcToAdd;
		}

		public override void Add(IBaseObject value)
		{
			// From here on, every property change on the device runs value_PropertyChanged.
			base.Add(value);
			((INotifyPropertyChanged)value).PropertyChanged += value_PropertyChanged;
			var plc = value as Device;
			if (SimulationContext != null && SimulationContext.PLCDeviceManager != null)
			{
				SimulationContext.PLCDeviceManager.CreatePLC(plc.Id.ToString());
				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.Name, plc.Name);
				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.TypeName, plc.DeviceType);
				string updatedConfig;
				// The return value is ignored; on a port clash, updatedConfig is the config
				// without its port line.
				plc.UpdateConfigPortInUse(plc.ConfigData, out updatedConfig);
				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.Configuration, updatedConfig);
				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.InstanceId, plc.DeviceID.ToString());
				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.LogicalProcessor, plc.LogicalProcessorName);


				string textValue = "0";
				if (plc.UseOnMessageReceivedHandler)
				{
					textValue = "1";
				}

				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.HasOnMessageReceivedHandler, textValue);
				SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.OnMessageReceivedHandler, plc.OnMessageReceivedHandler.ToString());

			}
		}

		protected override bool RemoveObject(IBaseObject value)
		{
			// The manager entry is deleted before unsubscribing and before the base collection
			// drops the object.
			if (SimulationContext != null && SimulationContext.PLCDeviceManager != null && value != null)
			{
				SimulationContext.PLCDeviceManager.DeletePLC(value.Id.ToString());
			}
			((INotifyPropertyChanged)value).PropertyChanged -= value_PropertyChanged;

			if (SimulationContext != null && SimulationContext.MessageManager != null)
			{
				SimulationContext.MessageManager.Remove(value.Id.ToString());
			}

			return base.RemoveObject(value);
		}

		private void value_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (SimulationContext == null)
			{
				return;
			}

			if (SimulationContext.PLCDeviceManager == null)
			{
				return;
			}
			var plc = sender as Device;
			SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.Name, plc.Name);
			SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.TypeName, plc.DeviceType);
			// The raw ConfigData is sent here, not the reordered text sent by Add; the message
			// handler values are pushed by their own setters instead.
			SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.Configuration, plc.ConfigData);
			SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.InstanceId, plc.DeviceID.ToString());
			SimulationContext.PLCDeviceManager.UpdatePLC(plc.Id.ToString(), UpdateType.LogicalProcessor, plc.LogicalProcessorName);

		}


		protected override IBaseObject Duplicate(string xml)
		{
			var device = base.Duplicate(xml) as Device;
			// A copy whose id is held by any other device gets the lowest free id.
			if (IsDeviceIdSet(device.DeviceID, device))
			{
				device.DeviceID = GenerateNewDeviceID();
			}

			return device;
		}

		public IDevice GetDevice(string Name)
		{
			try
			{
				// First returns the first device with exactly this name; with no match it throws,
				// which is caught so null is returned.
				return this.m_objects.Where(d => d.Name == Name).First() as IDevice;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public int GenerateNewDeviceID()
		{
			// With ids 0, 1 and 3 in use the result is 2; if the lowest free id is above 255 the
			// result is 0.
			int id = 0;
			while ((m_objects.Any(x => (x as IDevice).DeviceID == id)))
			{
				++id;
			}
			if (id > 255)
			{
				id = 0;
			}
			return id;
		}

		/// <summary>
		/// The excluding device is skipped by reference, so a device is not counted against its own
		/// id.
		/// </summary>
		public bool IsDeviceIdSet(int value, IDevice excluding)
		{
			foreach (IDevice d in Objects)
			{
				if (d != excluding)
				{
					if (d.DeviceID == value)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsDeviceIdSet(int value)
		{
			foreach (IDevice d in Objects)
			{
				if (d.DeviceID == value)
				{
					return true;
				}
			}
			return false;
		}
	}
}
