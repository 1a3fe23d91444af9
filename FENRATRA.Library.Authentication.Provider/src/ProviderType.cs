/*
 * Kinds of authentication backend: Windows domain, machine or ADAM stores, or the FENRATRA
 * service, basic and database stores.
 */
namespace FENRATRA.Library.Authentication.Provider
{
    public enum ProviderType
    {
        NotSpecified = 0,
        WindowsDomain,
        WindowsMachine,
        WindowsADAM,
        FENRATRAAuthenticationService,
        FENRATRAAuthenticationBasic,
        FENRATRAAuthenticationDatabase
    }
}
