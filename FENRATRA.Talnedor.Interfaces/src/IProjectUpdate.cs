using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Called with tuned speed data to write it back into the project.
    /// </summary>
    public interface IProjectUpdate
    {
        /// <summary>
        /// Updates the project data.
        /// </summary>
        /// <param name="data">Data to update in the project.</param>
        void updateProject(IList<SpeedTuningData> data);
    }
}
