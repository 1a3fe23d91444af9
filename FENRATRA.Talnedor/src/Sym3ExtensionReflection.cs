/*
 * Reflection helpers that list the public instance properties of a type carrying a Templatable or
 * Overridable attribute whose flag is true. Each matching property is wrapped in a PropertyStruct,
 * which reports a name and display name either from its PropertyInfo or from strings given
 * directly. Both helpers follow the same scan and differ only in the attribute they look for.
 */
using System;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Exceptions;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    #region GlowPoint.75-DOC-2011-11-14-07-43-43.jpg

    /* START_DOCUMENTATION_SECTION

    Topic: Documentation.Sym3Core.SimulationObject.Reflection
        Summary: Extensions to Talnedor used for interacting with the .NET Framework.
    END_DOCUMENTATION_SECTION */
    #endregion
    /// <summary>
    /// Extensions to the Shared Components
    /// </summary>
    public static class Sym3ExtensionReflection
    {
        /// <summary>
        /// Get the properties of the type that are templatable
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static PropertyStruct[] TemplatableProperties(this Type type)
        {
            // A null type gives null, not an empty array, so callers must check for both.
            if (type == null)
                return null;

            PropertyInfo[] props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                BindingFlags.SetProperty | BindingFlags.GetProperty);

            List<PropertyStruct> result = new List<PropertyStruct>();

            // A property whose attributes throw while being read is skipped and the scan continues
            // with the next one.
            foreach (PropertyInfo info in props)
            {
                try
                {
                    object[] attribs = info.GetCustomAttributes(false);
                    if (attribs != null)
                    {
                        for (int i = 0; i < attribs.Length; i++)
                        {
                            // Only an attribute whose Templatable flag is true counts; one with
                            // the flag set to false leaves the property out.
                            if (attribs[i] is Sym3TemplatableAttribute)
                            {
                                if ((attribs[i] as Sym3TemplatableAttribute).Templatable)
                                {
                                    // Each qualifying attribute adds an entry, so a property with
                                    // two true attributes would appear twice.
                                    PropertyStruct property = new PropertyStruct(info);
                                    result.Add(property);
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            // Order follows the order GetProperties returned; an empty array means no property
            // qualified.
            return result.ToArray();
        }

        /// <summary>
        /// Get the properties of the type that are overridable
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static PropertyStruct[] OverridableProperties(this Type type)
        {
            // Same scan as TemplatableProperties, but selects on
            // Sym3OverridableAttribute.Overridable.
            if (type == null)
                return null;

            PropertyInfo[] props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                BindingFlags.SetProperty | BindingFlags.GetProperty);

            List<PropertyStruct> result = new List<PropertyStruct>();

            foreach (PropertyInfo info in props)
            {
                try
                {
                    object[] attribs = info.GetCustomAttributes(false);
                    if (attribs != null)
                    {
                        for (int i = 0; i < attribs.Length; i++)
                        {
                            if (attribs[i] is Sym3OverridableAttribute)
                            {
                                if ((attribs[i] as Sym3OverridableAttribute).Overridable)
                                {
                                    PropertyStruct property = new PropertyStruct(info);
                                    result.Add(property);
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Used to store properties from templatable interface
    /// </summary>
    public class PropertyStruct
    {
        /// <summary>
        /// Used for entries with no backing property; Name and DisplayName return these strings.
        /// </summary>
        public PropertyStruct(string name, string displayname)
        {
            this.name = name;
            this.displayname = displayname;
        }

        /// <summary>
        /// Used for reflected properties; the name strings stay null and both getters read from the
        /// PropertyInfo.
        /// </summary>
        public PropertyStruct(PropertyInfo propertyInfo)
        {
            this.PropertyInfo = propertyInfo;
        }

        public PropertyInfo PropertyInfo { get; private set; }

        private string name;
        public string Name
        {
            get
            {
                // A PropertyInfo takes priority over any stored name.
                if (PropertyInfo != null)
                    return PropertyInfo.Name;
                else
                    return name;
            }
        }

        private string displayname;
        public string DisplayName
        {
            get
            {
                // The display name is resolved through ReflectionSupport from the property's
                // metadata on every read.
                if (PropertyInfo != null)
                    return ReflectionSupport.GetPropertyDisplayName(PropertyInfo);
                else
                    return displayname;
            }
        }


    }
}
