namespace FENRATRA.Undo
{
    using System;

    /// <summary>
    /// Base class for undoable child objects  for an equipment 3d  object (like controlzone or logic)
    /// </summary>
    public class UndoableChildObject : UndoableObject, IUndoableChildObject
    {
        /// <summary>
        /// Gets or sets the ParentId for the object
        /// </summary>
        public Guid ParentId { get; set; }

        /// <summary>
        /// Gets or sets the ChildName for the object
        /// </summary>
        public string ChildName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoableChildObject"/> class.
        /// </summary>
        /// <param name="parentId">Unique ID of the parent in the project</param>
        /// <param name="childName">Name of the collection property that contains the child object</param>
        /// <param name="child">Child object to undo</param>
        public UndoableChildObject(Guid parentId, string childName, IStorable child) : base(child)
        {
            // ParentId locates the parent on restore; if the parent is no longer in the project,
            // restore and removal do nothing.
            this.ParentId = parentId;
            this.ChildName = childName;
        }

        /// <summary>
        /// Estimates the memory size of the undoable object in bytes
        /// </summary>
        /// <returns>The approximate memory size of an undoable child object</returns>
        public override long SizeInBytes() => base.SizeInBytes() + UndoHelpers.SizeOfObject(ParentId) + UndoHelpers.SizeOfObject(ChildName);
    }
}
