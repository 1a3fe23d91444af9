/*
 * Updates a logical-processor usage chart once per second while a simulation runs. Attaching a
 * project subscribes to its simulation state changes: a Stopped to Running change clears the chart
 * and starts a timer, and a Running to Stopped change stops it. Each timer tick reads the
 * performance stats off the UI thread and passes them to the chart through the Dispatcher. The
 * m_IsActive flag gates both the tick and the chart update, and a chart error clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewProcessorsChartManager.xaml
    /// </summary>
    public partial class ViewProcessorsChartManager : UserControlBaseManager
    {
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a pool thread, not the UI thread, which is why
        /// Timer_Elapsed goes through Dispatcher.Invoke.
        /// </summary>
        private Timer m_Timer;
        /// <summary>
        /// Starts false, so nothing is fetched until SetIsActive(true); after a chart error it
        /// stays false until SetIsActive is called again.
        /// </summary>
        private bool m_IsActive = false;

        public ViewProcessorsChartManager()
        {
            this.InitializeComponent();
        }

        public void SetIsActive(bool activated) {
            m_IsActive = activated;
        }

        void Timer_Elapsed(object sender, ElapsedEventArgs e) {
            if (!m_IsActive)
                return;

            // An empty or null result skips the dispatcher call entirely.
            string s = Project.GetPerformanceStats();
            if (!string.IsNullOrEmpty(s)) {
                this.Dispatcher.Invoke(new Action(() => {
                    OnTimer(s);
                }));
            }
        }

        void OnTimer(string result) {
            // Checked again because the flag can change between the tick and the dispatched call
            // running.
            if (m_IsActive) {
                try {
                    chart1.FeedStats(result);
                }
                catch {
                    m_IsActive = false;
                    System.Windows.MessageBox.Show("An unexpected error occured processing logical processor usage. The logical processor chart display has been deactivated.", "Talnedor Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }

        void sym3Project_OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time) {
            // Only these two exact state pairs act; any other pair leaves the timer as it is.
            if (project.SimulationState == SimulationRunningState.Running &&
                 previousState == SimulationRunningState.Stopped) {
                //Get rid of previous stuff
                chart1.ClearStats();
                StartTimer();
            } else if (project.SimulationState == SimulationRunningState.Stopped &&
                        previousState == SimulationRunningState.Running) {
                StopTimer();
            }
        }

        void StartTimer() {
            // Stopping first means a repeated start never leaves two timers firing.
            StopTimer(); // Stop the existing one, if any
            m_Timer = new Timer();
            m_Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            m_Timer.Interval = 1000;
            m_Timer.Enabled = true;
        }

        void StopTimer() {
            if (m_Timer != null) {
                m_Timer.Enabled = false;
                m_Timer.Dispose();
                m_Timer = null;
            }
        }

        public override bool AttachProject(IBaseProject project) {
            ISym3Project prj = project as ISym3Project;
            if (prj == null) return false;

            prj.OnSimulationStateChanged += new SimulationStateChangedEventHandler(sym3Project_OnSimulationStateChanged);
            return base.AttachProject(project);
        }

        public override bool DetachProject() {
            if (this.Project != null) {
                // Unsubscribing with a new delegate instance works because delegates compare equal
                // by target and method.
                this.Project.OnSimulationStateChanged -= new SimulationStateChangedEventHandler(sym3Project_OnSimulationStateChanged);
            }
            return base.DetachProject();
        }

    }
}
