using System;
using System.Collections;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// User defined types can use this inE order to undo(delete) collection items, like "Select". interface.
    /// </summary>
    public interface IUndoSerializable
    {
        /// <summary>
        /// Called by undo/redo manager to serialize the list. Self-serialization.
        /// </summary>
        /// <param name="list">IList to serialize</param>
        /// <returns>String containing serialized list</returns>
        string SerializeList(IList list);

        /// <summary>
        /// Called by undo/redo manager in order to create new collection items
        /// based on previously serialized list. Self-de-serialization
        /// </summary>
        /// <param name="project">ISym3Project</param>
        /// <param name="xml">String containing serialized list</param>
        /// <param name="list">IList to add the items to</param>
        void DeserializeList(ISym3Project project, string xml, IList list);
    }
}
