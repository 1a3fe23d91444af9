/*
 * OPC UA message encodings, binary or XML; Binary, at 0, is the default.
 */
namespace FENRATRA.Talnedor
{
    public enum OPCUAMessageEncoding
    {
        Binary,
        Xml
    }
}
