/*
 * IO mapping collection manager with file import and export.
 */
namespace FENRATRA.Talnedor
{
    public interface IDataSourceIOManager : IBaseManagerCollection
    {
        void Import(string fileName);
        void Export(string fileName);
    }
}
