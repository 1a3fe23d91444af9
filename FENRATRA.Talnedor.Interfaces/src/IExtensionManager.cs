using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Extensions are addressed by their integer Id. Execute and Get both take the same Id that
    /// IExtension.Id exposes.
    /// </summary>
    public interface IExtensionManager
    {
        /// <summary> Extensions.</summary>
        ObservableCollection<IExtension> Extensions { get; }
        /// <summary> Execute an extension by identifier.</summary>
        /// <param name="id">Extension id</param>
        void Execute(int id);
        /// <summary> Return an extension by identifier.</summary>
        /// <param name="id">Extension id</param>
        /// <returns>Extension</returns>
        IExtension Get(int id);
    }
}
