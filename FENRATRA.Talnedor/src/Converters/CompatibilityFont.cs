/*
 * Parses one font XML element into flat string and number properties. Each child is read by its
 * text, and size, style and alignment are parsed as numbers. A missing child makes Element return
 * null, so reading Value throws. Text that is not a number throws from Parse, and a negative
 * FontSize throws an OverflowException from uint.Parse.
 */
using FENRATRA.Attributes;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Converters
{
    //Changes:

    //FontFamily becomes FontFamiles, separated by comma
    //FontId is removed. Font uses its Id as such
    /// <summary>
    /// Compatibility for version 4.15 to 5.9
    /// </summary>
    public class CompatibilityFont
    {
        public CompatibilityFont(string xml)
        {
            var fontElement = XElement.Parse(xml);

            this.Name = fontElement.Element("Name").Value;
            this.Identifier = fontElement.Element("Identifier").Value;
            this.Id = fontElement.Element("Id").Value;
            this.FontFamily = fontElement.Element("FontFamily").Value;
            this.FontSize = uint.Parse(fontElement.Element("FontSize").Value);
            this.FontStyle = int.Parse(fontElement.Element("FontStyle").Value);
            this.FontAlignment = int.Parse(fontElement.Element("FontAlignment").Value);
            this.FontColorId = fontElement.Element("FontColorId").Value;

            // An empty or missing-text FontColorId falls back to the font's own Id. For example,
            // an empty <FontColorId/> with Id "A1" leaves FontColorId as "A1".
            if (string.IsNullOrEmpty(this.FontColorId))
            {
                this.FontColorId = this.Id;
            }
        }

		public string Name { get; set; }
		public string Identifier { get; set; }
		public string Id { get; set; }
        public string FontID { get; set; }
		public string FontFamily { get; set; }
		public uint FontSize { get; set; }
		public int FontStyle { get; set; }
		public int FontAlignment { get; set; }
		public string FontColorId { get; set; }
	}
}
