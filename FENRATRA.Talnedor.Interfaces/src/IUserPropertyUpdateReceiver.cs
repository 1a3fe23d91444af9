/*
 * Receives a user property's new value with subscriber, component id and time.
 */
namespace FENRATRA.Talnedor
{
    public interface IUserPropertyUpdateReceiver
    {
        void UserPropertyUpdate(int subscriberId, long componentId, string propertyName, long time, object propertyValue);
    }
}
