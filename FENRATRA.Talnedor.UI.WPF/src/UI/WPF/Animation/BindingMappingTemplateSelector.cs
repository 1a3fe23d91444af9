/*
 * Chooses a DataTemplate for each item from the runtime type of its DisplayValue. Each template
 * comes from a settable property, so an unset one yields null.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Animation
{
    class BindingMappingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate { get; set; }
        public DataTemplate ColorDataTemplate { get; set; }
        public DataTemplate ImageDataTemplate { get; set; }
        public DataTemplate BooleanDataTemplate { get; set; }
        public DataTemplate DoubleDataTemplate { get; set; }
        public DataTemplate Int32DataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item or one not implementing IBindingMappingItem gets DefaultDataTemplate.
            var element = item as IBindingMappingItem;
            if (element == null)
                return DefaultDataTemplate;
            

            if (element.DisplayValue is bool)
                return BooleanDataTemplate;

            if (element.DisplayValue is double)
                return DoubleDataTemplate;

            // A boxed int such as 5 fails the earlier double test, since is needs the exact boxed
            // type, and lands here.
            if (element.DisplayValue is int)
                return Int32DataTemplate;

            // The first match wins, so a value that is both IResourceColor and IResourceImage gets
            // ColorDataTemplate.
            if (element.DisplayValue is IResourceColor)
                return ColorDataTemplate;

            if (element.DisplayValue is IResourceImage)
                return ImageDataTemplate;

            // A null DisplayValue fails every is test and ends here.
            return DefaultDataTemplate;
        }
    }
}
