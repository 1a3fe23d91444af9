using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor.Equipment.Helpers
{
    /// <summary>
    /// Exports and imports a collection of sorter sections as a csv value
    /// </summary>
    public sealed class SectionCollectionCsvExportImportAttribute : CsvImporterExporterAttribute
    {
        /// <summary>
        /// Converts a collection of sections into its csv text
        /// </summary>
        /// <param name="value">The collection of sections</param>
        /// <returns>The csv text, empty when there are no sections</returns>
        public override string Export(object value)
        {
            // Anything that is not a section collection exports as an empty string, just as an
            // empty list does.
            ObservableCollection<ISorterSection> sections = value as ObservableCollection<ISorterSection>;
            if (sections == null || !sections.Any())
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            foreach (ISorterSection section in sections)
            {
                builder.Append(MakeSectionCsv(section));
            }

            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// Converts a single section into its csv text
        /// </summary>
        private string MakeSectionCsv(ISorterSection section)
        {
            // The section order is arc;length;direction;tilt;roll. For example, arc 0, length 2,
            // direction 90, tilt 0 and roll 0 gives "[0;2;90;0;0]". Number formatting follows the
            // current culture.
            return string.Format("[{0};{1};{2};{3};{4}]", section.Arc, section.Length, section.Direction, section.Tilt, section.Roll);
        }

        /// <summary>
        /// Converts a csv text into a collection of sections
        /// </summary>
        /// <param name="value">The csv text</param>
        /// <returns>The collection of sections</returns>
        public override object Import(string value)
        {
            ObservableCollection<ISorterSection> sections = new ObservableCollection<ISorterSection>();
            if (!string.IsNullOrEmpty(value))
            {
                // The outer brackets are stripped, then the text is split on "][". For example,
                // "[[0;2;0;0;0][5;1;0;0;0]]" gives two section texts.
                string[] sectionTexts = value.Trim('[', ']').Split(new string[] { "][" }, StringSplitOptions.None);
                foreach (string sectionText in sectionTexts)
                {
                    sections.Add(MakeSection(sectionText));
                }
            }

            return sections;
        }

        /// <summary>
        /// Converts the csv text of a single section into a section. A default section is returned when values are missing
        /// </summary>
        private Section MakeSection(string value)
        {
            string[] parts = (value ?? string.Empty).Trim(']', '[').Split(';');
            // A section with fewer than five fields becomes a default section 10 long with all
            // angles 0.
            if (parts.Length < 5)
            {
                return new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10.0), 0.0, 0.0, 0.0, 0.0);
            }

            // The numbers are parsed with the current culture and must match the export. Text that
            // is not numeric throws.
            double arc = double.Parse(parts[0]);
            double length = double.Parse(parts[1]);
            double direction = double.Parse(parts[2]);
            double tilt = double.Parse(parts[3]);
            double roll = double.Parse(parts[4]);

            // The Section constructor takes length first, while the text stores arc first.
            return new Section(length, arc, direction, tilt, roll);
        }
    }
}
