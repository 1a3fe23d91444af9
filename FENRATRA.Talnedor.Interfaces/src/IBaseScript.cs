using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Interface for an Object that represents a BaseScript.
    /// This is the base class for a script that can be executed on the server or the client. 
    /// It hold a source code that not will be compiled and run.
    /// </summary>
    public interface IBaseScript : IBaseObject
    {
        /// <summary>
        /// Gets or sets the source code of the script.
        /// </summary>
        string SourceCode { get; set; }
    }
}
