/*
 * Storable, change-notifying entry that maps an expression value to a display value.
 */
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    public interface IBindingMappingItem : IStorable, System.ComponentModel.INotifyPropertyChanged
    {
        object ExpressionValue { get; set; }
        object DisplayValue { get; set; }
    }
}
