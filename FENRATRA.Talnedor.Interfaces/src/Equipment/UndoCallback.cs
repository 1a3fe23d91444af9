using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Callback delegate for handling undo operations.
    /// </summary>
    /// <param name="change">The undoable change object that contains information about the change to be undone</param>
    /// <param name="propertyName">The name of the property that was changed</param>
    /// <param name="mode">The edit mode of the undo operation</param>
    public delegate void UndoCallback(IUndoableChange change, string propertyName, UndoEditMode mode);
}
