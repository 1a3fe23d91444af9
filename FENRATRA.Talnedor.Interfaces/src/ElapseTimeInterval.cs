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
        PicoHour,

        // The intervals the property change manager keeps its subscribers under.
        OneSeconde,
        TwoSeconds,
        FifteenSecond,
        ThirtySecond,
        OneMinute,
        OneSecond = OneSeconde,
        Seconds = OneSeconde
    }

}
