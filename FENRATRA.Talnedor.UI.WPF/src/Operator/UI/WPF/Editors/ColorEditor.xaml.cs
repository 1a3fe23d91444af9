using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using FENRATRA.Comparers;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Editors
{
    /// <summary>
    /// Interaction logic for ColorEditor.xaml
    /// </summary>
    public partial class ColorEditor
    {
        /// <summary>
        /// Builds the combo box and its composite item source; nothing is listed until Project is
        /// set and InitDataBinding runs.
        /// </summary>
        public ColorEditor()
        {
            InitializeComponent();
        }

        #region SETUP

        #region GLOBAL OBJECTS
        private IBaseObject nullEntity;
        /// <summary>
        /// Created once on first use, so later changes to NullObjectText do not rename the "(None)"
        /// entry. Selection compares by this same instance, so it must not be recreated.
        /// </summary>
        private IBaseObject NullEntity => nullEntity ?? (nullEntity = Factory.CreateNullResourceColor(null, NullObjectText));

        #endregion

        #region LOCAL OBJECTS
        /// <summary>
        /// Set while Update pushes CurrentObject into the combo box, so the selection handler
        /// writing CurrentObject back does not raise the change event a second time.
        /// </summary>
        public bool Locked;
        private ListCollectionView listCollectionView;

        #endregion

        #region DEPENDENCY OBJECTS

        #region CURRENT OBJECT
        /// <summary>
        /// Null means "no colour" and is shown as the NullEntity row.
        /// </summary>
        public static readonly DependencyProperty CurrentObjectProperty =
                DependencyProperty.Register("CurrentObject",
                        typeof(IBaseObject),
                        typeof(ColorEditor),
                        new PropertyMetadata(null, OnObjectChanged));

        public IBaseObject CurrentObject
        {
            get => (IBaseObject)GetValue(CurrentObjectProperty);
            set => SetValue(CurrentObjectProperty, value);
        }

        /// <summary>
        /// The cast to IResourceColor fails if CurrentObject is set to an IBaseObject that is not
        /// an IResourceColor.
        /// </summary>
        private static void OnObjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var sn = (ColorEditor)sender;
            // Skips the event while Update is moving the combo box to match, which stops the
            // property-selection round trip from looping.
            if (sn.Locked) return;
            sn.OnCurrentObjectChanged((IResourceColor)args.OldValue, (IResourceColor)args.NewValue);
        }

        /// <summary>
        /// Identifes the routed CurrentObjectChanged event. Declares a routing strategy of "Direct",
        /// which means that only the source element invokes the handlers.
        /// </summary>
        public static readonly RoutedEvent CurrentObjectChangedEvent =
                EventManager.RegisterRoutedEvent("CurrentObjectChanged", RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<IResourceColor>), typeof(ColorEditor));

        /// <summary>
        /// Occurs when the CurrentObject property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<IResourceColor> CurrentObjectChanged
        {
            add => AddHandler(CurrentObjectChangedEvent, value);
            remove => RemoveHandler(CurrentObjectChangedEvent, value);
        }

        /// <summary>
        /// The event is raised before the combo box is synchronised, so handlers see the new value
        /// while the old item is still selected.
        /// </summary>
        private void OnCurrentObjectChanged(IResourceColor oldValue, IResourceColor newValue)
        {
            //Raise the CurrentObjectChanged event.
            var args = new RoutedPropertyChangedEventArgs<IResourceColor>(oldValue, newValue)
            {
                RoutedEvent = CurrentObjectChangedEvent
            };
            RaiseEvent(args);

            // Update sets SelectedItem, which fires SelectionChanged and writes CurrentObject
            // again; the lock keeps that echo from re-entering here.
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
            DependencyProperty.Register("NullObjectText", typeof(String), typeof(ColorEditor), new UIPropertyMetadata("(None)"));

        #region DEFAULT COLOR
        // Using a DependencyProperty as the backing store for DefaultColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DefaultColorProperty =
            DependencyProperty.Register("DefaultColor", typeof(Color), typeof(ColorEditor), new UIPropertyMetadata(Colors.Gray, OnDefaultColorChanged));

        /// <summary>
        /// Gets or sets the DefaultColor for this color editor. 
        /// This is a dependency property.
        /// </summary>
        public Color DefaultColor
        {
            get => (Color)GetValue(DefaultColorProperty);
            set => SetValue(DefaultColorProperty, value);
        }

        /// <summary>
        /// Handles changes to the DefaultColor property.
        /// </summary>
        private static void OnDefaultColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((ColorEditor)sender).OnDefaultColorChanged((Color)args.OldValue, (Color)args.NewValue);
        }

        /// <summary>
        /// Identifes the routed DefaultColorChanged event. Declares a routing strategy of "Direct",
        /// which means that only the source element invokes the handlers.
        /// </summary>
        public static readonly RoutedEvent DefaultColorChangedEvent =
                EventManager.RegisterRoutedEvent("DefaultColorChanged", RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorEditor));

        /// <summary>
        /// Occurs when the DefaultColor property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Color> DefaultColorChanged
        {
            add => AddHandler(DefaultColorChangedEvent, value);
            remove => RemoveHandler(DefaultColorChangedEvent, value);
        }

        /// <summary>
        /// Raises the DefaultColorChangedEvent.
        /// </summary>
        private void OnDefaultColorChanged(Color oldValue, Color newValue)
        {
            //Raise the DefaultColorChangedEvent event.
            var args = new RoutedPropertyChangedEventArgs<Color>(oldValue, newValue)
            {
                RoutedEvent = DefaultColorChangedEvent
            };
            RaiseEvent(args);

            // Runs Update without the lock, so a resulting SelectionChanged can raise
            // CurrentObjectChanged.
            Update();
        }

        #endregion

        #region PROJECT

        // Using a DependencyProperty as the backing store for Project.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ProjectProperty =
                DependencyProperty.Register("Project", typeof(ISym3Project), typeof(ColorEditor), new UIPropertyMetadata(null, OnProjectChanged));

        public ISym3Project Project
        {
            get => (ISym3Project)GetValue(ProjectProperty);
            set => SetValue(ProjectProperty, value);
        }

        /// <summary>
        /// Every Project change rebinds the lists; setting Project to null keeps the previous lists
        /// and selection.
        /// </summary>
        private static void OnProjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((ColorEditor)sender).InitDataBinding();
        }

        #endregion


        #endregion

        #endregion

        /// <summary>
        /// The null row goes in its own container ahead of the project items, so "(None)" always
        /// sorts first whatever the comparer does.
        /// </summary>
        public void InitDataBinding()
        {
            if (Project is null) return;

            if (Manager is not null)
            {
                listCollectionView = GetListCollectionView();
                // The sort is set on the default view of Manager.Objects, which other controls
                // bound to the same collection share, so they see the same order.
                SortByName(true);

                var col = new System.Collections.ObjectModel.ObservableCollection<IBaseObject> { NullEntity };

                collectionContainerNull.Collection = col;
                collectionContainer.Collection = listCollectionView;
            }

            // Runs even when Manager is null, so the combo box still tries to show CurrentObject
            // or NullEntity.
            Update();
        }

        /// <summary>
        /// Null CurrentObject selects the NullEntity row rather than clearing the selection, so
        /// "(None)" is shown instead of an empty box.
        /// </summary>
        public void Update()
        {
            if (CurrentObject is null)
            {
                PART_SelectorCombo.SelectedItem = NullEntity;
                return;
            }
            PART_SelectorCombo.SelectedItem = CurrentObject;
        }

        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both the "(None)" row and a cleared selection map to a null CurrentObject, so
            // NullEntity itself is never stored.
            if (PART_SelectorCombo.SelectedItem == NullEntity || PART_SelectorCombo.SelectedItem is null)
            {
                CurrentObject = null;
                return;
            }

            // A selected item that is not an IBaseObject also becomes null here.
            CurrentObject = PART_SelectorCombo.SelectedItem as IBaseObject;
        }

        private ListCollectionView GetListCollectionView()
        {
            if (Project is null) return null;
            if (Manager is null) return null;

            var cvTemp = CollectionViewSource.GetDefaultView(Manager.Objects);
            // The cast assumes Manager.Objects gives a list-backed view; a collection without
            // IList support yields another view type and the cast throws.
            return (ListCollectionView)cvTemp;
        }

        /// <summary>
        /// Does nothing until a view exists, so it must be called after GetListCollectionView.
        /// </summary>
        private void SortByName(bool ascending)
        {
            if (listCollectionView == null) return;

            if (ascending)
                listCollectionView.CustomSort = new AlphabeticalNameComparer();
            else
                listCollectionView.CustomSort = new AlphabeticalDescendingNameComparer();
        }

        /// <summary>
        /// Virtual so a derived editor can list another manager of the project; this one lists the
        /// project's colours.
        /// </summary>
        public virtual IBaseManager Manager => Project?.Colors;
    }
}
