/*
 * Manages 3D views and global rendering. AddView binds a new IMView3D to an IObserver and a native
 * window handle, and RemoveView drops one. The other members switch rendering, stereo and design
 * handles, set shading and outlines, cap frame rates, manage component labels and resource
 * colours, and report frame timings.
 */
using System;

namespace FENRATRA.Talnedor
{
    public interface IRenderer
    {
        /// <summary>
        /// withAxis defaults to false when omitted.
        /// </summary>
        IMView3D AddView(IObserver observer, IntPtr hWnd, View3DType viewType, string name, bool withAxis = false);
        void RemoveView(IMView3D view);
        void Refresh();
        bool IsRenderingEnabled { get; set; }
        bool IsRenderingLocked { get; set; }
        bool IsStereoRenderingEnabled { get; set; }
        bool DesignSupportAllowed { get; set; }
        bool DesignSupportEnabled { get; set; }
        void SetDesignSupportParameters(DesignSupport_HandleSet handleSet, DesignSupport_HandleCoordinateSystemSet coordinateSystemSet, float handleScale, double snapAngleDegrees, double snapXyz, bool supportChildren);
        void SetFrameRateCap(int cap); // Sets the frame rate cap for all observers.
        void setFrameRateCapForObserver(IObserver observer, int cap); // Sets the frame rate cap for the particular observer.
        void SetPresenceTrackingProductColor(UInt32 rgb);
        /// <summary>
        /// The parameters are ref, so C# requires all six variables to be assigned before the call.
        /// </summary>
        void GetSceneBoundingBox(ref double xmin, ref double xmax, ref double ymin, ref double ymax, ref double zmin, ref double zmax);
        void SetShadingModel(ShadingModel shadingModel);
        void SetOutlineEnabled(bool enable);
        ILabel3D CreateComponentLabel(long componentId);
        void DestroyComponentLabel(ILabel3D label);
        bool AddResourceColor(IResourceColor color);
        bool RemoveResourceColor(IResourceColor color);
        int GetDefaultResourceColorMappedIndex(int index);
        bool SetDefaultResourceColorMappedIndex(int index, int mappedIndex);
        double GetLastFramePerSec();
        double GetLastMsPerFrame();
    }
}
