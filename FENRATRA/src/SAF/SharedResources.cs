using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace FENRATRA.Resources
{
	/// <summary>
	/// Resources shared by the applications. There is no art here: every image is a blank
	/// placeholder of its size; the texts are the ones the code reads.
	/// </summary>
	public static class SharedResources
	{
		private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();
		private static ResourceManager resourceManager;

		public static ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new StaticResourceManager(typeof(SharedResources))); }
		}

		public static string StringNone { get { return "(None)"; } }
		public static string StringTrue { get { return "True"; } }
		public static string StringFalse { get { return "False"; } }
		public static string StringDefault { get { return "(Default)"; } }

		public static Bitmap _break { get { return Blank("_break", 16, 16); } }
		public static Bitmap Talnedor_About { get { return Blank("Talnedor_About", 424, 279, Color.FromArgb(40, 56, 84)); } }
		public static Bitmap SimulationScript16 { get { return Blank("SimulationScript16", 16, 16); } }
		public static Bitmap SimulationScript32 { get { return Blank("SimulationScript32", 32, 32); } }
		public static Bitmap Talnedor_3DDesign_16 { get { return Blank("Talnedor_3DDesign_16", 16, 16); } }
		public static Bitmap Talnedor_3DDesign_32 { get { return Blank("Talnedor_3DDesign_32", 32, 32); } }
		public static Bitmap Talnedor_Camera_16 { get { return Blank("Talnedor_Camera_16", 16, 16); } }
		public static Bitmap Talnedor_Camera_32 { get { return Blank("Talnedor_Camera_32", 32, 32); } }
		public static Bitmap Talnedor_Layer_16 { get { return Blank("Talnedor_Layer_16", 16, 16); } }
		public static Bitmap Talnedor_Layer_32 { get { return Blank("Talnedor_Layer_32", 32, 32); } }
		public static Bitmap Talnedor_PLC_16 { get { return Blank("Talnedor_PLC_16", 16, 16); } }
		public static Bitmap Talnedor_PLC_32 { get { return Blank("Talnedor_PLC_32", 32, 32); } }
		public static Bitmap Talnedor_Report_16 { get { return Blank("Talnedor_Report_16", 16, 16); } }
		public static Bitmap Talnedor_Report_32 { get { return Blank("Talnedor_Report_32", 32, 32); } }
		public static Bitmap Talnedor_View3D_Eye_16 { get { return Blank("Talnedor_View3D_Eye_16", 16, 16); } }
		public static Bitmap Talnedor_View3D_Eye_32 { get { return Blank("Talnedor_View3D_Eye_32", 32, 32); } }
		public static Bitmap Talnedor_View3D_Eye_Close_16 { get { return Blank("Talnedor_View3D_Eye_Close_16", 16, 16); } }
		public static Bitmap Talnedor_View3D_Eye_Close_32 { get { return Blank("Talnedor_View3D_Eye_Close_32", 32, 32); } }
		public static Bitmap Talnedor_Window_16 { get { return Blank("Talnedor_Window_16", 16, 16); } }
		public static Bitmap Talnedor_Window_32 { get { return Blank("Talnedor_Window_32", 32, 32); } }

		/// <summary>
		/// One blank placeholder image per name, made on first use: transparent, or of one colour.
		/// </summary>
		public static Bitmap Blank(string name, int width, int height, Color fill = default(Color))
		{
			Bitmap bmp;
			lock (images)
			{
				if (!images.TryGetValue(name, out bmp))
				{
					bmp = new Bitmap(width, height);
					if (!fill.IsEmpty)
						using (Graphics g = Graphics.FromImage(bmp))
							g.Clear(fill);
					images[name] = bmp;
				}
			}
			return bmp;
		}
	}

	/// <summary>
	/// A resource manager over a class's static properties: GetObject and GetString look a
	/// property up by name; an unknown name gives null.
	/// </summary>
	public class StaticResourceManager : ResourceManager
	{
		private readonly Type source;

		public StaticResourceManager(Type source)
		{
			this.source = source;
		}

		public override object GetObject(string name)
		{
			return GetObject(name, null);
		}

		public override object GetObject(string name, CultureInfo culture)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			PropertyInfo p = source.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			return p == null ? null : p.GetValue(null, null);
		}

		public override string GetString(string name)
		{
			return GetString(name, null);
		}

		public override string GetString(string name, CultureInfo culture)
		{
			return GetObject(name, culture) as string;
		}
	}
}
