using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// This interface defines the mapping of Equipment Message Types to
    /// IO data using a Device Configuration. Is used to support the Mitsubishi 
    /// Line Device dialog in the Equipment Editor
    /// </summary>
    /// <Interface type="PLC++" />
    public interface IDeviceIO : IBaseObject
    {
        /// <summary>
        /// The Equipment that this IO maps to
        /// </summary>
        IBaseEquipment Equipment { get; set; }
        /// <summary>
        /// The size of the data being read or written by the link device
        /// </summary>
        int StartBit { get; set; }
        /// <summary>
        /// The length of the data being read or written by the link device
        /// </summary>
        int Size { get; set; }
        /// <summary>
        /// The element size is the size of each element in the data array.
        /// Fx a float pointer that is read from SCADA is of size 8 bytes, but
        /// the individual elements are of size 4 bytes.
        /// </summary>
        int ElementSize { get; set; }
        /// <summary>
        /// The scriping handler that should be evaluated during
        /// data exchange
        /// </summary>
        string ScriptHandler { get; set; }
        /// <summary>
        /// Last part of InternalName; see the key layout described below.
        /// </summary>
        string Identifier { get; set; }
        /// <summary>
        /// A canonical name of the device address, created using the following logic
        /// Key = isInput + sep + messageTypeName + sep + Size + sep + elementSize + sep + Identifier
        /// </summary>
        string InternalName { get; }
        /// <summary>
        /// Input or output type of this IO.
        /// </summary>
        DeviceIOType DeviceIOType { get; set; }
        IDevice Device { get; set; }
        [Obsolete("Please use 'Device' instead")]
        IProgammableLogicController PLCDevice { get; set; }
        /// <summary>
        /// Number of the message type; it is part of InternalName.
        /// </summary>
        int MessageType { get; set; }
        /// <summary>
        /// Unsigned, so the rate cannot be negative.
        /// </summary>
        uint UpdateRate { get; set; }
        string EquipmentName { get; set; }
        string EquipmentType { get; set; }
        /// <summary>
        /// Use DeviceName; PLCDeviceName is marked obsolete.
        /// </summary>
        string DeviceName { get; set; }
        [Obsolete("Please use 'DeviceName'")]
        string PLCDeviceName { get; set; }
        /// <summary>
        /// Read-only; taken from the assigned equipment.
        /// </summary>
        long EquipmentID { get; }
        string Comment { get; set; }
        /// <summary>
        /// Whether the logic for this DeviceIO should be inverted when 
        /// writing/reading to/from PLC. Use Case - PLC reads a Boolean Variable True/False
        /// but the logic for the bool variable exposed is opposite i.e , "ON-> False/Off -> True"
        /// </summary>
        /// <Interface label="True/False are inverted" type="checkbox" visible="editing" default="false" />
        bool InvertedLogic { get; set; }
        /// <summary>
        /// Whether the IO should be overridden.
        /// </summary>
        /// <Interface label="Overridden" type="checkbox" visible="editing" default="false" />
        bool Overridden { get; set; }
    }
}
