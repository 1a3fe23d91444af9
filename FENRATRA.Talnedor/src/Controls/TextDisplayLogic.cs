/*
 * Holds the state of a text display control: a bindable string value and an observable list of
 * mapping items, each carrying a text and a value. Files of version 1 and older pass through a
 * font compatibility importer and then go to the base loader as raw text. Newer files and XElement
 * input go through the element reader, which adds mapping items from a Mapping element before the
 * base data is read. ToXmlString writes a Mapping block only when the list has entries.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System.Collections.ObjectModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CompatibilityFonts = FENRATRA.Talnedor.Converters.CompatibilityFonts;

namespace FENRATRA.Talnedor.Controls
{
	[Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponentTextDisplay16", "ImageComponentTextDisplay32")]
	[Sym3Toolbox]
	[Sym3Templatable]
	public class TextDisplayLogic : TextDisplayBase, IControlTextDisplay
	{
		#region V0 Compatibility
		/// <summary>This is to import from project file version 0.
		/// You can't create a control from project file version 0.</summary>
		/// <param name="xmlText"></param>
		private void FromXmlStringV0(ref string xmlText)
		{

			var helper = new ToolXmlToObjectHelper(xmlText);
			// Any font fields found are set before base loading. A missing or unknown FontId
			// leaves the font defaults, and the rest is still loaded.
			var fontDefinition = ConvertFontProperties(helper, "FontId"); // In version 0, the FontId is the hardcoded name
			if (fontDefinition != null)
			{
				m_FontFamily = fontDefinition.FontFamily;
				m_FontSize = fontDefinition.FontSize;
				m_FontStyle = (FontStyle)fontDefinition.FontStyle;
				m_FontAlignment = (HorizontalAlignment)fontDefinition.FontAlignment;
				FontColorId = Guid.Parse(fontDefinition.FontColorId);
			}
			// Unlike the label importer, no BackgroundColorId rename is applied before this call.
			base.FromXmlString(xmlText);
		}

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

		public const string TYPE_NAME = "ControlTextDisplay";
		public const string DISPLAY_NAME = "Text Display";

		public TextDisplayLogic(IBaseProject project, IWindow window) : base(project, window)
		{
			// Created empty here; the element reader adds to this same collection instance.
			Mapping = new ObservableCollection<ITextDisplayMappingItem>();
		}

		public override string TypeName => TYPE_NAME;

		public override string DisplayTypeName => DISPLAY_NAME;

		public override object Image32 => Properties.Resources.ImageComponentTextDisplay32;

		public override object Image16 => Properties.Resources.ImageComponentTextDisplay16;

		#region IClonableObject

		protected override void Clone(IControlLogic sourceComponent)
		{
			base.Clone(sourceComponent);
			if (!(sourceComponent is IControlTextDisplay sourceControl)) return; // Should never happen, but just in case
			// The new collection holds the same item objects as the source, so clones share
			// mapping items; replacing the instance also leaves any handlers attached to the
			// previous collection behind.
			Mapping = new ObservableCollection<ITextDisplayMappingItem>(sourceControl.Mapping);
		}

		[Sym3Bindable(true)]
		[DisplayName("Value")]
		public string Value
		{
			get => _Value;
			set
			{
				if (value == _Value) return;
				_Value = value;
				NotifyPropertyChanged("Value");
			}
		}

		/// <summary>
		/// Starts empty and is neither saved by ToXmlString nor copied by Clone.
		/// </summary>
		private string _Value = "";
		#endregion

		public ObservableCollection<ITextDisplayMappingItem> Mapping { get; private set; }

		public override void FromXmlString(string xmlText)
		{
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
			// Items are appended, so loading into a display that already has mappings keeps the
			// old ones; a missing Mapping element adds nothing.
			var mappingCollection = helper.GetXElement("Mapping");
			if (mappingCollection != null)
			{
				// Each child element, whatever its name, becomes a new TextDisplayMappingItem that
				// reads itself from that element.
				foreach (var element in from c in mappingCollection.Elements() select c)
				{
					ITextDisplayMappingItem item = new TextDisplayMappingItem();
					var element1 = element;
					item.FromXmlString(element1);
					Mapping.Add(item);
				}
			}

			base.FromXmlString(helper);
		}

		public override string ToXmlString()
		{
			var helper = new ToolXmlFormatterHelper(TypeName);
			helper.AddString(base.ToXmlString());
			// An empty list writes no Mapping element, which the reader treats as nothing to add.
			if (Mapping.Count > 0)
			{
				helper.AddString("<Mapping>");
				foreach (var map in Mapping)
				{
					helper.AddString(map.ToXmlString());
				}

				helper.AddString("</Mapping>");
			}
			return helper.ToString();
		}

		public void AddMapping(string text, string value)
		{
			// The new item is appended with no check for an existing entry with the same text or
			// value.
			var mapping = new TextDisplayMappingItem
			{
				Text = text,
				Value = value
			};
			Mapping.Add(mapping);
		}
	}
}
