namespace FENRATRA.Talnedor
{
    /// <summary>
    /// This interface defines the representation of a device message
    /// </summary>
    /// <Interface type="PLC++" />
    public interface IDeviceMessage
    {
        /// <summary>
        /// Number of the message.
        /// </summary>
        int DeviceMessageID { get; set; }
        IUserDefinedType MessageType { get; set; }
        /// <summary>
        /// Name of the function that handles the message.
        /// </summary>
        string HandlerFunction { get; set; }
        /// <summary>
        /// True for incoming messages, false for outgoing.
        /// </summary>
        bool Input { get; set; }
    }
}
