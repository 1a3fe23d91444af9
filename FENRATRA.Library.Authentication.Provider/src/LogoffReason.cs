/*
 * Values that tell logoff listeners why a session ended.
 */
namespace FENRATRA.Library.Authentication.Provider
{
    public enum LogoffReason
    {
        Unspecified,
        UserAction,
        Automatic
    }
}
