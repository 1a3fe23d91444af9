/*
 * Editor view for a change-language action. On AttachProject, languageEditor gets the project and
 * the action's current language, then refreshes. This needs the action to be the DataContext
 * before the project is attached.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionChangeLanguage.xaml
    /// </summary>
    public partial class ViewActionChangeLanguage : UserControl, IProjectable
    {
        ////////////////////////////////////////////////////////////////////////////////
        // Private members

        IBaseProject project;

        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewActionChangeLanguage()
        {
            InitializeComponent();
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Public methods

        public bool AttachProject(IBaseProject project)
        {
            this.project = project;

            // If the DataContext is not yet an IActionChangeLanguage, the project is stored but
            // the editor is left untouched.
            var action = this.DataContext as IActionChangeLanguage;
            if (action == null)
            {
                return true;
            }

            // Unlike the other action views, this uses an as-cast, so a project that is not an
            // ISym3Project gives the editor a null Project instead of throwing.
            languageEditor.Project = project as FENRATRA.Talnedor.ISym3Project;
            languageEditor.CurrentObject = action.Language;
            // Update runs last so the editor sees both the Project and the CurrentObject set
            // above.
            languageEditor.Update();

            return true;
        }

        public bool DetachProject()
        {
            return true;
        }

        public IBaseProject BaseProject => project;
    }
}
