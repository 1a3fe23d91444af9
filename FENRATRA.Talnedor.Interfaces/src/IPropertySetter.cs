using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Describes a property to set and value to write to it.
    /// </summary>
    public interface IPropertySetter : IStorable, INotifyPropertyChanged
    {
        /// <summary>
        /// Names a property on SourceObjectType; Value must fit PropertyType.
        /// </summary>
        string PropertyName { get; }
        string PropertyDisplayName { get; }
        object Value { get; set; }
        Type SourceObjectType { get; }
        Type PropertyType { get; }
    }
}
