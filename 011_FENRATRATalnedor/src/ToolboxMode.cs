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
        None = 3
    }
}
