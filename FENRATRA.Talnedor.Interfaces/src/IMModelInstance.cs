namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Placed instance of a model prototype. Orientation is in degrees. After Destroy the instance
    /// should not be used. Parts can be looked up by name or by index.
    /// </summary>
    public interface IMModelInstance
    {
        /// <summary> Sets the rotations in degrees.</summary>
        /// <param name="direction">Direction in degrees</param>
        /// <param name="tilt">Tilt in degrees</param>
        /// <param name="roll">Roll in degrees</param>
        void SetOrientationDeg(double direction, double tilt, double roll);
        /// <summary> Sets the position.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        void SetPosition(double x, double y, double z);
        /// <summary> Sets the scale.</summary>
        /// <param name="scaleX">X scale</param>
        /// <param name="scaleY">Y scale</param>
        /// <param name="scaleZ">Z scale</param>
        void SetScale(double scaleX, double scaleY, double scaleZ);
        /// <summary> Sets whether visible or not.</summary>
        /// <param name="visible">visible flag</param>
        void SetVisible(bool visible);
        /// <summary> Sets whether the model can be selected or not (perform picking).</summary>
        /// <param name="selectable">Whether model can be select or not.</param>
        void SetSelectable(bool selectable);
        /// <summary> Sets the texture.</summary>
        /// <param name="texture">Texture</param>
        void SetTexture(IMTexture texture);
        /// <summary> Destroys the model instance.</summary>
        void Destroy();
        /// <summary> Sets the layer for the component.</summary>
        /// <param name="layerId">Layer identifier</param>
        void SetLayerId(uint layerId);
        /// <summary> Gets the layer for the component.</summary>
        uint GetLayerId();
        /// <summary> Gets the model part instance.</summary>
        /// <param name="partName">Part name</param>
        /// <returns>IMModelPartInstance</returns>
        IMModelPartInstance GetModelPartInstance(string partName);
        /// <summary> Gets the model part instance.</summary>
        /// <param name="index">Part index</param>
        /// <returns></returns>
        IMModelPartInstance GetModelPartInstance(int index);
    }
}
