/*
 * Lets the user pick one object from a project's manager in a selector combo box, with a
 * placeholder entry that stands for "no object". Setting Project calls InitDataBinding, which
 * loads the manager's objects sorted by name into one collection container and the placeholder
 * into another, then calls Update. The CurrentObject property and the combo selection are kept in
 * step both ways: Update pushes CurrentObject into the combo, and the selection handler writes the
 * combo's choice back to CurrentObject. The Locked flag stops that round trip from raising
 * CurrentObjectChanged a second time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA.Comparers;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Editors
{
    /// <summary>
    /// Interaction logic for ObjectEditor.xaml
    /// </summary>
    public partial class ObjectEditor
    {
        public ObjectEditor()
        {
            InitializeComponent();
        }

        #region SETUP

        #region GLOBAL OBJECTS
        private IBaseObject nullEntity;
        /// <summary>
        /// Built once, on first access, with the NullObjectText value of that moment. Later changes
        /// to NullObjectText do not rename the cached placeholder.
        /// </summary>
        private IBaseObject NullEntity => nullEntity ?? (nullEntity = FENRATRA.Factory.CreateNullObject(NullObjectText));

        #endregion

        #region LOCAL OBJECTS
        /// <summary>
        /// Public, so callers can also set it to make CurrentObject changes raise no event and skip
        /// Update.
        /// </summary>
        public bool Locked;
        private ListCollectionView listCollectionView;

        #endregion

        #region DEPENDENCY OBJECTS

        #region CURRENT OBJECT
        public static readonly DependencyProperty CurrentObjectProperty =
                DependencyProperty.Register("CurrentObject",
                        typeof(IBaseObject),
                        typeof(ObjectEditor),
                        new PropertyMetadata(null, OnObjectChanged));

        public IBaseObject CurrentObject
        {
            get => (IBaseObject)GetValue(CurrentObjectProperty);
            set => SetValue(CurrentObjectProperty, value);
        }

        private static void OnObjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var sn = (ObjectEditor)sender;
            // While Locked is true, a change made by Update's own selection round trip raises no
            // event and triggers no second Update.
            if (sn.Locked) return;
            sn.OnCurrentObjectChanged((IBaseObject)args.OldValue, (IBaseObject)args.NewValue);
        }

        /// <summary>
        /// Identifes the routed CurrentObjectChanged event. Declares a routing strategy of "Direct",
        /// which means that only the source element invokes the handlers.
        /// </summary>
        public static readonly RoutedEvent CurrentObjectChangedEvent =
                EventManager.RegisterRoutedEvent("CurrentObjectChanged", RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<IBaseObject>), typeof(ObjectEditor));

        /// <summary>
        /// Occurs when the CurrentObject property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<IBaseObject> CurrentObjectChanged
        {
            add => AddHandler(CurrentObjectChangedEvent, value);
            remove => RemoveHandler(CurrentObjectChangedEvent, value);
        }

        /// <summary>
        /// Raises the CurrentObjectChangedEvent.
        /// </summary>
        private void OnCurrentObjectChanged(IBaseObject oldValue, IBaseObject newValue)
        {
            //Raise the CurrentObjectChanged event.
            var args = new RoutedPropertyChangedEventArgs<IBaseObject>(oldValue, newValue)
            {
                RoutedEvent = CurrentObjectChangedEvent
            };
            RaiseEvent(args);

            // Update sets the combo's SelectedItem, which can run the selection handler and set
            // CurrentObject again. Locking here keeps that write from re-entering
            // OnCurrentObjectChanged.
            Locked = true;
            Update();
            Locked = false;
        }
        #endregion

        /// <summary>
        /// Gets or sets the NullObjectText for this editor. 
        /// This is a dependency property.
        /// </summary>
        public String NullObjectText
        {
            get => (String)GetValue(NullObjectTextProperty);
            set => SetValue(NullObjectTextProperty, value);
        }

        // Using a DependencyProperty as the backing store for NullObjectText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty NullObjectTextProperty =
            DependencyProperty.Register("NullObjectText", typeof(String), typeof(ObjectEditor), new UIPropertyMetadata("(None)"));

        #region PROJECT

        // Using a DependencyProperty as the backing store for Project.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ProjectProperty =
                DependencyProperty.Register("Project", typeof(ISym3Project), typeof(ObjectEditor), new UIPropertyMetadata(null, OnProjectChanged));

        public ISym3Project Project
        {
            get => (ISym3Project)GetValue(ProjectProperty);
            set => SetValue(ProjectProperty, value);
        }

        private static void OnProjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((ObjectEditor)sender).InitDataBinding();
        }

        #endregion


        #endregion

        #endregion

        public void InitDataBinding()
        {
            // If Project is set to null, this returns before clearing anything, so the containers
            // keep their previous collections.
            if (Project is null) return;

            if (Manager is not null)
            {
                listCollectionView = GetListCollectionView();
                SortByName(true);

                // The placeholder sits in its own one-item collection, so it is never added to the
                // manager's Objects collection.
                var col = new System.Collections.ObjectModel.ObservableCollection<IBaseObject> { NullEntity };

                collectionContainerNull.Collection = col;
                collectionContainer.Collection = listCollectionView;
            }

            Update();
        }

        public void Update()
        {
            // A null CurrentObject is shown as the placeholder rather than as an empty selection.
            if (CurrentObject is null)
            {
                PART_SelectorCombo.SelectedItem = NullEntity;
                return;
            }
            PART_SelectorCombo.SelectedItem = CurrentObject;
        }

        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the placeholder, or clearing the selection, both store null in
            // CurrentObject. This mirrors Update, which turns null back into the placeholder.
            if (PART_SelectorCombo.SelectedItem == NullEntity || PART_SelectorCombo.SelectedItem is null)
            {
                CurrentObject = null;
                return;
            }

            CurrentObject = PART_SelectorCombo.SelectedItem as IBaseObject;
        }

        private ListCollectionView GetListCollectionView()
        {
            if (Project is null) return null;
            if (Manager is null) return null;

            var cvTemp = CollectionViewSource.GetDefaultView(Manager.Objects);
            // The cast requires the default view of Manager.Objects to be a ListCollectionView.
            return (ListCollectionView)cvTemp;
        }

        private void SortByName(bool ascending)
        {
            if (listCollectionView == null) return;

            // InitDataBinding only passes true, so AlphabeticalNameComparer is the order used.
            // CustomSort goes on the default view, which WPF shares with every other binding to
            // the same collection, so they are re-sorted too.
            if (ascending)
                listCollectionView.CustomSort = new AlphabeticalNameComparer();
            else
                listCollectionView.CustomSort = new AlphabeticalDescendingNameComparer();
        }

        /// <summary>
        /// With this null value, InitDataBinding skips list setup and only runs Update, unless a
        /// derived type overrides Manager.
        /// </summary>
        public virtual IBaseManager Manager => null;
    }
}
