/*
 * A 3D view control that is also a container. Its camera can be set as a property or through
 * SetCamera, whose caller argument defaults to null. Flags lock the view or block rotation,
 * translation and zoom.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlView3D : IControlLogic, IControlContainer
    {
        ICamera Camera { get; set; }
        string CameraTarget { get; }
        IResourceColor BackgroundColor { get; set; }
        void SetCamera(ICamera camera, object caller = null);
        bool TooltipEnabled { get; set; }
        bool Locked { get; set; }
        bool BlockRotation { get; set; }
        bool BlockTranslation { get; set; }
        bool BlockZoom { get; set; }
    }
}
