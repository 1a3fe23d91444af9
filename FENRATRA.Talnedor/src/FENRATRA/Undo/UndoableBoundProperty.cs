namespace FENRATRA.Undo
{
    using FENRATRA.Talnedor;
    using System;

    /// <summary>
    /// Object that can be undone through borad deletions (delete LHS and undo to restore, etc)
    /// </summary>
    public class UndoableBoundProperty : UndoableObject
    {
        /// <summary>
        /// The Target's unique ID
        /// </summary>
        public Guid TargetGuid;

        /// <summary>
        /// Name of the property on the target to bind
        /// </summary>
        public string PropertyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoableBoundProperty"/> class.
        /// </summary>
        /// <param name="obj">The object that is being made undoable</param>
        public UndoableBoundProperty(IStorable obj) : base(obj)
        {
            // Both casts below must succeed; any IStorable that is not an IBoundProperty with an
            // IBaseObject target throws here.
            var boundProperty = (obj as IBoundProperty);

            // Only the target's Id and the property name are kept, so restoring needs the target
            // to still exist in the project.
            TargetGuid = (boundProperty.TargetObject as IBaseObject).Id;
            PropertyName = boundProperty.Property.Name;
        }

        /// <summary>
        /// Estimates the memory size of the undoable object in bytes
        /// </summary>
        /// <returns>The approximate memory size of an undoable base object</returns>
        public override long SizeInBytes() => base.SizeInBytes() + UndoHelpers.SizeOfObject(TargetGuid)
                + UndoHelpers.SizeOfObject(PropertyName);
    }
}
