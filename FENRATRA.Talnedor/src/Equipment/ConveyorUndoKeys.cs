namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Keys of the conveyor values stored for undo
    /// </summary>
    internal struct ConveyorUndoKeys
    {
        /// <summary>
        /// These strings are keys into stored undo data, so renaming one breaks the link to undo
        /// entries that were already saved.
        /// </summary>
        public const string PESensorIds = "PESensorIds";
        public const string Sections = "Sections";
        public const string ExclusionNodeList = "ExclusionNodeList";
        public const string OperationMode = "OperationMode";
    }
}
