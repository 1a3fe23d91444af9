using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// DataType is meaningful only when the node is a variable.
    /// </summary>
    public interface IMOPCUADataSourceNode : IMDataSourceNode
    {
        /// <summary> Browse name of the node.</summary>
        String BrowseName { get; }
        /// <summary> Display name of the node.</summary>
        String DisplayName { get; }
        /// <summary> Node id</summary>
        String NodeID { get; }
        /// <summary> Node namespace.</summary>
        String Namespace { get; }
        /// <summary> Node class</summary>
        OPCUANodeClass NodeClass { get; }
        /// <summary> Data type of the node (only valid if it is a variable)</summary>
        int DataType { get;}
        /// <summary> Is it a folder type?</summary>
        /// <returns>true if it is a folder type</returns>
        bool IsFolderType { get; }
    }
}
