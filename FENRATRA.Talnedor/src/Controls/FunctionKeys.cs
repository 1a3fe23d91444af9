/*
 * Lists function keys F1 to F12 with consecutive values 112 to 123; None is 111, one below F1.
 */
namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// Function keys
    /// </summary>
    public enum FunctionKeys
    {
        None = 111,
        F1 = 112,
        F2 = 113,
        F3 = 114,
        F4 = 115,
        F5 = 116,
        F6 = 117,
        F7 = 118,
        F8 = 119,
        F9 = 120,
        F10 = 121,
        F11 = 122,
        F12 = 123,
    }
}
