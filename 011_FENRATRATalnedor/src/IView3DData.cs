namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Camera placement of a 3D view: rotation about each axis, view angle, scale, translation and
    /// distance from the target.
    /// </summary>
    public interface IView3DData
    {
        double RotateX { get; set; }
        double RotateY { get; set; }
        double RotateZ { get; set; }
        double Angle { get; set; }
        double ScaleX { get; set; }
        double ScaleY { get; set; }
        double ScaleZ { get; set; }
        double TranslateX { get; set; }
        double TranslateY { get; set; }
        double TranslateZ { get; set; }
        double Distance { get; set; }
    }
}
