namespace FENRATRA.Undo
{
    using FENRATRA.Undo;
    using System.Linq;

    /// <summary>
    /// Represents an undoable object that contains a serialized row/collection item
    /// </summary>
    public abstract class UndoableObject : IUndoableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoableObject"/> class.
        /// </summary>
        /// <param name="obj">Object from which to set the ID from</param>
        public UndoableObject(IStorable obj)
        {
            // The XML snapshot is taken at construction, so later changes to obj are not reflected
            // in the stored state.
            Xml = obj.ToXmlString();
        }

        /// <summary>
        /// Gets or sets the XML string that represents store item's data
        /// </summary>
        public string Xml { get; set; }

        /// <summary>
        /// Returns the string representation of the undoable object
        /// </summary>
        /// <returns>String representation of undoable object</returns>
        public override string ToString()
        {
            return this.Xml;
        }

        /// <summary>
        /// Estimates the memory size of the undoable object in bytes
        /// </summary>
        /// <returns>The approximate memory size of an undoable object</returns>
        public virtual long SizeInBytes() => UndoHelpers.SizeOfObject(Xml);
    }
}
