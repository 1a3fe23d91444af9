using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


namespace FENRATRA.Talnedor
{
    public interface IReportManager : IBaseManagerCollection
    {
        /// <summary>
        /// Notify report to close all it's counter begin reported
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Signal to report the start of simulation.
        /// </summary>
        void SimulationStarted();

        /// <summary>
        /// Signal to report the end of simulation.
        /// </summary>
        void SimulationStopped();

        /// <summary>
        /// Signal to report the simulation is paused
        /// </summary>
        void SimulationPaused();

        /// <summary>
        /// Property to set the output path of the reports
        /// </summary>
        string OutputPath { set; }
        /// <summary>
        /// Counter types the reports can record.
        /// </summary>
        List<ICounterType> CounterTypes { get; }
    }

}
