/*
 * Update kinds with seven distinct values, from Name 0 to LogicalProcessorName 6. Every later
 * member aliases one of them, so TypeName and PLC_TYPE both equal Type, 2.
 */
using System;

namespace FENRATRA.Talnedor
{
    public enum UpdateType
    {
        Name,
        ID,
        Type,
        Config,
        UseOnMessageReceivedHandler,
        OnMessageReceivedHandler,
        LogicalProcessorName,

        // The names the core's callers give these updates.
        TypeName = Type,
        Configuration = Config,
        InstanceId = ID,
        HasOnMessageReceivedHandler = UseOnMessageReceivedHandler,
        LogicalProcessor = LogicalProcessorName,
        PLC_NAME = Name,
        PLC_TYPE = Type,
        PLC_COMM_STR = Config,
        PLC_ID = ID
    }
}
