namespace FENRATRA.Undo
{
    using System;

    /// <summary>
    /// Object that can be undone through borad deletions (delete LHS and undo to restore, etc)
    /// </summary>
    public class UndoableBaseObject : UndoableObject
    {
        /// <summary>
        /// The Object's unique ID
        /// </summary>
        public Guid ObjectGuid;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoableBaseObject"/> class.
        /// </summary>
        /// <param name="obj">The object that is being made undoable</param>
        public UndoableBaseObject(IStorable obj) : base(obj)
        {
            // Throws if obj does not implement IBaseObject, because the as-cast yields null before
            // .Id is read.
            ObjectGuid = (obj as IBaseObject).Id;
        }

        /// <summary>
        /// Estimates the memory size of the undoable object in bytes
        /// </summary>
        /// <returns>The approximate memory size of an undoable base object</returns>
        public override long SizeInBytes() => base.SizeInBytes() + UndoHelpers.SizeOfObject(ObjectGuid);
    }
}
