/*
 * Adds a single resource image to the shared control members.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlImageBox : IControlLogic
    {
        IResourceImage ResourceImage { get; set; }
    }
}
