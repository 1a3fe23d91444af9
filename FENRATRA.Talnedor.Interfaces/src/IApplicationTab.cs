/*
 * Tab contract with Open, a Close that returns a bool, an opened flag, and events for opened,
 * closing and closed.
 */
namespace FENRATRA.Talnedor
{
    public interface IApplicationTab
    {
        bool IsOpened { get; }

        event TabEventHandler OnTabOpened;
        event TabEventHandler OnTabClosed;
        event TabEventHandler OnTabClosing;

        void Open();
        bool Close();
    }
}
