/*
 * Exposes one process-wide ServerManager and one ClientManager through static properties, and
 * creates both together on first access.
 */
using System;

namespace FENRATRA.Talnedor.Network.WebSocket
{
    public sealed class WebSocketService
    {
        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first calls still build a single
        /// instance.
        /// </summary>
        private static readonly Lazy<WebSocketService> lazyService = new Lazy<WebSocketService>(() => new WebSocketService());
        private ServerManager _serverManager;
        private ClientManager _clientManager;

        public static ServerManager Servers { get => lazyService.Value._serverManager; }
        public static ClientManager Clients { get => lazyService.Value._clientManager; }

        private WebSocketService()
        {
            _serverManager = new ServerManager();
            _clientManager = new ClientManager();
        }
    }
}
