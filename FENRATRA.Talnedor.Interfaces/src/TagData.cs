using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Represents a DA/UA tag
    /// </summary>
    public struct TagStruct
    {
        /// <summary>
        /// ID for associated with this tag in the project
        /// </summary>
        public string id;

        /// <summary>
        /// Name of the tag
        /// </summary>
        public string name;

        /// <summary>
        /// DS id
        /// </summary>
        public string DSId;

        /// <summary>
        /// Address of the tag as expected by the DS
        /// </summary>
        public string address;

        /// <summary>
        /// Type of data. Matches PLC IO data types
        /// </summary>
        public UInt16 type;

        /// <summary>
        /// The update rate of the tag in milliseconds
        /// </summary>
        public UInt16 updateRate;

        /// <summary>
        /// Flag marking the tag as simulated.
        /// </summary>
        public bool simulate;
    }

    /// <summary>
    /// Subscription record that links a tag name to its client and subscription handles.
    /// </summary>
    public struct TagSubscriber
    {
        public int clientHandle;
        public int subscriptionHandle;
        public string tagName;

        /// <summary>
        /// The update rate of the tag in milliseconds
        /// </summary>
        public UInt32 updateRate;
    } 
}
