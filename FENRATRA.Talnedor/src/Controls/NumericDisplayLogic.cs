/*
 * Holds the state of a numeric display control: a bindable double value, maximum and minimum
 * limits with flags for each, a precision, and prefix and suffix text. Setters raise a change
 * notification only when the value actually differs and, unlike the label, they don't refresh the
 * preview. Files of version 1 or lower first pass through a font compatibility step, and the named
 * elements are then read in every case. ToXmlString writes the limits, precision and affixes after
 * the base XML; Value itself is neither saved nor cloned.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using CompatibilityFonts = FENRATRA.Talnedor.Converters.CompatibilityFonts;

namespace FENRATRA.Talnedor.Controls
{
	/// <summary>
	/// These image names are the resource keys TypeControl uses for the toolbox icons and must
	/// match Image16 and Image32 below.
	/// </summary>
	[Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponentNumericDisplay16", "ImageComponentNumericDisplay32")]
	[Sym3Toolbox]
	[Sym3Templatable]
	public class NumericDisplayLogic : TextDisplayBase, IControlNumericDisplay
	{
		public const string TYPE_NAME = "ControlNumericDisplay";
		public const string DISPLAY_NAME = "Numeric Display";

		/// <summary>
		/// The runtime value, which is not written by ToXmlString and not copied by Clone.
		/// </summary>
		private double _Value;
		private double _Minimum;
		private bool _HasMinimum;
		private bool _HasMaximum;
		/// <summary>
		/// A new display starts with both Has flags false, a minimum of 0 and a precision of 0.
		/// </summary>
		private int _Precision;

		#region Xml Compatibility
		/// <summary>This is to import from project file version 0.
		/// You can't create a control from project file version 0.</summary>
		/// <param name="xmlText"></param>
		private void FromXmlStringV0(ref string xmlText)
		{
			// Only the font is taken from the version 0 FontId element here; every other field is
			// left to the element reader that FromXmlString runs next.
			var helper = new ToolXmlToObjectHelper(xmlText);
			var fontDefinition = ConvertFontProperties(helper, "FontId"); // In version 0, the FontId is the hardcoded name
			// With no usable FontId this returns before the BackgroundColorId rename below, so the
			// text reaches the element reader unchanged.
			if (fontDefinition == null) return;
			m_FontFamily = fontDefinition.FontFamily;
			m_FontSize = fontDefinition.FontSize;
			m_FontStyle = (FontStyle)fontDefinition.FontStyle;
			m_FontAlignment = (HorizontalAlignment)fontDefinition.FontAlignment;
			FontColorId = Guid.Parse(fontDefinition.FontColorId);
			// The rewritten text goes back to the caller through ref, so the element reader then
			// sees BackgroundColorStartId.
			xmlText = xmlText.Replace("BackgroundColorId", "BackgroundColorStartId");
		}

		/// <summary>
		/// Returns null for an absent or empty element, or for an id CompatibilityFonts does not
		/// know.
		/// </summary>
		private Converters.CompatibilityFont ConvertFontProperties(IToolXmlToObjectHelper helper, string xmlTagName)
		{
			string fontId = null;
			if (helper.Exists(xmlTagName))
			{
				fontId = helper.GetString(xmlTagName);
			}

			if (string.IsNullOrEmpty(fontId)) return null;
			var fontDefinition = CompatibilityFonts.Instance.GetById(fontId);
			if (fontDefinition == null) return null;
			return fontDefinition;
		}
		#endregion

		private double _Maximum = 100; // it needs to be set since the Maximum is by default 0 and the Minimum is also by default 0, so it errors out
		private string _Prefix = "";
		private string _Suffix = "";


		#region IClonableObject
		// IControlNumericDisplay


		protected override void Clone(IControlLogic sourceComponent)
		{
			// Each value goes through its setter, so a notification is raised for every one that
			// differs from the current value.
			base.Clone(sourceComponent);
			if (!(sourceComponent is IControlNumericDisplay sourceControl)) return;
			Maximum = sourceControl.Maximum;
			Minimum = sourceControl.Minimum;
			Precision = sourceControl.Precision;
			Prefix = sourceControl.Prefix;
			Suffix = sourceControl.Suffix;
			IsReadOnly = sourceControl.IsReadOnly;
			HasMaximum = sourceControl.HasMaximum;
			HasMinimum = sourceControl.HasMinimum;
		}

		[Sym3Bindable(true)]
		[DisplayName("Value")]
		public double Value
		{
			get => _Value;
			set
			{
				if (value == _Value) return;
				_Value = value;
				NotifyPropertyChanged("Value");
			}
		}

		[Browsable(true)]
		[DisplayName("Has Maximum")]
		[Sym3Templatable(true)]
		public bool HasMaximum
		{
			get => _HasMaximum;
			set
			{
				if (value == _HasMaximum) return;
				_HasMaximum = value;
				NotifyPropertyChanged("HasMaximum");
			}
		}

		[Browsable(true)]
		[DisplayName("Maximum")]
		[Sym3Templatable(true)]
		public double Maximum
		{
			get => _Maximum;
			set
			{
				if (value == _Maximum) return;
				_Maximum = value;
				NotifyPropertyChanged("Maximum");
			}
		}

		[Browsable(true)]
		[DisplayName("Has Minimum")]
		[Sym3Templatable(true)]
		public bool HasMinimum
		{
			get => _HasMinimum;
			set
			{
				if (value == _HasMinimum) return;
				_HasMinimum = value;
				NotifyPropertyChanged("HasMinimum");
			}
		}

		[Browsable(true)]
		[DisplayName("Minimum")]
		[Sym3Templatable(true)]
		public double Minimum
		{
			get => _Minimum;
			set
			{
				if (value == _Minimum) return;
				_Minimum = value;
				NotifyPropertyChanged("Minimum");
			}
		}

		[Browsable(true)]
		[DisplayName("Precision")]
		[Sym3Templatable(true)]
		public int Precision
		{
			get => _Precision;
			set
			{
				if (value == _Precision) return;
				_Precision = value;
				NotifyPropertyChanged("Precision");
			}
		}

		[Browsable(true)]
		[DisplayName("Prefix")]
		[Sym3Templatable(true)]
		public string Prefix
		{
			get => _Prefix;
			set
			{
				if (value == _Prefix) return;
				_Prefix = value;
				NotifyPropertyChanged("Prefix");
			}
		}

		[Browsable(true)]
		[DisplayName("Suffix")]
		[Sym3Templatable(true)]
		public string Suffix
		{
			get => _Suffix;
			set
			{
				if (value == _Suffix) return;
				_Suffix = value;
				NotifyPropertyChanged("Suffix");
			}
		}

		#endregion

		public NumericDisplayLogic(IBaseProject project, IWindow window) : base(project, window)
		{
			// Numeric displays default to right alignment; a version 0 font definition still
			// overrides this on load.
			m_FontAlignment = HorizontalAlignment.Right;
		}

		public override string TypeName => TYPE_NAME;

		public override string DisplayTypeName => DISPLAY_NAME;

		public override object Image32 => Properties.Resources.ImageComponentNumericDisplay32;

		public override object Image16 => Properties.Resources.ImageComponentNumericDisplay16;

		/// <summary>The project file version is read-only.
		/// This means that the xmlText is from V0 or greater</summary>
		/// <param name="xmlText"></param>
		public override void FromXmlString(string xmlText)
		{
			// Unlike the label and text display, the compatibility step here does not return: it
			// may rewrite xmlText, and the element reader below always runs.
			if (baseProject.ProjectFileVersion <= 1)
			{
				FromXmlStringV0(ref xmlText);
			}
			var helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		public override void FromXmlString(XElement rootElement)
		{
			var helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			// Values are written to the backing fields without notifications, and absent elements
			// keep their current values; for example, a file without Maximum leaves _Maximum at
			// 100.
			if (helper.Exists("Maximum")) _Maximum = helper.GetDouble("Maximum");
			if (helper.Exists("Minimum")) _Minimum = helper.GetDouble("Minimum");
			if (helper.Exists("HasMaximum")) _HasMaximum = helper.GetBoolean("HasMaximum");
			if (helper.Exists("HasMinimum")) _HasMinimum = helper.GetBoolean("HasMinimum");
			if (helper.Exists("Precision")) _Precision = helper.GetInteger("Precision");
			if (helper.Exists("Prefix")) _Prefix = helper.GetString("Prefix");
			if (helper.Exists("Suffix")) _Suffix = helper.GetString("Suffix");
			base.FromXmlString(helper);
		}

		public override string ToXmlString()
		{
			// The element names written here must match the ones FromXmlString looks for, or those
			// values will silently keep their defaults on reload.
			var helper = new ToolXmlFormatterHelper(TypeName);
			helper.AddString(base.ToXmlString());
			helper.AddElement("Maximum", Maximum);
			helper.AddElement("Minimum", Minimum);
			helper.AddElement("HasMaximum", HasMaximum);
			helper.AddElement("HasMinimum", HasMinimum);
			helper.AddElement("Precision", Precision);
			helper.AddElement("Prefix", Prefix);
			helper.AddElement("Suffix", Suffix);
			return helper.ToString();
		}
	}
}
