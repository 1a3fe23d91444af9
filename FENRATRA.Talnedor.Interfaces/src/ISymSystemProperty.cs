/*
 * Contracts for system properties: named base objects holding an object Value with its Type and
 * Description, a manager that creates them and finds them by name or as a list, a project manager
 * that adds typed creation, and a receiver for timed value updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    public interface ISystemPropertyUpdateReceiver
    {
        void OnSystemPropertyUpdate(int subscriberId, string propertyName, object value, long time);
    }

    public interface ISystemProperty : IBaseObject
    {
        object Value { get; set; }
        Type Type { get; set; }
        string Description { get; set; }
        bool SuspendUpdateNotification { get; set; }
    }

    public interface ISystemPropertyManager
    {
        ISystemProperty NewProperty();
        ISystemProperty GetSystemProperty(string Name);
        IList<ISystemProperty> GetSystemProperties();
    }

    public interface ISystemPropertyProjectManager : ISystemPropertyManager, IBaseManagerTable
    {
        ISystemProperty NewSystemProperty(Type type, string Name, bool systemDefined, string description);
    }
}
