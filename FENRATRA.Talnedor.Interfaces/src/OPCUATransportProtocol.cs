/*
 * Lowercase names alias the three protocols, so opctcp equals OpcTcp (0).
 */
namespace FENRATRA.Talnedor
{
    public enum OPCUATransportProtocol
    {
        OpcTcp,
        Http,
        Https,
        opctcp = OpcTcp,
        http = Http,
        https = Https
    }
}
