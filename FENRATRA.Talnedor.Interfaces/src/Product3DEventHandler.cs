/*
 * Delegates for product events keyed by a long id; ProductAddedDelegate also returns a long to its
 * caller.
 */
namespace FENRATRA.Talnedor
{
    public delegate void Product3DEventHandler(long id);

    public delegate long ProductAddedDelegate(long id);

    public delegate void ProductRemovedDelegate(long id);

    public delegate void SelectionChangedDelegate(long internalId);
}
