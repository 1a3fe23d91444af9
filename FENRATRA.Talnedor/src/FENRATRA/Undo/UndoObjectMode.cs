namespace FENRATRA.Undo
{
    /// <summary>
    /// The kind of change recorded for an undo object
    /// </summary>
    public enum UndoObjectMode
    {
        /// <summary>
        /// These numeric values are explicit. Keep them stable if modes are stored by value.
        /// </summary>
        Add = 0,
        Delete = 1,
    }
}
