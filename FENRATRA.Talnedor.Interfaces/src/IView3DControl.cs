/*
 * Declares the 3D view's pointer operations, taking view x and y coordinates. They cover drag
 * modes with Ctrl and Ctrl+Shift variants, catching, moving and releasing a product, picking,
 * duplicating or releasing equipment, and screenshots.
 */
namespace FENRATRA.Talnedor
{
    public interface IView3DControl
    {
        void StartDragMode();
        void StopDragMode();
        bool CatchProduct(int x, int y);
        void MoveProduct(int x, int y);
        void ReleaseProduct(int x, int y);
        IBaseObject GetEquipment(int x, int y);
        void TakeScreenshot(IBaseEquipment equipment, string fullPathImageFile);
        void StartCtrlDragMode();
        void StopCtrlDragMode();
        void StartCtrlShiftDragMode();
        void StopCtrlShiftDragMode();
        bool DuplicateAndHoldEquipment(int x, int y);
        void ReleaseEquipment(int x, int y);
    }
}
