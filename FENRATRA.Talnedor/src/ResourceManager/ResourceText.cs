/*
 * Stores one text resource: a key, held as the base object's Name, a default value, and a
 * dictionary of translations keyed by language Id. It serializes to XML with a Translations
 * element of LanguageId/Value pairs. It also serializes to CSV lines whose columns are Key, Value
 * and one column per project language in the project's language order. SplitCSVLine and
 * ToCSVString share one quoting scheme, so a value holding the splitter or a quote survives a
 * round trip. The translation methods are reached directly, through the language-name indexer, or
 * through FromCSVString.
 */
#region Directives

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using System.Linq;
using System;

#endregion // Using Directives

namespace FENRATRA.Talnedor.ResourceManager
{
    [Sym3Explorable(false)]
    public class ResourceText : Sym3BaseObject, IResourceText
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        public ResourceText(IBaseProject project)
            : base(project)
        { }

        /// <summary>
        /// Constructor from XML input
        /// </summary>
        /// <param name="project">parent object</param>
        /// <param name="xml">xml data to load</param>
        public ResourceText(IBaseProject project, string xml)
            : base(project, xml)
        { }

        /// <summary>
        /// Initializer
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        #endregion // Constructor Block

        #region Type, image and search properties Block

        /// <summary>
        /// Return Object Type
        /// </summary>
        public override string TypeName => "ResourceText";

        /// <summary>
        /// Type serializable name
        /// </summary>
        public override string DisplayTypeName => "Text";

        public override object Clone()
        {
            return null;
        }

        #endregion // Type, image and search properties Block

        #region Dispose Block

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        #endregion // Dispose Block

        #region Icon Block

        public override int ImageOpenedIndex => 5;

        public override int ImageClosedIndex => 4;

        public override object Image16 => Properties.Resources.Talnedor_Text_16 as object;

        public override object Image32 => Properties.Resources.Talnedor_Text_32 as object;

        #endregion // Icon Block

        #region Managed Properties (overridden and hidden)

        /// <summary>
        /// Name is hidden from the property grid and Key shows the same underlying value in its
        /// place, so renaming in the editor always goes through the Key checks.
        /// </summary>
        [Browsable(false)]
        [Category("General")]
        [DisplayName("Name")]
        public override string Name
        {
          get { return base.Name; }
          set { base.Name = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Key")]
        public string Key
        {
          get { return base.Name; }
          set
          {
            if (value != base.Name)
            {
              // Keys may not hold the placeholder delimiters, because the text manager finds
              // references by scanning for "{{" and "}}". A key such as "a}}b" would cut a
              // reference short.
              if (value.Contains("{{") || value.Contains("}}")) { throw new Exception("Key is not valid: A key cannot contains {{ or }}."); }
              base.Name = value;
              NotifyPropertyChanged("Key");
            }
          }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Value")]
        public string Value
        {
          get { return m_Value; }
          set
          {
            // The change notification is raised only when the value really differs, so reassigning
            // the same text stays silent.
            if (value != m_Value)
            {
              m_Value = value;
              NotifyPropertyChanged("Value");
            }
          }
        }

        /// <summary>
        /// Shows the key wherever the object is turned into a string.
        /// </summary>
        public override string ToString() => Key;

        #endregion // Managed Properties Block

        #region Serialization Block
#pragma warning disable 612, 618

        public override string ToXmlString()
        {
            var strXML = new ToolXmlFormatterHelper(TypeName);

            // se c'è del testo dalla base lo aggiungo.
            strXML.AddString(base.ToXmlString());

            strXML.AddElement("Value", Value);

            // traduzioni
            if (Translations.Count > 0)
            {
                strXML.AddString("<Translations>");

                foreach (var item in Translations)
                {
                    strXML.AddString("<Translation>");
                    strXML.AddString(TranslationToXmlString(item));
                    strXML.AddString("</Translation>");
                }

                strXML.AddString("</Translations>");
            }

            return strXML.ToString();
        }

        private string TranslationToXmlString(KeyValuePair<Guid, string> item)
        {
            var txh = new ToolXmlFormatterHelper();
            txh.AddElement("LanguageId", item.Key);
            txh.AddElement("Value", item.Value);
            return txh.ToString();
        }

        /// <summary>
        /// An entry without a readable LanguageId is skipped. Dictionary.Add throws if the same
        /// LanguageId appears twice in one Translations element.
        /// </summary>
        private void TranslationFromXmlString(XElement root)
        {
            var txh = new ToolXmlToObjectHelper(root);
            var key = txh.GetGuid("LanguageId");
            if (!key.HasValue) { return; }
            var value = txh.GetString("Value");
            m_Translations.Add(key.Value, value);
        }

        public override void FromXmlString(string xmlText)
        {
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
            base.FromXmlString(helper);

            // Value is read by ref, so when the element is absent m_Value keeps what it had, which
            // is "" on a new object.
            helper.GetString("Value", ref m_Value);

            // traduzioni
            var translations = helper.GetXElement("Translations");
            if (translations != null)
            {
                // Existing translations are dropped only when the XML has a Translations element.
                // Without one, the current dictionary is kept as it is.
                m_Translations.Clear();

                var translation = translations.Elements("Translation");
                // Translation children are preferred. If there are none, children named Item are
                // read with the same LanguageId/Value layout.
                if (translation.Count() == 0)
                {
                    translation = translations.Elements("Item");
                }

                foreach (var item in translation)
                {
                    TranslationFromXmlString(item);
                }
            }
        }

#pragma warning restore 612, 618
        #endregion // Serialization Block

        #region Methods Block

        /// <summary>
        /// Adds a translation or overwrites the one already stored for that language Id; a null
        /// language changes nothing.
        /// </summary>
        public void SetTranslation(ILanguage language, string newValue)
        {
            if (language == null) { return; }
            if (Translations.ContainsKey(language.Id))
            {
                Translations[language.Id] = newValue;
            }
            else
            {
                Translations.Add(language.Id, newValue);
            }
        }

        /// <summary>
        /// Returns the translation texts in the dictionary's enumeration order, without language
        /// Ids; ResolveAll collects these.
        /// </summary>
        public List<string> GetAllTranslations()
        {
            return Translations.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// A null language gives null, but a language with no stored translation gives "". Resolve
        /// therefore replaces a placeholder with an empty string when only the translation is
        /// missing.
        /// </summary>
        public string GetTranslation(ILanguage language)
        {
            if (language == null) { return null; }
            if (Translations.ContainsKey(language.Id))
            {
                return Translations[language.Id];
            }
            return "";
        }

        /// <summary>
        /// Removes the translation, given the language.
        /// </summary>
        /// <param name="language">Language of the translation to remove.</param>
        public void RemoveTranslation(ILanguage language)
        {
            if (language == null) { return; }
            if (Translations.ContainsKey(language.Id))
            {
                Translations.Remove(language.Id);
            }
        }
        /// <summary>
        /// Removes the translation given the guid.
        /// </summary>
        /// <param name="key">Guid of the language translation to remove.</param>
        public void RemoveTranslation(Guid key)
        {
            if (Translations.ContainsKey(key))
            {
                Translations.Remove(key);
            }
        }

        #endregion // Methods Block

        #region ICSVManagedObject Implementation

        /// <summary>
        /// The language is looked up by name in the project's Languages and cast to ILanguage. A
        /// name that finds nothing makes GetTranslation return null and SetTranslation do nothing.
        /// </summary>
        public override object this[string languageName]
        {
            get { return GetTranslation((ILanguage)Sym3Project.Languages.Get(languageName)); }
            set { SetTranslation((ILanguage)Sym3Project.Languages.Get(languageName), (string)value); }
        }

        #endregion

        #region  Properties

        /// <summary>
        /// The setter replaces the whole dictionary, so later calls read and write whatever
        /// instance was assigned.
        /// </summary>
        public IDictionary<Guid, string> Translations
        {
            get { return m_Translations; }
            set { m_Translations = value; }
        }

        #endregion // ICSVManagedObject Implementation


        #region Csv Serialization

        public override string ToCSVString(char splitter = ',')
        {
            // The column order is Key, Value, then one column per project language, matching
            // UpdateCSVHeaderList; a field holding the splitter or a quote is written in quotes,
            // which SplitCSVLine takes off again.
            var str = ToCSVField(Key, splitter);
            str += splitter + ToCSVField(Value, splitter);
            foreach (ILanguage language in Sym3Project.Languages)
            {
                str += splitter + ToCSVField(GetTranslation(language), splitter);
            }
            return str;
        }

        /// <summary>
        /// The text as one CSV field: in double quotes with its quotes doubled when it holds the
        /// splitter or a quote, else as it is.
        /// </summary>
        private static string ToCSVField(string text, char splitter)
        {
            // For example, with ',' as splitter, a,b becomes "a,b", say "hi" becomes "say ""hi""",
            // and plain text or null comes back unchanged.
            if (text == null || (text.IndexOf(splitter) < 0 && text.IndexOf('"') < 0)) { return text; }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The fields of a line written by ToCSVString: a field that begins with a quote runs to
        /// its closing quote, splitters included, and a doubled quote inside it reads as one.
        /// </summary>
        internal static string[] SplitCSVLine(string line, char splitter)
        {
            var fields = new List<string>();
            var field = new System.Text.StringBuilder();
            var quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                var c = line[i];
                // Inside quotes, a splitter is ordinary text, and a pair of quotes appends one
                // quote and skips the second.
                if (quoted)
                {
                    // A quote opens a quoted run only at the start of a field; a quote in the
                    // middle of an unquoted field is kept as text.
                    if (c != '"') { field.Append(c); }
                    else if (i + 1 < line.Length && line[i + 1] == '"') { field.Append(c); i++; }
                    else { quoted = false; }
                }
                else if (c == '"' && field.Length == 0) { quoted = true; }
                else if (c == splitter) { fields.Add(field.ToString()); field.Clear(); }
                else { field.Append(c); }
            }
            // The last field is always added, so k,"a,b", splits into k, a,b and an empty third
            // field, and an empty line gives one empty field.
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        /// <summary>
        /// Returns false with nothing loaded when the project is not an ISym3Project or the key is
        /// rejected. The key must be non-blank, unused by any text in the project, and free of the
        /// placeholder delimiters checked by Key. Any of these failures is reported as a bad 'Name'
        /// on the given line.
        /// </summary>
        public override bool FromCSVString(string[] values, int lineIndex, ref List<string> errorList)
        {
            var project = baseProject as ISym3Project;
            if (project == null) { return false; }
            try
            {
                var key = values[0];

                if (string.IsNullOrWhiteSpace(key)) { throw new Exception("Key is not valid: A key cannot be empty or contain white characters."); }
                if (project.Texts.Get(key) is IResourceText) { throw new Exception("Key already used."); }

                // override readonly/protected properties
                m_name = key;
                Key = key;
            }
            catch (Exception)
            {
                errorList.Add("Line" + lineIndex + ": Bad value for property 'Name'");
                return false;
            }

            // values must hold at least Key and Value; the Value column is stored directly without
            // a change notification.
            var newValue = values[1];
            m_Value = newValue;

            // Column i from 2 on maps to language i-2 in the project's language list. For example,
            // with two languages, columns 2 and 3 become their translations and a fifth column is
            // ignored.
            for (int i = 2, c = 0; i < values.Length; i++, c ++)
            {
                if (c < Sym3Project.Languages.Count)
                {
                    var language = Sym3Project.Languages.Objects[c] as ILanguage;
                    SetTranslation(language, values[i]);
                }
            }

            return true;
        }

        #endregion // Csv Serialization

        #region Variables Declaration

        private string m_Value = "";
        /// <summary>
        /// Keyed by language Id, so each language holds at most one translation.
        /// </summary>
        protected IDictionary<Guid, string> m_Translations = new Dictionary<Guid, string>();

        #endregion // Variables Declaration
    }
}
