/*
 * OPC UA user identity token kinds, numbered Anonymous (0) through IssuedToken (3).
 */
namespace FENRATRA.Talnedor
{
    public enum OPCUAUserTokenType
    {
        Anonymous,
        UserName,
        Certificate,
        IssuedToken
    }
}
