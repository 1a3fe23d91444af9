/*
 * Holds the project's text resources, stored under Texts.xml, and resolves placeholders of the
 * form {{key}} inside arbitrary strings. Resolve and ResolveAll first collect every {{...}} span
 * with ExtractTextToTranslate. GetResourceText then strips the braces and looks the key up with
 * Get. ResolveSingle or ResolveAllSingle turn the found text into one translation or into all of
 * them. The CSV header is rebuilt from the project's languages on every read of CSVHeaderList, so
 * it follows the column order that ResourceText writes and reads.
 */
#region Directives

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#endregion Directives

namespace FENRATRA.Talnedor.ResourceManager
{
    [Sym3Explorable(true)]
    public class ResourceTextManager : Sym3BaseManagerCollection, IResourceTextManager
    {
        #region Constructor

        /// <summary>
        /// Builds the Key, Value and language header list once at construction; it is rebuilt again
        /// on every CSVHeaderList read.
        /// </summary>
        public ResourceTextManager(IBaseProject project)
            : base(project)
        {

            // aggiorna il csheader della classe
            UpdateCSVHeaderList();
        }

        #endregion // Constructor

        #region Managed Object Properties

        public override string CompoundFilePath => "Texts.xml";

        public override string CompoundFileMainNode => "Texts";

        public override Type ManagedObjectType => typeof(ResourceText);

        public override string DisplayName => "Texts";
        public override string TypeName => "Texts";
        public override string ObjectBaseName => "Text";
        #endregion // Managed Object Properties

        #region Dispose Block

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        #endregion // Dispose Block

        #region IObjectManagerCollection Implementation

        // Factory METHOD to create a new object of the required type

        protected override IBaseObject NewObject()
        {
            var obj = new ResourceText(baseProject);
            if (obj == null) { return null; }
            obj.Initialize();
            return obj;
        }

        /// <summary>
        /// Splits a line of a texts' CSV file with ResourceText.SplitCSVLine, so a quoted value
        /// keeps its splitters and quotes.
        /// </summary>
        protected override string[] SplitCSVLine(string line, char splitter)
        {
            // The base split is replaced so a quoted field keeps its splitters and doubled quotes.
            return ResourceText.SplitCSVLine(line, splitter);
        }

        #endregion // IObjectManagerCollection Implementation

        #region IResourceTextManager property extensions

        /// <summary>
        /// Linear search returning the first text whose Key matches exactly, or null.
        /// </summary>
        public IResourceText GetByKey(string key)
        {
            foreach (IResourceText item in Objects)
            {
                if (item.Key == key)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the value from the resource text manager and all appropriate translations of this resource if the given object is a language.
        /// </summary>
        /// <param name="value">The object to remove from the manager.</param>
        public override void Remove(IBaseObject value)
        {
            // A language passed here is not removed from this collection. Its translation is
            // stripped from every text instead, so deleting a language can be forwarded to the
            // text manager.
            if (value is ILanguage language)
            {
                foreach (IResourceText resourceText in Objects)
                {
                    resourceText.RemoveTranslation(language);
                }
            }
            else
            {
                base.Remove(value);
            }
        }

        /// <summary>
        /// Removes translations of resources if the language manager does not contain the translation language.
        /// </summary>
        /// <param name="languages">Language manager containing all languages.</param>
        public void RemoveLanguagesNotInList(ILanguageManager languages)
        {
            foreach (IResourceText item in Objects)
            {
                // ToList copies the matching entries first, so RemoveTranslation can change the
                // dictionary without breaking the enumeration.
                foreach (var tr in (from x in item.Translations where !languages.Any(y => y.Id == x.Key) select x).ToList())
                {
                    item.RemoveTranslation(tr.Key);
                }
            }
        }

        protected override IBaseObject Duplicate(string xml)
        {
            return base.Duplicate(xml);
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            var obj = new ResourceText(baseProject, xml);
            obj.Initialize();
            return obj;
        }

        #endregion // IResourceTextManager property extensions

        #region Icon Block

        public override int ImageOpenedIndex => 34;

        public override int ImageClosedIndex => 34;

        #endregion // Icon Block

        #region Methods Block

        /// <summary>
        /// Returns every translation of every resolvable placeholder, not the text with
        /// substitutions made. For example, "Hi {{Greet}}" with translations Ciao and Hallo gives
        /// [Ciao, Hallo]. A text with no resolvable placeholder gives a one-element list holding
        /// the text itself, and a blank text gives an empty list.
        /// </summary>
        public List<string> ResolveAll(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) { return new List<string>(); }
            var textToTranslate = ExtractTextToTranslate(text) ?? new List<string>();

            var result = new List<string>();

            foreach (var resource in textToTranslate)
            {
              if (ResolveAllSingle(resource, out List<string> resultTranslations))
              {
                result.AddRange(resultTranslations);
              }
            }

            // Distinct drops equal translations coming from different placeholders or languages.
            var listResult = result.Distinct().ToList();
            if (listResult.Count == 0)
            {
                listResult.Add(text);
            }

            return listResult;
        }

        /// <summary>
        /// A null language substitutes each text's Value, and any other language substitutes its
        /// translation or "" when that language has none. Placeholders whose key is unknown stay in
        /// the result as written.
        /// </summary>
        public string Resolve(ILanguage language, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) { return text; }
            var textToTranslate = ExtractTextToTranslate(text);

            var result = text;

            foreach (var resource in textToTranslate)
            {
              if (ResolveSingle(language, resource, out var resultTranslations))
              {
                // Replace substitutes every occurrence at once, so a placeholder listed twice
                // finds nothing left to replace the second time.
                result = result.Replace(resource, resultTranslations);
              }
            }

            return result;
        }

        /// <summary>
        /// Collects each span from a "{{" to the first following "}}", braces included. For "a
        /// {{K}} b", index 2 is found, Substring(2) is "{{K}} b" with "}}" at 3, so Substring(2, 3)
        /// is "{{K" and "}}" is appended to give "{{K}}".
        /// </summary>
        private static List<string> ExtractTextToTranslate(string text)
        {
            var result = new List<string>();
            var index = 0;

            do
            {
                index = text.IndexOf("{{", index);

                if (index != -1)
                {
                    var endIndex = text.Substring(index).IndexOf("}}");
                    if (endIndex != -1)
                    {
                        var subText = text.Substring(index, endIndex) + "}}";
                        result.Add(subText);
                    }

                    // The search resumes one character after the found "{{", so an opening without
                    // a closing "}}" is passed over and the loop ends once IndexOf returns -1.
                    index++;
                }
            }
            while (index != -1);

            return result;
        }

        private bool ResolveAllSingle(string text, out List<string> result)
        {
            result = new List<string>();

            if (GetResourceText(text, out IResourceText resourceText))
            {
                result = resourceText.GetAllTranslations();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only a trimmed text of at least four characters that starts with "{{" and ends
        /// with "}}". It looks the inner part up with Get, the same lookup FromCSVString uses to
        /// detect a used key. For example, "{{Greet}}" looks up Greet.
        /// </summary>
        private bool GetResourceText(string text, out IResourceText result)
        {
            result = null;

            if (string.IsNullOrWhiteSpace(text)) { return false; }

            text = text.Trim();

            if (text.Length < 4) { return false; }

            if (text[0] == '{' && text[1] == '{' && text[text.Length- 2] == '}' && text[text.Length - 1] == '}')
            {
                var index = text.Substring(2, text.Length - 4);

                result = (IResourceText)Get(index);

                if (result == null)
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// result starts as the placeholder itself, so when the key is unknown the caller's
        /// replacement is skipped and the text keeps it.
        /// </summary>
        private bool ResolveSingle(ILanguage language, string text, out string result)
        {
            result = text;

            if (GetResourceText(text, out IResourceText resourceText))
            {
                if (language == null)
                {
                    result = resourceText.Value;
                }
                else
                {
                    result = resourceText.GetTranslation(language);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves a string representing the columns that csv export/import will use.
        /// </summary>
        /// <param name="splitter">Splitter character.</param>
        /// <returns>csv headers string.</returns>
        [Browsable(false)]
        protected override string GetCSVHeader(char splitter = ',')
        {
            // Joins the header names with the splitter, with no trailing splitter. For example,
            // with languages English and Italiano this gives Key,Value,English,Italiano. The list
            // always holds at least Key and Value, so Count - 1 is never negative.
            var csvHeader = CSVHeaderList;
            var result = "";
            for (int i = 0; i < csvHeader.Count - 1; i++)
            {
                result += csvHeader[i] + splitter;
            }
            result += csvHeader[csvHeader.Count - 1];

            return result;
        }

        /// <summary>
        /// Updates the header of the csv export and import, based on existing languages
        /// </summary>
        protected override List<string> CSVHeaderList => UpdateCSVHeaderList();

        /// <summary>
        /// Replaces _CSVHeaderList with a fresh list each call. Languages added or removed since
        /// the last read are reflected, in the same order ToCSVString and FromCSVString use.
        /// </summary>
        private List<string> UpdateCSVHeaderList()
        {
            _CSVHeaderList = new List<string>
            {
                "Key",
                "Value"
            };

            // Without a project or a language list, the header stays Key and Value only.
            if (Sym3Project != null && Sym3Project.Languages != null)
            {
                foreach (ILanguage language in Sym3Project.Languages)
                {
                    _CSVHeaderList.Add(language.Name);
                }
            }

            return _CSVHeaderList;
        }

        #endregion // Methods Block
    }
}
