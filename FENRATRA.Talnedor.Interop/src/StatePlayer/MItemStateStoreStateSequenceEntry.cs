namespace FENRATRA.Talnedor.Interop
{
    /// <summary>
    /// One state update in a recording: when (a Windows file time), whose value, and the value.
    /// </summary>
    public class MItemStateStoreStateSequenceEntry
    {
        public long time;
        public string stateOwnerName;
        public string stateValueName;
        public string stateValue;
        public uint dataSizeInBytes;
    }
}
