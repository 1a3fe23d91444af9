using System;
using System.Windows;

namespace FENRATRA.Talnedor {
    /// <summary>
    /// Follows the simulation state of a project and makes sure its equipment instances are created
    /// </summary>
    internal class DynamicColorService : IDisposable {
        private ISym3Project project;

        /// <summary>Constructor</summary>
        /// <param name="project">An instance of the current project.</param>
        public DynamicColorService(IBaseProject project) {
            // A project that is not an ISym3Project leaves the service inactive, and every method
            // returns early.
            this.project = project as ISym3Project;
            if (this.project != null) {
                this.project.OnSimulationStateChanged += new SimulationStateChangedEventHandler(project_OnSimulationStateChanged);
            }
        }

        /// <summary>Subscribe to projects SimulationStateChanged event</summary>
        /// <param name="project"></param>
        /// <param name="previousState"></param>
        /// <param name="time"></param>
        private void project_OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time) {
            StartStopService();
        }

        /// <summary>
        /// Starts or stops the service depending current state simulation.
        /// </summary>
        private void StartStopService() {
            if (project == null) return;

            if (project.SimulationState == SimulationRunningState.Running)
                StartService();
            else
                StopService();
        }

        /// <summary>
        /// Starts the service by touching the project's equipment.
        /// </summary>
        public void StartService() {
            if (project == null) return;        // no project - no service ;)

            // "touch" the equipment instances, because the equipments are created lazyly 
            // the simulation has to be started if the service is activated,
            // so that the equipment instances are already created.
            var dummy = project.Equipment;
        }

        /// <summary>
        /// Stops the service by touching the project's equipment.
        /// </summary>
        public void StopService() {
            if (project == null) return;        // no project - no service ;)

            // "touch" the equipment instances, because the equipments are created lazyli, if they are not already created.
            var dummy = project.Equipment;
        }

        /// <summary>Do cleanup.</summary>
        public void Dispose() {
            if (project != null) {
                // Unsubscribing releases the project's reference to this service; without it the
                // handler keeps running after disposal.
                project.OnSimulationStateChanged -= new SimulationStateChangedEventHandler(project_OnSimulationStateChanged);
            }
        }
    }
}
