namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Colour scheme for conveyor lines, with one resource colour for each running state: stopped,
    /// running forward and running backward.
    /// </summary>
    public interface IEquipmentTypeConveyor : IEquipmentTypeStandard
    {
        /// <summary> Gets or sets the line stopped color.</summary>
        IResourceColor LineStoppedColor { get; set; }
        /// <summary> Gets or sets the line running forward color.</summary>
        IResourceColor LineRunningForwardColor { get; set; }
        /// <summary> Gets or sets the line running backward color.</summary>
        IResourceColor LineRunningBackwardColor { get; set; }
    }
}
