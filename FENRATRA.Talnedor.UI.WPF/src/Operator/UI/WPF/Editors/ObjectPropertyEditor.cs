/*
 * A combo-box control that picks one of the user properties defined for the type of SourceObject,
 * or a "(None)" entry, and keeps the choice in CurrentObject. The list comes from
 * SourceObject.BaseProject.UserProperties, filtered by SourceObject.TypeName. Changes to either
 * SourceObject or Project rebuild it through InitSourceObject. When there is no SourceObject, the
 * combo is collapsed and tbNone is shown in its place. Update and the selection handler map
 * between CurrentObject and the combo, turning null into the placeholder and back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA;
using FENRATRA.Comparers;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Editors
{
    public partial class ObjectPropertyEditor : UserControl
    {
        private ListCollectionView listCollectionView;
        /// <summary>
        /// The placeholder is compared by reference in the selection handler, so only this instance
        /// stands for "no property".
        /// </summary>
        private IBaseObject nullEntity = FENRATRA.Factory.CreateNullObject("(None)");

        public ObjectPropertyEditor()
        {
            InitializeComponent();
        }

        public IBaseObject CurrentObject
        {
            get { return (IBaseObject)GetValue(CurrentObjectProperty); }
            set { SetValue(CurrentObjectProperty, value); }
        }

        /// <summary>
        /// Without a change callback, setting CurrentObject from code does not update the combo
        /// until Update is called.
        /// </summary>
        public static readonly DependencyProperty CurrentObjectProperty =
            DependencyProperty.Register("CurrentObject", typeof(IBaseObject), typeof(ObjectPropertyEditor),
                new UIPropertyMetadata(null));

        public IBaseObject SourceObject
        {
            get { return (IBaseObject)GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(IBaseObject), typeof(ObjectPropertyEditor),
                new UIPropertyMetadata(null, OnSourceObjectChanged));

        private static void OnSourceObjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var editor = (ObjectPropertyEditor)sender;
            editor.InitSourceObject();
        }

        public ISym3Project Project
        {
            get { return (ISym3Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ISym3Project), typeof(ObjectPropertyEditor),
                new UIPropertyMetadata(null, OnProjectChanged));

        /// <summary>
        /// Changing Project rebuilds the list from the current SourceObject.
        /// </summary>
        private static void OnProjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var editor = (ObjectPropertyEditor)sender;
            editor.InitSourceObject();
        }

        public void InitSourceObject()
        {
            // The visibility switch runs before the early return. A null SourceObject therefore
            // always hides the combo, even though the old containers are left in place.
            SetComboEnable(Properties is object);

            if (Properties is null)
                return;

            // If Project is null, this returns null and SortByName does nothing.
            // collectionContainer then gets null, so only the "(None)" entry remains.
            listCollectionView = GetListCollectionView();
            SortByName(true);

            var nones = new ObservableCollection<IBaseObject>();
            nones.Add(nullEntity);

            collectionContainerNull.Collection = nones;
            collectionContainer.Collection = listCollectionView;

            // Unlike ObjectEditorNoStyle, Update runs only once a property list exists. With no
            // SourceObject the combo keeps its old selection.
            Update();
        }

        public void Update()
        {
            if (CurrentObject is null)
            {
                PART_SelectorCombo.SelectedItem = nullEntity;
                return;
            }

            PART_SelectorCombo.SelectedItem = CurrentObject;
        }

        /// <summary>
        /// The Update call in InitSourceObject also triggers this handler, which stores the same
        /// value again. A null SelectedItem counts as the placeholder.
        /// </summary>
        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PART_SelectorCombo.SelectedItem == nullEntity || PART_SelectorCombo.SelectedItem is null)
            {
                CurrentObject = null;
                return;
            }

            CurrentObject = PART_SelectorCombo.SelectedItem as IBaseObject;
        }

        /// <summary>
        /// Builds a ListCollectionView from the user properties of the source object's type.
        /// </summary>
        private ListCollectionView GetListCollectionView()
        {
            if (Project is null)
                return null;

            // Project is checked only as a gate here. The list itself comes from
            // SourceObject.BaseProject, not from Project.
            if (Properties is null)
                return null;

            // Each read of Properties repeats the lookup, and the view is taken from the list
            // returned by this read. For a List<T>, WPF's default view is a ListCollectionView, so
            // the cast holds.
            return (ListCollectionView)CollectionViewSource.GetDefaultView(Properties);
        }

        private void SortByName(bool ascending)
        {
            if (listCollectionView is null)
                return;

            if (ascending)
                listCollectionView.CustomSort = new AlphabeticalNameComparer();
            else
                listCollectionView.CustomSort = new AlphabeticalDescendingNameComparer();
        }

        /// <summary>
        /// Returns null only when SourceObject is missing. Otherwise it returns the result of
        /// GetByOwnerTypeName for SourceObject.TypeName.
        /// </summary>
        public List<IUserProperty> Properties
        {
            get
            {
                if (SourceObject is null)
                    return null;

                return SourceObject.BaseProject.UserProperties.GetByOwnerTypeName(SourceObject.TypeName);
            }
        }

        /// <summary>
        /// Exactly one of the two is visible: either the combo, or the tbNone text in its place.
        /// </summary>
        public void SetComboEnable(bool enable)
        {
            if (enable)
            {
                PART_SelectorCombo.Visibility = Visibility.Visible;
                tbNone.Visibility = Visibility.Collapsed;
            }
            else
            {
                PART_SelectorCombo.Visibility = Visibility.Collapsed;
                tbNone.Visibility = Visibility.Visible;
            }
        }

    }
}
