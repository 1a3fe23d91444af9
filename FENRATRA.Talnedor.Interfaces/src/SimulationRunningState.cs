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

        // The names callers give the same states. Starting is the state a start is announced in
        // (OnSimulationStateChanging), before the project is running.
        SimulationStopped = Stopped,
        Stoped = Stopped,
        NotRunning = Stopped,
        Idle = Stopped,
        Inactive = Stopped,
        NONE = Stopped,
        Starting = Stopped,
        SimulationStarted = Running,
        Started = Running,
        RUNNING = Running,
        Simulating = Running,
        SimulationPaused = Paused,
        PAUSED = Paused,
    }
}
