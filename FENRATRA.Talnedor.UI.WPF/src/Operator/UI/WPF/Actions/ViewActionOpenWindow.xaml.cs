/*
 * Hosts an editor for the window named by an open-window action. AttachProject stores the project
 * and, only when the DataContext is an IActionOpenWindow, gives windowEditor the project and that
 * action's Window and then refreshes it. The DataContext must therefore be set before
 * AttachProject is called.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionOpenWindow.xaml
    /// </summary>
    public partial class ViewActionOpenWindow : UserControl, IProjectable
    {
        private IBaseProject project;

        public ViewActionOpenWindow()
        {
            InitializeComponent();

            DataContextChanged += ViewActionOpenWindow_DataContextChanged;
        }

        private void ViewActionOpenWindow_DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
        }

        public bool AttachProject(IBaseProject project)
        {
            this.project = project;

            IActionOpenWindow obj = DataContext as IActionOpenWindow;

            if (obj == null) return true;

            // The as-cast leaves Project null when the attached project is not an ISym3Project.
            windowEditor.Project = project as ISym3Project;
            windowEditor.CurrentObject = obj.Window;
            windowEditor.Update();

            return true;
        }

        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject
        {
            get { return this.project; }
        }
    }
}
