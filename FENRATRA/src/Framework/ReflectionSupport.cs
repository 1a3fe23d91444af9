// Reading and writing properties by name and reading the attributes that mark them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FENRATRA.Attributes;

namespace FENRATRA
{
	/// <summary>A public property of a project type, as the scripts and the property lists see it.</summary>
	public interface ISym3Property
	{
		string Name { get; }
		string DisplayName { get; }
		Type PropertyType { get; }
		/// <summary>True when scripts can both read and write it.</summary>
		bool IsScriptable { get; }
		PropertyInfo PropertyInfo { get; }
	}

	public class Sym3Property : ISym3Property
	{
		public Sym3Property(PropertyInfo property) { PropertyInfo = property; }
		public PropertyInfo PropertyInfo { get; private set; }
		public string Name { get { return PropertyInfo.Name; } }
		public string DisplayName { get { return ReflectionSupport.GetPropertyDisplayName(PropertyInfo); } }
		public Type PropertyType { get { return PropertyInfo.PropertyType; } }
		public bool IsScriptable { get { return PropertyInfo.GetGetMethod() != null && PropertyInfo.GetSetMethod() != null; } }
		public override string ToString() { return Name; }
	}

	public class ReflectionSupport
	{
		/// <summary>The object whose properties are read and written.</summary>
		public object Target { get; private set; }
		protected object _selectedObject { get { return Target; } }

		public ReflectionSupport(object target)
		{
			Target = target;
		}

		public object GetPropertyValue(string propertyName) { return GetPropertyValue(Target, propertyName); }
		public bool SetPropertyValue(string propertyName, object value) { return SetPropertyValue(Target, propertyName, value); }

		public static T GetAttribute<T>(MemberInfo member, bool inherit = true) where T : Attribute
		{
			if (member == null) return null;
			return member.GetCustomAttributes(typeof(T), inherit).OfType<T>().FirstOrDefault();
		}

		public static Sym3TemplatableAttribute GetSym3TemplatableAttribute(Type type) { return GetAttribute<Sym3TemplatableAttribute>(type); }
		public static Sym3ProductAttribute GetSym3ProductAttribute(Type type) { return GetAttribute<Sym3ProductAttribute>(type); }
		public static Sym3ExportImportAttribute GetSym3ExportImportAttribute(PropertyInfo property) { return GetAttribute<Sym3ExportImportAttribute>(property); }

		/// <summary>The [DisplayName] of the property, else its name.</summary>
		public static string GetPropertyDisplayName(PropertyInfo property)
		{
			if (property == null) return null;
			var display = GetAttribute<DisplayNameAttribute>(property);
			return display != null && !string.IsNullOrEmpty(display.DisplayName) ? display.DisplayName : property.Name;
		}

		/// <summary>False only when the property carries [Browsable(false)].</summary>
		public static bool GetPropertyBrowsable(PropertyInfo property)
		{
			var browsable = GetAttribute<BrowsableAttribute>(property);
			return browsable == null || browsable.Browsable;
		}

		/// <summary>The public instance properties that can be shown (not [Browsable(false)]).</summary>
		public static List<ISym3Property> GetPublicProperties(Type type)
		{
			return BrowsableProperties(type).Select(p => (ISym3Property)new Sym3Property(p)).ToList();
		}

		private static IEnumerable<PropertyInfo> BrowsableProperties(Type type)
		{
			if (type == null) return Enumerable.Empty<PropertyInfo>();
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.GetIndexParameters().Length == 0 && GetPropertyBrowsable(p));
		}

		/// <summary>The display names of the properties that take part in CSV export: those marked [Sym3ExportImport].</summary>
		public static List<string> GetPublicPropertiesCSV(Type type)
		{
			return BrowsableProperties(type).Where(p => IsExported(p)).Select(GetPropertyDisplayName).ToList();
		}

		/// <summary>
		/// True when the property is marked [Sym3ExportImport] with a flag that keeps it in the
		/// saved data (not None, IGNORE or Never).
		/// </summary>
		public static bool IsExported(PropertyInfo property)
		{
			var attribute = GetSym3ExportImportAttribute(property);
			if (attribute == null) return false;
			return attribute.Flag != ExportImportFlag.None && attribute.Flag != ExportImportFlag.IGNORE && attribute.Flag != ExportImportFlag.Never;
		}

		public static PropertyInfo GetProperty(object target, string propertyName)
		{
			if (target == null || string.IsNullOrEmpty(propertyName)) return null;
			try
			{
				return target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			}
			catch (AmbiguousMatchException)
			{
				return target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(p => p.Name == propertyName && p.DeclaringType == target.GetType());
			}
		}

		/// <summary>The property whose display name (or name) is given.</summary>
		public static PropertyInfo GetPropertyByDisplayName(object target, string displayName)
		{
			if (target == null) return null;
			return target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(p => GetPropertyDisplayName(p) == displayName)
				?? GetProperty(target, displayName);
		}

		/// <summary>The value of a property, with "A.B" reading B of the value of A; null when missing.</summary>
		public static object GetPropertyValue(object target, string propertyName)
		{
			if (target == null || string.IsNullOrEmpty(propertyName)) return null;
			int dot = propertyName.IndexOf('.');
			if (dot > 0)
				return GetPropertyValue(GetPropertyValue(target, propertyName.Substring(0, dot)), propertyName.Substring(dot + 1));
			PropertyInfo property = GetProperty(target, propertyName);
			if (property == null || !property.CanRead || property.GetIndexParameters().Length > 0) return null;
			return property.GetValue(target, null);
		}

		public static bool SetPropertyValue(object target, string propertyName, object value)
		{
			object oldValue;
			return SetPropertyValue(target, propertyName, value, out oldValue);
		}

		/// <summary>
		/// Sets a property, converting the value (text, number, enum name) to the property's
		/// type; false when there is no such writable property or the value does not convert.
		/// </summary>
		public static bool SetPropertyValue(object target, string propertyName, object value, out object oldValue)
		{
			oldValue = null;
			PropertyInfo property = GetProperty(target, propertyName);
			if (property == null || !property.CanWrite || property.GetSetMethod() == null) return false;
			if (property.CanRead) oldValue = property.GetValue(target, null);
			object converted;
			if (!TryConvert(value, property.PropertyType, out converted)) return false;
			property.SetValue(target, converted, null);
			return true;
		}

		public static bool TryConvert(object value, Type type, out object converted)
		{
			converted = value;
			if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			if (type.IsInstanceOfType(value)) return true;
			try
			{
				converted = ToolXmlToObjectHelper.ParseValue(value as string ?? ToolXmlFormatterHelper.FormatValue(value), type);
				return converted != null || !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
			{
				return false;
			}
		}

		/// <summary>Types whose values are written as one text: strings, numbers, enums, Guid, colour, dates.</summary>
		public static bool IsSimpleType(Type type)
		{
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(Guid)
				|| t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(System.Drawing.Color);
		}
	}
}
