namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Defines the different positions that a vertical sorter arm can assume.
    /// </summary>
    public enum VerticalSorterArmPosition
    {
        /// <summary>
        /// Unknown arm position.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Arm down position.
        /// </summary>
        Down,
        
        /// <summary>
        /// Arm up position.
        /// </summary>
        Up,

        /// <summary>
        /// Arm middle position.
        /// </summary>
        Middle
    }
}
