using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Which property of a device was updated.
    /// </summary>
    public enum UpdateType
    {
        Name,
        ID,
        Type,
        Config,
        UseOnMessageReceivedHandler,
        OnMessageReceivedHandler,
        LogicalProcessorName
    }
}
