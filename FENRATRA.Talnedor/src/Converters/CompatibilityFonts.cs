using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor.Converters
{
    public class CompatibilityFonts
    {
        private CompatibilityFonts()
        {
            // Created here once, so Fonts is never null.
            this.Fonts = new List<CompatibilityFont>();
        }

        /// <summary>
        /// gets the single instance for this project
        /// </summary>
        public static CompatibilityFonts Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CompatibilityFonts();
                }
                return instance;
            }
        }
        /// <summary>
        /// function to get and retrieve by its Id
        /// </summary>
        /// <param name="strId"></param>
        /// <returns>compatibility font including the font </returns>
        public CompatibilityFont GetById(string strId)
        {
            foreach (CompatibilityFont comp in this.Fonts)
            {
                // The == comparison is exact and case-sensitive; the first match wins, and null
                // comes back when nothing matches.
                if (comp.Id == strId)
                {
                    return comp;
                }

            }
            return null;
        }

        /// <summary>
        /// list of fonts that must be used for compatibility
        /// </summary>
        public List<CompatibilityFont> Fonts
        {
            get;
            private set;
        }

        /// <summary>
        /// load fonts from a compound file
        /// </summary>
        /// <param name="compoundFile">Compound file</param>
        public void Load(ref FENRATRA.ICompoundFile compoundFile)
        {
            // A null file leaves the list as it was.
            if (compoundFile == null)
                return;

            int iProgress = 0;
            foreach (string path in compoundFile.GetItemsByExtension(".fnt"))
            {
                string fName = System.IO.Path.GetFileNameWithoutExtension(path);
                // Any exception while reading or parsing skips just this file, and the remaining
                // files still load.
                try
                {

                    string content = compoundFile.GetFileContent(path);
                    if (content == null)
                        continue;

                    CompatibilityFont font = NewFontFromXml(content);
                    if (font == null)
                        continue;

                    // Load only appends, so calling it again adds the same fonts a second time;
                    // GetById then returns the earlier copy.
                    this.Fonts.Add(font);
                }
                catch (Exception)
                {
                }

                iProgress++;
            }
        }
        #region PRIVATE
        private CompatibilityFont NewFontFromXml(string content)
        {
            CompatibilityFont comp = new CompatibilityFont(content);

            return comp;
        }
        #endregion
        #region PRIVATE VARIABLES
        private static CompatibilityFonts instance;
        #endregion

       
    }
}
