using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A scripting engine.
    /// </summary>
    public interface IScriptEngine : IProjectable
    {
        /// <summary>
        /// Executes a script in the engine.
        /// </summary>
        /// <param name="expression">Script to execute.</param>
        /// <returns>Script result.</returns>
        string Execute(string expression);

        /// <summary>
        /// Gets or sets name of script language the engine is to execute scripts in.
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Binds name of the specified object so it can be used in scripts evaluated by this engine.
        /// </summary>
        /// <param name="name">Object name.</param>
        /// <param name="obj">Object instance.</param>
        void AddObject(string name, object obj);

        /// <summary>
        /// Binds name of the specified delegate so it can be used in scripts evaluated by this engine.
        /// </summary>
        /// <param name="name">Object name.</param>
        /// <param name="del">Delegate instance.</param>
        void AddFunction(string name, Delegate del);

        /// <summary>
        /// Event is raised when a script execution request has started.
        /// </summary>
        event ScriptEventHandler OnScriptExecutionStarted;
        
        /// <summary>
        /// Event is raised when a script execution request has completed.
        /// </summary>
        event ScriptEventHandler OnScriptExecutionCompleted;

        /// <summary>
        /// Gets underlying scripting engine instance.
        /// </summary>
        /// <remarks>This member could be useful when extending the core with script language, so it is possible to implement <see cref="IScriptEngine"/> and return an instance of an arbitrary object (that script language supports) from this properly.</remarks>
        object Engine { get; }

        /// <summary>
        /// Gets or sets value that indicates whether script engine operates in debug mode -
        /// all script exceptions should be thrown further when debug mode is on.
        /// </summary>
        bool IsDebugMode { get; set; }
    }
}
