namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Adds visibility and a layer name to the transform, so a layer can be found by name even when
    /// it is not the current layer.
    /// </summary>
    public interface ILayerTransformation : IMLayerTransformation
    {
        /// <summary> Enable or disable visibility of a layer.</summary>
        bool Visible { get; set; }
        /// <summary> The name of this layer (i.e. the "code name") so layer can be retrieved even if it is not the current layer when components are put in this layer.</summary>
        string LayerName { get; set; }
    }
}
