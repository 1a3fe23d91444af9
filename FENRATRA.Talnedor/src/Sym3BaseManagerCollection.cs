using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Base class for Talnedor manager collections
    /// </summary>
    public class Sym3BaseManagerCollection : BaseManagerCollection
    {
        public Sym3BaseManagerCollection(IBaseProject project) : base(project)
        {
        }

        /// <summary>
        /// Null when the owning project is not a Talnedor project.
        /// </summary>
        public ISym3Project Sym3Project
        {
            get
            {
                return baseProject as ISym3Project;
            }
        }

        protected ISimulationContext SimulationContext
        {
            get
            {
                if (Sym3Project == null) return null;
                // Throws if the project implements ISym3Project without being a Sym3BaseProject.
                return ((Sym3BaseProject)Sym3Project).SimulationContext;
            }
        }

        /// <summary>The folder of the project file the scripts are kept in, one file per script.</summary>
        protected string ScriptFolder => "Scripts/" + ObjectBaseName + "/";

        /// <summary>
        /// Reads the scripts of the manager: each file of its folder is one script, named after the
        /// file and holding its text as source code. Returns how many were read.
        /// </summary>
        protected int LoadScript(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            var scripts = new List<IBaseObject>();
            foreach (string path in compoundFile.GetItemsInPath(ScriptFolder))
            {
                try
                {
                    var script = NewObject() as IBaseScript;
                    if (script == null) continue;
                    script.Name = Path.GetFileNameWithoutExtension(path);
                    script.SourceCode = compoundFile.GetFileContent(path) ?? string.Empty;
                    scripts.Add(script);
                }
                catch (Exception ex)
                {
                    errorList.Add(string.Format("Failed to load script '{0}'. Error: {1}", path, ex.Message));
                }
                callBack?.Invoke();
            }
            AddMultiple(scripts, false);
            return scripts.Count;
        }

        /// <summary>Writes each script (all of them unless a list is given) as a file of the manager's folder.</summary>
        protected void SaveScript(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            if (compoundFile == null) return;
            foreach (IBaseScript script in (objectsTosave ?? m_objects).OfType<IBaseScript>())
                compoundFile.AddFile(ScriptFolder + script.Name + ".js", script.SourceCode ?? string.Empty);
        }
    }
}
