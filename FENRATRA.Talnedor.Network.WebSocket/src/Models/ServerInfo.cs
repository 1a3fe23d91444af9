/*
 * Identifies a listening Server by address, port and whether it uses wss.
 */
using System.Net;

namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class ServerInfo
    {
        public IPAddress Address { get; set; }
        public int Port { get; set; }
        public bool IsSecure { get; set; }
    }
}
