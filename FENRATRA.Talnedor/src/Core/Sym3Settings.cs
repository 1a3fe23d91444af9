/*
 * Reads per-product settings from an XML file under the user's roaming application data folder,
 * and finds the path of an external file-comparison executable. The static GetComparisonToolPath
 * maps a file's extension to a product, loads that product's settings.xml and prefers a configured
 * tool path over a default found under Program Files. Every GetSetting call reloads the file, so
 * the cached document is always the one for the product last asked for. Load and lookup failures
 * are swallowed and show up as null or empty results, never as exceptions.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;

using FENRATRA;

namespace FENRATRA.Talnedor.Core
{
    public class Sym3Settings
    {
        /// <summary>
        /// Chooses which product subfolder LoadSettings reads from.
        /// </summary>
        public enum Sym3Product { Designer, Integrator, Operator }

        /// <summary>
        /// Null until a load succeeds; each successful LoadSettings replaces it.
        /// </summary>
        private XDocument _settingsXml;

        /// <summary>
        /// Returns the text of the first element the XPath matches, or null when loading fails,
        /// nothing matches or the expression throws.
        /// </summary>
        public string GetSetting(string xPath, Sym3Product origin)
        {
            XElement ele = null;
            try
            {
                if( LoadSettings(origin) )
                    ele = _settingsXml.XPathSelectElement( xPath );
            }
            catch (Exception)
            {
            }

            return ele?.Value;
        }

        public static string GetDefaultComparisonTool()
        {
            string winMergePath = "";
            try
            {
                // On 64-bit Windows this is the x86 Program Files folder, otherwise the ordinary
                // one.
                var programFile = Environment.Is64BitOperatingSystem
                    ? Environment.GetEnvironmentVariable("ProgramFiles(x86)")
                    : Environment.GetEnvironmentVariable("ProgramFiles");

                // A missing environment variable makes Path.Combine throw, which the empty catch
                // turns into an empty result.
                string tempPath = Path.Combine(programFile, @"WinMerge\WinMergeU.exe");
                // Returns an empty string, not null, when the executable is absent.
                winMergePath = File.Exists(tempPath) ? tempPath : "";
            }
            catch
            {
            }

            return winMergePath;
        }

        /// <summary>
        /// Builds a fresh instance per call, so nothing loaded here is shared with other callers.
        /// </summary>
        public static string GetComparisonToolPath(string filename)
        {
            var settings = new Sym3Settings();
            var product = GetProductType(filename);
            return settings.GetComparisonToolPath(product);
        }

        private bool LoadSettings(Sym3Product origin)
        {
            try
            {
                string productDirectory = "settings.xml";
                string globalSettingsFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // No default branch: a value outside the three cases leaves the path at the
                // application data root.
                switch (origin)
                {
                    case Sym3Product.Designer:
                        globalSettingsFilePath = Path.Combine(globalSettingsFilePath, @"Talnedor\Talnedor Designer");
                        break;
                    case Sym3Product.Integrator:
                        globalSettingsFilePath = Path.Combine(globalSettingsFilePath, @"Talnedor\Talnedor Integrator");
                        break;
                    case Sym3Product.Operator:
                        globalSettingsFilePath = Path.Combine(globalSettingsFilePath, @"Talnedor\Talnedor Operator");
                        break;
                }
                string userSettingsFilePath = Path.Combine(globalSettingsFilePath, productDirectory);

                // On failure this returns false and GetSetting skips the XPath query.
                _settingsXml = XDocument.Load(userSettingsFilePath);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private string GetComparisonToolPath(Sym3Product product)
        {
            // The default is looked up first, even when a configured path is then returned
            // instead.
            string winMergePath = GetDefaultComparisonTool();
            // The path is relative to the document, so it expects a root Settings element with
            // nested Advanced, Advanced and ComparisonToolExecutablePath elements.
            string userDefinedPath = GetSetting("./Settings/Advanced/Advanced/ComparisonToolExecutablePath", product);

            // A configured path wins without any File.Exists check; only the default is checked.
            if (!userDefinedPath.IsNullOrEmpty())
            {
                return userDefinedPath;
            }
            return winMergePath;
        }

        private static Sym3Product GetProductType(string filename)
        {
            // Matching is case-insensitive, so "line.S3O" gives ".s3o" and the Operator product.
            switch (Path.GetExtension(filename).ToLower())
            {
                case ".s3i":
                    return Sym3Product.Integrator;
                case ".s3o":
                    return Sym3Product.Operator;
                case ".s3d":
                    return Sym3Product.Designer;
                default:
                    // Unknown extensions, or none at all, fall back to the Integrator settings.
                    return Sym3Product.Integrator;
            }
        }
    }
}
