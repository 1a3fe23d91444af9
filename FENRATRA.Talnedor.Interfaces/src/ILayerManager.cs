namespace FENRATRA.Talnedor
{
    /// <summary>
    /// GetByInternalId takes an int, although ILayer.LayerId is a uint. It returns null when no
    /// layer matches.
    /// </summary>
    public interface ILayerManager : IBaseManagerCollection
    {
        /// <summary> Returns a  layer object based on identifier for which the layer internal identifier matches.</summary>
        /// <param name="id">Layer internal identifier</param>
        /// <returns>ILayer object or null if the layer can't be found.</returns>
        ILayer GetByInternalId(int id);
        /// <summary>Removes every layer (asking the removing handlers first).</summary>
        void RemoveAll();
    }
}
