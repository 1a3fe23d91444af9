namespace FENRATRA.Talnedor.ControlsUI
{
    /// <summary>
    /// Value is a get-only object; readers cast or convert it.
    /// </summary>
    public interface IControlNumericDisplayUI : IControlUI
    {
        /// <summary>
        /// Returns the value of the object.
        /// </summary>
        object Value { get;}
    }
}
