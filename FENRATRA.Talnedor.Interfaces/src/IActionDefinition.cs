/*
 * Describes one kind of action by its assembly, type, name and display name, and creates action
 * instances of it, either blank or from an XML string.
 */
using System;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    public interface IActionDefinition
    {
        Assembly Assembly { get; }
        Type Type { get; }

        string Name { get; }
        string DisplayName { get; }

        IBaseAction CreateInstance();
        IBaseAction CreateInstance(string xml);
    }
}
