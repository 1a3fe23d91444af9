// A project: its managers, its level and modification state, and its file, a compound file
// holding each manager's file and a solution section (version, units, settings).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA
{
	public class BaseProject : IBaseProject, IDisposable
	{
		/// <summary>The project file version written by this code.</summary>
		public const int PROJECT_FILE_VERSION = 1;

		/// <summary>Path of the solution section in the compound file.</summary>
		public const string SolutionFilePath = "Solution.xml";

		protected IBaseProject baseProject;
		/// <summary>The managers, in the order they are loaded and saved.</summary>
		protected Dictionary<string, IBaseManager> managers = new Dictionary<string, IBaseManager>();
		protected string m_name = "New Project";
		protected string incrementalSaveFileName;
		protected int m_projectFileVersion = PROJECT_FILE_VERSION;
		protected int m_currentProjectVersion = PROJECT_FILE_VERSION;

		// Simulation settings kept in the solution section.
		protected bool m_TouchingProductsDoNotUnblockSensors;
		protected int m_EncoderUpdateRateMS;
		protected double m_PhysicsFloorZLevel;
		protected double m_PhysicsProductDefaultFriction;
		protected double m_PhysicsProductDefaultMass;
		protected double m_PESensorDefaultHeight;

		private string fileName = string.Empty;
		private ProjectLevel level = ProjectLevel.Full;
		private ProjectModificationState modificationState = ProjectModificationState.Unmodified;
		private DistanceUnit distanceUnit;
		private bool disposed;

		public event PropertyChangedEventHandler PropertyChanged;
		public event ProjectLevelChangedEventHandler OnProjectLevelChanged;

		public BaseProject() : this(DistanceUnit.Metric)
		{
		}

		public BaseProject(DistanceUnit units)
		{
			baseProject = this;
			DistanceUnit = units;
			// The user property definitions load first, before the objects that hold values of them.
			userPropertyManager = new UserPropertyManager(this);
			AddManager(userPropertyManager);
		}

		public virtual string Name { get { return m_name; } }

		public virtual string FileName
		{
			get { return fileName; }
			set
			{
				fileName = value ?? string.Empty;
				UpdateProjectDirectoryBackEnd();
				NotifyPropertyChanged("FileName");
			}
		}

		public virtual Sym3SuiteProduct Product { get { return Sym3SuiteProduct.None; } }
		/// <summary>Whether this is the project of the MyEquipment editor.</summary>
		public virtual bool IsMyEquipmentEditorProject { get { return (Product & Sym3SuiteProduct.MyEquipmentEditor) != 0; } }
		public virtual string DisplayTypeName { get { return GetType().Name; } }
		public virtual object Image16 { get { return null; } }
		public virtual object Image32 { get { return null; } }

		/// <summary>The access level; a change raises OnProjectLevelChanged with both levels.</summary>
		public virtual ProjectLevel Level
		{
			get { return level; }
			set
			{
				if (level == value) return;
				ProjectLevel old = level;
				level = value;
				OnProjectLevelChanged?.Invoke(this, old, value);
				NotifyPropertyChanged("Level");
			}
		}

		public virtual ProjectModificationState ModificationState
		{
			get { return modificationState; }
			set
			{
				if (modificationState == value) return;
				modificationState = value;
				NotifyPropertyChanged("ModificationState");
			}
		}

		/// <summary>The unit distances are shown in; it also sets Sym3DistanceUnit's conversions.</summary>
		public virtual DistanceUnit DistanceUnit
		{
			get { return distanceUnit; }
			set
			{
				distanceUnit = value;
				Sym3DistanceUnit.UseImperialMeasurements = value == DistanceUnit.Imperial;
				NotifyPropertyChanged("DistanceUnit");
			}
		}

		/// <summary>True while a file is being read; changes then do not mark the project modified.</summary>
		public bool IsLoading { get; set; }

		public int ProjectFileVersion { get { return m_projectFileVersion; } }
		public int CurrentProjectVersion { get { return m_currentProjectVersion; } }
		public string ApplicationSavedVersion { get; protected set; }

		public IVersionControl VersionControl { get; set; }

		/// <summary>The user property manager, when the project has one.</summary>
		protected IUserPropertyManager userPropertyManager;
		public IUserPropertyManager UserProperties { get { return userPropertyManager; } }

		public virtual IBaseManagerCollection Types { get { return null; } }

		public ManagerCollection Managers { get { return new ManagerCollection(managers.Values); } }

		/// <summary>Adds a manager, loaded and saved with the project in the order added.</summary>
		public virtual void AddManager(IBaseManager manager)
		{
			if (manager == null) return;
			string key = manager.DisplayName;
			for (int i = 2; managers.ContainsKey(key) && managers[key] != manager; i++)
				key = manager.DisplayName + i;
			managers[key] = manager;
		}

		public virtual IBaseManager GetManagerByObjectTypeName(string objectTypeName)
		{
			return managers.Values.FirstOrDefault(m => m.ObjectBaseName == objectTypeName)
				?? managers.Values.OfType<BaseManagerCollection>().FirstOrDefault(m => m.ManagedObjectType != null && m.ManagedObjectType.Name == objectTypeName);
		}

		/// <summary>The manager that holds the object, or null.</summary>
		public virtual IBaseManager GetObjectManager(IBaseObject obj)
		{
			if (obj == null) return null;
			return managers.Values.FirstOrDefault(m => m.Objects != null && m.Objects.Contains(obj));
		}

		/// <summary>The first object of that name in the managers (in the order added), or null.</summary>
		public virtual IBaseObject Get(string name)
		{
			foreach (IBaseManager manager in managers.Values)
			{
				IBaseObject obj = manager.Get(name);
				if (obj != null) return obj;
			}
			return null;
		}

		/// <summary>The object with the id in any manager, or null.</summary>
		public virtual IBaseObject GetObjectById(Guid id)
		{
			foreach (IBaseManager manager in managers.Values)
			{
				IBaseObject obj = manager.GetById(id);
				if (obj != null) return obj;
			}
			return null;
		}

		/// <summary>Removes the object from its manager; false when no manager holds it.</summary>
		public virtual bool RemoveObject(IBaseObject obj)
		{
			var manager = GetObjectManager(obj) as IBaseManagerCollection;
			if (manager == null) return false;
			manager.Remove(obj);
			return !manager.Objects.Contains(obj);
		}

		#region Change notification

		public virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			if (propertyName != "ModificationState" && propertyName != "FileName" && propertyName != "Level")
				SetProjectModifiedAfterPropertyChanged(propertyName);
		}

		/// <summary>Marks the project modified, unless it is being loaded.</summary>
		protected virtual void SetProjectModifiedAfterPropertyChanged(string propertyName)
		{
			if (!IsLoading)
				ModificationState = ProjectModificationState.Modified;
		}

		/// <summary>Called by the managers when an object or the list of objects changed.</summary>
		internal void ContentChanged(string propertyName)
		{
			SetProjectModifiedAfterPropertyChanged(propertyName);
		}

		protected virtual void UpdateProjectDirectoryBackEnd()
		{
		}

		public void TraceConsole(string message)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}

		#endregion

		#region File

		/// <summary>Reads the project: the solution section, then each manager, then EndSerialization.</summary>
		public virtual void Open(string fileName, ObjectReadCallback callBack, ref List<string> errorList)
		{
			if (!File.Exists(fileName))
				throw new ApplicationException("Cannot open project file, file doesn't exist.");
			ICompoundFile compoundFile = new CompoundFile();
			if (!compoundFile.Open(fileName))
				throw new Exception("Cannot open project file, file is not valid.");
			IsLoading = true;
			try
			{
				ReadSolutionFile(ref compoundFile);
				foreach (IBaseManager manager in managers.Values)
					manager.Load(ref compoundFile, callBack, ref errorList);
				compoundFile.Close();
				m_name = Path.GetFileNameWithoutExtension(fileName);
				FileName = fileName;
				foreach (IBaseManager manager in managers.Values)
					manager.EndSerialization();
			}
			finally
			{
				IsLoading = false;
			}
			ModificationState = ProjectModificationState.Unmodified;
		}

		/// <summary>Writes every manager and the solution section to a new compound file.</summary>
		public virtual void SaveAs(string fileName)
		{
			ICompoundFile compoundFile = new CompoundFile();
			compoundFile.Create(fileName);
			foreach (IBaseManager manager in managers.Values)
				manager.Save(ref compoundFile, null);
			SaveSolutionFile(ref compoundFile);
			compoundFile.Close();
			m_name = Path.GetFileNameWithoutExtension(fileName);
			FileName = fileName;
			ModificationState = ProjectModificationState.Unmodified;
		}

		public virtual void SaveSubSystems(string fileName, List<string> subSystemNames)
		{
			ICompoundFile compoundFile = new CompoundFile();
			compoundFile.Create(fileName);
			foreach (IBaseManager manager in managers.Values)
				manager.SaveSubSystems(ref compoundFile, subSystemNames);
			SaveSolutionFile(ref compoundFile);
			compoundFile.Close();
		}

		/// <summary>Writes the solution section: file version, units and settings, then the derived part.</summary>
		public void SaveSolutionFile(ref ICompoundFile compoundFile)
		{
			compoundFile.AddFile(SolutionFilePath, ToXmlString());
		}

		/// <summary>Reads the solution section, if the file has one.</summary>
		public void ReadSolutionFile(ref ICompoundFile compoundFile)
		{
			string xml = compoundFile.GetFileContent(SolutionFilePath);
			if (!string.IsNullOrEmpty(xml))
				FromXmlString(xml);
		}

		protected virtual void SaveSolutionFileSpecific(ref StringBuilder builder)
		{
		}

		protected virtual void ReadSolutionFileSpecific(ref XElement root)
		{
		}

		public virtual void Store(StreamWriter writer)
		{
			writer.Write(ToXmlString());
		}

		/// <summary>The solution section.</summary>
		public virtual string ToXmlString()
		{
			var xml = new ToolXmlFormatterHelper("Solution");
			xml.AddElement("Version", m_currentProjectVersion);
			xml.AddElement("ApplicationVersion", GetType().Assembly.GetName().Version.ToString());
			xml.AddElement("Name", m_name);
			xml.AddElement("DistanceUnit", DistanceUnit);
			xml.AddElement("TouchingProductsDoNotUnblockSensors", m_TouchingProductsDoNotUnblockSensors);
			xml.AddElement("EncoderUpdateRateMS", m_EncoderUpdateRateMS);
			xml.AddElement("PhysicsFloorZLevel", m_PhysicsFloorZLevel);
			xml.AddElement("PhysicsProductDefaultFriction", m_PhysicsProductDefaultFriction);
			xml.AddElement("PhysicsProductDefaultMass", m_PhysicsProductDefaultMass);
			xml.AddElement("PESensorDefaultHeight", m_PESensorDefaultHeight);
			var specific = new StringBuilder();
			SaveSolutionFileSpecific(ref specific);
			xml.AddString(specific.ToString());
			return xml.ToString();
		}

		public virtual void FromXmlString(string xmlText)
		{
			FromXmlString(new ToolXmlToObjectHelper(xmlText));
		}

		public virtual void FromXmlString(XElement rootElement)
		{
			FromXmlString(new ToolXmlToObjectHelper(rootElement));
		}

		/// <summary>Reads the solution section; what it lacks keeps its current value.</summary>
		public virtual void FromXmlString(IToolXmlToObjectHelper helper)
		{
			helper.GetInteger("Version", ref m_projectFileVersion);
			if (helper.Exists("ApplicationVersion")) ApplicationSavedVersion = helper.GetString("ApplicationVersion");
			helper.GetString("Name", ref m_name);
			DistanceUnit unit = DistanceUnit;
			if (helper.GetEnumeration("DistanceUnit", ref unit))
				DistanceUnit = unit;
			helper.GetBoolean("TouchingProductsDoNotUnblockSensors", ref m_TouchingProductsDoNotUnblockSensors);
			helper.GetInteger("EncoderUpdateRateMS", ref m_EncoderUpdateRateMS);
			helper.GetDouble("PhysicsFloorZLevel", ref m_PhysicsFloorZLevel);
			helper.GetDouble("PhysicsProductDefaultFriction", ref m_PhysicsProductDefaultFriction);
			helper.GetDouble("PhysicsProductDefaultMass", ref m_PhysicsProductDefaultMass);
			helper.GetDouble("PESensorDefaultHeight", ref m_PESensorDefaultHeight);
			XElement root = helper.RootElement;
			ReadSolutionFileSpecific(ref root);
		}

		#endregion

		protected virtual void ReleaseManagedResources()
		{
			foreach (IBaseManager manager in managers.Values)
				(manager as IDisposable)?.Dispose();
			managers.Clear();
		}

		/// <summary>Closes the project: its managers are released.</summary>
		public virtual void Close()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			ReleaseManagedResources();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>The managers of a project, also found by the base name of their objects (e.g. "Color").</summary>
	public class ManagerCollection : IEnumerable<IBaseManager>
	{
		private readonly List<IBaseManager> managers;

		public ManagerCollection(IEnumerable<IBaseManager> managers)
		{
			this.managers = managers.ToList();
		}

		public bool Contains(string objectBaseName)
		{
			return this[objectBaseName] != null;
		}

		public IBaseManager this[string objectBaseName]
		{
			get { return managers.FirstOrDefault(m => m.ObjectBaseName == objectBaseName); }
		}

		public IEnumerator<IBaseManager> GetEnumerator() { return managers.GetEnumerator(); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return managers.GetEnumerator(); }
	}
}
