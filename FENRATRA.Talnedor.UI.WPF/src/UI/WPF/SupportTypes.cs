using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using FENRATRA.Attributes;

namespace FENRATRA
{
    /// <summary>Makes the placeholder objects that selectors list for "no object" or "default".</summary>
    internal static class Factory
    {
        /// <summary>An object of no project whose name (and text) is the one given.</summary>
        public static IBaseObject CreateNullObject(string name)
        {
            return new NullObject(name);
        }

        private class NullObject : BaseObject
        {
            public NullObject(string name)
                : base(null)
            {
                Name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }

    /// <summary>Folders the program works in.</summary>
    internal static class ToolFileSystem
    {
        /// <summary>A new empty folder under the user's temporary folder; created when asked.</summary>
        public static string GetTempFolder(bool create)
        {
            string folder = Path.Combine(Path.GetTempPath(), "FENRATRA", Guid.NewGuid().ToString("N"));
            if (create)
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>Deletes the folder and all it holds, read-only files included.</summary>
        public static void DeleteReadOnlyDirectory(string folder)
        {
            if (!Directory.Exists(folder)) return;
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(folder, true);
        }
    }
}

namespace FENRATRA.Talnedor
{
    /// <summary>Reflection over the project's object types.</summary>
    internal static class ExtensionsReflection
    {
        /// <summary>The public properties of the type that bindings may drive (marked Sym3Bindable).</summary>
        public static PropertyInfo[] AnimatableProperties(this Type type)
        {
            if (type == null) return new PropertyInfo[0];
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetCustomAttributes(typeof(Sym3BindableAttribute), true).Cast<Sym3BindableAttribute>().Any(a => a.Bindable))
                .ToArray();
        }
    }
}

namespace FENRATRA.Talnedor.Localize
{
    /// <summary>The interface texts named by key (each key is its property's name).</summary>
    public static class Language
    {
        public static string StringAdvanced => LanguageService.Instance[nameof(StringAdvanced)];
        public static string StringBeam => LanguageService.Instance[nameof(StringBeam)];
        public static string StringGeometry => LanguageService.Instance[nameof(StringGeometry)];
        public static string StringIndicators => LanguageService.Instance[nameof(StringIndicators)];
        public static string StringOperation => LanguageService.Instance[nameof(StringOperation)];
        public static string StringUserProperties => LanguageService.Instance[nameof(StringUserProperties)];
        public static string StringVisual => LanguageService.Instance[nameof(StringVisual)];
    }
}

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>Orders macros by the column clicked (Name or MacroType), toggling the column's direction.</summary>
    public class MacroComparer : IComparer
    {
        private readonly string property;
        private readonly int direction;

        public MacroComparer(DataGridColumn column)
        {
            ListSortDirection sortDirection = column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            column.SortDirection = sortDirection;
            direction = sortDirection == ListSortDirection.Ascending ? 1 : -1;
            property = column.SortMemberPath;
        }

        public int Compare(object x, object y)
        {
            return string.Compare(ValueOf(x), ValueOf(y), StringComparison.CurrentCultureIgnoreCase) * direction;
        }

        private string ValueOf(object macro)
        {
            if (string.IsNullOrEmpty(property)) return null;
            return macro?.GetType().GetProperty(property)?.GetValue(macro, null)?.ToString();
        }
    }

    /// <summary>Checks the display parameters of a rack, the text its component draws the rack by.</summary>
    public static class RackDisplayParametersVerifier
    {
        /// <summary>
        /// The problems found in the text, one message each; the rack's component takes any text, so
        /// none is found.
        /// </summary>
        public static string[] Verify(string displayParameters)
        {
            return new string[0];
        }
    }
}

namespace FENRATRA.Talnedor.UI.WPF.Converters
{
    /// <summary>The four numbers of an IPv4 address.</summary>
    public class IPAddress
    {
        public int IP1 { get; set; }
        public int IP2 { get; set; }
        public int IP3 { get; set; }
        public int IP4 { get; set; }

        public override string ToString()
        {
            return IP1 + "." + IP2 + "." + IP3 + "." + IP4;
        }
    }

    internal static class Native
    {
        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
