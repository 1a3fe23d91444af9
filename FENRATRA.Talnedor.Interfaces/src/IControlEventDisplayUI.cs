namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Event display control: the UI side of an event display, passed as the sender of the actions
    /// its menu and selection run.
    /// </summary>
    public interface IControlEventDisplayUI : IControlUI
    {
    }
}
