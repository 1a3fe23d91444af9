/*
 * Binds a property of a target object to a source object property or to an expression, and it is
 * storable and change-notifying. An ordered, observable mapping list pairs expression values with
 * display values; items are added at the end or inserted at a given index. BadQualityValue holds a
 * separate settable value, and UpdateTarget pushes a value to the target.
 */
using System.Collections.ObjectModel;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    public interface IBoundProperty : IStorable, System.ComponentModel.INotifyPropertyChanged
    {
        object TargetObject { get; }
        ISym3Project Project { get; }
        string Name { get; }
        string DisplayName { get; }
        string UnmanagedName { get; }
        BindingType BindingType { get; set; }
        object SourceObject { get; set; }
        string SourceObjectPropertyName { get; set; }
        string Expression { get; set; }
        string ResolvedExpression { get; set; }
        ObservableCollection<IBindingMappingItem> Mapping { get; }
        IBindingMappingItem InsertMapping(int index, object expressionValue, object displayValue);
        IBindingMappingItem AddMapping(object expressionValue, object displayValue);
        object BadQualityValue { get; set; }
        PropertyInfo Property { get; }

        void UpdateTarget(object value);
    }
}
