namespace FENRATRA.Undo
{
    /// <summary>
    /// One side (before or after) of an undoable property edit: the value and what kind of value it is.
    /// </summary>
    public class UndoableEdit : IUndoableEdit
    {
        public object PropertyValue { get; set; }

        public UndoableEditType EditType { get; set; }

        public int Index { get; set; }

        public long SizeInBytes()
        {
            return UndoHelpers.SizeOfObject(PropertyValue) + UndoHelpers.SizeOfObject(EditType) + UndoHelpers.SizeOfObject(Index);
        }
    }
}
