namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Part colour channels are floats from 0 to 1. GetOrCreatePartLabel returns an existing label
    /// rather than adding a second one.
    /// </summary>
    public interface IMModelPartInstance
    {
        /// <summary> Sets whether visible or not.</summary>
        /// <param name="visible">Whether visible or not</param>
        void SetVisible(bool visible);
        /// <summary> Sets the colour.</summary>
        /// <param name="r">Red component (value between 0 and 1)</param>
        /// <param name="g">Green component (value between 0 and 1)</param>
        /// <param name="b">Blue component (value between 0 and 1)</param>
        /// <param name="a">Alpha component (value between 0 and 1)</param>
        void SetColour(float r, float g, float b, float a);

        /// <summary> Gets or creates a part label associated to the model part.</summary>
        IMModelPartInstanceLabel GetOrCreatePartLabel();
    }
}
