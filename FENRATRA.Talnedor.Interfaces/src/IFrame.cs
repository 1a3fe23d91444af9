namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Frame geometry is in integer units, and the frame loads DefaultWindow.
    /// </summary>
    public interface IFrame : IBaseObject
    {
        /// <summary> Width.</summary>
        int Width { get; set; }
        /// <summary> Height.</summary>
        int Height { get; set; }
        /// <summary> X position.</summary>
        int X { get; set; }
        /// <summary> Y position.</summary>
        int Y { get; set; }
        /// <summary> Default window that will be loaded in the frame.</summary>
        IWindow DefaultWindow { get; set; }
    }
}
