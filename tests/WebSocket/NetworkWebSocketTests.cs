using System.Net;
using System.Net.Sockets;
using System.Threading;
using FENRATRA.Talnedor.Network.WebSocket;
using Xunit;
using EndPoint = FENRATRA.Talnedor.Network.WebSocket.EndPoint;

namespace FENRATRA.Tests.WebSocket
{
    public class NetworkWebSocketTests
    {
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void ServerAndClientExchangeMessageBothWays()
        {
            // A mixed-case topic, and a client without retries (interval 0).
            var ep = new EndPoint("127.0.0.1", FreePort(), "Chat");
            var servers = new ServerManager();
            var clients = new ClientManager();
            string fromClient = null, clientId = null, fromServer = null;
            var atServer = new ManualResetEvent(false);
            var atClient = new ManualResetEvent(false);
            servers.OnMessageReceivedEvent += (s, m) => { fromClient = m.MessageString; clientId = m.ClientId; atServer.Set(); };
            clients.OnMessage += (u, m) => { fromServer = m.MessageString; atClient.Set(); };
            try
            {
                Assert.True(servers.AddServer(ep));
                Assert.True(clients.AddClient(ep, 0));
                Assert.True(clients.SendMessage(ep, "ping"));
                Assert.True(atServer.WaitOne(5000));
                Assert.Equal("ping", fromClient);
                Assert.True(servers.SendMessageTo(ep, "pong", clientId));
                Assert.True(atClient.WaitOne(5000));
                Assert.Equal("pong", fromServer);
            }
            finally { clients.RemoveClient(ep); servers.RemoveServer(ep); }
        }

        [Fact]
        public void BroadcastReachesTwoClients()
        {
            var ep = new EndPoint("127.0.0.1", FreePort(), "news");
            var servers = new ServerManager();
            var c1 = new Client(ep.ConnectionString);
            var c2 = new Client("127.0.0.1", ep.Port, "news", false);
            var got = new CountdownEvent(2);
            var opened = new CountdownEvent(2);
            servers.OnSocketOpenEvent += (s, i) => opened.Signal();
            c1.OnMessageReceived += (u, m) => { if (m.MessageString == "hello") got.Signal(); };
            c2.OnMessageReceived += (u, m) => { if (m.MessageString == "hello") got.Signal(); };
            try
            {
                Assert.True(servers.AddServer(ep));
                c1.Start();
                c2.Start();
                Assert.True(opened.Wait(5000));
                Assert.True(servers.BroadcastMessage(ep, "hello", "news"));
                Assert.True(got.Wait(5000));
            }
            finally { c1.Stop(); c2.Stop(); servers.RemoveServer(ep); }
        }

        [Fact]
        public void RemovingClientOrServerStopsIt()
        {
            var ep = new EndPoint("127.0.0.1", FreePort(), "feed");
            var servers = new ServerManager();
            var clients = new ClientManager();
            var closedAtServer = new ManualResetEvent(false);
            servers.OnSocketCloseEvent += (s, i) => closedAtServer.Set();
            Assert.True(servers.AddServer(ep));
            Assert.True(clients.AddClient(ep));
            clients.RemoveClient(ep);
            Assert.True(closedAtServer.WaitOne(5000));
            Assert.Empty(clients.GetEndpoints());
            servers.RemoveServer(ep);
            Assert.Empty(servers.GetEndpoints());
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", ep.Port));
        }
    }
}
