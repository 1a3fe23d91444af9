using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Shared
{
    /// <summary>
    /// The head of a property panel: the picture, name and type of the objects shown, read from
    /// the panel's view model (Image32, Name, DisplayTypeName); the name can be edited.
    /// </summary>
    public class PartTitle : UserControl
    {
        public PartTitle()
        {
            var image = new Image { Width = 32, Height = 32, Margin = new Thickness(2) };
            image.SetBinding(Image.SourceProperty, new Binding("Image32"));
            var name = new TextBox { FontWeight = FontWeights.Bold };
            name.SetBinding(TextBox.TextProperty, new Binding("Name") { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            var type = new TextBlock();
            type.SetBinding(TextBlock.TextProperty, new Binding("DisplayTypeName"));
            var text = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            text.Children.Add(name);
            text.Children.Add(type);
            var panel = new DockPanel();
            DockPanel.SetDock(image, Dock.Left);
            panel.Children.Add(image);
            panel.Children.Add(text);
            Content = panel;
        }
    }
}
