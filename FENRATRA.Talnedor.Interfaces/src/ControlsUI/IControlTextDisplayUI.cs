namespace FENRATRA.Talnedor.ControlsUI
{
    /// <summary>
    /// Value is object even though IControlTextDisplay.Value is string.
    /// </summary>
    public interface IControlTextDisplayUI : IControlUI
    {
        /// <summary>
        /// Returns the value of the object.
        /// </summary>
        object Value { get;}
    }
}
