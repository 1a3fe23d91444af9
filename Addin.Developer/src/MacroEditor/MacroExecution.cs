/*
 * Runs a JavaScript macro file through a Jint engine, exposing the editor, a MacroTools helper
 * built from it and the editor's project as script globals, with print routed to the console.
 * Errors raised while running are logged instead of thrown.
 */
using System;
using System.IO;
using FENRATRA.Talnedor;
using Jint;

namespace Addin.Developer.MacroEditor
{
    public class MacroExecution
    {
        private ISym3BaseEditor editor;
        private JintEngine jintEngine;

        public MacroExecution(ISym3BaseEditor editor)
        {
            this.editor = editor;
        }

        public void ExecuteScriptFile(string filepath)
        {
            // A missing file returns with nothing logged.
            if (!File.Exists(filepath))
                return;

            // A new engine is built on every call, so state from an earlier run is not reused.
            jintEngine = new JintEngine(Options.Ecmascript5);
            jintEngine.AllowClr(true);
            jintEngine.DisableSecurity();
            jintEngine.SetFunction("print", new Action<object>(Log));

            // Without an editor, the script gets only print.
            if (editor != null)
            {
                jintEngine.SetParameter("Editor", this.editor);
                jintEngine.SetParameter("Tools", new MacroTools(this.editor));
                
                if (editor.Project != null)
                    jintEngine.SetParameter("Project", editor.Project);
            }

            try
            {
                // Failures reading the file are caught and logged here too.
                jintEngine.Run(File.ReadAllText(filepath));
            }
            catch (Exception ex) { Log("Macro error: " + ex.Message); }
        }

        private void Log(object o) { Console.WriteLine(o); }
    }

    internal class JavascriptFunction
    {
        public string Name { get; set; }
        public int Line { get; set; }

        /// <summary>
        /// Only the name is shown; Line is left out of the text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
