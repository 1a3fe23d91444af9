namespace FENRATRA.Talnedor
{
    /// <summary>
    /// This interface defines the mapping of Equipment tags to
    /// IO data using a DataSource
    /// </summary>
    /// <Interface type="PLC++" />
    public interface IDataSourceIO : IBaseObject
    {
        /// <summary>
        /// The Equipment that this IO maps to
        /// </summary>
        IBaseEquipment Equipment { get; set; }
        /// <summary>
        /// The name of the Equipment that this IO maps to 
        /// </summary>
        string EquipmentName { get; set; }
        /// <summary>
        /// The type of the Equipment that this IO maps to 
        /// </summary>
        string EquipmentType { get; set; }
        /// <summary>
        /// The identifier of the Equipment that this IO maps to 
        /// </summary>
        string Identifier { get; set; }
        /// <summary>
        /// The scriping handler that should be evaluated during
        /// data exchange
        /// </summary>
        string ScriptHandler { get; set; }
        /// <summary>
        /// The type of IO
        /// </summary>
        DataSourceIOType DataSourceIOType { get; set; }
        /// <summary>
        /// The DataSource that this IO is serviced by
        /// </summary>
        IDataSource DataSource { get; set; }
        /// <summary>
        /// The address of the IO with respect to the DataSource
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Returns false when the import data cannot be used.
        /// </summary>
        bool ConfigureFromImport(string data);
        /// <summary>
        /// Gives the text that ConfigureFromImport reads back.
        /// </summary>
        string GetDataForExport();
    }
}
