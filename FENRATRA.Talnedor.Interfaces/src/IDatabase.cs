/*
 * Database entry holding a provider type, a connection string and a numeric id.
 */
namespace FENRATRA.Talnedor
{
    public interface IDatabase : ISplitableBaseObject
    {
        string DatabaseProviderType { get; set; }
        string ConnectionString { get; set; }
        int DatabaseID { get; set; }
    }
}
