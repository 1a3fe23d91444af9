using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// FlashingColorService takes a flashing color as its parameter, and handles the colour transition. It will update the colors on Update corresponding to
    /// all classes that are a FlashingColorSubscriber.
    /// </summary>
    public interface IFlashingColorService : IDisposable
    {
        /// <summary> Assign a color to a part of a subscribed component.</summary>
        /// <param name="component">Component</param>
        /// <param name="partName">Part name</param>
        /// <param name="colorToAssign">Color to assign</param>
        void AssignColor(IFlashingColorSubscriber component, string partName, IResourceColor colorToAssign);
    }
}
