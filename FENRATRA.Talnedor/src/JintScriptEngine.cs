/*
 * Wraps a Jint engine as a project script engine. The constructor creates the engine with its
 * security restrictions disabled. AddObject and AddFunction expose host values and delegates to
 * scripts under global names. Execute runs a script between started and completed events and
 * returns Jint errors as message text rather than throwing them. IsDebugMode is forwarded to the
 * engine, and attaching a project only stores it.
 */
using System;
using FENRATRA.Talnedor;
using Jint;
using System.Windows.Forms;

namespace FENRATRA.Talnedor
{
    internal class JintScriptEngine : IScriptEngine, IProjectable
    {
        /// <summary>
        /// Set by AttachProject; it stays null when the attached project does not implement
        /// ISym3Project.
        /// </summary>
        private ISym3Project currentProject = null;
        private JintEngine jintEngine = null;
        private bool isDebugMode = false;

        public JintScriptEngine()
        {
            jintEngine = new JintEngine();
            // DisableSecurity is called right after construction, so every script run by this
            // instance runs without Jint's security restrictions.
            jintEngine.DisableSecurity();
        }

        #region IScriptEngine implementation

        /// <summary>
        /// Exposes the underlying JintEngine as a plain object, so callers must cast it to use it.
        /// </summary>
        public Object Engine
        {
            get 
            {
                return jintEngine;
            }
        }

        /// <summary>
        /// A null return means the script ran, and a string is a message for the caller. An empty
        /// or whitespace expression returns a fixed message without raising either event. Started
        /// fires with true before the run, and completed fires once: false on any exception, true
        /// on success.
        /// </summary>
        public string Execute(string expression)
        {
            if (jintEngine == null)
            {
                throw new Exception("Script engine is not available");
            }

            if (String.IsNullOrWhiteSpace(expression))
            {
                return "Macro cannot be null or empty";
            }

            if (OnScriptExecutionStarted != null)
            {
                OnScriptExecutionStarted(true);
            }

            try
            {
                jintEngine.Run(expression);                
            }
            catch(JintException ex)
            {
                if (OnScriptExecutionCompleted != null)
                {
                    OnScriptExecutionCompleted(false);
                }

                // For this exact parse-failure message the inner exception's message is returned
                // instead, since it carries the parser's detail. Other Jint errors return their
                // own message.
                if (ex.Message == "An unexpected error occured while parsing the script")
                {
                    return ex.InnerException.Message;                    
                }
                else
                {
                    return ex.Message;
                }
            }
            catch(Exception ex)
            {
                if (OnScriptExecutionCompleted != null)
                {
                    OnScriptExecutionCompleted(false);
                }
                // Exceptions that are not Jint errors are rethrown only after the completed event
                // reports false.
                throw ex;
            }
            if (OnScriptExecutionCompleted != null)
            {
                OnScriptExecutionCompleted(true);
            }
            return null;
        }

        /// <summary>
        /// The language is fixed, and the setter discards any assigned value.
        /// </summary>
        public string Language
        {
            get { return "Javascript"; }
            set {}
        }

        /// <summary>
        /// SetParameter binds a host object to a global script name, and AddFunction below binds a
        /// delegate that scripts can call by name.
        /// </summary>
        public void AddObject(string name, object obj)
        {
            jintEngine.SetParameter(name, obj);
        }

        public void AddFunction(string name, Delegate del)
        {            
            jintEngine.SetFunction(name, del);
        }

        public event ScriptEventHandler OnScriptExecutionStarted;
        public event ScriptEventHandler OnScriptExecutionCompleted;

        public bool IsDebugMode
        {
            get 
            { 
                return isDebugMode; 
            }
            set 
            { 
                isDebugMode = value; 
                // The field and the engine's debug mode are always set together, so the getter
                // reflects the engine's state.
                jintEngine.SetDebugMode(value); 
            }
        }

        #endregion

        #region IProjectable implementation

        /// <summary>
        /// Only a null project is refused. A non-null project that is not an ISym3Project is still
        /// accepted, but currentProject becomes null.
        /// </summary>
        public bool AttachProject(IBaseProject project)
        {
            if (project == null)
            {
                return false;
            }

            currentProject = project as ISym3Project;

            return true;
        }

        /// <summary>
        /// Always reports success and leaves currentProject as it was.
        /// </summary>
        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject
        {
            get { return currentProject; }
        }
        #endregion
    }
}
