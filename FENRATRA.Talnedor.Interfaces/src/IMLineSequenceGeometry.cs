namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Sequence of connected lines. StartAt sets the first point. MoveTo adds a line to an absolute
    /// point. MoveBy adds a line by a relative step, so StartAt(0,0,0) then MoveBy(1,0,0) ends at
    /// (1,0,0).
    /// </summary>
    public interface IMLineSequenceGeometry
    {
        /// <summary> Starts the line sequence at a new location.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        void StartAt(double x,double y,double z);
        /// <summary>  Moves the end of the line sequence to a new location creating the next line.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        void MoveTo(double x, double y, double z);
        /// <summary> Moves the end of the line sequence by a specified amount creating the next line.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        void MoveBy(double x, double y, double z);
        /// <summary> Sets the current line width.</summary>
        /// <param name="units">Linew width unit</param>
        void SetLineWidth(double units);
        /// <summary> Assigns the value to determine if edges are drawn on quad faces or not.</summary>
        /// <param name="drawAsQuads">DrawAsQuads</param>
        void SetDrawAsQuads(bool drawAsQuads);
    }
}
