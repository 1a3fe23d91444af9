using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// One property/value pair inside a template. PropertyType and PropertyDisplayName describe the
    /// target property, and Template points back to the owning template.
    /// </summary>
    public interface ITemplateSetter : IStorable, INotifyPropertyChanged
    {
        /// <summary>
        /// Get the property name
        /// </summary>
        string PropertyName { get; }

        /// <summary>
        /// Get the property display name
        /// </summary>
        string PropertyDisplayName { get; }

        /// <summary>
        /// Get/Set the value
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Get the parent template
        /// </summary>
        ITemplate Template { get; }

        /// <summary>
        /// Get the property type
        /// </summary>
        Type PropertyType { get; }
    }
}
