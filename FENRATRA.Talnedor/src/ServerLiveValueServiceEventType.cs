namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Events raised by the server live value service
    /// </summary>
    public enum ServerLiveValueServiceEventType
    {
        /// <summary>
        /// These numeric values are explicit. Keep them stable, since they are assigned by value.
        /// </summary>
        GoingOffline = 0,
        GoneOnline = 1,
        // The names the tag manager view uses.
        Connect = GoneOnline,
        Disconnect = GoingOffline,
    }
}
