// User properties: fields a user adds to a kind of object (its owner type), each object holding a
// value per field (FENRATRA.UserPropertyInstance, with the core). The project's manager keeps the definitions and tells of additions, removals
// and renames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA
{
	/// <summary>The definition of a user property: its value kind and the type of object it belongs to.</summary>
	public class UserProperty : BaseObject, IUserProperty
	{
		private UserPropertyType propertyType;
		private string ownerTypeName = string.Empty;
		private string description = string.Empty;
		private string group = string.Empty;

		public UserProperty(IBaseProject project) : base(project)
		{
		}

		public UserProperty(IBaseProject project, UserPropertyType type, string ownerTypeName) : base(project)
		{
			propertyType = type;
			this.ownerTypeName = ownerTypeName ?? string.Empty;
		}

		public UserPropertyType PropertyType { get { return propertyType; } }
		public string OwnerTypeName { get { return ownerTypeName; } }
		public bool IsEditable { get { return true; } }

		public string Description
		{
			get { return description; }
			set { description = value ?? string.Empty; NotifyPropertyChanged("Description"); }
		}

		public string Group
		{
			get { return group; }
			set { group = value ?? string.Empty; NotifyPropertyChanged("Group"); }
		}

		/// <summary>The value a new instance holds: empty text, zero or false.</summary>
		public object DefaultValue
		{
			get
			{
				switch (propertyType)
				{
					case UserPropertyType.Integer: return 0;
					case UserPropertyType.Double: return 0.0;
					case UserPropertyType.Boolean: return false;
					default: return string.Empty;
				}
			}
		}

		/// <summary>The value converted to the property's kind; text that does not convert gives the default value.</summary>
		public object ConvertValue(object value)
		{
			if (value == null) return DefaultValue;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			switch (propertyType)
			{
				case UserPropertyType.Integer:
					int i; return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : DefaultValue;
				case UserPropertyType.Double:
					double d; return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : DefaultValue;
				case UserPropertyType.Boolean:
					bool b; return bool.TryParse(text, out b) ? b : DefaultValue;
				default:
					return text;
			}
		}

		public override string ToXmlString()
		{
			var xml = new ToolXmlFormatterHelper("UserProperty");
			xml.AddString(base.ToXmlString());
			xml.AddElement("PropertyType", propertyType);
			xml.AddElement("OwnerTypeName", ownerTypeName);
			xml.AddElement("Description", description);
			xml.AddElement("Group", group);
			return xml.ToString();
		}

		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);
			if (helper.Exists("PropertyType"))
				Enum.TryParse(helper.GetString("PropertyType"), out propertyType);
			if (helper.Exists("OwnerTypeName")) ownerTypeName = helper.GetString("OwnerTypeName");
			if (helper.Exists("Description")) description = helper.GetString("Description");
			if (helper.Exists("Group")) group = helper.GetString("Group");
		}
	}

	/// <summary>The project's user property definitions, kept in "UserProperties.xml".</summary>
	public class UserPropertyManager : BaseManagerCollection, IUserPropertyManager
	{
		public event UserPropertyChange OnUserPropertyEvent;

		public UserPropertyManager(IBaseProject project) : base(project)
		{
		}

		/// <summary>
		/// Whether a user property is kept out of the panels and grids that edit values by hand:
		/// one that is not editable, or a picture (which no text, number or check box can hold).
		/// </summary>
		public static bool IsFilteredFromManualEdit(IUserProperty userProperty)
		{
			return userProperty == null || !userProperty.IsEditable || userProperty.PropertyType == UserPropertyType.Picture;
		}

		public override Type ManagedObjectType { get { return typeof(UserProperty); } }
		public override string ObjectBaseName { get { return "UserProperty"; } }
		public override string DisplayName { get { return "UserProperties"; } }

		protected override IBaseObject NewObject()
		{
			return new UserProperty(baseProject);
		}

		protected override IBaseObject NewObjectFromXml(string xml)
		{
			var property = new UserProperty(baseProject);
			property.FromXmlString(xml);
			return property;
		}

		/// <summary>A new user property of the owner type, named UserPropertyN, added and announced.</summary>
		public IUserProperty New(UserPropertyType type, string typeName)
		{
			var property = new UserProperty(baseProject, type, typeName);
			property.Name = GenerateNewName();
			Add(property);
			return property;
		}

		public IUserProperty NewDouble(string typeName) { return New(UserPropertyType.Double, typeName); }
		public IUserProperty NewString(string typeName) { return New(UserPropertyType.String, typeName); }
		public IUserProperty NewInteger(string typeName) { return New(UserPropertyType.Integer, typeName); }
		public IUserProperty NewBoolean(string typeName) { return New(UserPropertyType.Boolean, typeName); }

		public List<IUserProperty> GetByOwnerTypeName(string typeName)
		{
			return m_objects.OfType<IUserProperty>().Where(p => p.OwnerTypeName == typeName).ToList();
		}

		protected override bool AddObject(IBaseObject obj)
		{
			if (!base.AddObject(obj)) return false;
			obj.OnObjectNameChanged += UserProperty_NameChanged;
			Raise(UserPropertyEventType.Add, obj as IUserProperty);
			return true;
		}

		protected override bool RemoveObject(IBaseObject obj)
		{
			if (!base.RemoveObject(obj)) return false;
			obj.OnObjectNameChanged -= UserProperty_NameChanged;
			Raise(UserPropertyEventType.Remove, obj as IUserProperty);
			return true;
		}

		private void UserProperty_NameChanged(object sender, string oldName)
		{
			var property = sender as IUserProperty;
			if (property == null) return;
			OnUserPropertyEvent?.Invoke(this, new UserPropertyEvent(UserPropertyEventType.Rename, property) { OldName = oldName, NewName = property.Name });
		}

		private void Raise(UserPropertyEventType type, IUserProperty property)
		{
			if (property != null)
				OnUserPropertyEvent?.Invoke(this, new UserPropertyEvent(type, property));
		}
	}
}
