/*
 * A combo-box control that lets the user pick one IBaseObject from a manager's object list, or a
 * "(None)" entry, and keeps that choice in CurrentObject. Setting Project runs InitDataBinding. It
 * takes the default view of Manager.Objects, sorts it by name and puts it, with a one-item
 * placeholder collection, into the two collection containers. Update copies CurrentObject into the
 * combo, showing the placeholder for null. The selection handler copies the choice back, turning
 * the placeholder into null. The base Manager is null, so a subclass has to override it before any
 * objects are listed.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA;
using FENRATRA.Comparers;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Editors
{
    public partial class ObjectEditorNoStyle : UserControl
    {
        private ListCollectionView listCollectionView;
        /// <summary>
        /// Each editor gets its own placeholder. The selection handler compares against it by
        /// reference, so only this exact instance means "no object".
        /// </summary>
        private IBaseObject nullEntity = FENRATRA.Factory.CreateNullObject("(None)");

        public ObjectEditorNoStyle()
        {
            InitializeComponent();
        }

        public IBaseObject CurrentObject
        {
            get { return (IBaseObject)GetValue(CurrentObjectProperty); }
            set { SetValue(CurrentObjectProperty, value); }
        }

        /// <summary>
        /// No change callback is registered. Assigning CurrentObject from code does not move the
        /// combo until Update is called.
        /// </summary>
        public static readonly DependencyProperty CurrentObjectProperty =
            DependencyProperty.Register("CurrentObject", typeof(IBaseObject), typeof(ObjectEditorNoStyle),
                new UIPropertyMetadata(null));

        public ISym3Project Project
        {
            get { return (ISym3Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ISym3Project), typeof(ObjectEditorNoStyle),
                new UIPropertyMetadata(null, OnProjectChanged));

        /// <summary>
        /// Every change of Project calls this, including a change to null. On null, InitDataBinding
        /// returns early and the containers keep their previous collections.
        /// </summary>
        private static void OnProjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var editor = (ObjectEditorNoStyle)sender;
            editor.InitDataBinding();
        }

        public void InitDataBinding()
        {
            if (Project is null)
                return;

            // When Manager is null the containers are left as they were, but Update below still
            // runs.
            if (Manager is object)
            {
                // GetDefaultView returns the one default view WPF shares for Manager.Objects. The
                // CustomSort set next therefore also affects other bindings that use the default
                // view of that collection.
                listCollectionView = GetListCollectionView();
                SortByName(true);

                // The placeholder sits in its own collection so that Manager.Objects is never
                // changed to show "(None)".
                var nones = new ObservableCollection<IBaseObject>();
                nones.Add(nullEntity);

                collectionContainerNull.Collection = nones;
                collectionContainer.Collection = listCollectionView;
            }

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
        /// Setting SelectedItem in Update also raises this handler, which writes the same value
        /// back to CurrentObject. A null SelectedItem is treated like the placeholder.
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
        /// Builds a ListCollectionView from a specific IBaseManager management database.
        /// </summary>
        private ListCollectionView GetListCollectionView()
        {
            if (Project is null)
                return null;

            if (Manager is null)
                return null;

            return (ListCollectionView)CollectionViewSource.GetDefaultView(Manager.Objects);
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
        /// Subclasses return a collection of Project here. With this null base value,
        /// InitDataBinding skips building the list.
        /// </summary>
        public virtual IBaseManager Manager => null;
    }
}
