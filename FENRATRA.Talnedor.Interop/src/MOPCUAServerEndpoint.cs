/*
 * Describes one OPC UA server endpoint: its URL, security mode and policy, message encoding,
 * transport protocol, session timing values, accepted user token types and owning server
 * application. The URL, encoding, transport, security mode and policy, and timing settings have
 * public setters that store the value as given with no validation. Security level, transport
 * profile, certificate, token types and server are read-only.
 */
using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop;

internal class MOPCUAServerEndpoint : IMOPCUAServerEndpoint, IDisposable
{
    private string m_ServerEndpointUrl;
    private OPCUASecurityMode m_SecurityMode;
    private OPCUASecurityPolicy m_SecurityPolicy;
    private OPCUAMessageEncoding m_MessageEncoding;
    private OPCUATransportProtocol m_TransportProtocol;
    private int m_SecurityLevel;
    private string m_TransportProfile;
    private string m_ServerCertificate;
    /// <summary>
    /// The session timeout is a double, while the keep-alive and lifetime counts are ints, and
    /// their setters accept any value, including zero or negative.
    /// </summary>
    private double m_SessionTimeout;
    private int m_LifeTimeCount;
    private int m_MaxKeepAliveCount;
    private List<OPCUAUserTokenType> m_UserTokenTypes;
    /// <summary>
    /// Exposed by the Server property, not by a property named after the field.
    /// </summary>
    private IMOPCUAServerApplication m_ApplicationServer;

    private void ReleaseResources()
    {
    }

    public virtual string ServerEndpointUrl
    {
        get
        {
            return m_ServerEndpointUrl;
        }
        set
        {
            m_ServerEndpointUrl = value;
        }
    }

    public virtual double SessionTimeout
    {
        get
        {
            return m_SessionTimeout;
        }
        set
        {
            m_SessionTimeout = value;
        }
    }

    public virtual int MaxKeepAliveCount
    {
        get
        {
            return m_MaxKeepAliveCount;
        }
        set
        {
            m_MaxKeepAliveCount = value;
        }
    }

    public virtual int LifeTimeCount
    {
        get
        {
            return m_LifeTimeCount;
        }
        set
        {
            m_LifeTimeCount = value;
        }
    }

    public virtual OPCUASecurityMode SecurityMode
    {
        get
        {
            return m_SecurityMode;
        }
        set
        {
            m_SecurityMode = value;
        }
    }

    public virtual OPCUASecurityPolicy SecurityPolicy
    {
        get
        {
            return m_SecurityPolicy;
        }
        set
        {
            m_SecurityPolicy = value;
        }
    }

    public virtual OPCUAMessageEncoding MessageEncoding
    {
        get
        {
            return m_MessageEncoding;
        }
        set
        {
            m_MessageEncoding = value;
        }
    }

    public virtual OPCUATransportProtocol TransportProtocol
    {
        get
        {
            return m_TransportProtocol;
        }
        set
        {
            m_TransportProtocol = value;
        }
    }

    public virtual int SecurityLevel => m_SecurityLevel;

    public virtual string TransportProfile => m_TransportProfile;

    public virtual string ServerCertificate => m_ServerCertificate;

    /// <summary>
    /// Returns the stored list instance itself, so edits made through the IList affect this
    /// endpoint.
    /// </summary>
    public virtual IList<OPCUAUserTokenType> UserTokenTypes => m_UserTokenTypes;

    public virtual IMOPCUAServerApplication Server => m_ApplicationServer;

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
        // Removes this object from the finalization queue, so a finalizer, if a subclass defines
        // one, will not run after Dispose.
        GC.SuppressFinalize((object)this);
    }
}
