namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Equipment Editor interface
    /// attach
    /// </summary>
    public interface IEquipmentEditorApplication
    {
        /// <summary>
        /// attach equipment editor to unity editor 
        /// </summary>
        /// <param name="sym3ProcessId"></param>
        void Attach(int sym3ProcessId);
    }
}
