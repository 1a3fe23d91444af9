namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Used by layout designer user activity manager
    /// </summary>
    /// <param name="source">Sender o activity</param>
    /// <param name="type">Activity type</param>
    /// <param name="args">Aditional activitys arguments</param>
    public delegate void ActivityEventHandler(object source, UserActivityType type, params object[] args);
}
