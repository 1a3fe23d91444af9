using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Interface for the Runtime Setup Control Plugin
    /// </summary>
    public interface IRuntimeSetupControl
    {
        /// <summary>
        /// Event for updated speed data in list from plugin
        /// </summary>
        event SpeedTuningDataUpdate OnSpeedTuningDataUpdate;

        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="data">The data.</param>
        void SaveProject(IList<SpeedTuningData> data);

        /// <summary>
        /// Starts the speed tuning in the plug in.
        /// </summary>
        void StartSpeedTuning();

        /// <summary>
        /// Stops the speed tuning.
        /// </summary>
        void StopSpeedTuning();


        /// <summary>
        /// Updates the speed tuning data in the plugin
        /// </summary>
        /// <param name="data">updated data from server</param>
        void UpdateSpeedTuningData(IList<SpeedTuningData> data);

        /// <summary>
        /// Sets the display state.
        /// </summary>
        /// <param name="state">true if data to be displayed</param>
        void SetDataDisplay(bool state);
    }
}
