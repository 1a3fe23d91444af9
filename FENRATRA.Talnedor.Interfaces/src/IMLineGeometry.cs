namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A single line segment from (x0,y0,z0) to (x1,y1,z1) with a width.
    /// </summary>
    public interface IMLineGeometry
    {
        /// <summary> Set the start and end points of a line.</summary>
        /// <param name="x0">Start point x position</param>
        /// <param name="y0">Start point y position</param>
        /// <param name="z0">Start point z position</param>
        /// <param name="x1">End point x position</param>
        /// <param name="y1">End point y position</param>
        /// <param name="z1">End point z position</param>
        void SetCoordinates(double x0, double y0, double z0, double x1, double y1, double z1);
        /// <summary> Sets the current line width.</summary>
        /// <param name="units">Line with unit</param>
        void SetLineWidth(double units);
    }
}
