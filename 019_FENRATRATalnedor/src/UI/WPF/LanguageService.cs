using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;

namespace FENRATRA
{
    /// <summary>
    /// The user interface texts, by key ("StringKinematics" …). Init names an assembly and the
    /// resources in it that hold the texts of each culture; a key no resource holds is shown in
    /// its plainest form, the words of the key itself ("StringKinematics" gives "Kinematics").
    /// </summary>
    public class LanguageService
    {
        private const string KeyPrefix = "String";

        private static readonly LanguageService instance = new LanguageService();

        private ResourceManager resources;

        public static LanguageService Instance
        {
            get { return instance; }
        }

        /// <summary>The text of the key in the current UI culture.</summary>
        public string this[string key]
        {
            get { return Get(key); }
        }

        /// <summary>The culture texts are read in; null for the current UI culture.</summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Reads the texts from the resources named baseName in the assembly file (a path, or a
        /// file name in the program's folder). False, and texts from the keys, when either is
        /// missing.
        /// </summary>
        public bool Init(string assemblyFile, string baseName)
        {
            resources = null;
            string path = assemblyFile;
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile);
            }
            if (!File.Exists(path))
            {
                return false;
            }
            var assembly = Assembly.LoadFrom(path);
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (name == baseName + ".resources")
                {
                    resources = new ResourceManager(baseName, assembly);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The text of the key; a key without one gives the words of the key.</summary>
        public string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            string text = null;
            try
            {
                text = resources?.GetString(key, Culture);
            }
            catch (MissingManifestResourceException)
            {
            }
            return text ?? TextOfKey(key);
        }

        /// <summary>
        /// The words of a key: without its "String" prefix and any trailing digits, a space before
        /// each capital that follows a small letter or digit ("StringAddSection2" gives "Add Section").
        /// </summary>
        public static string TextOfKey(string key)
        {
            string name = key.StartsWith(KeyPrefix, StringComparison.Ordinal) && key.Length > KeyPrefix.Length ? key.Substring(KeyPrefix.Length) : key;
            name = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            if (name.Length == 0)
            {
                return key;
            }
            var text = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (i > 0 && char.IsUpper(c) && (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1])))
                {
                    text.Append(' ');
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }
}
