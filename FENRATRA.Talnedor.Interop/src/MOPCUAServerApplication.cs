/*
 * Keeps the identity of an OPC UA server application: its application, product, gateway and
 * discovery profile URIs and its discovery URLs. Each is exposed through a read-only virtual
 * property with no checks or copies.
 */
using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop;

internal class MOPCUAServerApplication : IMOPCUAServerApplication, IDisposable
{
    private string m_ApplicationName;
    private string m_ApplicationUri;
    private string m_ProductUri;
    private string m_GatewayServerUri;
    private string m_DiscoveryProfileUri;
    private List<string> m_DiscoveryUrls;

    private void ReleaseResources()
    {
    }

    public virtual string ApplicationName => m_ApplicationName;

    public virtual string ApplicationUri => m_ApplicationUri;

    public virtual string ProductUri => m_ProductUri;

    public virtual string GatewayServerUri => m_GatewayServerUri;

    public virtual string DiscoveryProfileUri => m_DiscoveryProfileUri;

    /// <summary>
    /// Hands out the stored list instance, so a caller adding or removing URLs changes what later
    /// readers of this property see.
    /// </summary>
    public virtual IList<string> DiscoveryUrls => m_DiscoveryUrls;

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
