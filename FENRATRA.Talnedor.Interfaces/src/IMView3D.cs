/*
 * Declares the contract for one 3D view. It picks components and points under screen positions,
 * finds components inside a region, and steers the camera by angle, matrix, zoom, rotation and
 * movement. It also chooses layers and their transformations, drags products and equipment, and
 * raises pick, press, drag and camera events. Center uses View3DPoint through the alias rather
 * than a WPF type. Renderer leads back to the IRenderer whose AddView produces views.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Point3D = FENRATRA.Talnedor.View3DPoint; // not WPF's Point3D: a view must load under Mono

namespace FENRATRA.Talnedor
{
    public interface IMView3D
    {
        IMComponent3D Pick(int wx, int wy);

        /// <summary>
        /// Takes no position, so the point it reports comes from state the view holds rather than
        /// from its arguments; PickedComponent likewise reads that state.
        /// </summary>
        void GetPickedPoint(out double x, out double y, out double z);

        void GetPickedPointLocalCoordinates(IMComponent3D component, out double x, out double y, out double z);

        IMComponent3D PickedComponent
        {
            get;
        }

        bool BackgroundPickingEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The two coordinate pairs bound the search, and the flags decide whether transient and
        /// partial matches are included.
        /// </summary>
        List<IMComponent3D> FindComponents(int wx0, int wy0, int wx1, int wy1, bool includeTransient, bool includePartial);
        IView3DData Matrix
        {
            get;
            set;
        }
        string ViewName
        {
            get;
            set;
        }
        Point3D Center
        {
            get;
            set;
        }

        void SetAngle(int t, double h);
        /// <summary>
        /// Leaving out the second argument passes true, so callers that give only a projection type
        /// get orthoInTopViewOnly behaviour.
        /// </summary>
        void SetProjectionType(int projectionType, bool orthoInTopViewOnly = true);
        void SetLayers(List<uint> layers);
        List<uint> GetLayers();
        void SetLayerTransformations(List<IMLayerTransformation> list, bool animate);
        List<IMLayerTransformation> GetLayerTransformations();
        bool Animated
        {
            get;
            set;
        }
        IRenderer Renderer
        {
            get;
        }
        void EnableManipulator();
        void DisableManipulator();
        void BlockManipulator(bool bRotate, bool bTranslate, bool bZoom);
        /// <summary>
        /// Both this and PlaneIntersect take a screen position and return three doubles through out
        /// parameters; only Unproject takes the extra double d.
        /// </summary>
        void Unproject(int wx, int wy, double d, out double x, out double y, out double z);
        void PlaneIntersect(int wx, int wy, out double x, out double y, out double z);
        void SetBackgroundColor(int r, int g, int b, int a);
        Color BackgroundColor
        {
            get;
            set;
        }
        void FollowProduct();
        bool DragMode
        {
            get;
            set;
        }
        bool IsCaughtProductInHold
        {
            get;
        }
        void ZoomToPicked();
        void ZoomToComponents(List<IMComponent3D> components);
        void ZoomTo(double centreX, double centreY, double centreZ, double radius);
        /// <summary>
        /// Takes eleven doubles in order: a position, a rotation per axis, a scale per axis, then
        /// angle and distance.
        /// </summary>
        void SetMatrix(double x, double y, double z, double rotatex, double rotatey, double rotatez, double scalex, double scaley, double scalez, double angle, double distance);
        void ZoomToExtent();

        void ZoomIn(float x, float y, int width, int height);
        void ZoomOut(float x, float y, int width, int height);


        bool IsSameAs(IMView3D view);

        void RotateLeft();

        void RotateRight();

        void RotateUp();

        void RotateDown();

        void ZoomIn();

        void ZoomOut();

        void MoveForward();

        void MoveBackward();

        void MoveLeft();

        void MoveRight();

        void MoveUp();

        void MoveDown();

        // Mouse events.
        event ViewPickEventHandler OnViewPick;
        event ViewUnPickEventHandler OnViewUnPick;
        event ViewPressEventHandler OnViewPress;
        event ViewReleaseEventHandler OnViewRelease;
        event ViewDragEventHandler OnViewDrag;
        event UserHasModifiedCameraHandler OnUserHasModifiedCamera;

        // Product drag and drop methods
        void CatchProduct(IMComponent3D product, int x, int y);
        void ReleaseProduct(IMComponent3D product, int x, int y);
        /// <summary>
        /// Extends the two-coordinate release with a target component, a three-double position and
        /// dropInMiddle, which is false when omitted.
        /// </summary>
        void ReleaseProduct(IMComponent3D product, IMComponent3D targetComponent, int wx, int wy, double x, double y, double z, bool dropInMiddle = false);
        bool DragProduct(IMComponent3D product, int x, int y);

        // Get the graphics context
        IntPtr GetGraphicsContextInterface();

        bool CtrlDragMode
        {
            get;
            set;
        }

        bool CtrlShiftDragMode
        {
            get;
            set;
        }

        /// <summary>
        /// Holding takes a list of equipment, while ReleaseEquipment takes one item with both
        /// screen and three-double positions.
        /// </summary>
        void HoldEquipment(List<IMComponent3D> equipment, int x, int y);
        void ReleaseEquipment(IMComponent3D equipment, int wx, int wy, double x, double y, double z);
    }
}
