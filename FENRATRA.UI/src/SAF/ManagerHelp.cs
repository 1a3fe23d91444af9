/*
 * Opens the HTML help in a browser process by pointing it at Default_CSH.htm inside HelpDirectory
 * with a separator and text appended. The three public methods differ only in the text and
 * separator they hand to Execute, which checks the folder and file, builds the quoted URL and
 * launches the program GetDefaultBrowserPath returns.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace FENRATRA.SAF
{
    /// <summary>
    /// Description of ManagerHelp.
    /// </summary>
    internal sealed class ManagerHelp
    {
        /// <summary>
        /// Read on every call; a null value or a missing folder makes Execute throw
        /// ArgumentException.
        /// </summary>
        public static string HelpDirectory { get; set; }

        /// <summary>
        /// Opens the help system to the top of the help file hierarchy.
        /// </summary>
        public static void OpenHelp()
        {
            ManagerHelp.Execute("", "#");
        }

        /// <summary>
        /// Opens the help system to the specified entry.
        /// </summary>
        public static void OpenHelpTopic(String text)
        {
            ManagerHelp.Execute(text, "#");
        }

        /// <summary>
        /// Searches the help system for the specified text.
        /// </summary>
        public static void Search(String text)
        {
            ManagerHelp.Execute(text, "?");
        }

        private static void Execute(String text, String type)
        {
            if (!Directory.Exists(HelpDirectory))
                throw new ArgumentException("Help Directory doesn't exist. Unable to initialize the help system.");

            string dir = ManagerHelp.HelpDirectory;
            string defHelpPath = dir + Path.DirectorySeparatorChar + "Default_CSH.htm";

            if (!File.Exists(defHelpPath))
                throw new ArgumentException("Default help file doesn't exist. Unable to initialize the help system.");

            string topicString = "\"file:///" + defHelpPath + type + text + "\"";

            string strDefaultBrowser = ManagerHelp.GetDefaultBrowserPath();
            try
            {
                // Exceptions from starting the process are caught here, so once the checks above
                // pass the caller gets no error.
                Process.Start(strDefaultBrowser, topicString);
            }
            catch (System.Exception)
            {
            }
        }

        private static string GetDefaultBrowserPath()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix) return "xdg-open"; // no registry under Mono: the desktop's opener
            string key = @"http\shell\open\command";
            // Elsewhere the default value of HKEY_CLASSES_ROOT\http\shell\open\command is read and
            // reduced to its program path.
            return ManagerHelp.StringToPath((string)Registry.ClassesRoot.OpenSubKey(key, false).GetValue(null, null));
        }

        /// <summary>
        /// Example: for "\"C:\b\web.exe\" %1" the leading quote sets c to a quote and i to 1, so
        /// C:\b\web.exe is returned; unquoted text is cut at the first space, and with no match the
        /// whole string comes back.
        /// </summary>
        private static string StringToPath(string str)
        {
            char c = ' ';
            int i = 0;
            if (str[0] == '"')
            {
                c = '"';
                i = 1;
            }
            for (int j = 1; j < str.Length; j++)
            {
                if (str[j] == c)
                {
                    return str.Substring(i, j - i);
                }
            }
            return str;
        }
    }
}
