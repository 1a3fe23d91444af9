namespace FENRATRA.Talnedor.Editors.Designer
{
    /// <summary>
    /// A polyline as the designer edits it point by point (the polyline panel's EditorPolyline).
    /// The designer's point editing is not in this code base: nothing makes one.
    /// </summary>
    public class EditorPolyline
    {
    }
}
