using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Receives colour updates from IFlashingColorService, keyed by part name. Colour channels
    /// arrive as ints here, not as 0-1 floats. SubscriberId must be unique for each component.
    /// </summary>
    public interface IFlashingColorSubscriber
    {
        /// <summary> Set the color of the component.</summary>
        /// <param name="partName">Part name</param>
        /// <param name="red">Red</param>
        /// <param name="green">Green</param>
        /// <param name="blue">Blue</param>
        /// <param name="alpha">Alpha</param>
        void UpdatePartColor(string partName, int red, int green, int blue, int alpha);
        /// <summary> Unique component guid identifier.</summary>
        Guid SubscriberId { get; }
    }
}
