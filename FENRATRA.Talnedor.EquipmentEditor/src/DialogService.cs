using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    /// <summary>The dialogs the editor's view model asks for (so that it holds no window of its own).</summary>
    public interface IDialogService
    {
        /// <summary>The file picked, or null when cancelled.</summary>
        string OpenFileDialog(string filter, string title);
        /// <summary>The file named, or null when cancelled.</summary>
        string SaveFileDialog(string filter, string title);
        /// <summary>0 for Yes, 1 for No, 2 for Cancel.</summary>
        int ShowMessage_YesNoCancel(string text, string caption);
        /// <summary>Lets the user pick the custom types of a file and imports them into the project.</summary>
        void ImportMyEquipmentDialog(Sym3BaseProject project, string sourceFile);
    }

    public class DialogService : IDialogService
    {
        public string OpenFileDialog(string filter, string title)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = filter, Title = title };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public string SaveFileDialog(string filter, string title)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = filter, Title = title };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public int ShowMessage_YesNoCancel(string text, string caption)
        {
            switch (MessageBox.Show(text, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes: return 0;
                case MessageBoxResult.No: return 1;
                default: return 2;
            }
        }

        public void ImportMyEquipmentDialog(Sym3BaseProject project, string sourceFile)
        {
            // The file's master types are read in a library project of their own, then listed.
            Sym3BaseProject source = Factory.CreateLibraryProject(DistanceUnit.Meter) as Sym3BaseProject;
            List<string> errors = new List<string>();
            source.Open(sourceFile, () => { }, ref errors);
            List<string> names = source.MyEquipmentTypes.Objects.OfType<ITypeMyEquipment>().Where(t => t.IsMaster).Select(t => t.Name).ToList();
            source.Close();

            ListBox list = new ListBox { SelectionMode = SelectionMode.Multiple, ItemsSource = names, Height = 240 };
            Button ok = new Button { Content = "Import", IsDefault = true, Margin = new Thickness(4) };
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(list);
            panel.Children.Add(ok);
            Window window = new Window { Title = "Import", Content = panel, SizeToContent = SizeToContent.WidthAndHeight, Owner = Application.Current?.MainWindow };
            ok.Click += (s, e) => window.DialogResult = true;
            if (window.ShowDialog() == true && list.SelectedItems.Count > 0)
                project.MyEquipmentTypes.Import(sourceFile, list.SelectedItems.Cast<string>().ToList());
        }
    }
}
