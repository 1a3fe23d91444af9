namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Reports an updated property value of a component
    /// </summary>
    public delegate void GeneralPropertyUpdate(int subscriberId, long componentId, string propertyName, long time, object value);

    /// <summary>
    /// Reports the elapsed simulation time
    /// </summary>
    public delegate void SimTimeElapsedUpdate(long time, ElapseTimeInterval interval);

    /// <summary>
    /// Reports an updated system property value
    /// </summary>
    public delegate void SystemPropertyUpdate(int subscriberId, string propertyName, object value, long time);
}
