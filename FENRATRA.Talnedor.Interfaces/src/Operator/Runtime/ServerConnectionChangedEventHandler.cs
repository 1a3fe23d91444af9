namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Notifies a change of the connection state to the server
    /// </summary>
    /// <param name="connected">True if connected, false otherwise</param>
    public delegate void ServerConnectionChangedEventHandler(bool connected);
}
