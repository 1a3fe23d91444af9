namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Units of simulation time, each a fraction of an hour.
    /// </summary>
    public enum ElapseTimeInterval
    {                        
        Hour,
        MiliHour,
        MicroHour,
        NanoHour,
        PicoHour    
    }

}
