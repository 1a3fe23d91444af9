namespace FENRATRA.Undo
{
    using FENRATRA;
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Represents a change has undone or redone - holds the previous and new values
    /// </summary>
    public class UndoableChange : IUndoableChange
    {
        /// <summary>
        /// Gets or sets the edit value with the initial value.  Also includes the editmode.
        /// </summary>
        public IUndoableEdit Before { get; set; }

        /// <summary>
        /// Gets or sets the edit value with the final value after the change.  Also includes the editmode.
        /// </summary>
        public IUndoableEdit After { get; set; }

        /// <summary>
        /// Gets the type of Edit Mode
        /// </summary>
        public UndoableEditType EditType => Before.EditType;

        /// <summary>
        /// Returns the string representation of the change
        /// </summary>
        /// <returns>String representation of the change</returns>
        public override string ToString()
        {
            // A missing Before or After shows as an empty value instead of throwing.
            return $"Old: {Before?.PropertyValue ?? ""} New: {After?.PropertyValue ?? ""}";
        }

        /// <summary>
        /// Returns the Before or After edit based on the mode
        /// </summary>
        /// <param name="mode">Undo or redo mode</param>
        /// <returns>Undoable Edit</returns>
        public IUndoableEdit GetEdit(UndoEditMode mode)
        {
            // Any mode other than Undo returns After, so Redo restores the final value.
            return mode == UndoEditMode.Undo ? this.Before : this.After;
        }

        /// <inheritdoc />
        public object GetEditValue(UndoEditMode mode)
        {
            // Throws if the chosen side was never set, for example when no After edit was
            // recorded.
            return GetEdit(mode).PropertyValue;
        }

        /// <inheritdoc />
        public long SizeInBytes()
        {
            // Both Before and After must be set here, because either one being null makes this
            // throw.
            return UndoHelpers.SizeOfObject(EditType) + Before.SizeInBytes() + After.SizeInBytes();
        }
    }
}
