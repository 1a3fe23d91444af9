/*
 * Writes text entries to an event-log service at a fixed TCP address on the local machine. The
 * client is created lazily on first use and discarded after any failed call, so the next AddLog
 * builds a new one. Failures go to the owning server's logger and are never thrown to the caller.
 */
using System;

using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Operator.Server
{
    public class ServerEventService : IServerEventService
    {
        Sym3OperatorServer _server;
        private string EventLogServiceAddress { get { return "net.tcp://" + "localhost" + ":20011/EventService"; } }
        private IEventService _Service;
        /// <summary>
        /// Yields null when the client can't be constructed, so every user must check before
        /// calling it.
        /// </summary>
        private IEventService Service
        {
            get
            {
                if (_Service == null)
                {
                    try
                    {
                        _server.Logger.Debug("EventLogService: Creating EventServiceClient with this address: " + EventLogServiceAddress);
                        _Service = new EventServiceClient("AlarmServerEndpoint.IEventService", EventLogServiceAddress);
                    }
                    catch (Exception e)
                    {
                        _Service = null;
                        _server.Logger.Error("EventService: new EventServiceClient exception:" + e.Message);
                    }
                }

                return _Service;
            }
        }

        public ServerEventService(Sym3OperatorServer server)
        {
            _server = server;

        }

        public void AddLog(string text)
        {
            // With no client the entry is dropped silently.
            if (Service == null) return;
            try
            {
                // The first argument is always an empty string; the machine name goes second.
                Service.AddLog("", Environment.MachineName, text);
            }
            catch (Exception e)
            {
                // Dropping the client forces a new one on the next AddLog.
                _Service = null;
                _server.Logger.Error("EventService: AddLog exception:" + e.Message);
            }
        }
    }
}
