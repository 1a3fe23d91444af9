using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Factory for graphics contexts, prototypes, geometry and textures. Each context and texture
    /// has a matching Delete method. Model files are 3DS.
    /// </summary>
    public interface IMSceneGraph
    {
        /// <summary> Creates the context.</summary>
        /// <param name="hWnd">The Windows handle</param>
        IMGraphicsContext CreateGraphicsContext(IntPtr hWnd);
        /// <summary> Deletes the context.</summary>
        /// <param name="context">Graphics context</param>
        void DeleteGraphicsContext(IMGraphicsContext context);
        /// <summary> Loads the model prototype.</summary>
        /// <param name="fileName">3DS Model file name</param>
        /// <param name="partName">Part name</param>
        /// <returns>IMModelPrototype</returns>
        IMModelPrototype LoadModelPrototype(string fileName, string partName);
        /// <summary> Loads the model prototype and split parts.</summary>
        /// <param name="fileName">3DS Model file name</param>
        /// <returns>IMModelPrototype</returns>
        IMModelPrototype LoadModelPrototypeAndSplitParts(string fileName);
        /// <summary> Creates the model prototype.</summary>
        /// <returns>IMModelPrototype</returns>
        IMModelPrototype CreateModelPrototype();
        /// <summary> Creates the geometry.</summary>
        /// <returns>IMCubeGeometry</returns>
        IMCubeGeometry CreateCubeGeometry();
        /// <summary> Creates the geometry.</summary>
        /// <returns>IMLineGeometry</returns>
        IMLineGeometry CreateLineGeometry();
        /// <summary> Creates the geometry.</summary>
        /// <returns>IMLineSequenceGeometry</returns>
        IMLineSequenceGeometry CreateLineSequenceGeometry();
        /// <summary> Creates cone geometry.</summary>
        /// <returns>IMConeGeometry</returns>
        IMConeGeometry CreateConeGeometry();
        /// <summary> Creates the texture.</summary>
        /// <returns>IMTexture</returns>
        IMTexture CreateTexture();
        /// <summary> Deletes the texture.</summary>
        /// <param name="t">Texture</param>
        void DeleteTexture(IMTexture t);
        /// <summary>
        /// Deletes model geometry, the counterpart of creating it.
        /// </summary>
        void DeleteGeometry(IMModelGeometry geo);
        /// <summary>  Renders the frame.</summary>
        void RenderFrame();
        /// <summary> Gets the glversion.</summary>
        /// <returns>double</returns>
        double GetGLVersion();
        /// <summary>  Gets the glslversion.</summary>
        /// <returns>double</returns>
        double GetGLSLVersion();
        /// <summary> Gets the driver vendor.</summary>
        /// <returns>string</returns>
        string GetDriverVendor();
        /// <summary> Gets the driver renderer.</summary>
        /// <returns>string</returns>
        string GetDriverRenderer();
        /// <summary> Gets the Gl extensions.</summary>
        /// <returns>string</returns>
        string GetGLExtensions();
    }
}
