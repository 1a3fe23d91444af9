/*
 * Describes a websocket address as host, port, topic and security flag, builds its ws/wss
 * connection string, and decides whether it matches a URL or a set of parts. The component
 * overload of Equals does the work for the other two. In its arguments, an empty host or topic and
 * a port of 0 or less act as wildcards, while the security flag must always match.
 */
using System;

namespace FENRATRA.Talnedor.Network.WebSocket
{
    public class EndPoint
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Topic { get; set; }
        public bool IsSecure { get; set; }
        public string CertThumbprint { get; set; }
        public string ConnectionString { get => $"ws{(IsSecure ? "s" : "")}://{Host}:{Port}/{Topic}"; }

        public EndPoint()
        {
            Host = "0.0.0.0";
        }

        public EndPoint(Uri uri, string certThumbprint = "")
        {
            Host = uri.Host;
            Port = uri.Port;
            // A path of "/chat/" gives the topic "chat".
            Topic = uri.AbsolutePath.Trim(new char[] { '/' });
            IsSecure = uri.Scheme.ToLower() == "wss";
            CertThumbprint = certThumbprint;
        }

        public EndPoint(int port, string topic, bool secure = false, string certThumbprint = "")
        {
            Host = "0.0.0.0";
            Port = port;
            Topic = topic;
            IsSecure = secure;
            CertThumbprint = certThumbprint;
        }

        public EndPoint(string listenAddress, int port, string topic, bool secure = false, string certThumbprint = "")
        {
            Host = listenAddress;
            Port = port;
            Topic = topic;
            IsSecure = secure;
            CertThumbprint = certThumbprint;
        }

        public bool Equals(string connectionString)
        {
            return Equals(new Uri(connectionString));
        }

        public bool Equals(Uri uri)
        {
            return Equals(uri.Host, uri.Port, uri.AbsolutePath.Trim(new char[] { '/' }), uri.Scheme.ToLower() == "wss");
        }

        public bool Equals(string host = "", int port = 0, string topic = "", bool secure = false)
        {
            if (secure != IsSecure)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(host) && !CompareHosts(host, Host))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(topic) && topic.ToLower() != Topic.ToLower())
            {
                return false;
            }
            if (port > 0 && port != Port)
            {
                return false;
            }
            return true;
        }

        private bool CompareHosts(string h1, string h2)
        {
            // The localhost alias matches only these exact lower-case spellings; any other hosts
            // compare case-insensitively as text, with no name resolution.
            if (h1 == "localhost" && h2 == "127.0.0.1")
            {
                return true;
            }
            if (h1 == "127.0.0.1" && h2 == "localhost")
            {
                return true;
            }
            return h1.ToLower() == h2.ToLower();
        }
    }
}
