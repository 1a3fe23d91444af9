/*
 * Numbering starts at 1, so Sign is 2 and SignAndEncrypt is 3; zero names no member.
 */
namespace FENRATRA.Talnedor
{
    public enum OPCUASecurityMode
    {
        None = 1,
        Sign,
        SignAndEncrypt
    }
}
