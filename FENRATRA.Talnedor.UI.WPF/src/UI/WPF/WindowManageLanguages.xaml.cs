/*
 * Dialog that edits the editor project's languages. Init must run before it is shown, because it
 * attaches the project to the hosted control and binds the language list.
 */
namespace FENRATRA.Talnedor.UI.WPF {
    using System.Windows;
    using Forms = System.Windows.Forms;

    public partial class WindowManageLanguages : Window {

        public WindowManageLanguages() {
            InitializeComponent();

            this.Title = "Edit languages";

            // The window chrome is changed on SourceInitialized, when the native window exists.
            this.SourceInitialized += (x, y) => {
                this.HideMinimizeAndMaximizeButtons();
                this.RemoveIcon();
            };
        }

        /// <summary>
        /// Reads editor.Project twice: once to attach the control, once for the languages used as
        /// DataContext.
        /// </summary>
        public void Init(ISym3BaseEditor editor) {
            userControl.Editor = editor;

            userControl.AttachProject(editor.Project);
            this.DataContext = editor.Project.Languages;
        }
    }
}
