/*
 * Carries the ServerLiveValueServiceEventType sent with ServerLiveValueService's Online event when
 * the service goes online or offline.
 */
using System;

namespace FENRATRA.Talnedor
{
    public sealed class ServerLiveValueServiceEventArgs : EventArgs
    {
        public ServerLiveValueServiceEventArgs(ServerLiveValueServiceEventType evt)
        {
            Event = evt;
        }

        public ServerLiveValueServiceEventType Event { get; set; }
    }
}
