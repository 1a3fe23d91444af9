namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Alarm server to connect to
    /// </summary>
    public interface IAlarmServerConnectionSettings
    {
        /// <summary>
        /// Gets the alarm server host name.
        /// </summary>
        /// <remarks>Must not be blank, if it is blank the public address will connect to a loopback interface when accessed</remarks>
        /// <value>The host.</value>
        string Host { get; }

        /// <summary>
        /// Gets the alarm server port.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is primary.
        /// </summary>
        /// <value><c>true</c> if this instance is primary; otherwise, <c>false</c>.</value>
        bool IsPrimary { get; }

        /// <summary>
        /// Complete server name (host:port)
        /// </summary>
        string Address { get; }

    }
}
