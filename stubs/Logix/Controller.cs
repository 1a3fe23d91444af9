// Stand-in for INGEAR's Logix Controller: connects to a controller by IP address and backplane path,
// reads tags and uploads its programs and tag templates. The controllers are the ones the stand-in's
// device side (LogixDevice) declares; calls return 0 on success, as the library's do.
using System.Collections.Generic;
using System.Linq;

namespace Logix
{
    public class Controller
    {
        public enum CPU
        {
            ControlLogix,
            CompactLogix,
        }

        /// <summary>Result of a call that failed because no controller answers at the address.</summary>
        public const int NotConnected = -1;

        /// <summary>Result of a read that named a tag the controller does not hold.</summary>
        public const int TagNotFound = -2;

        private LogixDevice device;

        public CPU CPUType { get; set; }

        public string IPAddress { get; set; }

        /// <summary>The backplane path to the processor (its slot), "0" when empty.</summary>
        public string Path { get; set; }

        /// <summary>The programs read by the last UploadTags; the controller scope has an empty name.</summary>
        public List<Program> ProgramList { get; } = new List<Program>();

        /// <summary>Connects to the controller of that CPU type at IPAddress and Path.</summary>
        public int Connect()
        {
            device = LogixDevice.Find(IPAddress, Path, CPUType);
            return device == null ? NotConnected : 0;
        }

        public int Disconnect()
        {
            device = null;
            return 0;
        }

        /// <summary>
        /// Reads each tag's value: "$CPU_INFO" gives the controller's name, model and firmware,
        /// any other name the value of that tag (a program tag as "PROGRAM:name.tag").
        /// </summary>
        public int ReadTag(Tag[] tags)
        {
            if (device == null) return NotConnected;
            foreach (Tag tag in tags)
            {
                if (tag.Name == "$CPU_INFO")
                {
                    tag.Value = new[] { device.Name, device.Model, device.Firmware };
                    continue;
                }
                object value;
                if (!device.Values.TryGetValue(tag.Name, out value)) return TagNotFound;
                tag.Value = value;
            }
            return 0;
        }

        /// <summary>Reads the controller's programs with their tag templates into ProgramList.</summary>
        public int UploadTags()
        {
            if (device == null) return NotConnected;
            ProgramList.Clear();
            ProgramList.AddRange(device.Programs.Select(p => p.Copy()));
            return 0;
        }
    }

    /// <summary>A tag to read, by name; ReadTag sets its value.</summary>
    public class Tag
    {
        public Tag(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object Value { get; set; }
    }
}
