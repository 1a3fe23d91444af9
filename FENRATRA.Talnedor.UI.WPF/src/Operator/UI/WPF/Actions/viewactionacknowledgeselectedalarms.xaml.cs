/*
 * Editor view for an acknowledge-alarms action. When a non-null project is attached,
 * alarmDisplayEditor is filled with the project's window controls of type name
 * "ControlAlarmDisplay". The Caller property only stores the object it is given, and DetachProject
 * leaves the stored project in place.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionAcknowledgeSelectedAlarms.xaml
    /// </summary>
    public partial class ViewActionAcknowledgeSelectedAlarms : UserControl, IActionCaller, IProjectable
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Private members

        object _Caller;
        /// <summary>
        /// Holds the last project passed to AttachProject, including null, and is exposed through
        /// BaseProject.
        /// </summary>
        IBaseProject project;

        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewActionAcknowledgeSelectedAlarms()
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

            // A null project is still stored, but the editor's ItemsSource keeps whatever list it
            // had before.
            if (project != null)
            {
                // A non-null project must be an ISym3Project, because this direct cast throws for
                // any other IBaseProject.
                var controls = ((ISym3Project)project).Windows.GetAllControlsByTypeName("ControlAlarmDisplay");
                alarmDisplayEditor.ItemsSource = controls;
            }


            // The result is true whether or not a project was given.
            return true;
        }

        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject => project;
    }
}
