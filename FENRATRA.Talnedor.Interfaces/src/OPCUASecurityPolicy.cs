/*
 * OPC UA security policies by name; None, at 0, is the default value.
 */
namespace FENRATRA.Talnedor
{
    public enum OPCUASecurityPolicy
    {
        None,
        Basic256,
        Basic128Rsa15
    }
}
