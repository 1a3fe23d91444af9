// Contracts of the project model: objects, managers, projects, their storage and conversion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA
{
	/// <summary>An object that writes itself as XML and reads itself back.</summary>
	public interface IStorable
	{
		void Store(StreamWriter writer);
		string ToXmlString();
		void FromXmlString(string xmlText);
		void FromXmlString(XElement rootElement);
		void FromXmlString(IToolXmlToObjectHelper helper);
	}

	/// <summary>Something that is attached to a project.</summary>
	public interface IProjectable
	{
		bool AttachProject(IBaseProject project);
		bool DetachProject();
	}

	/// <summary>An object of the project model: an id, a name and its project.</summary>
	public interface IBaseObject : IStorable, INotifyPropertyChanged, ICloneable
	{
		Guid Id { get; set; }
		string Name { get; set; }
		string TypeName { get; }
		string DisplayTypeName { get; }
		object Image16 { get; }
		object Image32 { get; }
		IBaseProject BaseProject { get; }
		bool IsDeletable { get; }
		bool IsCutable { get; }
		bool IsCopyable { get; }
		bool IsRenamable { get; set; }
		bool Selected { get; set; }
		/// <summary>The object's values of user properties.</summary>
		ObservableCollection<IUserPropertyInstance> UserPropertyInstances { get; }
		object GetUserPropertyValue(string name);
		void SetUserPropertyValue(string name, object value);
		event ObjectNameChangingEventHandler OnObjectNameChanging;
		event ObjectNameChangedEventHandler OnObjectNameChanged;
		/// <summary>Called once all objects of the project are read, to resolve references.</summary>
		void EndSerialization();
		string ToCSVString(char splitter = ',');
		bool FromCSVString(string[] values, int lineIndex, ref List<string> errorList);
		void FromCSV(ref List<string> propertyDisplayNames, string line, int lineIndex, ref List<string> errorList, char splitter);
	}

	/// <summary>A manager of one kind of project object, saved in the project's compound file.</summary>
	public interface IBaseManager : IBaseObject
	{
		string DisplayName { get; }
		string ObjectBaseName { get; }
		string CompoundFilePath { get; }
		string CompoundFileMainNode { get; }
		ObservableCollection<IBaseObject> Objects { get; }
		void Add(IBaseObject obj);
		IBaseObject Get(string name);
		IBaseObject GetById(Guid id);
		int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList);
		void Save(ref ICompoundFile compoundFile, IList objectsTosave = null);
		void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames);
	}

	/// <summary>A manager that keeps its objects in a list and makes, copies and deletes them.</summary>
	public interface IBaseManagerCollection : IBaseManager, IEnumerable<IBaseObject>
	{
		int Count { get; }
		IBaseObject this[int index] { get; }
		event BaseObjectsEventHandler OnObjectsAdded;
		event BaseObjectsEventHandler OnObjectsRemoved;
		event BaseObjectsCancelEventHandler OnObjectsRemoving;
		IBaseObject New();
		IBaseObject New(string name);
		IBaseObject NewFromXml(string xml);
		IBaseObject NewFromXml(XElement element);
		IBaseObject CopyFromXml(string xml);
		IBaseObject CopyFromXml(string typeName, string xml);
		IBaseObject Duplicate(Guid id);
		void Remove(IBaseObject obj);
		void RemoveMultiple(ICollection objects);
		string GenerateNewName();
	}

	/// <summary>A manager whose objects are grouped by type name.</summary>
	public interface IBaseManagerTable : IBaseManagerCollection
	{
		Hashtable Table { get; }
	}

	/// <summary>A project: its managers, its file, its state.</summary>
	public interface IBaseProject : IStorable, INotifyPropertyChanged
	{
		string Name { get; }
		string FileName { get; }
		Sym3SuiteProduct Product { get; }
		bool IsMyEquipmentEditorProject { get; }
		ProjectLevel Level { get; set; }
		ProjectModificationState ModificationState { get; set; }
		DistanceUnit DistanceUnit { get; set; }
		int ProjectFileVersion { get; }
		/// <summary>The project file version this program writes.</summary>
		int CurrentProjectVersion { get; }
		/// <summary>The version (major.minor.patch.build) of the program that saved the file read; null for a new project.</summary>
		string ApplicationSavedVersion { get; }
		IBaseManagerCollection Types { get; }
		IUserPropertyManager UserProperties { get; }
		IVersionControl VersionControl { get; }
		ManagerCollection Managers { get; }
		bool IsLoading { get; set; }
		event ProjectLevelChangedEventHandler OnProjectLevelChanged;
		IBaseObject GetObjectById(Guid id);
		IBaseObject Get(string name);
		bool RemoveObject(IBaseObject obj);
		IBaseManager GetObjectManager(IBaseObject obj);
		IBaseManager GetManagerByObjectTypeName(string objectTypeName);
		void Open(string fileName, ObjectReadCallback callBack, ref List<string> errorList);
		void SaveAs(string fileName);
	}

	/// <summary>Reads a manager's objects from a project file of an older version.</summary>
	public interface IProjectCompatibilityConverter
	{
		int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList);
		void EndSerialization();
	}

	/// <summary>A language of the project's texts.</summary>
	public interface ILanguage : IBaseObject
	{
	}

	/// <summary>The manager of the project's languages.</summary>
	public interface ILanguageManager : IBaseManagerCollection
	{
	}

	/// <summary>Called while a CSV file is imported, with the line reached and the number of lines.</summary>
	public delegate void CSVImportCallback(int line, int totalLines);

	/// <summary>Raised with the objects added to or removed from a manager.</summary>
	public delegate void BaseObjectsEventHandler(ICollection value);

	/// <summary>Raised before objects are removed; setting Cancel keeps them.</summary>
	public delegate void BaseObjectsCancelEventHandler(ICollection value, CancelEventArgs args);
}
