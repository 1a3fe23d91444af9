namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Provides methods to change the color of components and their parts in a 3D renderer.
    /// </summary>
    public class ChangeColorWorker
    {
        /// <summary>
        /// Changes the color of a specified component's part.
        /// </summary>
        /// <param name="component">The component whose part's color is to be changed.</param>
        /// <param name="partName">The name of the part to change the color of.</param>
        /// <param name="rc">The resource color containing the color and alpha values.</param>
        public void ChangeComponentColor(IFlashingColorSubscriber component, string partName, IResourceColor rc)
        {
            // A null component is ignored without any call.
            if (component == null)
                return;

            // With no resource color, every channel goes out as -1, so the part still receives an
            // update call.
            int r = -1, g = -1, b = -1, a = -1;

            // If the resource color is not null, get the color and alpha values.
            if (rc != null)
            {
                r = rc.ActiveColor.Value.R;
                g = rc.ActiveColor.Value.G;
                b = rc.ActiveColor.Value.B;
                a = rc.Alpha;
            }

            // Update the part color of the component.
            component.UpdatePartColor(partName, r, g, b, a);
        }
    }
}
