using System.ComponentModel;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    // A property's unmanaged name, display name and description, read from its attributes (for
    // WatchableProperty).
    internal static class PropertyInfoExtensions
    {
        public static string GetPropertyUnmanagedName(this PropertyInfo property)
        {
            return ToolSym3ReflectionSupport.GetPropertyUnmanagedName(property);
        }

        public static string GetPropertyDisplayName(this PropertyInfo property)
        {
            return ReflectionSupport.GetPropertyDisplayName(property);
        }

        /// <summary>The [Description] of the property, else an empty text.</summary>
        public static string GetPropertyDescription(this PropertyInfo property)
        {
            var description = ReflectionSupport.GetAttribute<DescriptionAttribute>(property);
            return description != null ? description.Description : "";
        }
    }
}
