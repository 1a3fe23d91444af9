/*
 * Attribute whose description text serves as a resource key, replaced on first read by the string
 * found via the given type's static ResourceManager and Culture properties.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace FENRATRA.Attributes;
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public sealed class Sym3LocalizableDescriptionAttribute(string description, Type resourcesType) :
    DescriptionAttribute(description)
{
    private readonly Type _resourcesType = resourcesType;

    private bool _isLocalized;

    public override string Description
    {
        get
        {
            if (!_isLocalized)
            {
                ResourceManager? manager = _resourcesType.InvokeMember("ResourceManager",
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                    null, null, []) as ResourceManager;
                CultureInfo? culture = _resourcesType.InvokeMember("Culture",
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                    null, null, []) as CultureInfo;
                // Set before the lookup, so the lookup runs only once; a null manager leaves the
                // key as the description.
                _isLocalized = true;
                if (manager is not null)
                {
                    // The key is overwritten with the result; a null culture means the current UI
                    // culture.
                    DescriptionValue = manager.GetString(DescriptionValue, culture);
                }
            }

            return DescriptionValue;
        }
    }
}
