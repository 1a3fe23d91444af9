using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Device Interface
    /// </summary>
    /// <Interface type="PLC++" />
    public interface IDevice : ISplitableBaseObject
    {
        /// <summary>
        /// All Device types available for the connected server
        /// </summary>
        IList<string> DeviceTypes { get; }
        /// <summary>
        /// The Device type used by Equipment. Should match a DeviceType that are
        /// available from the server
        /// </summary>
        string DeviceType { get; set; }
        /// <summary>
        /// The server that the Device can connect to
        /// </summary>
        string IPAddress { get; set; }
        /// <summary>
        /// The Configuration of the Device
        /// </summary>
        string ConfigData { get; set; }
        /// <summary>
        /// The Device number
        /// </summary>
        int DeviceID { get; set; }
        /// <summary>
        /// The Logical Processor name
        /// </summary>
        string LogicalProcessorName { get; }
        /// <summary>
        /// Do OnMessageReceived handling
        /// </summary>
        /// <Interface label="On Message Received" type="checkbox" visible="false" default="false" " validator="Required"/>
        bool UseOnMessageReceivedHandler { get; set; }
        /// <summary>
        /// The name, or partial path and name, of the OnMessageReceived handling script
        /// </summary>
        /// <Interface label="Message Received Script" type="text" visible="false" rules="[(c, v) => UseOnMessageReceivedHandler == 'False' || !!v || 'Required']" />
        string OnMessageReceivedHandler { get; set; }
    }
}
