/*
 * Holds the description of one OPC UA data source: its name, protocol, server application and
 * endpoint list. Each is exposed unchanged through a read-only virtual property, and the source
 * reports its kind as the OPC UA enum value.
 */
using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop;

internal class MOPCUADataSource : IMOPCUADataSource, IDisposable
{
    private string m_Name;
    private string m_Protocol;
    private MOPCUAServerApplication m_ServerApplication;
    private List<IMOPCUAServerEndpoint> m_Endpoints;

    private void ReleaseResources()
    {
    }

    public virtual DataSourceTypeEnum DataSourceType => DataSourceTypeEnum.DSTE_OPCUA;

    public virtual string Name => m_Name;

    public virtual string Protocol => m_Protocol;

    public virtual IMOPCUAServerApplication ServerApplication => m_ServerApplication;

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes through IList reach this object's
    /// field.
    /// </summary>
    public virtual IList<IMOPCUAServerEndpoint> Endpoints => m_Endpoints;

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
