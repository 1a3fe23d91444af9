namespace FENRATRA.Talnedor
{
    /// <summary>
    /// DataSourceType says which more specific interface the object must be cast to, for example
    /// IMOPCUADataSource.
    /// </summary>
    public interface IMDataSource
    {
        /// <summary> OPC UA, file ... Based on it's type, the returned object has to  be casted into the correct interface type.</summary>
        DataSourceTypeEnum DataSourceType { get; }
        /// <summary> Name.</summary>
        string Name { get; }
        /// <summary> Protocol.</summary>
        string Protocol { get; }
    }
}
