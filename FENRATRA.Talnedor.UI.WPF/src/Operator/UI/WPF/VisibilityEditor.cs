using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Shared
{
    /// <summary>
    /// Shows and edits whether something is visible (a user equipment part), as a check box.
    /// </summary>
    public class VisibilityEditor : CheckBox
    {
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            "Visible", typeof(bool), typeof(VisibilityEditor),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public VisibilityEditor()
        {
            SetBinding(IsCheckedProperty, new Binding("Visible") { Source = this, Mode = BindingMode.TwoWay });
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }
    }
}
