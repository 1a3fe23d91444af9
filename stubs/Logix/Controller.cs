// Stand-in for the called members of the INGEAR Logix PLC library (Controller, Tag, Program, TagTemplate): a
// device driver. Connect opens a TCP connection to the controller's EtherNet/IP port (44818); the CIP protocol
// itself is not spoken here, so reading tags and uploading the tag list fail with an error code.
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Logix
{
    public class Controller
    {
        public enum CPU
        {
            ControlLogix,
            CompactLogix,
        }

        /// <summary>The code the calls return when they fail; 0 is success.</summary>
        public const int ErrorNotSupported = -1;

        private TcpClient connection;

        public CPU CPUType { get; set; }

        public string IPAddress { get; set; }

        /// <summary>The CIP route to the processor (backplane and slot).</summary>
        public string Path { get; set; }

        /// <summary>The programs of the controller, filled by UploadTags.</summary>
        public List<Program> ProgramList { get; } = new List<Program>();

        /// <summary>0 when the controller's EtherNet/IP port answers within a second.</summary>
        public int Connect()
        {
            Disconnect();
            var client = new TcpClient();
            try
            {
                if (string.IsNullOrEmpty(IPAddress) || !client.ConnectAsync(IPAddress, 44818).Wait(1000) || !client.Connected)
                {
                    client.Close();
                    return ErrorNotSupported;
                }
            }
            catch (AggregateException)
            {
                client.Close();
                return ErrorNotSupported;
            }
            connection = client;
            return 0;
        }

        public void Disconnect()
        {
            connection?.Close();
            connection = null;
        }

        /// <summary>Reads the tags' values: fails, as CIP is not spoken.</summary>
        public int ReadTag(Tag[] tags)
        {
            return ErrorNotSupported;
        }

        /// <summary>Uploads the controller's programs and tags: fails, as CIP is not spoken.</summary>
        public int UploadTags()
        {
            return ErrorNotSupported;
        }
    }

    /// <summary>A tag read by name.</summary>
    public class Tag
    {
        public Tag(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object Value { get; set; }
    }

    /// <summary>A program of the controller (or the controller scope, with no name).</summary>
    public class Program
    {
        public string Name { get; set; } = string.Empty;

        public string DataScope { get; set; } = string.Empty;

        private readonly List<TagTemplate> tags = new List<TagTemplate>();

        /// <summary>The program's tags whose name and type match the patterns ("*" for any).</summary>
        public IEnumerable<TagTemplate> TagItems(string namePattern, string typePattern, bool includeSystem)
        {
            foreach (var tag in tags)
            {
                if (Matches(tag.Name, namePattern) && Matches(tag.TypeName, typePattern))
                {
                    yield return tag;
                }
            }
        }

        private static bool Matches(string text, string pattern)
        {
            return pattern == null || pattern == "*" || string.Equals(text, pattern, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The layout of a tag or member: atomic, string, array or structure.</summary>
    public class TagTemplate
    {
        public string Name { get; set; }

        public string TypeName { get; set; }

        public bool IsAtomic { get; set; }

        public bool IsString { get; set; }

        public bool IsArray { get; set; }

        public int ArrayDims { get; set; }

        public int[] ArraySize { get; set; } = new int[3];

        public int StringSize { get; set; }

        public List<TagTemplate> Members { get; } = new List<TagTemplate>();
    }
}
