using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Application version parsed from "major.minor.patch.build". BuildId is not used when
    /// comparing versions.
    /// </summary>
    public struct AppVersion
    {
        /// <summary>
        /// Constructor which creates structure using value from string in form 1.2.3.bbbb
        /// </summary>
        /// <param name="versionString"></param>
        public AppVersion(string versionString)
        {
            if (versionString == null)
            {
                throw new System.ArgumentNullException("AppVersion tried to parse null version string.");
            }
            // Exactly four dot-separated parts are required. int.Parse throws FormatException or
            // OverflowException for bad numeric parts.
            string[] versionInfo = versionString.Split('.');
            if (versionInfo.Length != 4)
            {
                throw new System.FormatException("Couldn't parse version string.");
            }
            else
            {
                Major = int.Parse(versionInfo[0]);
                Minor = int.Parse(versionInfo[1]);
                Patch = int.Parse(versionInfo[2]);
                if (Major < 0 || Minor < 0 || Patch < 0)
                {
                    throw new System.FormatException("Version string is in invalid format.");
                }
                BuildId = versionInfo[3];
            }
        }

        /// <summary>
        /// Constructor which creates structure using values for each component
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="patch"></param>
        /// <param name="buildId"></param>
        public AppVersion(int major, int minor, int patch, string buildId)
        {
            if (major < 0 || minor < 0 || patch < 0)
            {
                throw new System.ArgumentException("Version number component was negative.");
            }
            Major = major;
            Minor = minor;
            Patch = patch;
            BuildId = buildId ?? throw new System.ArgumentNullException("Version buildId string was null.");
        }

        /// <summary>
        /// Major version
        /// </summary>
        public int Major { get; }

        /// <summary>
        /// Minor version.
        /// </summary>
        public int Minor { get; }

        /// <summary>
        /// Eg 1.x.0, patch2 conflict with VB.Net Constants etc
        /// </summary>
        public int Patch { get; }

        /// <summary>
        /// Build ID
        /// </summary>
        public string BuildId { get; }

        /// <summary>
        /// Checks if the current instance is earlier than, or the same as, another 
        /// specified instance.
        /// </summary>
        /// <param name="version">The AppVersion to compare this instance to.</param>
        /// <returns>True if this instance is earlier than, or the same as, the one 
        /// provided.</returns>
        public bool IsEarlierThanOrTheSameAs(AppVersion version)
        {
            if (this.Major != version.Major)
            {
                return this.Major < version.Major;
            }
            if (this.Minor != version.Minor)
            {
                return this.Minor < version.Minor;
            }
            // Equal versions return true, as do versions that differ only in BuildId. For example,
            // 1.2.3 against 1.2.3 is true, and 1.3.0 against 1.2.9 is false.
            return (this.Patch == version.Patch) || (this.Patch < version.Patch);
        }
    }
}
