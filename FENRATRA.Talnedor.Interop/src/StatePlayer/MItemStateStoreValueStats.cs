namespace FENRATRA.Talnedor.Interop
{
    /// <summary>
    /// How many values of one kind a recording holds in a time range, and their size.
    /// </summary>
    public class MItemStateStoreValueStats
    {
        public uint numberOfValues;
        public uint dataSizeInBytes;
    }
}
