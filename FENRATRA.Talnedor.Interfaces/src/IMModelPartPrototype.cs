namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Part of a prototype that holds geometry, colour and texture. Changes reach every instance
    /// made from the prototype.
    /// </summary>
    public interface IMModelPartPrototype
    {
        /// <summary> Gets the name of the prototype.</summary>
        /// <returns>The name of the prototype</returns>
        string GetName();
        /// <summary> Sets the texture.</summary>
        /// <param name="texture">Texture name</param>
        void SetTexture(IMTexture texture);
        /// <summary> Sets the colour.</summary>
        /// <param name="r">Red component (value between 0 and 1)</param>
        /// <param name="g">Green component (value between 0 and 1)</param>
        /// <param name="b">Blue component (value between 0 and 1)</param>
        /// <param name="a">Alpha component (value between 0 and 1)</param>
        void SetColour(float r, float g, float b, float a);
        /// <summary> Adds the geometry.</summary>
        /// <param name="geometry">Geometry</param>
        void AddGeometry(IMLineGeometry geometry);
        /// <summary> Adds the geometry.</summary>
        /// <param name="geometry">Geometry</param>
        void AddGeometry(IMLineSequenceGeometry geometry);
        /// <summary> Adds the geometry.</summary>
        /// <param name="geometry">Geometry</param>
        void AddGeometry(IMCubeGeometry geometry);
        /// <summary>
        /// Adds cone geometry to this part.
        /// </summary>
        void AddGeometry(IMConeGeometry geometry);
    }
}
