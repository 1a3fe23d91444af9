/*
 * Subclasses the base manager control so the views derived from it get the project and editor as
 * operator-specific types, using `new` properties that hide the base members of the same names.
 */
using FENRATRA.Talnedor.UI.WPF;
using System.Windows;
using System.Windows.Threading;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    // An overridden BaseManager to handle base methods for Talnedor.Editor
    public class UserControlOperatorBaseManager : UserControlBaseManager
    {
        #region Constructors

        public UserControlOperatorBaseManager() : base()
        {
        }

        #endregion

        #region Properties

        new public ISym3Project OperatorProject
        {
            get { return sym3Project; }
        }

        new public ISym3OperatorEditor OperatorEditor
        {
            // The cast yields null when the current editor does not implement ISym3OperatorEditor,
            // so callers must null-check.
            get { return Editor as ISym3OperatorEditor; }
        }

        #endregion
    }
}
