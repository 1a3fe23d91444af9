namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Cross belt sorter colours, chosen by whether a belt is free or occupied.
    /// </summary>
    public interface IEquipmentTypeCrossBeltSorter : IEquipmentTypeStandard
    {
        /// <summary> Gets or sets the belt free color.</summary>
        IResourceColor BeltFreeColor { get; set; }
        /// <summary> Gets or sets the belt occupied color.</summary>
        IResourceColor BeltOccupiedColor { get; set; }
    }
}
