/*
 * Declares a stored reference to one watched property: the object, its id and type name, the
 * property name, an unmanaged name and a watchable type.
 */
using System;
using FENRATRA.Talnedor;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    public interface IWatchableData : IStorable
    {
        IBaseObject WatchedObject { get; set; }
        string WatchedPropertyName { get; set; }
        string WatchedObjectTypeName { get; set; }
        string UnmanagedName { get; set; }
        Nullable<Guid> WatchedObjectId { get; set; }
        Sym3WatchableType WatchedType { get; set; }
    }
}
