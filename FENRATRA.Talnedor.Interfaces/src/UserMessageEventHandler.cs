/*
 * Carries a user message with real and simulation times, type, category and location.
 */
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    public delegate void UserMessageEventHandler(long realTime, long simulationTime, int messageType, string category, string location, string messageText);
}
