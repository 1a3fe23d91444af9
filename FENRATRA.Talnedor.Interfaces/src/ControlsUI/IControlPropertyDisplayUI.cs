namespace FENRATRA.Talnedor.ControlsUI
{
    /// <summary>
    /// Value is typed object, so the caller picks the conversion.
    /// </summary>
    public interface IControlPropertyDisplayUI : IControlUI
    {
        /// <summary>
        /// Returns the value of the object.
        /// </summary>
        object Value { get;}
    }
}
