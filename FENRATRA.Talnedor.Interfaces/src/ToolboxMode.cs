namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Which set of items the toolbox shows.
    /// </summary>
    public enum ToolboxMode
    {
        Equipment = 0,
        StandardEquipment = 1,
        Control = 2,
        None = 3,
        // Name the Designer uses for Equipment (its toolbox shows the 3D components).
        Component3d = Equipment
    }
}
