/*
 * 3D view control UI that centers on a target, follows a product, locks, unlocks or blocks
 * rotation, translation and zoom, exposes view data, and signals selection changes.
 */
using FENRATRA.Talnedor.Controls;
using System.Windows.Media.Media3D;

namespace FENRATRA.Talnedor
{
    public interface IControlView3DUI : IControlUI
    {
        void CenterTarget( object caller = null );
        IView3DData Matrix { get; set; }
        event SelectionChangedDelegate SelectionChanged;
        void FollowProduct();
        void LockView();
        void UnlockView();
        void BlockView(bool bRotate, bool bTranslate, bool bZoom);
    }
}
