/*
 * Contracts for simulation scripts, which raise an event when their code changes, and for
 * simulation and server script managers, which can join all scripts into one string and import one
 * from a file.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface ISimulationScript : IBaseScript
    {
        event ScriptCodeChangedEventHandler OnScriptChanged;
    }

    public interface ISimulationScriptManager : IBaseManagerCollection
    {
        string ConcatenateAllScripts();
        Dictionary<string, string> GetAllScripts();
        void AddToOnSimulationStart(string textToAdd);
        void DeleteFromOnSimulationStart(string textToDelete);
        ISimulationScript ImportScript(string fileName);
    }
    public interface IServerScriptManager : IBaseManagerCollection
    {
        string ConcatenateAllScripts();
        IServerScript ImportScript(string fileName);
    }
}
