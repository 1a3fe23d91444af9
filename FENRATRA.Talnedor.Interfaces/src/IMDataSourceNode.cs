namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A node reports the data source it belongs to.
    /// </summary>
    public interface IMDataSourceNode
    {
        /// <summary> The server or fileName ...</summary>
        IMDataSource DataSource { get; }
    }
}
