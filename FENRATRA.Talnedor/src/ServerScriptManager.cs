/*
 * Manages the project's server scripts as a collection. It supplies the base collection with the
 * storage item, root node, display text and icons, and builds ServerScript instances empty or from
 * XML. Loading uses per-script items when present and the base loader otherwise, and saving always
 * uses the script-specific routine. All sources can be joined into one text, and a script can be
 * created from a file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    internal class ServerScriptManager : Sym3BaseManagerCollection, IServerScriptManager
    {
        public ServerScriptManager(IBaseProject project)
            : base(project)
        {
        }

        #region Sym3BaseManagerCollection methods and properties

        public override string CompoundFilePath
        {
            get { return @"ServerScripts.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return @"ServerScripts"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(ServerScript); }
        }

        public override string DisplayName
        {
            get { return "Server Scripts"; }
        }

        public override string ObjectBaseName
        {
            get { return "ServerScript"; }
        }

        /// <summary>
        /// Expanded and collapsed nodes share the Script icon.
        /// </summary>
        public override int ImageOpenedIndex
        {
            get { return (int)ToolTreeImageIndices.Script; }
        }

        public override int ImageClosedIndex
        {
            get { return (int)ToolTreeImageIndices.Script; }
        }

        /// <summary>
        /// Adds nothing beyond the base release.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        #endregion Sym3BaseManagerCollection methods and properties

        /// <summary>
        /// The two factory hooks bind each new ServerScript to the project; the second one restores
        /// the script from serialized XML.
        /// </summary>
        protected override IBaseObject NewObject()
        {
            return new ServerScript(baseProject);
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            return new ServerScript(baseProject, xml);
        }

        /// <summary>
        /// No items under "\Scripts\ServerScript" sends loading to the base collection loader, and
        /// one or more items send it through LoadScript. The chosen loader's integer result is
        /// returned as is.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile.GetItemsInPath(@"\Scripts\" + this.ObjectBaseName).Count == 0)
            {
                return base.LoadLastVersion(ref compoundFile, callBack, ref errorList);
            }

            return LoadScript(ref compoundFile, callBack, ref errorList);
        }

        /// <summary>
        /// SaveScript always does the writing, receiving objectsTosave as given, null by default.
        /// </summary>
        public override void Save(ref ICompoundFile compoundFile, System.Collections.IList objectsTosave = null)
        {
            SaveScript(ref compoundFile, objectsTosave);
        }

        /// <summary>
        /// Each script's source is followed by a line terminator, in the enumeration order of
        /// Objects; no scripts gives an empty string.
        /// </summary>
        public string ConcatenateAllScripts()
        {
            StringBuilder strBuilder = new StringBuilder();

            foreach (IBaseScript script in Objects)
            {
                strBuilder.AppendLine(script.SourceCode);
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Returns null for a missing file. The script is named after the file without its
        /// extension, so "nightly.js" gives "nightly", and its source is the full file text.
        /// </summary>
        public IServerScript ImportScript(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            string name = Path.GetFileNameWithoutExtension(fileName);
            IServerScript script = New(name) as IServerScript;
            script.SourceCode = File.ReadAllText(fileName);

            return script;
        }
    }
}
