namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Output is 0 and Input is 1, the same values as OperatorTagIOType.
    /// </summary>
    public enum TagEquipmentIOType
    {
        Output = 0,
        Input = 1,
        Addressed_by_a_MyEquipment_script_API = 2
    }

    /// <summary>
    /// OPCDA and OPCUA are 1 and 2. ALL is 3, the two combined.
    /// </summary>
    public enum TagDataSourceBrowseType
    {
        OPCDA = 1,
        OPCUA = 2,
        ALL = 3,
        // Browsing from the root node of the data source given, whatever its type.
        RootNode = ALL,
        // Browsing the OPC UA servers.
        OPC_UA_SERVERS = OPCUA,

    }

    /// <summary>
    /// Bit values 1, 2 and 4. ALL is 7, all three combined.
    /// </summary>
    public enum TagNodeBrowseType
    {
        NODES = 1,
        TAGS = 2,
        PROPERTIES = 4,
        ALL = 7,
        // The nodes holding data: folders and tags, not their properties.
        DataNode = NODES | TAGS
    }
}
