namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Stopped is 0, so a default value reads as Stopped.
    /// </summary>
    public enum SimulationRunningState
    {
        Stopped = 0,
        Running = 1,
        Paused = 2,        
    }
}
