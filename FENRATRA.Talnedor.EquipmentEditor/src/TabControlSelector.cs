/*
 * Picks a data template by view model type: macro, simulation script and type items each get the
 * template set on the matching property.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    public class TabControlSelector : DataTemplateSelector
    {
        public DataTemplate MacroTemplate
        {
            get;
            set;
        }

        public DataTemplate ScriptTemplate
        {
            get;
            set;
        }

        public DataTemplate TypeTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ViewModelTreeViewItem_Macro)
            {
                return MacroTemplate;
            }
            else if (item is ViewModelTreeViewItem_SimulationScript)
            {
                return ScriptTemplate;
            }
            else if (item is ViewModelTreeViewItem_Type)
            {
                return TypeTemplate;
            }
            // Any other item, including null, falls back to the base selector.
            return base.SelectTemplate(item, container);
        }
    }
}
