// Stand-in for the native engine's operator server connection (not rebuilt). A context whose
// configuration names "ServerPort" (and "ServerHost", 127.0.0.1 unless given; one key=value a line)
// serves its tags there while online; a client context with the same keys connects there. Tags go
// as text lines: "SUB name" and "SET name value" to the server, "VAL name value quality" back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NativeEngine
{
    public static class OperatorServerLink
    {
        /// <summary>The value of a key in a key=value configuration; null when absent.</summary>
        public static string ConfigValue(string config, string key)
        {
            foreach (string line in (config ?? "").Split('\n', ';'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase)) return line.Substring(eq + 1).Trim();
            }
            return null;
        }

        static bool Endpoint(string config, out IPAddress host, out int port)
        {
            host = IPAddress.Loopback;
            string h = ConfigValue(config, "ServerHost");
            if (!string.IsNullOrEmpty(h) && !IPAddress.TryParse(h, out host)) host = Dns.GetHostAddresses(h)[0];
            return int.TryParse(ConfigValue(config, "ServerPort"), out port);
        }

        /// <summary>Starts or stops serving the context's tags; false when its configuration names no port.</summary>
        public static bool Serve(SimulationContextFront context, TagSubscriptionFront tags, bool online)
        {
            if (!Endpoint(context.Config, out IPAddress host, out int port)) return false;
            context.Get<Host>("ServerLink")?.Stop();
            context.Set("ServerLink", online ? new Host(tags, host, port) : null);
            return true;
        }

        /// <summary>Connects a client context to its server; false when its configuration names none.</summary>
        public static bool Connect(SimulationContextFront context, TagSubscriptionFront tags)
        {
            if (!Endpoint(context.Config, out IPAddress host, out int port)) return false;
            context.Get<Client>("ClientLink")?.Close();
            Client client = new Client(tags, host, port, connected => context.ObserverState.Raise(r => r.Fire_OnConnectionStateChange(connected)));
            context.Set("ClientLink", client);
            client.Open();
            return true;
        }

        internal static string Encode(object v)
        {
            switch (v)
            {
                case null: return "n:";
                case bool b: return "b:" + b;
                case int i: return "i:" + i.ToString(CultureInfo.InvariantCulture);
                case long l: return "l:" + l.ToString(CultureInfo.InvariantCulture);
                case short s: return "h:" + s.ToString(CultureInfo.InvariantCulture);
                case byte y: return "y:" + y.ToString(CultureInfo.InvariantCulture);
                case float f: return "f:" + f.ToString("R", CultureInfo.InvariantCulture);
                case double d: return "d:" + d.ToString("R", CultureInfo.InvariantCulture);
                default: return "s:" + Uri.EscapeDataString(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
        }

        internal static object Decode(string s)
        {
            string v = s.Length > 2 ? s.Substring(2) : "";
            switch (s[0])
            {
                case 'n': return null;
                case 'b': return bool.Parse(v);
                case 'i': return int.Parse(v, CultureInfo.InvariantCulture);
                case 'l': return long.Parse(v, CultureInfo.InvariantCulture);
                case 'h': return short.Parse(v, CultureInfo.InvariantCulture);
                case 'y': return byte.Parse(v, CultureInfo.InvariantCulture);
                case 'f': return float.Parse(v, CultureInfo.InvariantCulture);
                case 'd': return double.Parse(v, CultureInfo.InvariantCulture);
                default: return Uri.UnescapeDataString(v);
            }
        }

        static StreamWriter Writer(NetworkStream stream) => new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };

        /// <summary>The server side: one listener, one reader thread per client; each client gets the changes of the tags it subscribed.</summary>
        public class Host
        {
            readonly TagSubscriptionFront tags;
            readonly TcpListener listener;
            readonly List<Peer> peers = new List<Peer>();

            class Peer { public TcpClient Socket; public StreamWriter Out; public readonly HashSet<string> Tags = new HashSet<string>(StringComparer.OrdinalIgnoreCase); }

            public Host(TagSubscriptionFront tags, IPAddress host, int port)
            {
                this.tags = tags;
                listener = new TcpListener(host, port);
                listener.Start();
                tags.Changed += OnChanged;
                new Thread(Accept) { IsBackground = true, Name = "Operator server " + host + ":" + port }.Start();
            }

            void Accept()
            {
                try
                {
                    while (true)
                    {
                        Peer peer = new Peer { Socket = listener.AcceptTcpClient() };
                        peer.Out = Writer(peer.Socket.GetStream());
                        lock (peers) peers.Add(peer);
                        new Thread(() => Read(peer)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { } // stopped before or while this thread started
            }

            void Read(Peer peer)
            {
                try
                {
                    StreamReader reader = new StreamReader(peer.Socket.GetStream(), Encoding.UTF8);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] part = line.Split('\t');
                        if (part[0] == "SUB" && part.Length > 1)
                        {
                            lock (peers) peer.Tags.Add(part[1]);
                            if (tags.TryGetValue(part[1], out object value, out ushort quality)) Send(peer, part[1], value, quality);
                        }
                        else if (part[0] == "SET" && part.Length > 2)
                            tags.SetValue(part[1], Decode(part[2]));
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { } // the peer was closed before this thread started
                catch (ArgumentException) { } // its stream was closed before the reader was made
                lock (peers) peers.Remove(peer);
                peer.Socket.Close();
            }

            void OnChanged(string name, object value, ushort quality)
            {
                List<Peer> to;
                lock (peers) to = peers.FindAll(p => p.Tags.Contains(name));
                foreach (Peer peer in to) Send(peer, name, value, quality);
            }

            static void Send(Peer peer, string name, object value, ushort quality)
            {
                try { lock (peer) peer.Out.WriteLine("VAL\t" + name + "\t" + Encode(value) + "\t" + quality); }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }

            public void Stop()
            {
                tags.Changed -= OnChanged;
                listener.Stop();
                lock (peers) { foreach (Peer p in peers) p.Socket.Close(); peers.Clear(); }
            }
        }

        /// <summary>The client side: the context's tag subscriptions and writes go to the server, its values come back.</summary>
        public class Client
        {
            readonly TagSubscriptionFront tags;
            readonly IPAddress host;
            readonly int port;
            readonly Action<bool> connectionChanged;
            TcpClient socket;
            StreamWriter output;

            public Client(TagSubscriptionFront tags, IPAddress host, int port, Action<bool> connectionChanged)
            {
                this.tags = tags; this.host = host; this.port = port; this.connectionChanged = connectionChanged;
            }

            /// <summary>Connects (waiting at most 5 s); the connection state is reported either way.</summary>
            public void Open()
            {
                socket = new TcpClient();
                try
                {
                    if (!socket.ConnectAsync(host, port).Wait(5000)) throw new SocketException((int)SocketError.TimedOut);
                }
                catch (Exception)
                {
                    socket.Close();
                    connectionChanged(false);
                    return;
                }
                output = Writer(socket.GetStream());
                tags.Remote = this;
                new Thread(Read) { IsBackground = true, Name = "Operator client " + host + ":" + port }.Start();
                connectionChanged(true);
            }

            public void Subscribe(string name) => Send("SUB\t" + name);

            public bool Set(string name, object value) => Send("SET\t" + name + "\t" + Encode(value));

            bool Send(string line)
            {
                try { lock (this) output.WriteLine(line); return true; }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is NullReferenceException) { return false; }
            }

            void Read()
            {
                try
                {
                    StreamReader reader = new StreamReader(socket.GetStream(), Encoding.UTF8);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] part = line.Split('\t');
                        if (part[0] == "VAL" && part.Length > 3)
                            tags.Receive(part[1], Decode(part[2]), ushort.Parse(part[3], CultureInfo.InvariantCulture));
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                catch (ArgumentException) { } // the stream was closed before the reader was made
                if (tags.Remote == this)
                {
                    tags.Remote = null;
                    connectionChanged(false);
                }
            }

            public void Close()
            {
                if (tags.Remote == this) tags.Remote = null;
                socket?.Close();
            }
        }
    }
}
