// Writing and reading the XML of project objects. Values are written culture-invariant; a
// formatter with a name writes one element of that name, without a name it writes a fragment.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace FENRATRA
{
	/// <summary>Builds an object's XML: an element per value, raw fragments, lists.</summary>
	public class ToolXmlFormatterHelper
	{
		private readonly string rootName;
		private readonly StringBuilder content = new StringBuilder();

		public ToolXmlFormatterHelper() { }

		public ToolXmlFormatterHelper(string rootName)
		{
			this.rootName = rootName;
		}

		/// <summary>Adds XML text as it is.</summary>
		public void AddString(string xml)
		{
			content.Append(xml);
		}

		/// <summary>Adds an element holding the value; a null value gives an empty element.</summary>
		public void AddElement(string name, object value)
		{
			content.Append(new XElement(name, FormatValue(value)).ToString(SaveOptions.DisableFormatting));
		}

		/// <summary>Adds an element whose text is kept in a CDATA section.</summary>
		public void AddElementAsData(string name, string value)
		{
			content.Append(new XElement(name, new XCData(value ?? string.Empty)).ToString(SaveOptions.DisableFormatting));
		}

		/// <summary>Adds an element holding one Item element per entry of the list.</summary>
		public void AddList(string name, IEnumerable items)
		{
			content.Append('<').Append(name).Append('>');
			if (items != null)
			{
				foreach (object item in items)
				{
					content.Append("<Item>");
					if (item is IStorable storable)
						content.Append(storable.ToXmlString());
					else
						content.Append(new XText(FormatValue(item)).ToString());
					content.Append("</Item>");
				}
			}
			content.Append("</").Append(name).Append('>');
		}

		public override string ToString()
		{
			if (string.IsNullOrEmpty(rootName))
				return content.ToString();
			return "<" + rootName + ">" + content + "</" + rootName + ">";
		}

		/// <summary>The text a value is written as: invariant numbers, 1/0 for booleans, ARGB for colours, a project object's id.</summary>
		public static string FormatValue(object value)
		{
			switch (value)
			{
				case null: return string.Empty;
				case string s: return s;
				case bool b: return b ? "1" : "0";
				case Color c: return c.ToArgb().ToString(CultureInfo.InvariantCulture);
				case double d: return d.ToString("R", CultureInfo.InvariantCulture);
				case float f: return f.ToString("R", CultureInfo.InvariantCulture);
				case DateTime t: return t.ToString("o", CultureInfo.InvariantCulture);
				case Enum e: return e.ToString();
				case IFormattable fo: return fo.ToString(null, CultureInfo.InvariantCulture);
				case IBaseObject o: return o.Id.ToString();
				default: return value.ToString();
			}
		}
	}

	/// <summary>Reads typed values from the child elements of an object's XML.</summary>
	public interface IToolXmlToObjectHelper
	{
		XElement RootElement { get; }
		bool Exists(string name);
		XElement GetXElement(string name);
		XElement GetElement(string name);
		string GetElementAttributeValue(string attributeName);
		string GetString(string name);
		bool GetString(string name, ref string value);
		int GetInteger(string name);
		bool GetInteger(string name, ref int value);
		uint GetUInteger(string name);
		bool GetUInteger(string name, ref uint value);
		ushort GetUInteger16(string name);
		bool GetUInteger16(string name, ref ushort value);
		long GetLong(string name);
		bool GetByte(string name, ref byte value);
		double GetDouble(string name);
		bool GetDouble(string name, ref double value);
		bool TryGetDouble(string name, ref double value);
		float GetFloat(string name);
		bool GetBoolean(string name);
		bool GetBoolean(string name, ref bool value);
		Guid? GetGuid(string name);
		Color GetColor(string name);
		bool GetColor(string name, ref Color value);
		T GetEnumeration<T>(string name) where T : struct;
		bool GetEnumeration<T>(string name, ref T value) where T : struct;
	}

	/// <summary>
	/// Reads an object's XML. The text may be one element (its root) or a fragment of several
	/// elements, which is read as if it stood inside one root. Of elements of the same name the
	/// last is read: the one a derived class writes in its own form after its base's elements.
	/// </summary>
	public class ToolXmlToObjectHelper : IToolXmlToObjectHelper
	{
		public XElement RootElement { get; private set; }

		public ToolXmlToObjectHelper(string xmlText)
		{
			RootElement = Parse(xmlText);
		}

		public ToolXmlToObjectHelper(XElement rootElement)
		{
			RootElement = rootElement;
		}

		/// <summary>One element parses as itself; a fragment is wrapped in a root element.</summary>
		public static XElement Parse(string xmlText)
		{
			if (string.IsNullOrWhiteSpace(xmlText))
				return new XElement("root");
			try
			{
				return XElement.Parse(xmlText);
			}
			catch (XmlException)
			{
				return XElement.Parse("<root>" + xmlText + "</root>");
			}
		}

		private string Text(string name)
		{
			XElement e = GetXElement(name);
			return e == null ? null : e.Value;
		}

		public bool Exists(string name) { return RootElement != null && RootElement.Element(name) != null; }
		public XElement GetXElement(string name) { return RootElement == null ? null : RootElement.Elements(name).LastOrDefault(); }
		public XElement GetElement(string name) { return GetXElement(name); }

		public string GetElementAttributeValue(string attributeName)
		{
			XAttribute a = RootElement == null ? null : RootElement.Attribute(attributeName);
			return a == null ? null : a.Value;
		}

		public string GetString(string name) { return Text(name) ?? string.Empty; }

		public bool GetString(string name, ref string value)
		{
			string t = Text(name);
			if (t == null) return false;
			value = t;
			return true;
		}

		private bool Get<T>(string name, ref T value, Func<string, T> parse)
		{
			string t = Text(name);
			if (string.IsNullOrEmpty(t)) return false;
			try
			{
				value = parse(t.Trim());
				return true;
			}
			catch (FormatException) { return false; }
			catch (OverflowException) { return false; }
			catch (ArgumentException) { return false; }
		}

		private T Get<T>(string name, Func<string, T> parse)
		{
			T value = default(T);
			Get(name, ref value, parse);
			return value;
		}

		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public int GetInteger(string name) { return Get(name, s => int.Parse(s, Inv)); }
		public bool GetInteger(string name, ref int value) { return Get(name, ref value, s => int.Parse(s, Inv)); }
		public uint GetUInteger(string name) { return Get(name, s => uint.Parse(s, Inv)); }
		public bool GetUInteger(string name, ref uint value) { return Get(name, ref value, s => uint.Parse(s, Inv)); }
		public ushort GetUInteger16(string name) { return Get(name, s => ushort.Parse(s, Inv)); }
		public bool GetUInteger16(string name, ref ushort value) { return Get(name, ref value, s => ushort.Parse(s, Inv)); }
		public long GetLong(string name) { return Get(name, s => long.Parse(s, Inv)); }
		public bool GetByte(string name, ref byte value) { return Get(name, ref value, s => byte.Parse(s, Inv)); }
		public double GetDouble(string name) { return Get(name, s => double.Parse(s, NumberStyles.Float, Inv)); }
		public bool GetDouble(string name, ref double value) { return Get(name, ref value, s => double.Parse(s, NumberStyles.Float, Inv)); }
		public bool TryGetDouble(string name, ref double value) { return GetDouble(name, ref value); }
		public float GetFloat(string name) { return Get(name, s => float.Parse(s, NumberStyles.Float, Inv)); }
		public bool GetBoolean(string name) { return Get(name, ParseBoolean); }
		public bool GetBoolean(string name, ref bool value) { return Get(name, ref value, ParseBoolean); }
		public Color GetColor(string name) { return Get(name, ParseColor); }
		public bool GetColor(string name, ref Color value) { return Get(name, ref value, ParseColor); }

		public Guid? GetGuid(string name)
		{
			Guid? value = null;
			Get(name, ref value, s => (Guid?)Guid.Parse(s));
			return value;
		}

		public T GetEnumeration<T>(string name) where T : struct
		{
			return Get(name, ParseEnum<T>);
		}

		public bool GetEnumeration<T>(string name, ref T value) where T : struct
		{
			return Get(name, ref value, ParseEnum<T>);
		}

		/// <summary>"1"/"0" as written here, and "true"/"false" in any case.</summary>
		public static bool ParseBoolean(string s)
		{
			if (s == "1") return true;
			if (s == "0") return false;
			return bool.Parse(s);
		}

		/// <summary>An ARGB number as written here, or a colour name.</summary>
		public static Color ParseColor(string s)
		{
			int argb;
			if (int.TryParse(s, NumberStyles.Integer, Inv, out argb))
				return Color.FromArgb(argb);
			Color c = Color.FromName(s);
			if (!c.IsKnownColor) throw new FormatException("Not a colour: " + s);
			return c;
		}

		private static T ParseEnum<T>(string s) where T : struct
		{
			return (T)Enum.Parse(typeof(T), s, true);
		}

		/// <summary>Reads a text as a value of the given type, as FormatValue wrote it.</summary>
		public static object ParseValue(string s, Type type)
		{
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			if (t != typeof(string) && string.IsNullOrEmpty(s))
				return null;
			if (t == typeof(string)) return s;
			if (t == typeof(bool)) return ParseBoolean(s);
			if (t == typeof(Guid)) return Guid.Parse(s);
			if (t == typeof(Color)) return ParseColor(s);
			if (t == typeof(DateTime)) return DateTime.Parse(s, Inv, DateTimeStyles.RoundtripKind);
			if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, Inv);
			if (t.IsEnum) return Enum.Parse(t, s, true);
			return Convert.ChangeType(s, t, Inv);
		}
	}
}
