namespace FENRATRA.Talnedor
{
    /// <summary>
    /// SetOrigin accepts 1 to 4: 1 is the geometry centre, 2 the bounding box top, 3 the bounding
    /// box middle, and 4 the bounding box bottom.
    /// </summary>
    public interface IMModelPartInstanceLabel
    {
        /// <summary> Sets the text.</summary>
        /// <param name="text">Text to set</param>
        void SetText(string text);
        /// <summary> Sets the font colour.</summary>
        /// <param name="r">Red component (value between 0 and 1)</param>
        /// <param name="g">Green component (value between 0 and 1)</param>
        /// <param name="b">Blue component (value between 0 and 1)</param>
        /// <param name="a">Alpha component (value between 0 and 1)</param>
        void SetFontColour(float r, float g, float b, float a);
        /// <summary> Sets the origin of the model part.</summary>
        /// <param name="origin">1 = center of geometry (below)
        ///        2 = bounding box top
        ///        3 = bounding box middle(vertical)
        ///        4 = bounding box bottom
        ///     </param>
        void SetOrigin(int origin);
        /// <summary> Sets the position.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        void SetPosition(float x, float y, float z);
        /// <summary> Sets whether as billboard or not.</summary>
        /// <param name="billboard">Whether as billboard or not</param>
        void SetAsBillboard(bool billboard);
        /// <summary> Sets whether visible or not.</summary>
        /// <param name="visible">Indicate whether visible or not</param>
        void SetVisible(bool visible);
    }
}
