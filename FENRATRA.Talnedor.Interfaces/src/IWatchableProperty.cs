/*
 * Describes a watchable property: its names, description, reflection info, watchable type,
 * unmanaged name, and a user property with a user-defined flag.
 */
using System.Reflection;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{

    public interface IWatchableProperty
    {
        string Name { get; }
        string DisplayName { get; }
        string Description { get; }
        PropertyInfo PropertyInfo { get; }
        Sym3WatchableType Type { get; }
        string UnmanagedName { get; }
        IUserProperty UserProperty { get; }
        bool IsUserDefined { get; }
    }
}
