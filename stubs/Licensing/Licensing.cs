// Stand-in for the licence library the code calls (Bcsl46Wrapper, ToolProductActivation).
// The real library is a vendor product that is not available here. This stand-in always refuses:
// every audit fails, no module flag is set, and every activation, installation or return is turned
// down. No key, setting or date passes any check.
using System;

namespace FENRATRA
{
    /// <summary>Licence audit facade: no licence is ever present.</summary>
    public sealed class Bcsl46Wrapper
    {
        private static readonly Bcsl46Wrapper instance = new Bcsl46Wrapper();

        private Bcsl46Wrapper()
        {
        }

        public static Bcsl46Wrapper Instance
        {
            get { return instance; }
        }

        public bool Audit_License(out string message)
        {
            message = ToolProductActivation.Refusal;
            return false;
        }

        public bool Check_Flags(long moduleNumber)
        {
            return false;
        }
    }

    /// <summary>Product activation facade: nothing is activated and nothing can be.</summary>
    public class ToolProductActivation
    {
        internal const string Refusal = "No licence: the licensing service is not available.";

        public string Version
        {
            get { return "0"; }
        }

        public string InstallationID
        {
            get { return ""; }
        }

        public string ComputerID
        {
            get { return ""; }
        }

        public string LicenceStatus
        {
            get { return "No License."; }
        }

        public string LicenceMsg
        {
            get { return Refusal; }
        }

        public string PeriodType
        {
            get { return ""; }
        }

        public int LicencePeriod
        {
            get { return 0; }
        }

        public bool Audit_Licence(out string message)
        {
            message = Refusal;
            return false;
        }

        public int Check_Flags(long moduleNumber)
        {
            return 0;
        }

        public int GetActivationMethod()
        {
            return 0;
        }

        public bool Internet_Activate(string activationCode)
        {
            throw new ApplicationException("Activation refused: " + Refusal);
        }

        public bool Install_Licence(string unlockCode)
        {
            throw new ApplicationException("Installation refused: " + Refusal);
        }

        public bool Return_Licence(string activationCode)
        {
            throw new ApplicationException("Return refused: " + Refusal);
        }

        public bool Remove_Licence(ref string message)
        {
            message = Refusal;
            return false;
        }

        public bool ExportLicence(string activationCode, out string message)
        {
            message = Refusal;
            return false;
        }
    }
}
