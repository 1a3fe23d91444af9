using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    /// <summary>
    /// The editor's content: a bar of the view model's commands, the tree of custom types, the
    /// script messages and the status line.
    /// </summary>
    public class UserControlEquipmentEditor : UserControl
    {
        ViewModelEquipmentEditor viewModel;

        public void Init(ViewModelEquipmentEditor viewModel)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;

            ToolBar bar = new ToolBar();
            AddButton(bar, "New", viewModel.NewLibraryCommand);
            AddButton(bar, "Open", viewModel.OpenLibraryCommand);
            AddButton(bar, "Save", viewModel.SaveLibraryCommand);
            AddButton(bar, "Save As", viewModel.SaveAsLibraryCommand);
            AddButton(bar, "Close", viewModel.CloseLibraryCommand);
            AddButton(bar, "Import", viewModel.ImportCommand);
            AddButton(bar, "Export", viewModel.ExportCommand);
            AddButton(bar, "New from Shape", viewModel.NewEquipmentFromShapeCommand);
            ComboBox standardTypes = new ComboBox { ItemsSource = viewModel.TypeManager.StandardEquipmentTypes, DisplayMemberPath = "ComponentDisplayName", MinWidth = 120 };
            bar.Items.Add(standardTypes);
            Button fromType = AddButton(bar, "New from Type", viewModel.NewEquipmentFromStandardTypeCommand);
            fromType.SetBinding(ButtonBase.CommandParameterProperty, new Binding("SelectedItem") { Source = standardTypes });
            AddButton(bar, "Start", viewModel.StartSimulationCommand);
            AddButton(bar, "Stop", viewModel.StopSimulationCommand);
            AddButton(bar, "Grid", viewModel.ShowHideGridCommand);
            AddButton(bar, "Cube", viewModel.ShowHideCubeCommand);
            AddButton(bar, "Exit", viewModel.ExitCommand);

            TreeView tree = new TreeView { ItemsSource = viewModel.Types };
            tree.ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("Children"), VisualTree = new FrameworkElementFactory(typeof(TextBlock)) };
            tree.ItemTemplate.VisualTree.SetBinding(TextBlock.TextProperty, new Binding("Header"));
            tree.SelectedItemChanged += (s, e) => viewModel.SelectedType = e.NewValue as ViewModelTreeViewItem_Type;

            UserControlMessageViewer messages = new UserControlMessageViewer { Height = 150 };
            messages.dataGrid.ItemsSource = viewModel.Messages;
            TextBlock status = new TextBlock();
            status.SetBinding(TextBlock.TextProperty, new Binding("StatusText"));

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            DockPanel.SetDock(status, Dock.Bottom);
            DockPanel.SetDock(messages, Dock.Bottom);
            panel.Children.Add(bar);
            panel.Children.Add(status);
            panel.Children.Add(messages);
            panel.Children.Add(tree);
            Content = panel;
        }

        static Button AddButton(ToolBar bar, string text, ICommand command)
        {
            Button button = new Button { Content = text, Command = command };
            bar.Items.Add(button);
            return button;
        }

        /// <summary>Closes the library (its project and simulation context) when the window closes.</summary>
        public void Close()
        {
            if (viewModel != null && viewModel.HasProject)
                viewModel.CloseLibrary();
        }
    }
}
