using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Represents an action that can be performed on an object.
    /// </summary>
    public interface IObjectAction
    {
        /// <summary>
        /// Gets object type the action is aplicable for.
        /// </summary>
        Type ObjectType { get; }

        /// <summary>
        /// Gets the action display name.
        /// </summary>
        string ActionDisplayName { get; }

        /// <summary>
        /// Icons are typed as object so WinForms and WPF hosts can each supply their own image
        /// type.
        /// </summary>
        object ActionIcon16 { get; }
        object ActionIcon32 { get; }
    }
}
