/*
 * Declares a storable part with name, model reference and colour that raises property-change
 * notifications.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace FENRATRA.Talnedor
{
    public interface IModelPart : IStorable, INotifyPropertyChanged
    {
        string PartName { get; set; }
        string ModelRef { get; set; }
        Color ARGBColour { get; set; }
    }
}
