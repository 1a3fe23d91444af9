namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Represents a runtime form in the framework
    /// </summary>
    public interface IRuntimeWindow : IRuntimeContainer, ICallerHolder
    {
        /// <summary>
        /// Interface to the view representation at runtime.
        /// </summary>
        IWindow Window { get; }
        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        int X { get; set; }
        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        int Y { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; set; }
    }
}
