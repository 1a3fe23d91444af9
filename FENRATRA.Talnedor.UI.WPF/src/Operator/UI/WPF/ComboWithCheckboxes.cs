using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    /// <summary>
    /// A drop-down list that shows each item with a check box (the conveyor and chute panels'
    /// list of PE sensors left out of tracking).
    /// </summary>
    public class ComboWithCheckboxes : ComboBox
    {
        public ComboWithCheckboxes()
        {
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(ContentControl.ContentProperty, new Binding());
            ItemTemplate = new DataTemplate { VisualTree = check };
        }
    }
}
