/*
 * Picks the data template for each menu entry: the separator template for an IResourceMenuItem
 * whose IsSeparator is true, and the default template for everything else. Both templates are
 * supplied through the two settable properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Resources
{
    class MenuItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate { get; set; }
        public DataTemplate SeparatorDataTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            IResourceMenuItem resourceMenuItem = item as IResourceMenuItem;
            // A null item also fails the cast and therefore gets the default template.
            if (resourceMenuItem == null)
            {
                return DefaultDataTemplate;
            }
            else if (resourceMenuItem.IsSeparator)
            {
                return SeparatorDataTemplate;
            }
            return DefaultDataTemplate;
        }
    }
}
