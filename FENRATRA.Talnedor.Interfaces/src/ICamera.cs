/*
 * Camera settings held as a base object: a target, a projection type, an ortho-in-top-view flag, a
 * menu, rotate, scale and translate values for each axis, an angle, a distance, and flags that
 * block rotation, translation or zoom. It also keeps per-layer transformations in an observable
 * collection and a list of layer numbers. Methods show or hide layers by name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    public interface ICamera : IBaseObject
    {
        string Target { get; set; }

        ProjectionType Projection { get; set; }

        bool OrthoInTopViewOnly { get; set; }

        IResourceMenu Menu { get; set; }

        bool BlockRotation { get; set; }
        bool BlockTranslation { get; set; }
        bool BlockZoom { get; set; }

        ObservableCollection<ILayerTransformation> Transforms { get; }

        double RotateX { get; set; }
        double RotateY { get; set; }
        double RotateZ { get; set; }

        double ScaleX { get; set; }
        double ScaleY { get; set; }
        double ScaleZ { get; set; }

        double TranslateX { get; set; }
        double TranslateY { get; set; }
        double TranslateZ { get; set; }

        double Angle { get; set; }

        double Distance { get; set; }

        List<uint> Layers { get; }

        IView3DData ViewData { get; set; }

        // Layer level methods
        ILayerTransformation GetLayerTransform(ILayer layer);
        void ShowOnlyLayer(string layerName);
        void ShowHideLayer(string layerName, bool visible);
        void ShowAllLayers();
        void HideAllLayers();
    }
}
