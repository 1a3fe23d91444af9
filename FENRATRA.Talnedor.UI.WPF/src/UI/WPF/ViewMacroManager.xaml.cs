/*
 * A WPF control that lists the macros of the attached project in a data grid and lets the user add
 * and delete them. The base manager class drives the list through the Manager and ItemsControl
 * overrides. Sorting uses a per-column MacroComparer.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.UI.WPF.Controls;
using System.Collections;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewMacroManager.xaml
    /// </summary>
    public partial class ViewMacroManager : UserControlBaseManager
    {
        public ViewMacroManager()
        {
            InitializeComponent();
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // When no project is attached, Manager is null, so the click does nothing.
            if (Manager == null) { return; }
            Manager.New();
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelection();
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while at least one row is selected, and this is set before
            // the base handler runs.
            buttonDelete.IsEnabled = (SelectedItems.Count > 0);
            base.ItemsSource_SelectionChanged(sender, e);
        }

        public override FENRATRA.IBaseManagerCollection Manager
        {
            get
            {
                // Without a project there is no macro collection, so callers must handle null.
                if (sym3Project == null) { return null; }
                return sym3Project.Macros;
            }
        }

        protected override ItemsControl ItemsControl
        {
            get
            {
                return this.dataGrid;
            }
        }

        protected override System.Collections.IComparer CreateComparer(DataGridColumn column)
        {
            return new MacroComparer(column);
        }
        public override bool DetachProject()
        {
            // The search filter is reset before the base class detaches the project.
            this.tbSearch.SearchText = "";            
            return base.DetachProject();
        }
    }
}
