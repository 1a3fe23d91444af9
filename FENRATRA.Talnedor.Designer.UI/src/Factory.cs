using Infragistics.Win;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Designer.UI
{
    /// <summary>
    /// The factory is a convenience class for creating instances of classes for use by others.
    /// It mainly serves as a way to seperate the real classes from their interfaces
    /// so modules can use the interfaces without tying to much in, and being injured when
    /// the class is updated or changed.
    /// </summary>
    public class Factory
    {
        /// <summary>
        /// Create the designer UI from the editor
        /// </summary>
        public static IDesignerUI CreateDesignerUI(ISym3BaseEditor editor)
        {
            return new DesignerProjectUI(editor, editor.Application);
        }

        /// <summary>
        /// Create a user control view for a view where there is an editor
        /// </summary>
        public static UserControlView3D CreateViewUI(ISym3BaseEditor editor, IView3D view)
        {
            if (view == null)
            {
                return null;
            }

            return new UserControlView3D(editor)
            {
                View3D = view,
                Size = new System.Drawing.Size(1, 1),
                Dock = System.Windows.Forms.DockStyle.Fill
            };
        }
    }
}
