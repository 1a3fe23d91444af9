/*
 * Manages the simulation scripts of a project and decides how they are stored. Loading reads one
 * script per file when the per-script folder has items and otherwise falls back to the base
 * loader; saving always writes one .js file per script. The other methods work on the loaded
 * scripts: collecting their sources, and inserting or removing text in the body of the first
 * script that declares OnSimulationStart. ImportScript makes a new script from a file on disk.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(true)]
    internal class SimulationScriptManager : Sym3BaseManagerCollection, ISimulationScriptManager
    {
        public SimulationScriptManager(IBaseProject project)
            : base(project)
        {
        }

        /// <summary>
        /// Versions 1, 2 and 3 each get their own instance of the same converter type.
        /// </summary>
        protected override void InitConverters()
        {
            Converters.Add(1, new ConverterScriptsV2());
            Converters.Add(2, new ConverterScriptsV2());
            Converters.Add(3, new ConverterScriptsV2());
        }

        #region Properties

        public override string CompoundFilePath
        {
            get { return "Scripts.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Scripts"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(SimulationScript); }
        }

        public override string DisplayName
        {
            get
            {
                return "Scripting";
            }
        }

        public override string ObjectBaseName
        {
            get { return "SimulationScript"; }
        }

        public override int ImageOpenedIndex
        {
            get { return 40; }
        }

        public override int ImageClosedIndex
        {
            get { return 40; }
        }

        #endregion

        #region IDisposable

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        #endregion

        protected override IBaseObject NewObject()
        {
            return new SimulationScript(baseProject);
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            return new SimulationScript(baseProject, xml);
        }

        /// <summary>
        /// When no item lies under \Scripts\SimulationScript, the base loader reads the scripts
        /// instead.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile.GetItemsInPath("\\Scripts\\" + ObjectBaseName).Count == 0)
                return base.LoadLastVersion(ref compoundFile, callBack, ref errorList);
            
            return LoadScript(ref compoundFile, callBack, ref errorList);
        }

        /// <summary>
        /// Does not call the base Save; every script, or every one in objectsTosave, goes through
        /// SaveScript.
        /// </summary>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            SaveScript(ref compoundFile, objectsTosave);
        }

        public string ConcatenateAllScripts()
        {
            var sb = new StringBuilder();

            foreach (IBaseScript script in Objects)
                sb.AppendLine(script.SourceCode);
            
            return sb.ToString();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two scripts share a name.
        /// </summary>
        public Dictionary<string, string> GetAllScripts()
        {
            var result = new Dictionary<string, string>();

            foreach (IBaseScript script in Objects)
                result.Add(script.Name, script.SourceCode);

            return result;
        }

        /// <summary>
        /// Matches the exact text function OnSimulationStart() as a substring; the first such
        /// script in Objects wins.
        /// </summary>
        private ISimulationScript GetOnSimulationStartScript()
        {
            foreach (ISimulationScript script in Objects)
                if (script != null && script.SourceCode.IndexOf("function OnSimulationStart()") != -1)
                    return script;

            return null;
        }

        public void AddToOnSimulationStart(string textToAdd)
        {
            if (String.IsNullOrEmpty(textToAdd)) return;

            AddToOnSimulationStart(GetOnSimulationStartScript(), textToAdd);
        }

        /// <summary>
        /// The signature is found first so that the brace searched for is the one opening
        /// OnSimulationStart, not an earlier block. For example, with function OnSimulationStart()
        /// {, textToAdd goes right after the brace on a new line. Only a SimulationScript raises
        /// OnOnScriptChanged.
        /// </summary>
        private void AddToOnSimulationStart(ISimulationScript script, string textToAdd)
        {
            if (script == null) return;

            int onSimulationStart = script.SourceCode.IndexOf("function OnSimulationStart()");
            int insertPos = script.SourceCode.IndexOf("{", onSimulationStart);
            if (insertPos == -1) return;

            script.SourceCode = script.SourceCode.Insert(insertPos + 1, "\n" +
                                                                        textToAdd);

            var ss = script as SimulationScript;
            if (ss != null)
                ss.OnOnScriptChanged();
        }

        /// <summary>
        /// Removes from the start of the line holding the first match through one character past
        /// the match. For example, in "{\n  foo();\nbar", deleting foo(); gives a newline at 1 and
        /// textPos 4, so Remove(2, 9) drops "  foo();\n". With no newline before the match nothing
        /// is removed, yet the change notification still fires.
        /// </summary>
        public void DeleteFromOnSimulationStart(string textToDelete)
        {
            ISimulationScript script = GetOnSimulationStartScript();
            if (script == null) return;

            int textPos = script.SourceCode.IndexOf(textToDelete);
            if (textPos == -1) return;

            int nextText = script.SourceCode.IndexOf(textToDelete, textPos + 1);
            int nextNewLine = script.SourceCode.LastIndexOf('\n', textPos);
            if (nextNewLine != -1)
                script.SourceCode = script.SourceCode.Remove(nextNewLine + 1, (textPos + textToDelete.Length) - nextNewLine);

            var ss = script as SimulationScript;
            if (ss != null)
                ss.OnOnScriptChanged();
        }

        /// <summary>
        /// Returns null when the file is missing; the script is named after the file without its
        /// extension.
        /// </summary>
        public ISimulationScript ImportScript(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
                return null;

            string name = System.IO.Path.GetFileNameWithoutExtension(fileName);
            var script = New(name) as ISimulationScript;
            script.SourceCode = System.IO.File.ReadAllText(fileName);
            return script;
        }
    }
}
