using System;
using System.Drawing;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// How a 3D view renders: the default view, virtual reality, a 2D video, or omnidirectional
    /// stereo video.
    /// </summary>
    public enum View3DType
    {
        Default = 0,
        VirtualReality = 1,
        Video2D = 2,
        VideoOmniDirectionalStereo = 3,
        Edit = Default
    }

    /// <summary>
    /// 3D view shown as an application tab. It holds the camera and background color, and can
    /// locate or follow equipment and products.
    /// </summary>
    public interface IView3D : IBaseObject, IApplicationTab
    {

        /// <summary>
        /// Gets/Sets the view3d camera
        /// </summary>
        ICamera Camera { get; set; }

        /// <summary>
        /// Gets/Sets the background color of the view3d
        /// </summary>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Locate the view on the equipment
        /// </summary>
        /// <param name="equipment"></param>
        void Locate(IBaseEquipment equipment);

        /// <summary>
        /// Follows an equipment
        /// </summary>
        /// <param name="equipment"></param>
        void FollowBasicShape(IBaseEquipment equipment);

        /// <summary>
        /// Follows a product
        /// </summary>
        void FollowProduct();

        /// <summary>
        /// Gets/Sets view type
        /// </summary>
        View3DType ViewType { get; set; }

        /// <summary>
        /// The preferred bounds to launch the control
        /// </summary>
        Nullable<Rectangle> PreferredBounds { get; set; }
        /// <summary>
        /// Managed 3D view object wrapped by this tab.
        /// </summary>
        IMView3D ManagedView { get; set; }

        /// <summary>
        /// Asks the view to redraw from its current state.
        /// </summary>
        void UpdateView();
    }
}
