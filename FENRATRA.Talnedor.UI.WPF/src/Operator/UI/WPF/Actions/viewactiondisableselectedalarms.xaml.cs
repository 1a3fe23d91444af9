/*
 * Editor view for a disable-alarms action. When a non-null project is attached, alarmDisplayEditor
 * lists the project's "ControlAlarmDisplay" controls. Caller is stored without being read here,
 * and detaching keeps the project reference.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionDisableSelectedAlarms.xaml
    /// </summary>
    public partial class ViewActionDisableSelectedAlarms : UserControl, IActionCaller, IProjectable
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Private members

        object _Caller;
        /// <summary>
        /// The last project given to AttachProject, which may be null, and the value returned by
        /// BaseProject.
        /// </summary>
        IBaseProject project;

        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewActionDisableSelectedAlarms()
        {
            InitializeComponent();
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Public methods

        public object Caller
        {
            get { return _Caller; }
            set { _Caller = value; }
        }

        ////////////////////////////////////////////////////////////////////////////////

        public bool AttachProject(IBaseProject project)
        {
            this.project = project;

            // With a null project, the previous ItemsSource of alarmDisplayEditor stays as it was.
            if (project != null)
            {
                // This cast throws if a non-null project is not an ISym3Project.
                var controls = ((ISym3Project)project).Windows.GetAllControlsByTypeName("ControlAlarmDisplay");
                alarmDisplayEditor.ItemsSource = controls;
            }

            // The result is true in every case.
            return true;
        }

        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject => project;
    }
}
