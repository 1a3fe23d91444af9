using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Interface for User Defined Type Manager
    /// </summary>
    public interface IUserDefinedTypeManager : IBaseManagerCollection
    {
        /// <summary>
        /// Detects simulation state changes and acts appropriately
        /// </summary>
        /// <param name="project"></param>
        /// <param name="previousState"></param>
        /// <param name="time"></param>
        void OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time);
    }
}
