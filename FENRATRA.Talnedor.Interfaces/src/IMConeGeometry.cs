namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Cone setters take integers for position, offset and degree angles, while the dimensions are
    /// doubles.
    /// </summary>
    public interface IMConeGeometry
    {
        /// <summary> Sets a position offset.</summary>
        /// <param name="offset">The offset</param>
        void SetPositionOffset(int offset);
        /// <summary> Sets the orientation angle.</summary>
        /// <param name="direction">Direction angle in degree</param>
        /// <param name="tilt">Tilt angle in degree</param>
        /// <param name="roll">Roll angle in degree</param>
        void SetOrientationDeg(int direction, int tilt, int roll);
        /// <summary> Sets the position.</summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="z">Z</param>
        void SetPosition(int x, int y, int z);
        /// <summary> Sets the dimensions.</summary>
        /// <param name="radius">Radius</param>
        /// <param name="height">Height</param>
        void SetDimensions(double radius, double height);
    }
}
