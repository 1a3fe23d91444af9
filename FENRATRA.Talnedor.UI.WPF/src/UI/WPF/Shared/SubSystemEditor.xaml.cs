/*
 * Lets the user pick one of the project's sub systems from a combo box and exposes the choice as
 * the CurrentSubSystem dependency property. Init takes the editor and project from a
 * ViewModelBaseEntity DataContext. It fills a placeholder container and a sub system container
 * sorted by Name, then selects the item that matches the current value. Picking an item writes the
 * property. A property change raises CurrentSubSystemChanged and then moves the combo while Locked
 * is set. Replacing SelectedEntities reruns Init, and m_Initialised keeps combo events out until
 * Init has completed.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace FENRATRA.Talnedor.UI.WPF.Shared
{
    /// <summary>
    /// Interaction logic for SubSystemEditor.xaml
    /// </summary>
    [TemplatePart(Name = PART_SELECTOR_COMBO, Type = typeof(ComboBox))]
    public partial class SubSystemEditor : UserControl
    {
        public SubSystemEditor()
        {
            InitializeComponent();
            // The options on the cnft should include an option to use the Default Sub System
            defaultSubSystem = FENRATRA.Factory.CreateNullObject( "Default" );
            // A parent's XAML attributes and bindings are applied after construction, so this
            // normally sees the registered default of false. Init decides nullSubSystem again
            // later.
            if ( AllowDefaultSubSystem )
            {
                nullSubSystem = defaultSubSystem;
            }
        }

        #region Private Values
        /// <summary>
        /// The combo item that means "no sub system"; selecting it makes CurrentSubSystem null.
        /// Init sets it to null when sub systems exist and AllowDefaultSubSystem is false.
        /// </summary>
        private FENRATRA.IBaseObject                 nullSubSystem;
        private ISym3Project                    project;
        /// <summary>
        /// Taken from the view model by Init. If the DataContext later stops being a
        /// ViewModelBaseEntity, the previous editor is kept.
        /// </summary>
        private ISym3BaseEditor                 editor;
        private FENRATRA.IBaseObject                 defaultSubSystem;
        /// <summary>
        /// False during Init and until an Init has found an editor; SelectionChanged does nothing
        /// while it is false.
        /// </summary>
        private bool m_Initialised              = false;
        /// <summary>
        /// Public guard set while OnCurrentSubSystemChanged moves the combo. While it is true, both
        /// property callbacks return early, though the new value is still stored.
        /// </summary>
        public bool Locked = false;
        #endregion



        #region Event Handlers
        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_Initialised)
            {
                return;
            }

            // The placeholder and an empty selection both map to null. A selected item that is not
            // an ISubSystem also becomes null through the as cast.
            if (PART_SelectorCombo.SelectedItem == nullSubSystem || PART_SelectorCombo.SelectedItem == null)
            {
                CurrentSubSystem = null;
            }
            else
            {
                CurrentSubSystem = PART_SelectorCombo.SelectedItem as ISubSystem;
            }
        }
        #endregion

        #region PART_SELECTOR_COMBO - TemplatePart Fields
        private const string PART_SELECTOR_COMBO = "PART_SelectorCombo";
        #endregion

        #region CurrentSubSystem - Dependency Property Fields
        /// <summary>
        /// WPF invokes OnSubSystemChanged only when the stored value changes, so the value
        /// SelectionChanged writes back after a sync is a no-op.
        /// </summary>
        public static readonly DependencyProperty CurrentSubSystemProperty = 
            DependencyProperty.Register
            (
                "CurrentSubSystem",
                typeof(ISubSystem),
                typeof(SubSystemEditor),
                new PropertyMetadata(null, OnSubSystemChanged)
            );
        #endregion

        #region AllowDefaultSubSystem - Dependency Property Fields
        /// <summary>
        /// Read by Init to decide whether the "Default" placeholder is offered. Its change callback
        /// has an empty body, so a new value applies at the next Init.
        /// </summary>
        public static readonly DependencyProperty AllowDefaultSubSystemProperty =
            DependencyProperty.Register
            (
                "AllowDefaultSubSystem",
                typeof(bool),
                typeof(SubSystemEditor),
                new PropertyMetadata(false, OnAllowDefaultSubSystemChanged)
            );

        
        #endregion

        #region CurrentSubSystem - Dependency Property CLR Wrapper
        public ISubSystem CurrentSubSystem
        {
            get { return (ISubSystem)GetValue(CurrentSubSystemProperty); }
            set { SetValue(CurrentSubSystemProperty, value); }
        }

        public bool AllowDefaultSubSystem
        {
            get { return (bool)GetValue(AllowDefaultSubSystemProperty); }
            set { SetValue(AllowDefaultSubSystemProperty, value); }
        }
        #endregion
        #region OnCurrentSubSystemChanged - DependencyProperty Change Event Function
        private static void OnSubSystemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SubSystemEditor control = (SubSystemEditor)sender;
            if (control.Locked)
            {
                return;
            }
            control.OnCurrentSubSystemChanged((ISubSystem)args.OldValue, (ISubSystem)args.NewValue);
        }

        private static void OnAllowDefaultSubSystemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SubSystemEditor control = (SubSystemEditor)sender;
            if (control.Locked)
            {
                return;
            }
            control.OnAllowDefaultSubSystemChanged((bool)args.OldValue, (bool)args.NewValue);
        }

        private void OnAllowDefaultSubSystemChanged(bool oldValue, bool newValue)
        {
            
        }
        #endregion
        #region CurrentSubSystem - RoutedEvent Handler
        /// <summary>
        /// Direct routing: the event reaches only handlers attached to this control.
        /// </summary>
        public static readonly RoutedEvent CurrentSubSystemChangedEvent =
            EventManager.RegisterRoutedEvent("CurrentSubSystemChanged", RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<ISubSystem>), typeof(SubSystemEditor));

        public event RoutedPropertyChangedEventHandler<ISubSystem> CurrentSubSystemChanged
        {
            add { AddHandler(CurrentSubSystemChangedEvent, value); }
            remove { RemoveHandler(CurrentSubSystemChangedEvent, value); }
        }

        /// <summary>
        /// Handlers of the raised event run before the combo is moved to match the new value.
        /// </summary>
        private void OnCurrentSubSystemChanged(ISubSystem oldValue, ISubSystem newValue)
        {
            RoutedPropertyChangedEventArgs<ISubSystem> evtArgs = new RoutedPropertyChangedEventArgs<ISubSystem>(oldValue, newValue);
            evtArgs.RoutedEvent = SubSystemEditor.CurrentSubSystemChangedEvent;
            RaiseEvent( evtArgs );
            // Setting SelectedItem triggers SelectionChanged, which writes CurrentSubSystem.
            // Locked stops that write from coming back into this method.
            Locked = true;
            if (CurrentSubSystem == null)
            {
                PART_SelectorCombo.SelectedItem = nullSubSystem;
            }
            else
            {
                PART_SelectorCombo.SelectedItem = CurrentSubSystem;
            }
            Locked = false;
            
        }
        #endregion

        #region DefaultSubSystem - Dependency Property Fields
        /// <summary>
        /// Not used by Init, which builds its "Default" entry from the defaultSubSystem field. Its
        /// callback ignores Locked and only raises DefaultSubSystemChangedEvent.
        /// </summary>
        public static readonly DependencyProperty DefaultSubSystemProperty = DependencyProperty.Register
            (
                "DefaultSubSystem",
                typeof( SubSystem ),
                typeof( SubSystemEditor ),
                new PropertyMetadata( null, OnDefaultSubSystemChanged )
            );
        #endregion
        #region DefaultSubSystem - Dependency Property CLR Wrapper

        public SubSystem DefaultSubSystem
        {
            get { return (SubSystem)GetValue(DefaultSubSystemProperty); }
            set { SetValue(DefaultSubSystemProperty, value); }
        }
        #endregion
        #region OnDefaultSubSystemChanged - DependencyProperty Change Event Function

        private static void OnDefaultSubSystemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SubSystemEditor control = (SubSystemEditor)sender;
            control.OnDefaultSubSystemChanged((SubSystem)args.OldValue, (SubSystem)args.NewValue);
        }
        #endregion
        #region DefaultSubSystem - RoutedEvent Handler
        public static readonly RoutedEvent DefaultSubSystemChangedEvent =
            EventManager.RegisterRoutedEvent
            (
                "DefaultSubSystemChanged",
                RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<ISubSystem>),
                typeof(SubSystemEditor)
            );

        public event RoutedPropertyChangedEventHandler<ISubSystem> DefaultSubSystemChanged
        {
            add { AddHandler(DefaultSubSystemChangedEvent, value); }
            remove { RemoveHandler(DefaultSubSystemChangedEvent, value); }
        }

        private void OnDefaultSubSystemChanged(SubSystem oldValue, SubSystem newValue)
        {
            // SubSystem values are raised as ISubSystem so handlers share the signature of
            // CurrentSubSystemChanged.
            RoutedPropertyChangedEventArgs<ISubSystem> evtArgs = new RoutedPropertyChangedEventArgs<ISubSystem>(oldValue, newValue);
            evtArgs.RoutedEvent = SubSystemEditor.DefaultSubSystemChangedEvent;
            RaiseEvent( evtArgs );
        }
        #endregion

        /// <summary>
        /// Null unless the DataContext is a ViewModelBaseEntity.
        /// </summary>
        public ViewModelBaseEntity              ViewModel => this.DataContext as ViewModelBaseEntity;

        public void Init()
        {
            // Cleared before the collections are swapped, so the selection changes this causes are
            // not written into CurrentSubSystem.
            m_Initialised                       = false;
            if( ViewModel != null )
            {
                editor                          = ViewModel.Editor;
            }
            if( editor == null )
            {
                // Leaves m_Initialised false, so user selections are ignored until a later Init
                // finds an editor.
                return;
            }
            project                             = editor.Project;
            // A null project leaves the lists and selection as they were, but m_Initialised is
            // still set true below.
            if( project               != null )
            {
                // Types defined for the project
                if (project.SubSystems          != null &&
                    project.SubSystems.Count    >  0    )
                {
                    // We allow a NULL Sub System - this is only used on 
                    // the Overview datasource where the SelectdEntities are
                    // combined from selected Points.
                    if (AllowDefaultSubSystem)
                    {
                        // Example: with two sub systems and AllowDefaultSubSystem true, the combo
                        // lists "Default" plus both sub systems sorted by Name. Picking "Default"
                        // sets CurrentSubSystem to null.
                        ObservableCollection<FENRATRA.IBaseObject> ocNull = new ObservableCollection<FENRATRA.IBaseObject>();
                        nullSubSystem = defaultSubSystem;
                        ocNull.Add(defaultSubSystem);
                        collectionContainerNull.Collection = ocNull;
                        collectionContainer.Collection = project.SubSystems.Objects;
                        // The sort is applied to the default view of the project's collection,
                        // which WPF shares with every binding to that collection.
                        CollectionViewSource.GetDefaultView(collectionContainer.Collection).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        IsEnabled = true;
                    }
                    else
                    {
                        // No placeholder is offered, so only an empty selection maps to null.
                        ObservableCollection<FENRATRA.IBaseObject> ocEmpty = new ObservableCollection<FENRATRA.IBaseObject>();
                        collectionContainerNull.Collection = ocEmpty;
                        nullSubSystem = null;
                        collectionContainer.Collection = project.SubSystems.Objects;
                        CollectionViewSource.GetDefaultView(collectionContainer.Collection).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        IsEnabled = true;
                    }

                }
                else
                {
                    // With no sub systems, the placeholder is the only entry and the control is
                    // disabled. collectionContainer keeps whatever an earlier Init set.
                    nullSubSystem = defaultSubSystem;
                    ObservableCollection<FENRATRA.IBaseObject> ocNull = new ObservableCollection<FENRATRA.IBaseObject>();
                    ocNull.Add(nullSubSystem);
                    collectionContainerNull.Collection = ocNull;
                    IsEnabled = false;
                }
                // Syncs the combo to the held value. The resulting SelectionChanged is ignored
                // because m_Initialised is still false.
                if (CurrentSubSystem == null)
                {
                    PART_SelectorCombo.SelectedItem = nullSubSystem;
                }
                else
                {
                    PART_SelectorCombo.SelectedItem = CurrentSubSystem;
                }
            }
            m_Initialised                       = true;
        }


        /// <summary>
        /// Only replacing the collection matters: its callback reruns Init. Changes to the items of
        /// the current collection do not trigger it.
        /// </summary>
        public ObservableCollection<object> SelectedEntities
        {
            get { return (ObservableCollection<object>)GetValue(SelectedEntitiesProperty); }
            set { SetValue(SelectedEntitiesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedEntities.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedEntitiesProperty =
            DependencyProperty.Register("SelectedEntities", typeof(ObservableCollection<object>), typeof(SubSystemEditor), 
                new UIPropertyMetadata(new ObservableCollection<object>(), OnSelectedEntitiesChanged));

        private static void OnSelectedEntitiesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SubSystemEditor                     control = (SubSystemEditor)sender;
            control.Init();
        }
    }
}
