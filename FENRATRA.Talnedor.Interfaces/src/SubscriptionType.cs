/*
 * Internal, so visible only inside this assembly; it names value change, list and user
 * subscriptions.
 */
namespace FENRATRA.Talnedor
{
    internal enum SubscriptionType
    {
        ValueChange = 0,
        List = 1,
        User = 2
    }
}
