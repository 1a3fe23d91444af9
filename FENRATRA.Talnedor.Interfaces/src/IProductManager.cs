/*
 * Looks up products by id, deletes all, and raises creation and deletion events.
 */
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor
{
    public interface IProductManager
    {
        event ProductAddedDelegate ProductCreated;
        event ProductRemovedDelegate ProductDeleted;

        void DeleteAllProduct();
        IProduct GetById(long id);
    }
}
