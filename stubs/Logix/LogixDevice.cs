// Stand-in for the INGEAR Logix library: its device side. No ControlLogix/CompactLogix controller is
// reachable here, so the controllers a Controller connects to are declared in the process: each one
// with its address, path, CPU type, identity, programs (with their tag templates) and tag values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logix
{
    public class LogixDevice
    {
        private static readonly List<LogixDevice> devices = new List<LogixDevice>();

        public LogixDevice(string ipAddress, string path, Controller.CPU cpuType)
        {
            IPAddress = ipAddress;
            Path = string.IsNullOrEmpty(path) ? "0" : path;
            CPUType = cpuType;
        }

        public string IPAddress { get; }

        public string Path { get; }

        public Controller.CPU CPUType { get; }

        public string Name { get; set; } = "";

        public string Model { get; set; } = "";

        public string Firmware { get; set; } = "";

        /// <summary>The controller scope (empty name) and the programs.</summary>
        public List<Program> Programs { get; } = new List<Program>();

        /// <summary>Tag values by the name a read gives.</summary>
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Puts the controller on the network (replacing one at the same address and path).</summary>
        public static void Add(LogixDevice device)
        {
            lock (devices)
            {
                devices.RemoveAll(d => d.IPAddress == device.IPAddress && d.Path == device.Path);
                devices.Add(device);
            }
        }

        public static void Remove(LogixDevice device)
        {
            lock (devices) devices.Remove(device);
        }

        internal static LogixDevice Find(string ipAddress, string path, Controller.CPU cpuType)
        {
            string p = string.IsNullOrEmpty(path) ? "0" : path;
            lock (devices) return devices.FirstOrDefault(d => d.IPAddress == ipAddress && d.Path == p && d.CPUType == cpuType);
        }
    }
}
