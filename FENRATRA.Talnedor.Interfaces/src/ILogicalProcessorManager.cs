namespace FENRATRA.Talnedor
{
    /// <summary>
    /// GetByInternalId takes a uint. GetLogicalProcessorNamesCSV returns every known logical
    /// processor name as one comma-separated string.
    /// </summary>
    public interface ILogicalProcessorManager : IBaseManagerCollection
    {
        /// <summary> Gets a logical processor based on its internal identifier.</summary>
        /// <param name="internalIdentifier">Internal identifier</param>
        ILogicalProcessor GetByInternalId(uint internalIdentifier);
        /// <summary> Gets the logical processor name as comma separated string. </summary>
        /// <returns>A comma separated string for all known logical processors in model.</returns>
        string GetLogicalProcessorNamesCSV();
    }
}
