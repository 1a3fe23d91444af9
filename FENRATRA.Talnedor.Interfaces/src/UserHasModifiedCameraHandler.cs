/*
 * Signals that the user changed the camera; it carries no data.
 */
namespace FENRATRA.Talnedor
{
    public delegate void UserHasModifiedCameraHandler();
}
