using System.Collections.Generic;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Defines a runtime container
    /// </summary>
    public interface IRuntimeContainer
    {
        /// <summary>
        /// Gets the control with the specified name.
        /// </summary>
        IControlUI Get(string name);

        /// <summary>
        /// Returns a list of all the controls UI on the window corresponding to the logic of the given control
        /// </summary>
        /// <param name="controlLogic">Targetted control logic</param>
        List<IControlUI> GetRuntimeControls(IControlLogic controlLogic);

        /// <summary>
        /// Gets the list of runtime controls.
        /// </summary>
        List<IControlUI> RuntimeControls { get; }

        /// <summary>
        /// Get's the control specified by each corresponding controlName
        /// </summary>
        IControlUI this[string controlName] { get; }
    }
}
