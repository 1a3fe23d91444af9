using System.Drawing.Design;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Toolbox service that can also select a given control type.
    /// </summary>
    public interface IDesignerToolboxService : IToolboxService
    {
        /// <summary>
        /// Selects the specified component.
        /// </summary>
        /// <param name="control">The component to select.</param>
        void Select(ITypeControl control);
    }
}
