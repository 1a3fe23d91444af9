/*
 * Holds the editable state of a label control: its text, font family, size, style, alignment and a
 * font color resolved from the project's color list. Property setters raise change notifications
 * and refresh the preview window. Loading depends on the project file version. Versions up to 1 go
 * through a compatibility importer that maps a single font id onto the separate font fields, and
 * newer files are read element by element. ToXmlString writes those same elements after the base
 * control's XML.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using CompatibilityFonts = FENRATRA.Talnedor.Converters.CompatibilityFonts;

namespace FENRATRA.Talnedor.Controls
{
	/// <summary>
	/// The two image names given here are the resource keys that TypeControl looks up for the
	/// toolbox icons, so keep them in step with Image16 and Image32 below.
	/// </summary>
	[Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponentLabel16", "ImageComponentLabel32")]
	[Sym3Toolbox]
	[Sym3Templatable]
	public class LabelLogic : ControlLogic, IControlLabel
	{
		/// <summary>
		/// TYPE_NAME is also the root element name passed to ToolXmlFormatterHelper in ToXmlString,
		/// so renaming it changes the saved XML.
		/// </summary>
		public const string TYPE_NAME = "ControlLabel";
		public const string DISPLAY_NAME = "Label";


		#region V0 Compatibility
		/// <summary>This is to import from project file version 0.
		/// You can't create a control from project file version 0.</summary>
		/// <param name="xmlText"></param>
		private void FromXmlStringV0(ref string xmlText)
		{
			// Handle the Text, because it doesn't do it in the base
			var helper = new ToolXmlToObjectHelper(xmlText);
			// When the Text element is absent, m_text keeps its initial value.
			if (helper.Exists("Text"))
			{
				m_text = helper.GetString("Text");
			}

			// In version 0 the BackgroundColorId was not available
			xmlText = xmlText.Replace("BackgroundColorId", "BackgroundColorStartId");
			// The rename has to happen before this call so the base loader finds the color under
			// the newer element name; the helper above was built from the unmodified text.
			base.FromXmlString(xmlText); // Load the basic information

			// Get the Font properties that were in a single element "FontId"
			var fontDefinition = ConvertFontProperties(helper, "FontId"); // In version 0, the FontId is the hardcoded name
			// With no FontId, or an id CompatibilityFonts does not know, the font fields keep
			// their defaults; the base data has already been loaded by then.
			if (fontDefinition == null) return;
			// We can do a direct assignment because we are reading a file version 0, so we don't need to update the screen
			m_FontFamily = fontDefinition.FontFamily;
			m_FontSize = fontDefinition.FontSize;
			m_FontStyle = (FontStyle)fontDefinition.FontStyle;
			m_FontAlignment = (HorizontalAlignment)fontDefinition.FontAlignment;
			// Guid.Parse throws if the definition's color id is not a GUID string; assigning
			// FontColorId bypasses the FontColor setter, so no color change subscription is made
			// here.
			FontColorId = Guid.Parse(fontDefinition.FontColorId);
		}

		/// <summary>
		/// Returns null when the element is absent or empty, or when it names no known
		/// compatibility font; otherwise returns the matching definition.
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
		

		#region Variables
		private string m_text = "Text";

		/// <summary>
		/// Defaults for a new label; protected so subclasses can assign them without going through
		/// the notifying setters.
		/// </summary>
		protected string m_FontFamily = "Arial";
		protected uint m_FontSize = 10;
		protected FontStyle m_FontStyle;
		protected HorizontalAlignment m_FontAlignment;
		#endregion

		public LabelLogic(IBaseProject project, IWindow window) : base(project, window) { }

		public override string TypeName => TYPE_NAME;

		public override string DisplayTypeName => DISPLAY_NAME;

		public override object Image32 => Properties.Resources.ImageComponentLabel32;

		public override object Image16 => Properties.Resources.ImageComponentLabel16;

		#region IClonableObject
		// IControlLogic

		protected override void Clone(IControlLogic sourceComponent)
		{
			// Base state is copied first, and the label fields only when the source is also a
			// label; each goes through its setter, so notifications and preview refreshes fire for
			// changed values.
			base.Clone(sourceComponent);
			if (!(sourceComponent is IControlLabel sourceControl)) return;
			Text = sourceControl.Text;
			FontFamily = sourceControl.FontFamily;
			FontSize = sourceControl.FontSize;
			FontStyle = sourceControl.FontStyle;
			FontAlignment = sourceControl.FontAlignment;
			FontColor = sourceControl.FontColor;
		}

		#region IControlLabel


		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Text")]
		[Sym3Templatable(true)]
		public string Text
		{
			get => m_text;
			set
			{
				// Unlike the font setters, Text has no equality check, so assigning the same
				// string still notifies and refreshes the preview.
				m_text = value;
				NotifyPropertyChanged("Text");
				UpdatePreviewWindow();
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Font Family")]
		[Sym3Templatable(true)]
		public string FontFamily
		{
			get => m_FontFamily;
			set
			{
				// An unchanged value returns early, so there is no notification or preview
				// refresh; the other font setters follow the same pattern.
				if (value == m_FontFamily) return;
				m_FontFamily = value;
				NotifyPropertyChanged("FontFamily");
				UpdatePreviewWindow();
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Font Size")]
		[Sym3Templatable(true)]
		public uint FontSize
		{
			get => m_FontSize;
			set
			{
				if (value == m_FontSize) return;
				m_FontSize = value;
				NotifyPropertyChanged("FontSize");
				UpdatePreviewWindow();
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Font Style")]
		[Sym3Templatable(true)]
		public FontStyle FontStyle
		{
			get => m_FontStyle;
			set
			{
				if (value == m_FontStyle) return;
				m_FontStyle = value;
				NotifyPropertyChanged("FontStyle");
				UpdatePreviewWindow();
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Font Alignment")]
		[Sym3Templatable(true)]
		public HorizontalAlignment FontAlignment
		{
			get => m_FontAlignment;
			set
			{
				if (value == m_FontAlignment) return;
				m_FontAlignment = value;
				NotifyPropertyChanged("FontAlignment");
				UpdatePreviewWindow();
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Font Color")]
		[Sym3Bindable(true)]
		[Sym3Templatable(true)]
		public IResourceColor FontColor
		{
			get
			{
				// The color is looked up by id on every read; it is null when no id is set, when
				// the project or its color list is missing, or when the id resolves to something
				// that isn't an IResourceColor.
				if (!FontColorId.HasValue) return null;
				if (Sym3Project == null) return null;
				if (Sym3Project.Colors == null) return null;
				return Sym3Project.Colors.GetById(FontColorId.Value) as IResourceColor;
			}
			set
			{
				// Unhook the currently resolved color before the id changes, otherwise the old
				// color would keep raising FontColor notifications for this label.
				if (FontColor != null) FontColor.PropertyChanged -= FontColor_PropertyChanged;
				if (value == null)
				{
					FontColorId = null;
				}
				else
				{
					// Retain this ID for serialization purposes
					FontColorId = value.Id;
				}
				NotifyPropertyChanged("FontColor");
				UpdatePreviewWindow();
				// Subscribe to the newly resolved color so that edits to the color itself are
				// reported as a FontColor change.
				if (FontColor != null) FontColor.PropertyChanged += FontColor_PropertyChanged;
			}
		}

		/// <summary>
		/// Any property change on the color is forwarded as a FontColor change; the preview window
		/// is not refreshed from here.
		/// </summary>
		private void FontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("FontColor");
		}


		/// <summary>
		/// Stored form of the color; the loaders write it directly, which skips the FontColor
		/// setter and its subscription.
		/// </summary>
		public Guid? FontColorId { get; set; }

		#endregion

		#endregion

		/// <summary>The project file version is read-only.
		/// This means that the xmlText is from V0 or greater</summary>
		/// <param name="xmlText"></param>
		public override void FromXmlString(string xmlText)
		{

			// Project files of version 0 and 1 both take the compatibility importer, which returns
			// at once; newer files are read element by element.
			if (baseProject.ProjectFileVersion <= 1)
			{
				FromXmlStringV0(ref xmlText);
				return;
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
			// Fields go straight to their backing storage, so loading raises no notifications, and
			// a missing element leaves the current value; this class's fields are read before the
			// base loader runs.
			if (helper.Exists("Text")) m_text = helper.GetString("Text");
			if (helper.Exists("FontFamily")) m_FontFamily = helper.GetString("FontFamily");
			if (helper.Exists("FontSize")) m_FontSize = helper.GetUInteger("FontSize");
			if (helper.Exists("FontStyle")) m_FontStyle = (FontStyle)helper.GetInteger("FontStyle");
			if (helper.Exists("FontAlignment")) m_FontAlignment = (HorizontalAlignment)helper.GetInteger("FontAlignment");
			if (helper.Exists("FontColorId")) FontColorId = helper.GetGuid("FontColorId");
			base.FromXmlString(helper);
		}

		public override string ToXmlString()
		{
			// The base control's XML is embedded first, then this label's fields; enums are saved
			// as integers to match the integer casts in FromXmlString, and only Text goes through
			// AddElementAsData.
			var helper = new ToolXmlFormatterHelper(TypeName);
			helper.AddString(base.ToXmlString());
			helper.AddElementAsData("Text", Text);
			helper.AddElement("FontFamily", FontFamily);
			helper.AddElement("FontSize", FontSize);
			helper.AddElement("FontStyle", (int)FontStyle);
			helper.AddElement("FontAlignment", (int)FontAlignment);
			helper.AddElement("FontColorId", FontColorId);
			return helper.ToString();
		}
	}
}
