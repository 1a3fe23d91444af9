// Small tools the project model and its editors call: angles and end points of conveyors,
// named stopwatches, name generation and checks, PNG and CSV files, sizes of undo records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace FENRATRA
{
	public static class ToolMath
	{
		public static double DegreeToRadian(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		public static double RadianToDegree(double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		/// <summary>
		/// Moves the point to the end of a straight piece of the given length that climbs at tilt
		/// (degrees) and heads in direction (degrees, counter-clockwise from the X axis).
		/// </summary>
		public static void GetStraightEndPoint(ref double x, ref double y, ref double z, double length, double tilt, double direction)
		{
			double t = DegreeToRadian(tilt), d = DegreeToRadian(direction);
			x += length * Math.Cos(t) * Math.Cos(d);
			y += length * Math.Cos(t) * Math.Sin(d);
			z += length * Math.Sin(t);
		}

		/// <summary>
		/// Moves the point to the end of a curved piece: length along the curve, turning by arc
		/// (degrees, positive to the left) from the heading direction, climbing at tilt.
		/// </summary>
		public static void GetCurveEndPoint(ref double x, ref double y, ref double z, double arc, double length, double tilt, double direction)
		{
			double a = DegreeToRadian(arc);
			if (Math.Abs(a) < 1e-12)
			{
				GetStraightEndPoint(ref x, ref y, ref z, length, tilt, direction);
				return;
			}
			double t = DegreeToRadian(tilt), d = DegreeToRadian(direction);
			double radius = length * Math.Cos(t) / a;
			double forward = radius * Math.Sin(a);
			double left = radius * (1 - Math.Cos(a));
			x += forward * Math.Cos(d) - left * Math.Sin(d);
			y += forward * Math.Sin(d) + left * Math.Cos(d);
			z += length * Math.Sin(t);
		}
	}

	/// <summary>Stopwatches kept under a number: Start, then Stop gives the elapsed time as text.</summary>
	public class ToolExecutingTime
	{
		private static readonly ToolExecutingTime instance = new ToolExecutingTime();
		private readonly Dictionary<int, Stopwatch> watches = new Dictionary<int, Stopwatch>();

		public static ToolExecutingTime Instance
		{
			get { return instance; }
		}

		public void Start(int key)
		{
			lock (watches)
				watches[key] = Stopwatch.StartNew();
		}

		/// <summary>The time since Start under the key ("00:00:01.234"); a message goes to the trace when asked.</summary>
		public string Stop(int key, string message = "", bool trace = true)
		{
			Stopwatch watch;
			lock (watches)
				watches.TryGetValue(key, out watch);
			if (watch == null)
				return string.Empty;
			watch.Stop();
			string elapsed = watch.Elapsed.ToString(@"hh\:mm\:ss\.fff");
			if (trace && !string.IsNullOrEmpty(message))
				Trace.WriteLine(message + " " + elapsed);
			return elapsed;
		}

		public void Remove(int key)
		{
			lock (watches)
				watches.Remove(key);
		}
	}

	/// <summary>Indices of the images of the project tree.</summary>
	public enum ToolTreeImageIndices
	{
		GenericItemMaximized,
		Script,
	}

	public static class ToolBoolean
	{
		/// <summary>True for "true", "1", "yes", "on" (any case) and any other non-zero number.</summary>
		public static bool StringToBoolean(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return false;
			string text = value.Trim().ToLowerInvariant();
			if (text == "true" || text == "yes" || text == "on")
				return true;
			double number;
			return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) && number != 0;
		}
	}

	public static class ToolCapture
	{
		public static void SavePNG(Image image, string fileName)
		{
			if (image == null)
				return;
			image.Save(fileName, ImageFormat.Png);
		}
	}

	public static class ToolCSVFile
	{
		/// <summary>Writes the text in UTF-8, with the byte order mark when asked.</summary>
		public static void WriteToFile(string fileName, StringBuilder text, bool withBom)
		{
			File.WriteAllText(fileName, text.ToString(), new UTF8Encoding(withBom));
		}
	}

	public static class Naming
	{
		/// <summary>The base name followed by the lowest number from 1 that is not among the names.</summary>
		public static string GenerateName(string baseName, ref System.Collections.Specialized.StringCollection names)
		{
			for (int i = 1; ; i++)
			{
				string name = baseName + i;
				if (!names.Contains(name))
					return name;
			}
		}

		/// <summary>
		/// The first character of the name that a name may not hold ('@', blanks, punctuation other
		/// than '_' and '.'), or 'A' when the name is valid.
		/// </summary>
		public static char ValidateName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return ' ';
			foreach (char c in name)
			{
				if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
					return c;
			}
			return 'A';
		}
	}

	public static class UndoHelpers
	{
		/// <summary>The bytes an undo record keeps for a value: two a character of text, the size of a number, the elements of a collection.</summary>
		public static long SizeOfObject(object value)
		{
			if (value == null)
				return 0;
			string text = value as string;
			if (text != null)
				return 2L * text.Length;
			if (value is Guid)
				return 16;
			if (value is bool || value is byte)
				return 1;
			if (value is short || value is char)
				return 2;
			if (value is int || value is float || value is Enum)
				return 4;
			if (value is long || value is double || value is DateTime)
				return 8;
			if (value is decimal)
				return 16;
			IEnumerable items = value as IEnumerable;
			if (items != null)
			{
				long size = 0;
				foreach (object item in items)
					size += SizeOfObject(item);
				return size;
			}
			return 2L * (value.ToString() ?? string.Empty).Length;
		}
	}
}

namespace FENRATRA
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Writes the text to the trace listeners.</summary>
		public static void Trace(this string message)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}
	}

	public static class ObjectExtensions
	{
		/// <summary>The value of the object's property of that name; null when there is none.</summary>
		public static object GetPropertyValue(this object target, string propertyName)
		{
			return ReflectionSupport.GetPropertyValue(target, propertyName);
		}
	}
}
