using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Talnedor Data Type Struct
    /// </summary>
    public struct MessageDataTypeStruct
    {
        /// <summary>
        /// Message data type passed as plain strings, together with its list of fields.
        /// </summary>
        public String id;
        public String name;
        public IList<MessageDataTypeFieldStruct> fields;
    }

    /// <summary>
    /// Talnedor message Data Type Field Structure
    /// </summary>
    public struct MessageDataTypeFieldStruct
    {
        /// <summary>
        /// One field of a message data type. The type is given as text and the size as 16 bits.
        /// </summary>
        public String id;
        public String name;
        public String fieldType;
        public UInt16 size;
    }
}
