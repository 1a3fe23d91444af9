namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Used by layout designer to notify that client has completly started or stopped
    /// </summary>
	public delegate void ClientStartStopEventHandler();
}
