using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// IO direction of an operator tag.
    /// </summary>
    public enum OperatorTagIOType
    {
        /// <summary>
        /// Output is 0 and Input is 1, the same values as TagEquipmentIOType. None is 2.
        /// </summary>
        Output = 0,
        Input = 1,
        None = 2,
        // The output kinds the tag view offers.
        Pulse = 3,
        Toggle = 4
    }

    /// <summary>
    /// Data Structure for a CIP device
    /// </summary>
    public struct PLCDeviceStruct
    {
        /// <summary>
        /// Data Name
        /// </summary>
        public string id;

        /// <summary>
        /// Device Name
        /// </summary>
        public string name;

        /// <summary>
        /// Device Type
        /// </summary>
        public string deviceType;

        /// <summary>
        /// Device ID
        /// </summary>
        public UInt16 deviceID;

        /// <summary>
        /// Device XML Config
        /// </summary>
        public string configData;
    }

    /// <summary>
    /// Structure that represents tag data that is bound to a piece of a device's IO table
    /// </summary>
    public struct PLCioStruct
    {
        /// <summary>
        /// Tag id
        /// </summary>
        /// 
        public Int64 id;

        /// <summary>
        /// Start bit
        /// </summary>
        public UInt32 bitStart;

        /// <summary>
        /// Size of data in bits
        /// </summary>
        public UInt32 size;

        /// <summary>
        /// Handler key. The device manager uses this key to throw the handler event when a value changes.
        /// In most cases this handler will be a operator internal tag.
        /// </summary>
        public string handler;

        /// <summary>
        /// Identifier and internal property name are carried alongside the handler key.
        /// </summary>
        public string identifier;

        public string internalPropertyName;
        /// <summary>
        /// Indicates if this tag is a output of input to the device. If its a input to the device then 
        /// a property changed event is thrown on the tag indicating it has changed.
        /// </summary>
        public bool output;

        /// <summary>
        /// Gets or sets the string name of the device this IO data belongs to
        /// </summary>
        public string deviceName;

        // This is the runtime CIP Message type
        public int msgType;

        /// <summary>
        /// List scan time in milliseconds. Can be -1 which indicates that its a unconnected IO point
        /// </summary>
        public UInt32 updateRate;
    }
}
