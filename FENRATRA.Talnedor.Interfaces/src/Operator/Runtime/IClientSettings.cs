namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Exposes methods for the configuration of the client visual behavior
    /// </summary>
    [ApiDoc]
    public interface IClientSettings
    {
        /// <summary>
        /// Sets the 3D frame rate.
        /// </summary>
        void Set3DFrameRate(int rate);

        /// <summary>
        /// Enables/Disables the 3D rendering
        /// </summary>
        bool Is3DRenderingEnabled { get; set; }

        /// <summary>
        /// Locks/unlocks the 3D rendering.
        /// If you lock it, you will not be able to restart it until you unlock it.
        /// </summary>
        bool Is3DRenderingLocked { get; set; }

        /// <summary>
        /// Enables/Disables the 3D stereo rendering
        /// </summary>
        bool Is3DStereoRenderingEnabled { get; set; }

        /// <summary>
        /// Sets the 3D shading model.
        /// </summary>
        /// <param name="shadingModel">The shading model.</param>
        void SetShadingModel(ShadingModel shadingModel);

        /// <summary>
        /// Enables/Disables the 3D outline
        /// </summary>
        void SetOutlineEnabled(bool enable);
    }
}
