namespace FENRATRA.Talnedor
{
    /// <summary>
    /// 3D label control. Colour channels are floats from 0 to 1. The symbol setters affect symbol
    /// labels only. With fixed pixel size enabled, text keeps its size whatever the camera
    /// distance. SetPosition is relative to the parent when there is one.
    /// </summary>
    public interface ILabel3D
    {
        /// <summary> Sets label style.</summary>
        /// <param name="style">Label style to use</param>
        void SetLabelStyle(LabelStyle style);
        /// <summary> Sets the label position.  The position is relative to the parent when there is one.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        void SetPosition(double x, double y, double z);
        /// <summary> Sets the font name used when there is no symbol defined.</summary>
        /// <param name="fontName">it is one of the available fonts on the underlying system.</param>
        void SetFont(string fontName);
        /// <summary> Sets the text color.</summary>
        /// <param name="rFont">Red component (value between 0 and 1)</param>
        /// <param name="gFont">Green component (value between 0 and 1)</param>
        /// <param name="bFont">Blue component (value between 0 and 1)</param>
        /// <param name="aFont">Alpha component (value between 0 and 1)</param>
        void SetFontColour(float rFont, float gFont, float bFont, float aFont);
        /// <summary> Sets the back drop color.</summary>
        /// <param name="rBackDrop">Red component (value between 0 and 1)</param>
        /// <param name="gBackDrop">Green component (value between 0 and 1)</param>
        /// <param name="bBackDrop">Blue component (value between 0 and 1)</param>
        /// <param name="aBackDrop">Alpha component (value between 0 and 1)</param>
        void SetBackDropColour(float rBackDrop, float gBackDrop, float bBackDrop, float aBackDrop);
        /// <summary> Sets a value to indicate whether label rotates or not. When billboard is enabled, the label is rotated always face the viewer.</summary>
        /// <param name="billboard">Whether label is billboard or not</param>
        void SetAsBillboard(bool billboard);
        /// <summary> Sets a value to indicate whether the size of the text should be fixed or not. If the size is fixed, the text will appear in the same size regardless the distance of the label and the camera.</summary>
        /// <param name="enable">Enable</param>
        void SetFixedSizeInPixelsEnabled(bool enable);
        /// <summary> Sets the character size.</summary>
        /// <param name="size">Size</param>
        void SetCharSize(float size);
        /// <summary>  Sets a flag to indicate whether or not the label is drawn on top of everything else or if it is occluded by intervening geometry.</summary>
        /// <param name="always">Indicates whether the label drawn always</param>
        void SetAlwaysOnTop(bool always);
        /// <summary> Sets the text of the label with global zone alias using #var# notation. Escaped string can be given using delimiters, see SetTagValueText.</summary>
        /// <param name="text">Text</param>
        void SetText(string text);
        /// <summary> Sets the offset of the label position relative to the center of the bounding box.</summary>
        /// <param name="x">X offset</param>
        /// <param name="y">Y offset</param>
        void SetTextOffset(float x, float y);
        /// <summary> Sets the symbol id (for symbol labels only).</summary>
        /// <param name="symbolId">Symbol ID</param>
        void SetSymbol(uint symbolId);
        /// <summary> Sets whether symbol is visible or not (for symbol labels only).</summary>
        /// <param name="visible">Whether symbol is visible or not</param>
        void SetSymbolVisible(bool visible);
        /// <summary> Sets the size (for symbol labels only).</summary>
        /// <param name="d">Size</param>
        void SetSymbolSize(float d);
        /// <summary> Sets the offset of the symbol position relative to the center of the bounding box (for symbol labels only).</summary>
        /// <param name="x">X offset</param>
        /// <param name="y">Y offset</param>
        void SetSymbolOffset(float x, float y);
        /// <summary> Sets whether the label is visible or not.</summary>
        /// <param name="visible">Whether label is visible or not</param>
        void SetVisible(bool visible);
    }
}
