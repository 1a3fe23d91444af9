// The resources the offline activation views use: the two pages their links open. There is no
// .resx; the pages point at this machine.
namespace FENRATRA.Talnedor.LicenseManager.Properties
{
    public static class Resources
    {
        public static string OfflineActivationURL
        {
            get { return "http://localhost/activation"; }
        }

        public static string OfflineDeactivationURL
        {
            get { return "http://localhost/deactivation"; }
        }
    }
}
