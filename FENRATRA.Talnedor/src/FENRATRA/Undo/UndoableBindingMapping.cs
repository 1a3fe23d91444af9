namespace FENRATRA.Undo
{
    using FENRATRA.Talnedor;
    using System;

    /// <summary>
    /// Represents an undoable object for a binding mapping.
    /// </summary>
    public class UndoableBindingMapping : UndoableObject
    {
        /// <summary>
        /// The Target's unique ID
        /// </summary>
        public Guid TargetGuid;

        /// <summary>
        /// Name of the property on the target that owns the binding mapping
        /// </summary>
        public string PropertyName;

        /// <summary>
        /// Zero-based index of the mapping in the collection
        /// </summary>
        public int Index;

        /// <summary>
        /// The display value to undo
        /// </summary>
        public object DisplayValue;

        /// <summary>
        /// The expression value to undo
        /// </summary>
        public object ExpressionValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoableBindingMapping"/> class.
        /// </summary>
        /// <param name="obj">OT the object that is being made undoable</param>
        /// <param name="targetGuid">The target objet unique id</param>
        /// <param name="propertyName">Property name for the target object that owns the binding mapping</param>
        /// <param name="expressionVal">Expression value</param>
        /// <param name="displayVal">Display value</param>
        /// <param name="index">Zero-based index in the mapping collection</param>
        public UndoableBindingMapping(IStorable obj, Guid targetGuid, string propertyName, object expressionVal, object displayVal, int index) : base(obj)
        {
            // Index is the position used to reinsert on undo and to remove on redo, so it must
            // still match the collection order at that time.
            this.TargetGuid = targetGuid;
            this.PropertyName = propertyName;
            this.Index = index;
            this.DisplayValue = displayVal;
            this.ExpressionValue = expressionVal;
        }

        /// <summary>
        /// Returns the estimated memory size of the object in bytes
        /// </summary>
        /// <returns>The approximate size of an undoable binding mapping</returns>
        public override long SizeInBytes() => base.SizeInBytes() + UndoHelpers.SizeOfObject(TargetGuid)
                + UndoHelpers.SizeOfObject(PropertyName) + UndoHelpers.SizeOfObject(Index)
                + UndoHelpers.SizeOfObject(DisplayValue) + 4 + UndoHelpers.SizeOfObject(ExpressionValue) + 4;
    }
}
