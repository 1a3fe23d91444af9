/*
 * Maps one IO point between a piece of project equipment and a data source: the equipment is held
 * by name, type and identifier, and the data source by id. Equipment and DataSource are resolved
 * lazily from stored Guids through the project on first read, then cached. Setting EquipmentName,
 * EquipmentType or Identifier runs SetInternal, which looks the equipment up and, through the
 * Equipment setter, derives InternalName from the equipment property whose display name equals
 * Identifier. The object round-trips through XML with ToXmlString and FromXmlString, and through a
 * seven-field comma line with GetDataForExport and ConfigureFromImport.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{

	/// <summary>
	/// Object for IO mapping for XML save/load puposes
	/// </summary>
	[Sym3Explorable(false)]
	public class DataSourceIO : Sym3BaseObject, IDataSourceIO
	{
		/// <summary>
		/// Cache behind Equipment, filled from _EquipmentId on the first read that has a project.
		/// </summary>
		protected IBaseObject _Equipment = null;

		/// <summary>
		/// Id of the mapped equipment, set by the Equipment setter or read from XML and used to
		/// resolve _Equipment.
		/// </summary>
		protected Guid? _EquipmentId = null;

		protected String _EquipmentName = "";

		protected String _EquipmentType = "";

		protected String _Identifier = "";

		protected String _ScriptHandler = "";

		protected IDataSource _DataSource = null;

		protected Guid? _DataSourceId = null;

		/// <summary>
		/// Holds what the DataSourceName setter received; the getter ignores it and reads the name
		/// from DataSource.
		/// </summary>
		private string _DataSourceName;

		/// <summary>
		/// Unmanaged name of the equipment property matched by Identifier; empty when no property
		/// matches or it has none.
		/// </summary>
		protected string _InternalName = "";

		protected String _Address = null;

		protected DataSourceIOType _DataSourceIOType;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="project"></param>
		public DataSourceIO(IBaseProject project)
			: base(project)
		{
			// Assigning the initial empty name through the setter raises a change notice and runs
			// SetInternal, which does no lookup because the name is blank.
			if (project != null)
			{
				EquipmentName = _EquipmentName;
			}
		}

		/// <summary>
		/// The name is always the object's Id as text, and assignments are discarded.
		/// </summary>
		public override string Name
		{
			get
			{
				return Id.ToString();
			}
			set { }
		}

		#region Public Properties

		public override string TypeName
		{
			get
			{
				return "DataSourceIO";
			}
		}

		public override int ImageOpenedIndex
		{
			get { return 26; }
		}

		public override int ImageClosedIndex
		{
			get { return 26; }
		}
		#endregion Public Properties


		#region  XML Methods
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helperFrame = new ToolXmlFormatterHelper("DataSourceIO");

			helperFrame.AddString(base.ToXmlString());
			// The equipment and data source are written under their Id element names by passing
			// the resolved objects, which may trigger the lazy lookup.
			helperFrame.AddElement("EquipmentId", this.Equipment);
			helperFrame.AddElement("EquipmentName", _EquipmentName);
			helperFrame.AddElement("EquipmentType", _EquipmentType);
			helperFrame.AddElement("Identifier", Identifier);
			helperFrame.AddElement("ScriptHandler", ScriptHandler);
			helperFrame.AddElement("DataSourceId", this.DataSource);
			helperFrame.AddElement("Address", _Address);
			// Saved as the enum's integer value; FromXmlString casts it back without a range
			// check.
			helperFrame.AddElement("DataSourceIOType", (int)this.DataSourceIOType);
			helperFrame.AddElement("InternalName", InternalName);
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
			// Read without an Exists check, unlike the fields below, which keep their current
			// value when their element is absent.
			_EquipmentId = helper.GetGuid("EquipmentId");
			// Read the Name and Type first
			if (helper.Exists("EquipmentName"))
				helper.GetString("EquipmentName", ref _EquipmentName);
			if (helper.Exists("EquipmentType"))
				helper.GetString("EquipmentType", ref _EquipmentType);

			// Initialize the device Type from the name, if it's blank
			if (String.IsNullOrEmpty(_EquipmentType) && (Sym3Project != null))
			{
				// Files without a type get it from the equipment found by name alone, so a later
				// SetInternal can look up by type and name.
				IBaseEquipment mappedDevice = null;
				mappedDevice = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
				if (mappedDevice != null)
					_EquipmentType = mappedDevice.TypeName;
			}

			// These values go through ref straight into the backing fields, so no setter runs: no
			// change notice, no SetInternal, and InternalName comes from the file as stored.
			if (helper.Exists("InternalName"))
				helper.GetString("InternalName", ref _InternalName);
			if (helper.Exists("Identifier"))
				helper.GetString("Identifier", ref _Identifier);
			if (helper.Exists("ScriptHandler"))
				helper.GetString("ScriptHandler", ref _ScriptHandler);
			if (helper.Exists("DataSourceId"))
			{
				_DataSourceId = helper.GetGuid("DataSourceId");
			}
			if (helper.Exists("Address"))
				helper.GetString("Address", ref _Address);
			if (helper.Exists("DataSourceIOType"))
			{
				_DataSourceIOType = (DataSourceIOType)helper.GetInteger("DataSourceIOType");
			}
		}
		#endregion XML Methods


		#region Generic Images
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
		#endregion Generic Images

		#region SimPLC Related Methods
		/// <summary>
		/// The object to search to process the instrument name to
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public IBaseEquipment Equipment
		{
			get
			{
				// Resolves once from _EquipmentId and caches; while the project or id is missing
				// the result is null, and a failed lookup is retried on the next read because the
				// cache stays null.
				if (_EquipmentId != null)
				{
					if (_Equipment == null)
					{
						if (Sym3Project != null)
							_Equipment = Sym3Project.GetObjectById(_EquipmentId.Value);
					}
				}

				// A cached object that is not IBaseEquipment yields null.
				return _Equipment as IBaseEquipment;
			}
			set
			{
				// A non-null value updates the stored id and, when Identifier is set, recomputes
				// InternalName; null clears only the cached object, so _EquipmentId can resolve it
				// again on the next read.
				if (value != null)
				{
					_EquipmentId = value.Id;
					_Equipment = value;
					if (!string.IsNullOrWhiteSpace(Identifier))
					{
						SetUnmanagedName(_Equipment, Identifier);
					}
				}
				_Equipment = value;
				NotifyPropertyChanged("Equipment");
			}
		}

		[Browsable(true)]
		[Category("EquipmentName")]
		public string EquipmentName
		{
			get { return _EquipmentName; }
			set
			{
				_EquipmentName = value;
				NotifyPropertyChanged("EquipmentName");
				// Re-resolves the equipment after each change; see SetInternal.
				SetInternal();
			}
		}

		[Browsable(true)]
		[Category("EquipmentType")]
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

		/// <summary>
		/// The name of the property in the object or argument in the device
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public string Identifier
		{
			get
			{
				return _Identifier;
			}
			set
			{
				_Identifier = value;
				NotifyPropertyChanged("Identifier");
				SetInternal();
			}
		}
		/// <summary>
		/// The script handler who's function will be called to handle a data value has changed
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public string ScriptHandler
		{
			get { return _ScriptHandler; }
			set
			{
				_ScriptHandler = value;
				NotifyPropertyChanged("ScriptHandler");
			}
		}

		/// <summary>
		/// The Type of DataSourceIO for checking and mapping
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public DataSourceIOType DataSourceIOType
		{
			get { return _DataSourceIOType; }
			set
			{
				_DataSourceIOType = value;
				NotifyPropertyChanged("DataSourceIOType");
			}
		}



		/// <summary>
		/// The DataSource this IO point is mapped to
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public IDataSource DataSource
		{
			get
			{
				// Same lazy pattern as Equipment, but with a direct cast, so a project object of
				// another type throws InvalidCastException.
				if (_DataSourceId != null)
				{
					if (_DataSource == null)
					{
						if (Sym3Project != null)
							_DataSource = (IDataSource)Sym3Project.GetObjectById(_DataSourceId.Value);
					}
				}

				return _DataSource;
			}
			set
			{
				if (value != null)
					_DataSourceId = value.Id;
				_DataSource = value;
				NotifyPropertyChanged("DataSource");
			}
		}


		/// <summary>
		/// The DataSource this IO point is mapped to, savable via XML
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public string DataSourceName
		{
			get
			{
				// Derived from the current data source, so a name passed to the setter is returned
				// only if the project found a data source by that name.
				if (this.DataSource == null)
					return null;
				return this.DataSource.Name;
			}
			set
			{
				_DataSourceName = value;
				NotifyPropertyChanged("_DataSourceName");

				// Looks the data source up by name and caches it without touching _DataSourceId; a
				// blank name or missing project leaves the current data source in place.
				if (!String.IsNullOrWhiteSpace(_DataSourceName) && (Sym3Project != null))
				{
					_DataSource = Sym3Project.DataSources.Get(_DataSourceName) as IDataSource;
				}
			}
		}

		/// <summary>
		/// Internal Name not meant for users.
		/// </summary>
		[Browsable(false)]
		public string InternalName
		{
			get { return _InternalName; }
			protected set
			{
				_InternalName = value;
			}
		}

		/// <summary>
		/// An Address into a PLC for this IO Mapping.
		/// </summary>
		[Browsable(true)]
		[Category("Configuration")]
		public string Address
		{
			get { return _Address; }
			set
			{
				_Address = value;
				NotifyPropertyChanged("Address");
			}
		}

		private void SetUnmanagedName(Object equipment, String propertyDisplayName)
		{
			// A miss at either step, no matching display name or no unmanaged name, leaves
			// InternalName empty rather than null.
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
			else
			{
				_InternalName = "";
			}

			return;
		}

		private void SetInternal()
		{
			// Needs a non-blank equipment name, a project and a non-blank identifier; the lookup
			// uses the name alone, or type and name when a type is set. A failed lookup keeps the
			// current Equipment.
			if (!String.IsNullOrWhiteSpace(_EquipmentName) && (Sym3Project != null))
			{
				if (!String.IsNullOrWhiteSpace(_Identifier))
				{

					IBaseEquipment equip = null;
					if (String.IsNullOrWhiteSpace(_EquipmentType))
					{
						equip = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
					}
					else
					{
						equip = Sym3Project.Equipment.GetByType(_EquipmentType, _EquipmentName) as IBaseEquipment;
					}

					if (equip != null)
					{
						// Goes through the setter so InternalName is recomputed from Identifier.
						this.Equipment = equip;
					}
				}
			}
		}


		/// <summary>
		/// Repeats SetInternal's lookup on every read without caching and returns the equipment's
		/// numeric Identifier, or 0 when the name is blank, the project is missing or nothing
		/// matches.
		/// </summary>
		public Int64 EquipmentID
		{
			get
			{
				if (!String.IsNullOrWhiteSpace(_EquipmentName) && (Sym3Project != null))
				{
					{

						IBaseEquipment equip = null;
						if (String.IsNullOrWhiteSpace(_EquipmentType))
						{
							equip = Sym3Project.Equipment.Get(_EquipmentName) as IBaseEquipment;
						}
						else
						{
							equip = Sym3Project.Equipment.GetByType(_EquipmentType, _EquipmentName) as IBaseEquipment;
						}

						if (equip != null)
						{
							return equip.Identifier;
						}
					}
				}
				return 0;

			}
		}
		#endregion SimPLC Related Methods

		/// <summary>
		/// Reads the comma-separated fields GetDataForExport writes: equipment name, equipment type,
		/// identifier, script handler, IO type, data source name and address. Returns false when a
		/// field is missing or the IO type is unknown.
		/// </summary>
		public bool ConfigureFromImport(string data)
		{
			// Fields are used as they stand, untrimmed; lines with more than seven fields are
			// accepted and the extras ignored.
			string[] fields = data.Split(',');
			DataSourceIOType ioType;
			// Enum.TryParse takes the member name that GetDataForExport writes, or a numeric
			// string; nothing is assigned until both checks pass.
			if (fields.Length < 7 || !Enum.TryParse(fields[4], out ioType))
				return false;
			// Each of the next three setters runs SetInternal, so the final equipment lookup
			// happens once Identifier is set, using the imported name and type.
			this.EquipmentName = fields[0];
			this.EquipmentType = fields[1];
			this.Identifier = fields[2];
			this.ScriptHandler = fields[3];
			this.DataSourceIOType = ioType;
			// Resolves the data source by name through the project; an empty field keeps the
			// current one.
			this.DataSourceName = fields[5];
			this.Address = fields[6];
			return true;
		}

		public string GetDataForExport()
		{
			// The IO type is written by its enum name, and a null DataSourceName or Address
			// becomes an empty field.
			return string.Join(",", this.EquipmentName, this.EquipmentType, this.Identifier, this.ScriptHandler, this.DataSourceIOType, this.DataSourceName, this.Address);
		}
	}
}
