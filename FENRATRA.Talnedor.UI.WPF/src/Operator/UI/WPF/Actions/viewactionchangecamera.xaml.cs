/*
 * Editor view for a change-camera action. AttachProject fills view3dEditor with the project's
 * "ControlView3D" controls. Setting Caller pushes the action's current camera into cameraEditor,
 * so the DataContext must already hold the action when Caller is assigned.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionChangeCamera.xaml
    /// </summary>
    public partial class ViewActionChangeCamera : UserControl, IActionCaller, IProjectable
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Private members

        object _Caller;
        IBaseProject project;

        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewActionChangeCamera()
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
                // DataContext is read at the moment Caller is set. If it is not yet an
                // IActionChangeCamera, cameraEditor keeps its previous object.
                var action = this.DataContext as IActionChangeCamera;
                if (action != null)
                {
                    cameraEditor.CurrentObject = action.Camera;
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////

        public bool AttachProject(IBaseProject project)
        {
            this.project = project;

            if (project != null)
            {
                // A non-null project must be an ISym3Project, or this cast throws.
                var controls = ((ISym3Project)project).Windows.GetAllControlsByTypeName("ControlView3D");
                view3dEditor.ItemsSource = controls;
            }


            return true;
        }
        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject => project;
    }
}
