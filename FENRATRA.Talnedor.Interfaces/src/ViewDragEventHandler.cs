/*
 * View mouse events, each naming the component by display and type name. Drag, pick, press and
 * release carry x and y, and press also carries a button; unpick carries neither.
 */
namespace FENRATRA.Talnedor
{
    public delegate void ViewDragEventHandler(string displayName, string componentTypeName, int x, int y);
    public delegate void ViewPickEventHandler(string displayName, string componentTypeName, int x, int y);
    public delegate void ViewPressEventHandler(string displayName, string componentTypeName, int button, int x, int y);
    public delegate void ViewReleaseEventHandler(string displayName, string componentTypeName, int x, int y);
    public delegate void ViewUnPickEventHandler(string displayName, string componentTypeName);
}
