/*
 * Editor view for a show-alarm-equipment action. When a non-null project is attached, view3dEditor
 * lists the project's window controls of type name "ControlView3D". The Caller setter stores its
 * value without reading the DataContext, and DetachProject performs no work.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionShowAlarmEquipment.xaml
    /// </summary>
    public partial class ViewActionShowAlarmEquipment : UserControl, IActionCaller, IProjectable
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Private members

        object _Caller;
        /// <summary>
        /// The project from the most recent AttachProject call, which may be null.
        /// </summary>
        IBaseProject project;

        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewActionShowAlarmEquipment()
        {
            InitializeComponent();
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Public methods

        public object Caller
        {
            get { return _Caller; }
            set
            {
                _Caller = value;
            }
        }

        ////////////////////////////////////////////////////////////////////////////////

        public bool AttachProject(IBaseProject project)
        {
            this.project = project;

            if (project != null)
            {
                // The direct cast requires the project to be an ISym3Project, and throws for any
                // other type.
                var controls = ((ISym3Project)project).Windows.GetAllControlsByTypeName("ControlView3D");
                view3dEditor.ItemsSource = controls;
            }


            // The result is true whether a project was attached or not.
            return true;
        }

        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject => project;
    }
}
