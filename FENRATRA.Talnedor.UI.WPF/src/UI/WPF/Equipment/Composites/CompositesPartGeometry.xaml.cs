/*
 * Children section of the composite panel: after each source change it shows the first selected
 * composite's child list in a data grid, and its remove button deletes the grid's selected rows
 * from that same list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Composites
{
    /// <summary>
    /// Interaction logic for CompositesPartGeometry.xaml
    /// </summary>
    public partial class CompositesPartGeometry : UserControlBase
    {
        /// <summary>
        /// The same collection object that CompositeChildren returned, so removals here change the
        /// composite's children directly.
        /// </summary>
        private ObservableCollection<IBaseEquipment> m_ItemSource;

        public CompositesPartGeometry()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expChildren.Header = LanguageService.Instance["StringChildren"];
            // Columns are looked up by display position, the first and second shown.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringEquipment"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringType2"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // When the first selected object is not a composite, the grid keeps whatever list it
            // showed before.
            if (FirstObject is IComposite == false)
                return;

            IComposite composite = FirstObject as IComposite;

            m_ItemSource = composite.CompositeChildren;

            dataGrid.ItemsSource = m_ItemSource;
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed unless the first selected object is a composite; rows are removed
            // from m_ItemSource.
            if (FirstObject is IComposite == false)
                return;

            List<IBaseEquipment> removes = new List<IBaseEquipment>();
            //Have to get all the selected items first as SelectedItems collection
            //is updated when items in datagrid are removed.
            foreach (IBaseEquipment item in dataGrid.SelectedItems)
            {
                removes.Add(item);
            }
            //now all items have been gotten delete them
            foreach (IBaseEquipment item in removes)
            {
                m_ItemSource.Remove(item);
            }
        }

    }
}
