/*
 * A WPF control that picks one equipment item from a project, with a "(None)" entry above the
 * project's equipment sorted by name. Setting Project builds the two collection containers and
 * applies the current selection. After that, the Equipment property and the combo box selection
 * track each other: a changed selection writes Equipment, and a changed Equipment moves the
 * selection. Choosing "(None)" maps to a null Equipment.
 */
using FENRATRA.Comparers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Shared
{
    /// <summary>
    /// EquipmentEditor2.xaml 的互動邏輯
    /// </summary>
    public partial class EquipmentEditor2 : UserControl
    {
        /// <summary>
        /// A change callback syncs the selection from Equipment whenever Equipment changes.
        /// </summary>
        public static readonly DependencyProperty EquipmentProperty =
            DependencyProperty.Register(
                "Equipment", typeof(IBaseEquipment), typeof(EquipmentEditor2),
                new UIPropertyMetadata(null,
                    new PropertyChangedCallback(OnEquipmentChanged)));

        private static void OnEquipmentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            EquipmentEditor2 control = (EquipmentEditor2)sender;
            // Until Project is set the combo has no items to select, so the selection is left for
            // InitDataBinding to apply.
            if (control.Project == null || control.PART_SelectorCombo == null) return;
            control.PART_SelectorCombo.SelectedItem =
                control.Equipment == null ? (object)control.nullEntity : control.Equipment;
        }

        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register(
                "Project", typeof(ISym3Project), typeof(EquipmentEditor2),
                new UIPropertyMetadata(null,
                    new PropertyChangedCallback(OnProjectChanged)));

        private ListCollectionView listCollectionView;

        /// <summary>
        /// Per-instance placeholder for "(None)"; it is recognised by reference, so each control's
        /// entry only matches its own instance.
        /// </summary>
        IBaseObject nullEntity = Factory.CreateNullObject("(None)");

        public EquipmentEditor2()
        {
            this.InitializeComponent();
        }

        public IBaseEquipment Equipment
        {
            get { return (IBaseEquipment)GetValue(EquipmentProperty); }
            set { SetValue(EquipmentProperty, value); }
        }

        public ISym3Project Project
        {
            get { return (ISym3Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        private static void OnProjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            EquipmentEditor2 control = (EquipmentEditor2)sender;
            control.InitDataBinding();
        }

        public void InitDataBinding()
        {
            if (Project == null) return;

            if (Project.Equipment !=null)
            {
                listCollectionView = GetListCollectionView();
                // The default view is shared by every binding to Project.Equipment.Objects, so
                // this CustomSort also reorders those bindings.
                SortByName(true);
                // A one-item list keeps "(None)" outside the sorted view, so it stays first
                // whatever the sort order.
                ObservableCollection<IBaseObject> list = new ObservableCollection<IBaseObject>();
                list.Add(nullEntity);
                collectionContainerNull.Collection = list;
                collectionContainer.Collection = listCollectionView;
            }

            // Runs even when Project.Equipment is null, leaving the containers as they were.
            if (Equipment == null)
            {
                PART_SelectorCombo.SelectedItem = nullEntity;
            }
            else
            {
                PART_SelectorCombo.SelectedItem = Equipment;
            }
        }

        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection happens when the combo's items change underneath it, and it is
            // treated like "(None)".
            if (PART_SelectorCombo.SelectedItem == nullEntity || PART_SelectorCombo.SelectedItem == null)
            {
                Equipment = null;
                return;
            }
            // An item that is not an IBaseEquipment becomes null through the as cast, which also
            // clears Equipment.
            Equipment = PART_SelectorCombo.SelectedItem as IBaseEquipment;
        }

        private ListCollectionView GetListCollectionView()
        {
            if (Project == null) return null;
            if (Project.Equipment == null) return null;

            // The cast throws if the default view for Objects is not a ListCollectionView.
            return (ListCollectionView)CollectionViewSource.GetDefaultView(Project.Equipment.Objects);
        }

        private void SortByName(bool ascending)
        {
            // Without a view, for example when Project or its Equipment is null, no sort is
            // applied.
            if (listCollectionView == null) return;

            if (ascending)
                listCollectionView.CustomSort = new AlphabeticalNameComparer();
            else
                listCollectionView.CustomSort = new AlphabeticalDescendingNameComparer();
        }
    }
}
