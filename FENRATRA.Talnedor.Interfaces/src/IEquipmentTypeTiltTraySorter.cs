namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Tilt tray sorter colours, chosen by whether a tray is free or occupied.
    /// </summary>
    public interface IEquipmentTypeTiltTraySorter : IEquipmentTypeStandard
    {
        /// <summary>  Gets or sets the tray free color.</summary>
        IResourceColor TrayFreeColor { get; set; }
        /// <summary> Gets or sets the tray occupied color.</summary>
        IResourceColor TrayOccupiedColor { get; set; }
    }
}
