// Managers keep the objects of one kind: they make (new, from XML, copy, duplicate), delete,
// look up, and save them to and load them from the project's compound file, one file per
// manager, with a converter per older file version.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

namespace FENRATRA
{
	public class BaseManagerCollection : BaseObject, IBaseManagerCollection, IEnumerable<IBaseObject>
	{
		protected ObservableCollection<IBaseObject> m_objects = new ObservableCollection<IBaseObject>();

		/// <summary>The converter that reads each older project file version, by version.</summary>
		protected Dictionary<int, IProjectCompatibilityConverter> Converters = new Dictionary<int, IProjectCompatibilityConverter>();

		/// <summary>The column names of the CSV export, in order.</summary>
		protected List<string> _CSVHeaderList = new List<string>();
		protected virtual List<string> CSVHeaderList { get { return _CSVHeaderList; } }

		public event BaseObjectsEventHandler OnObjectsAdded;
		public event BaseObjectsEventHandler OnObjectsRemoved;
		public event BaseObjectsCancelEventHandler OnObjectsRemoving;

		public BaseManagerCollection(IBaseProject project) : base(project)
		{
			InitConverters();
		}

		/// <summary>Fills Converters; a manager without older versions adds none.</summary>
		protected virtual void InitConverters()
		{
		}

		public virtual void Initialize()
		{
		}

		public ObservableCollection<IBaseObject> Objects { get { return m_objects; } }
		public int Count { get { return m_objects.Count; } }

		public virtual Type ManagedObjectType { get { return null; } }
		public virtual string ObjectBaseName { get { return ManagedObjectType != null ? ManagedObjectType.Name : "Object"; } }
		public virtual string ObjectBaseDisplayName { get { return ObjectBaseName; } }
		public virtual string ObjectBaseExtension { get { return "." + ObjectBaseName.ToLowerInvariant(); } }
		public virtual string DisplayName { get { return ObjectBaseName + "s"; } }
		public virtual string CompoundFilePath { get { return DisplayName + ".xml"; } }
		public virtual string CompoundFileMainNode { get { return DisplayName; } }
		public override string Name { get { return DisplayName; } set { } }

		#region New, copy, duplicate

		/// <summary>A new object of the managed type, not yet added.</summary>
		protected virtual IBaseObject NewObject()
		{
			if (ManagedObjectType == null) return null;
			return (IBaseObject)Activator.CreateInstance(ManagedObjectType, baseProject);
		}

		/// <summary>A new object read from its XML, not yet added.</summary>
		protected virtual IBaseObject NewObjectFromXml(string xml)
		{
			IBaseObject obj = NewObject();
			if (obj != null) obj.FromXmlString(xml);
			return obj;
		}

		public virtual IBaseObject New()
		{
			return New(GenerateNewName());
		}

		public virtual IBaseObject New(string name)
		{
			return New(name, false);
		}

		/// <summary>Adds a new object with the name, or with a new name when it is empty or taken.</summary>
		public virtual IBaseObject New(string name, bool loading = false)
		{
			IBaseObject obj = NewObject();
			if (obj == null) return null;
			obj.Name = string.IsNullOrEmpty(name) || Get(name) != null ? GenerateNewName() : name;
			Add(obj);
			return obj;
		}

		public virtual IBaseObject New(string name, double x, double y, double z, bool loading = false)
		{
			return New(name, loading);
		}

		/// <summary>Adds the object read from the XML, as it is (id and name kept).</summary>
		public virtual IBaseObject NewFromXml(string xml)
		{
			IBaseObject obj = NewObjectFromXml(xml);
			if (obj != null) Add(obj);
			return obj;
		}

		public virtual IBaseObject NewFromXml(XElement element)
		{
			return NewFromXml(element.ToString(SaveOptions.DisableFormatting));
		}

		public virtual IBaseObject NewFromXml(string typeName, string xml)
		{
			return NewFromXml(xml);
		}

		public virtual IBaseObject NewFromXml(string typeName, XElement element)
		{
			return NewFromXml(element);
		}

		/// <summary>
		/// Adds the object read from the XML (a pasted or recreated one): it keeps its id and name
		/// unless another object holds them, then it gets a new id or a copy name.
		/// </summary>
		public virtual IBaseObject CopyFromXml(string xml)
		{
			IBaseObject obj = NewObjectFromXml(xml);
			if (obj == null) return null;
			if (GetById(obj.Id) != null) obj.Id = GenerateNewId();
			if (string.IsNullOrEmpty(obj.Name) || Get(obj.Name) != null) obj.Name = GenerateNewCopyName(obj.Name);
			Add(obj);
			return obj;
		}

		/// <summary>The same for a manager of several types; typeName names the object's type.</summary>
		public virtual IBaseObject CopyFromXml(string typeName, string xml)
		{
			return CopyFromXml(xml);
		}

		/// <summary>Adds a copy of the object with the id, under a new id and a copy name; null when there is none.</summary>
		public IBaseObject Duplicate(Guid id)
		{
			IBaseObject source = GetById(id);
			if (source == null) return null;
			return Duplicate(source.ToXmlString());
		}

		protected virtual IBaseObject Duplicate(string xml)
		{
			IBaseObject obj = NewObjectFromXml(xml);
			if (obj == null) return null;
			obj.Id = GenerateNewId();
			obj.Name = GenerateNewCopyName(obj.Name);
			Add(obj);
			return obj;
		}

		/// <summary>ObjectBaseName followed by the lowest number not yet used, e.g. "View1".</summary>
		public virtual string GenerateNewName()
		{
			return GenerateNewName(ObjectBaseName);
		}

		public virtual string GenerateNewName(string baseName)
		{
			for (int i = 1; ; i++)
			{
				string name = baseName + i;
				if (Get(name) == null) return name;
			}
		}

		/// <summary>"Name_Copy", then "Name_Copy2", ... until one is free.</summary>
		public virtual string GenerateNewCopyName(string name)
		{
			string candidate = name + "_Copy";
			for (int i = 2; Get(candidate) != null; i++)
				candidate = name + "_Copy" + i;
			return candidate;
		}

		public virtual Guid GenerateNewId()
		{
			Guid id;
			do { id = Guid.NewGuid(); } while (GetById(id) != null);
			return id;
		}

		#endregion

		#region Add, remove, look up

		public virtual void Add(IBaseObject obj)
		{
			if (!AddObject(obj)) return;
			OnObjectsAdded?.Invoke(new[] { obj });
			ProjectChanged("Objects");
		}

		public virtual void AddMultiple(ICollection objects)
		{
			AddMultiple(objects, true);
		}

		/// <summary>Adds the objects; the project counts as modified only when asked (not while a file is read).</summary>
		public virtual void AddMultiple(ICollection objects, bool setModified)
		{
			var added = new List<IBaseObject>();
			foreach (IBaseObject obj in objects)
			{
				if (AddObject(obj))
					added.Add(obj);
			}
			if (added.Count == 0) return;
			OnObjectsAdded?.Invoke(added);
			if (setModified)
				ProjectChanged("Objects");
		}

		/// <summary>Puts the object in the list; false when it is null or already there.</summary>
		protected virtual bool AddObject(IBaseObject obj)
		{
			if (obj == null || m_objects.Contains(obj)) return false;
			m_objects.Add(obj);
			obj.PropertyChanged += Object_PropertyChanged;
			return true;
		}

		public virtual void Remove(IBaseObject obj)
		{
			if (obj == null || !m_objects.Contains(obj)) return;
			var list = new[] { obj };
			if (Removing(list)) return;
			if (RemoveObject(obj))
			{
				OnObjectsRemoved?.Invoke(list);
				ProjectChanged("Objects");
			}
		}

		public virtual void RemoveMultiple(ICollection objects)
		{
			var list = objects.Cast<IBaseObject>().Where(o => o != null && m_objects.Contains(o)).ToList();
			if (list.Count == 0 || Removing(list)) return;
			var removed = list.Where(RemoveObject).ToList();
			if (removed.Count == 0) return;
			OnObjectsRemoved?.Invoke(removed);
			ProjectChanged("Objects");
		}

		/// <summary>True when a handler of OnObjectsRemoving cancelled the removal.</summary>
		private bool Removing(ICollection list)
		{
			if (OnObjectsRemoving == null) return false;
			var args = new CancelEventArgs();
			OnObjectsRemoving(list, args);
			return args.Cancel;
		}

		protected virtual bool RemoveObject(IBaseObject obj)
		{
			return ReleaseObject(obj) && m_objects.Remove(obj);
		}

		/// <summary>Lets the object go before it leaves the list: its changes no longer reach the project.</summary>
		protected virtual bool ReleaseObject(IBaseObject obj)
		{
			if (obj == null) return false;
			obj.PropertyChanged -= Object_PropertyChanged;
			return true;
		}

		/// <summary>Called when a user property of the project is added, renamed or removed; nothing to do here.</summary>
		protected virtual void UserPropertyChanged(object sender, UserPropertyEvent args)
		{
		}

		public IBaseObject this[int index] { get { return m_objects[index]; } }

		public IEnumerator<IBaseObject> GetEnumerator() { return m_objects.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return m_objects.GetEnumerator(); }

		public virtual IBaseObject Get(string name)
		{
			return m_objects.FirstOrDefault(o => o != null && o.Name == name);
		}

		public virtual IBaseObject GetById(Guid id)
		{
			return m_objects.FirstOrDefault(o => o != null && o.Id == id);
		}

		private void Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ProjectChanged(e.PropertyName);
		}

		/// <summary>Tells the project that its content changed, so it counts as modified.</summary>
		protected void ProjectChanged(string propertyName)
		{
			(baseProject as BaseProject)?.ContentChanged(propertyName);
		}

		#endregion

		#region Compound file

		/// <summary>
		/// Reads the manager's objects: through the converter of the project's file version when
		/// there is one, else from the manager's own file (LoadLastVersion). Returns how many
		/// were read.
		/// </summary>
		public virtual int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
		{
			IProjectCompatibilityConverter converter;
			int version = baseProject != null ? baseProject.ProjectFileVersion : 0;
			if (Converters.TryGetValue(version, out converter))
				return converter.Load(this, ref compoundFile, callBack, ref errorList);
			return LoadLastVersion(ref compoundFile, callBack, ref errorList);
		}

		/// <summary>Reads each child element of the manager's main node as one object.</summary>
		protected virtual int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
		{
			if (compoundFile == null) return 0;
			string content = compoundFile.GetFileContent(CompoundFilePath);
			if (string.IsNullOrEmpty(content)) return 0;
			XElement root;
			try
			{
				root = XElement.Parse(content);
			}
			catch (XmlException e)
			{
				errorList.Add(string.Format("Failed to read '{0}'. Error: {1}", CompoundFilePath, e.Message));
				return 0;
			}
			int count = 0;
			foreach (XElement element in root.Elements())
			{
				try
				{
					if (NewFromXml(element) != null) count++;
				}
				catch (Exception e)
				{
					errorList.Add(string.Format("Failed to load object of type {0}. Error: {1}", ObjectBaseName, e.Message));
				}
				callBack?.Invoke();
			}
			return count;
		}

		/// <summary>Writes the objects (all, or those given) as the manager's file in the compound file.</summary>
		public virtual void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
		{
			var xml = new StringBuilder();
			xml.Append('<').Append(CompoundFileMainNode).Append('>');
			foreach (IBaseObject obj in (IEnumerable)objectsTosave ?? m_objects)
				xml.Append(ObjectElement(obj));
			xml.Append("</").Append(CompoundFileMainNode).Append('>');
			compoundFile.AddFile(CompoundFilePath, xml.ToString());
		}

		/// <summary>The objects have no sub system here: all of them are saved.</summary>
		public virtual void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
		{
			Save(ref compoundFile);
		}

		/// <summary>The object's XML as one element: as it is when it has its own root, else wrapped in ObjectBaseName.</summary>
		protected string ObjectElement(IBaseObject obj)
		{
			string xml = obj.ToXmlString();
			try
			{
				XElement.Parse(xml);
				return xml;
			}
			catch (XmlException)
			{
				return "<" + ObjectBaseName + ">" + xml + "</" + ObjectBaseName + ">";
			}
		}

		public override void EndSerialization()
		{
			foreach (IBaseObject obj in m_objects.ToList())
				obj.EndSerialization();
		}

		#endregion

		#region CSV

		protected virtual string GetCSVHeader(char splitter = ',')
		{
			return string.Join(splitter.ToString(), CSVHeaderList);
		}

		/// <summary>True when the line is the header the manager writes; else the expected header goes to the errors.</summary>
		protected virtual bool ReadCsvHeader(string line, ref List<string> errorList, char splitter = ',')
		{
			string expected = GetCSVHeader(splitter);
			if (line != null && line.Trim() == expected.Trim())
				return true;
			errorList.Add(string.Format("The first line must be the header '{0}'.", expected));
			return false;
		}

		/// <summary>The number of lines of the file.</summary>
		protected int GetNumberOfLine(string fileName)
		{
			return File.ReadLines(fileName).Count();
		}

		/// <summary>A new object read from the values of one CSV line, not yet added; null (with errors) when the line does not read.</summary>
		protected virtual IBaseObject CreateFromCsv(string[] values, int lineIndex, ref List<string> errorList)
		{
			IBaseObject obj = NewObject();
			if (obj == null || !obj.FromCSVString(values, lineIndex, ref errorList))
				return null;
			return obj;
		}

		protected virtual IBaseObject NewFromCsv(string[] values, int lineIndex, ref List<string> errorList, char splitter = ',')
		{
			return CreateFromCsv(values, lineIndex, ref errorList);
		}

		/// <summary>Writes the header and one line per object.</summary>
		public virtual void ExportCSV(string fileName, char splitter = ',')
		{
			using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
			{
				writer.WriteLine(GetCSVHeader(splitter));
				foreach (IBaseObject obj in m_objects)
					writer.WriteLine(obj.ToCSVString(splitter));
			}
		}

		/// <summary>
		/// Adds an object per line after the header; a line that does not read adds errors and
		/// no object. The callback gets the line reached and the number of lines.
		/// </summary>
		public virtual List<IBaseObject> ImportCSV(string fileName, ref List<string> errorList, CSVImportCallback callBack, char splitter = ',', Dispatcher dispatcher = null)
		{
			var result = new List<IBaseObject>();
			string[] lines = File.ReadAllLines(fileName);
			for (int i = 1; i < lines.Length; i++)
			{
				callBack?.Invoke(i, lines.Length - 1);
				if (string.IsNullOrWhiteSpace(lines[i])) continue;
				IBaseObject obj = NewObject();
				if (obj == null || !obj.FromCSVString(SplitCSVLine(lines[i], splitter), i, ref errorList)) continue;
				if (string.IsNullOrEmpty(obj.Name) || Get(obj.Name) != null)
				{
					errorList.Add(string.Format("Line {0}: name '{1}' is empty or already used", i, obj.Name));
					continue;
				}
				Add(obj);
				result.Add(obj);
			}
			return result;
		}

		/// <summary>The fields of a line of a CSV file; here the text between the splitters.</summary>
		protected virtual string[] SplitCSVLine(string line, char splitter)
		{
			return line.Split(splitter);
		}

		#endregion

		protected override void ReleaseManagedResources()
		{
			foreach (IBaseObject obj in m_objects)
				obj.PropertyChanged -= Object_PropertyChanged;
			m_objects.Clear();
		}
	}

	/// <summary>A manager whose objects are also grouped by their type name in Table.</summary>
	public class BaseManagerTable : BaseManagerCollection, IBaseManagerTable
	{
		protected Hashtable m_table = new Hashtable();

		public BaseManagerTable(IBaseProject project) : base(project)
		{
		}

		/// <summary>Type name to ObservableCollection&lt;IBaseObject&gt; of the objects of that type.</summary>
		public Hashtable Table { get { return m_table; } }

		/// <summary>The objects of the given type name (null when there is none).</summary>
		protected void ObjectsByType(string typeName, ref ObservableCollection<IBaseObject> collection)
		{
			collection = typeName == null ? null : m_table[typeName] as ObservableCollection<IBaseObject>;
		}

		protected override bool AddObject(IBaseObject obj)
		{
			if (!base.AddObject(obj)) return false;
			var list = m_table[obj.TypeName] as ObservableCollection<IBaseObject>;
			if (list == null)
				m_table[obj.TypeName] = list = new ObservableCollection<IBaseObject>();
			list.Add(obj);
			return true;
		}

		protected override bool RemoveObject(IBaseObject obj)
		{
			(m_table[obj.TypeName] as ObservableCollection<IBaseObject>)?.Remove(obj);
			return base.RemoveObject(obj);
		}

		/// <summary>The name a property of a type is shown under; here the property's own name.</summary>
		protected virtual string GetDisplayPropertyName(string propertyName, string objectTypeName)
		{
			return propertyName;
		}

		protected override void ReleaseManagedResources()
		{
			base.ReleaseManagedResources();
			m_table.Clear();
		}
	}
}
