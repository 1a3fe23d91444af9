/*
 * Delegates for an application tab event with an extra argument, and for a window event.
 */
namespace FENRATRA.Talnedor
{
    public delegate void TabEventHandler(IApplicationTab tab, object arg);
    public delegate void WindowEventHandler(IWindow window);
}
