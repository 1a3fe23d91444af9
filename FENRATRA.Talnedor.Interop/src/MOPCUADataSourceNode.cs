/*
 * Describes one node reached through an OPC UA data source. It carries the node's browse and
 * display names, node ID, namespace, node class, numeric data type and folder flag, each returned
 * unchanged from a private field by a read-only virtual property.
 */
using System;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop;

internal class MOPCUADataSourceNode : IMOPCUADataSourceNode, IDisposable
{
    private IMOPCUADataSource m_DataSource;
    private string m_BrowseName;
    private string m_DisplayName;
    private string m_NodeID;
    private string m_Namespace;
    private OPCUANodeClass m_NodeClass;
    private int m_DataType;
    private bool m_IsFolderType;

    private void ReleaseResources()
    {
    }

    /// <summary>
    /// The field is typed as the OPC UA source interface but is returned as the general data source
    /// interface.
    /// </summary>
    public virtual IMDataSource DataSource => m_DataSource;

    public virtual string BrowseName => m_BrowseName;

    public virtual string DisplayName => m_DisplayName;

    public virtual string NodeID => m_NodeID;

    public virtual string Namespace => m_Namespace;

    public virtual OPCUANodeClass NodeClass => m_NodeClass;

    public virtual int DataType => m_DataType;

    public virtual bool IsFolderType => m_IsFolderType;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            ReleaseResources();
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize((object)this);
    }
}
