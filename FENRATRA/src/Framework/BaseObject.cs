// The base of every project object: id, name, project, change notification, and the XML and
// CSV round trip of the properties marked [Sym3ExportImport].
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA
{
	public class BaseObject : IBaseObject, IDisposable
	{
		protected IBaseProject baseProject;
		protected Guid m_id = Guid.NewGuid();
		protected string m_name = string.Empty;
		private bool disposed;

		public event PropertyChangedEventHandler PropertyChanged;
		public event ObjectNameChangingEventHandler OnObjectNameChanging;
		public event ObjectNameChangedEventHandler OnObjectNameChanged;

		public BaseObject(IBaseProject project)
		{
			baseProject = project;
		}

		/// <summary>Makes the object from its XML.</summary>
		public BaseObject(IBaseProject project, string xml) : this(project)
		{
			FromXmlString(xml);
		}

		public IBaseProject BaseProject { get { return baseProject; } }
		protected IBaseProject m_baseProject { get { return baseProject; } }

		/// <summary>Raises OnObjectNameChanged, so the shown name (with its suffix) is drawn again.</summary>
		protected void FireObjectNameChange(string oldName)
		{
			OnObjectNameChanged?.Invoke(this, oldName);
		}

		public virtual Guid Id
		{
			get { return m_id; }
			set
			{
				if (m_id == value) return;
				m_id = value;
				NotifyPropertyChanged("Id");
			}
		}

		/// <summary>Renaming raises OnObjectNameChanging before and OnObjectNameChanged after.</summary>
		public virtual string Name
		{
			get { return m_name; }
			set
			{
				if (m_name == value) return;
				OnObjectNameChanging?.Invoke(this, value);
				string oldName = m_name;
				m_name = value;
				NotifyPropertyChanged("Name");
				OnObjectNameChanged?.Invoke(this, oldName);
			}
		}

		public virtual string TypeName { get { return GetType().Name; } }
		public virtual string DisplayTypeName { get { return TypeName; } }
		public virtual object Image16 { get { return null; } }
		public virtual object Image32 { get { return null; } }
		/// <summary>Text a derived object adds after its name where it is shown; none here.</summary>
		public virtual string NameSuffix { get { return string.Empty; } }

		/// <summary>A CSV column of the object by its header, the display name of a property.</summary>
		public virtual object this[string propertyDisplayName]
		{
			get
			{
				PropertyInfo property = ReflectionSupport.GetPropertyByDisplayName(this, propertyDisplayName);
				return property == null ? null : property.GetValue(this, null);
			}
			set
			{
				PropertyInfo property = ReflectionSupport.GetPropertyByDisplayName(this, propertyDisplayName);
				if (property != null)
					ReflectionSupport.SetPropertyValue(this, property.Name, value);
			}
		}
		public virtual int ImageClosedIndex { get { return 0; } }
		public virtual int ImageOpenedIndex { get { return 0; } }
		public virtual bool IsDeletable { get { return true; } }
		public virtual bool IsCutable { get { return true; } }
		public virtual bool IsCopyable { get { return true; } }
		private bool m_isRenamable = true;
		/// <summary>True unless the editor locked renaming (e.g. once instances of a type exist).</summary>
		public virtual bool IsRenamable
		{
			get { return m_isRenamable; }
			set { if (m_isRenamable == value) return; m_isRenamable = value; NotifyPropertyChanged(); }
		}

		private System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> m_userPropertyInstances;
		/// <summary>The object's values of user properties; objects without any keep an empty list.</summary>
		public virtual System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> UserPropertyInstances
		{
			get { return m_userPropertyInstances ?? (m_userPropertyInstances = new System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance>()); }
		}

		/// <summary>The value of the user property of that name, or null.</summary>
		public virtual object GetUserPropertyValue(string name)
		{
			return UserPropertyInstances.FirstOrDefault(i => i.Name == name)?.Value;
		}

		/// <summary>Sets the value of the user property of that name (none: nothing happens).</summary>
		public virtual void SetUserPropertyValue(string name, object value)
		{
			IUserPropertyInstance instance = UserPropertyInstances.FirstOrDefault(i => i.Name == name);
			if (instance == null) return;
			instance.Value = value;
			NotifyPropertyChanged(name);
		}
		public virtual bool IsNameReadOnly { get { return false; } }
		/// <summary>Whether the object is selected in the editor.</summary>
		public virtual bool Selected { get; set; }

		protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>When false (e.g. while an undo puts values back), setters do not refuse values.</summary>
		public bool PropertySetterExceptionsEnabled { get; set; } = true;

		/// <summary>Refuses a value given through the user interface, with the message shown there.</summary>
		protected void ThrowExceptionForUI(string message)
		{
			if (PropertySetterExceptionsEnabled)
				throw new ArgumentException(message);
		}

		/// <summary>
		/// Records a property change with the undo manager in use (its value before and after);
		/// the caller commits the operation. Returns the (before, after) edits recorded, or null.
		/// </summary>
		public Tuple<IUndoableEdit, IUndoableEdit> TrackUndoChange(string propertyName, object oldValue, object newValue)
		{
			IUndoManager undo = FENRATRA.Undo.UndoManager.Instance;
			if (undo == null || !undo.Enabled) return null;
			IUndoableEdit before = MakeUndoableEdit(propertyName, oldValue);
			IUndoableEdit after = MakeUndoableEdit(propertyName, newValue);
			if (before == null || after == null) return null;
			undo.ObjectEditBefore(Id, propertyName, before);
			undo.ObjectEditAfter(Id, propertyName, after);
			return Tuple.Create(before, after);
		}

		/// <summary>
		/// Records a property change whose before and after edits the caller made, with the undo
		/// manager in use; the caller commits the operation.
		/// </summary>
		public void AddUndoableEdits(string propertyName, IUndoableEdit before, IUndoableEdit after)
		{
			IUndoManager undo = FENRATRA.Undo.UndoManager.Instance;
			if (undo == null || !undo.Enabled || before == null || after == null) return;
			undo.ObjectEditBefore(Id, propertyName, before);
			undo.ObjectEditAfter(Id, propertyName, after);
		}

		#region XML

		public virtual void Store(StreamWriter writer)
		{
			writer.Write(ToXmlString());
		}

		/// <summary>
		/// The object's XML fragment: Id, Name, then each property marked [Sym3ExportImport]
		/// whose value is a simple type. Derived classes wrap it in their own element.
		/// </summary>
		public virtual string ToXmlString()
		{
			var xml = new ToolXmlFormatterHelper();
			xml.AddElement("Id", Id);
			xml.AddElement("Name", Name);
			foreach (PropertyInfo property in ExportedProperties(GetType()))
			{
				object value = property.GetValue(this, null);
				if (value != null)
					xml.AddElement(property.Name, value);
			}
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

		/// <summary>
		/// Reads Id, Name and the [Sym3ExportImport] properties present in the XML, each from the
		/// first element of its name, the one ToXmlString writes here.
		/// </summary>
		public virtual void FromXmlString(IToolXmlToObjectHelper helper)
		{
			Guid? id = helper.GetGuid("Id");
			if (id.HasValue) m_id = id.Value;
			if (helper.Exists("Name")) m_name = helper.GetString("Name");
			foreach (PropertyInfo property in ExportedProperties(GetType()))
			{
				if (!property.CanWrite || property.GetSetMethod() == null || !helper.Exists(property.Name)) continue;
				XElement element = helper.RootElement.Element(property.Name);
				object value;
				if (ReflectionSupport.TryConvert(element.Value, property.PropertyType, out value))
					property.SetValue(this, value, null);
			}
		}

		/// <summary>Reads the XML of the object it is compared with; the same as FromXmlString.</summary>
		public virtual void CompareFromXmlString(string xmlText)
		{
			CompareFromXmlString(new ToolXmlToObjectHelper(xmlText));
		}

		public virtual void CompareFromXmlString(IToolXmlToObjectHelper helper)
		{
			FromXmlString(helper);
		}

		/// <summary>Gives the object a new id (a copy must not share its source's) and returns it.</summary>
		public Guid GenerateNewId()
		{
			m_id = Guid.NewGuid();
			return m_id;
		}

		/// <summary>Called once a new object is made and added; nothing to set up here.</summary>
		public virtual void Initialize()
		{
		}

		/// <summary>Called once every object of the project is read; nothing to resolve here.</summary>
		public virtual void EndSerialization()
		{
		}

		/// <summary>The readable, writable properties of simple type marked [Sym3ExportImport] (Id and Name aside).</summary>
		public static IEnumerable<PropertyInfo> ExportedProperties(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.Name != "Id" && p.Name != "Name" && p.CanRead && p.GetIndexParameters().Length == 0
					&& ReflectionSupport.IsSimpleType(p.PropertyType) && ReflectionSupport.IsExported(p))
				.GroupBy(p => p.Name).Select(g => g.First());
		}

		#endregion

		#region CSV

		/// <summary>Name, then the [Sym3ExportImport] properties, joined by the splitter.</summary>
		public virtual string ToCSVString(char splitter = ',')
		{
			var values = new List<string> { Name };
			values.AddRange(ExportedProperties(GetType()).Select(p => ToolXmlFormatterHelper.FormatValue(p.GetValue(this, null))));
			return string.Join(splitter.ToString(), values);
		}

		/// <summary>Reads a line written by ToCSVString; false with an error when a value does not fit.</summary>
		public virtual bool FromCSVString(string[] values, int lineIndex, ref List<string> errorList)
		{
			if (values == null || values.Length == 0)
			{
				errorList.Add(string.Format("Line {0}: empty line", lineIndex));
				return false;
			}
			m_name = values[0];
			int i = 1;
			foreach (PropertyInfo property in ExportedProperties(GetType()))
			{
				if (i >= values.Length) break;
				string text = values[i++];
				if (!property.CanWrite || property.GetSetMethod() == null) continue;
				object value;
				if (!ReflectionSupport.TryConvert(text, property.PropertyType, out value))
				{
					errorList.Add(string.Format("Line {0}: '{1}' is not a valid {2}", lineIndex, text, property.Name));
					return false;
				}
				property.SetValue(this, value, null);
			}
			return true;
		}

		/// <summary>
		/// Sets the properties named in the header (by display name, the Id column left out) from
		/// the values of the line, whose first column is the object's id.
		/// </summary>
		public virtual void FromCSV(ref List<string> propertyDisplayNames, string line, int lineIndex, ref List<string> errorList, char splitter)
		{
			// The names are those of the header after its Id column: value i goes with name i - 1.
			string[] values = line.Split(splitter);
			for (int i = 1; i < values.Length && i - 1 < propertyDisplayNames.Count; i++)
			{
				string displayName = propertyDisplayNames[i - 1];
				PropertyInfo property = ReflectionSupport.GetPropertyByDisplayName(this, displayName);
				if (property == null || !property.CanWrite)
				{
					errorList.Add(string.Format("Line {0}: property '{1}' not found", lineIndex, displayName));
					continue;
				}
				if (!ReflectionSupport.SetPropertyValue(this, property.Name, values[i]))
					errorList.Add(string.Format("Line {0}: '{1}' is not a valid {2}", lineIndex, values[i], displayName));
			}
		}

		#endregion

		#region Undo

		/// <summary>Puts back the property value the change held before (Undo) or after (Redo).</summary>
		public virtual void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
		{
			ReflectionSupport.SetPropertyValue(this, propertyName, change.GetEditValue(mode));
		}

		/// <summary>The edit that records the property's value; derived classes change how some properties are kept.</summary>
		public virtual IUndoableEdit MakeUndoableEdit(string propertyName, object value)
		{
			return new FENRATRA.Undo.UndoableEdit { PropertyValue = value, EditType = UndoableEditType.Value };
		}

		public virtual void RecreateUndoableChildObject(IUndoableChildObject child)
		{
		}

		public virtual void DeleteUndoableChildObject(IUndoableChildObject child)
		{
		}

		#endregion

		/// <summary>A shallow copy with its own id and no event handlers.</summary>
		public virtual object Clone()
		{
			var copy = (BaseObject)MemberwiseClone();
			copy.PropertyChanged = null;
			copy.OnObjectNameChanged = null;
			copy.OnObjectNameChanging = null;
			copy.m_id = Guid.NewGuid();
			return copy;
		}

		public override string ToString()
		{
			return Name;
		}

		protected virtual void ReleaseManagedResources()
		{
		}

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			ReleaseManagedResources();
			GC.SuppressFinalize(this);
		}
	}
}
