/*
 * Shows and edits the children of a composite piece of equipment. After the source changes and it
 * turns out to be a composite, its child collection is stored and shown in a data grid. The remove
 * button deletes the grid's selected rows from that same collection. Captions, including the
 * grid's column headers, are set from the language service once, in the constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Equipment.Composites;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewComposite.xaml
    /// </summary>
    public partial class ViewComposite
    {
        /// <summary>
        /// Holds the collection returned by CompositeChildren and stays null until a composite
        /// source arrives.
        /// </summary>
        private ObservableCollection<IBaseEquipment> m_ItemSource;


        public ViewComposite(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelComposite(editor);
        }

        #region UtilityMethods

        /// <summary>
        /// Update the Texts in the UI according to the current Language
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];

            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expChildren.Header = LanguageService.Instance["StringChildren"];
            // Columns are looked up by display index. This runs in the constructor, before the
            // user can reorder them, so 0 and 1 are the first two columns as declared.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringEquipment"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringType2"];
        }
        #endregion

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // If the source is not a composite, the grid and m_ItemSource keep whatever they held
            // before.
            if (!(FirstObject is IComposite composite))
                return ;
            m_ItemSource = composite.CompositeChildren;
            dataGrid.ItemsSource = m_ItemSource;
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            // m_ItemSource is only assigned once the source is an IComposite, so this guard comes
            // before any use of it.
            if (!(FirstObject is IComposite ))
                return;

            // Copy the selected items first, because removing a row from the bound collection also
            // drops it from SelectedItems, and changing that collection while it is being
            // enumerated would fail.
            List<IBaseEquipment> toronto = new List<IBaseEquipment>();
            foreach (var s in dataGrid.SelectedItems)
            {
                toronto.Add((IBaseEquipment)s);
            }

            foreach (var s in toronto)
            {
                m_ItemSource.Remove(s);
            }
        }
    }
}
