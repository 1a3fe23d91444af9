/*
 * Lets the user pick one of the project's logical processors from a combo box and exposes the
 * choice as the CurrentLogicalProcessor dependency property. Init takes the editor and project
 * from a ViewModelBaseEntity DataContext. It fills two XAML collection containers: one for a
 * placeholder entry and one for the project's processors sorted by Name. It then selects the item
 * that matches the current value. Selection flows both ways: picking an item writes the property,
 * and a property change raises CurrentLogicalProcessorChanged and then moves the combo while
 * Locked is set. Init reruns whenever SelectedEntities is replaced, and m_Initialised keeps combo
 * events out while it works.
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
    /// Interaction logic for LogicalProcessorEditor.xaml
    /// </summary>
    [TemplatePart(Name = PART_SELECTOR_COMBO, Type = typeof(ComboBox))]
    public partial class LogicalProcessorEditor : UserControl
    {
        public LogicalProcessorEditor()
        {
            InitializeComponent();
            // The options on the cnft should include an option to use the Default Processor
            defaultLogicalProcessor = FENRATRA.Factory.CreateNullObject( "Default" );
            // This runs before a parent's XAML attributes or bindings are applied, so it normally
            // sees the registered default of false. Init chooses nullLogicalProcessor again from
            // the value current at that time.
            if ( AllowDefaultProcessor )
            {
                nullLogicalProcessor = defaultLogicalProcessor;
            }
        }

        #region Private Values
        /// <summary>
        /// The combo item that stands for "no processor". Selecting it sets CurrentLogicalProcessor
        /// to null. Init sets it to null when processors exist and AllowDefaultProcessor is false;
        /// then only an empty selection maps to null.
        /// </summary>
        private FENRATRA.IBaseObject                 nullLogicalProcessor;
        /// <summary>
        /// Cached by Init from the editor. A later Init whose DataContext is not a
        /// ViewModelBaseEntity keeps the editor from the earlier call.
        /// </summary>
        private ISym3Project                     project;
        private ISym3BaseEditor                 editor;
        private FENRATRA.IBaseObject                 defaultLogicalProcessor;
        /// <summary>
        /// False while Init rebuilds the lists, so SelectionChanged ignores the combo until Init
        /// has finished at least once with a non-null editor.
        /// </summary>
        private bool m_Initialised              = false;
        /// <summary>
        /// Set by OnCurrentLogicalProcessorChanged around its write to the combo. While it is true,
        /// both property callbacks return early, so the value the combo echoes back does not raise
        /// the event or move the combo again. Because the field is public, a caller that sets it
        /// also silences those callbacks.
        /// </summary>
        public bool Locked                      = false;    // Ensure we are not stuck in a loop!
        #endregion



        #region Event Handlers
        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_Initialised)
            {
                return;
            }

            // Both the placeholder and an empty selection map to null. Any other item that is not
            // an ILogicalProcessor also ends as null through the as cast below.
            if (PART_SelectorCombo.SelectedItem == nullLogicalProcessor || PART_SelectorCombo.SelectedItem == null)
            {
                CurrentLogicalProcessor                 = null;
            }
            else
            {
                CurrentLogicalProcessor                 = PART_SelectorCombo.SelectedItem as ILogicalProcessor;
            }
        }
        #endregion

        #region PART_SELECTOR_COMBO - TemplatePart Fields
        private const string PART_SELECTOR_COMBO        = "PART_SelectorCombo";
        #endregion

        #region CurrentLogicalProcessor - Dependency Property Fields
        /// <summary>
        /// WPF calls the change callback only when the stored value actually differs. Writing back
        /// the same processor from SelectionChanged therefore does nothing.
        /// </summary>
        public static readonly DependencyProperty   CurrentLogicalProcessorProperty
        =   DependencyProperty.Register
            (
                "CurrentLogicalProcessor",
                typeof(ILogicalProcessor),
                typeof(LogicalProcessorEditor),
                new PropertyMetadata(null, OnLogicalProcessorChanged)
            );
        #endregion

        #region AllowDefaultProcessor - Dependency Property Fields
        /// <summary>
        /// Read by Init when it chooses whether to offer the placeholder. Its change callback has
        /// an empty body, so a new value takes effect the next time Init runs.
        /// </summary>
        public static readonly DependencyProperty AllowDefaultProcessorProperty =
            DependencyProperty.Register
            (
                "AllowDefaultProcessor",
                typeof(bool),
                typeof(LogicalProcessorEditor),
                new PropertyMetadata(false, OnAllowDefaultProcessorChanged)
            );

        
        #endregion

        #region CurrentLogicalProcessor - Dependency Property CLR Wrapper
        public ILogicalProcessor CurrentLogicalProcessor
        {
            get { return (ILogicalProcessor)GetValue(CurrentLogicalProcessorProperty); }
            set { SetValue(CurrentLogicalProcessorProperty, value); }
        }

        public bool AllowDefaultProcessor
        {
            get { return (bool)GetValue(AllowDefaultProcessorProperty); }
            set { SetValue(AllowDefaultProcessorProperty, value); }
        }
        #endregion
        #region OnCurrentLogicalProcessorChanged - DependencyProperty Change Event Function
        private static void OnLogicalProcessorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LogicalProcessorEditor control = (LogicalProcessorEditor)sender;
            // The new value is already stored; returning here only skips the event and the combo
            // sync.
            if (control.Locked)
            {
                return;
            }
            control.OnCurrentLogicalProcessorChanged((ILogicalProcessor)args.OldValue, (ILogicalProcessor)args.NewValue);
        }

        private static void OnAllowDefaultProcessorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LogicalProcessorEditor control = (LogicalProcessorEditor)sender;
            if (control.Locked)
            {
                return;
            }
            control.OnAllowDefaultProcessorChanged((bool)args.OldValue, (bool)args.NewValue);
        }

        private void OnAllowDefaultProcessorChanged(bool oldValue, bool newValue)
        {
            
        }
        #endregion
        #region CurrentLogicalProcessor - RoutedEvent Handler
        /// <summary>
        /// Direct routing means handlers must be attached to this control itself; the event does
        /// not bubble to parents.
        /// </summary>
        public static readonly RoutedEvent CurrentLogicalProcessorChangedEvent =
            EventManager.RegisterRoutedEvent("CurrentLogicalProcessorChanged", RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<ILogicalProcessor>), typeof(LogicalProcessorEditor));

        public event RoutedPropertyChangedEventHandler<ILogicalProcessor> CurrentLogicalProcessorChanged
        {
            add { AddHandler(CurrentLogicalProcessorChangedEvent, value); }
            remove { RemoveHandler(CurrentLogicalProcessorChangedEvent, value); }
        }

        /// <summary>
        /// The event is raised before the combo is moved, so handlers run while the combo still
        /// shows the old selection.
        /// </summary>
        private void OnCurrentLogicalProcessorChanged(ILogicalProcessor oldValue, ILogicalProcessor newValue)
        {
            RoutedPropertyChangedEventArgs<ILogicalProcessor> evtArgs = new RoutedPropertyChangedEventArgs<ILogicalProcessor>(oldValue, newValue);
            evtArgs.RoutedEvent = LogicalProcessorEditor.CurrentLogicalProcessorChangedEvent;
            RaiseEvent( evtArgs );
            // Setting SelectedItem below fires SelectionChanged, which writes
            // CurrentLogicalProcessor. Locked makes any resulting callback return at once instead
            // of re-entering this method.
            Locked = true;
            if (CurrentLogicalProcessor == null)
            {
                // A null value shows the placeholder, or no selection when nullLogicalProcessor is
                // null.
                PART_SelectorCombo.SelectedItem = nullLogicalProcessor;
            }
            else
            {
                PART_SelectorCombo.SelectedItem = CurrentLogicalProcessor;
            }
            Locked = false;
            
        }
        #endregion

        #region DefaultLogicalProcessor - Dependency Property Fields
        /// <summary>
        /// Separate from the defaultLogicalProcessor field: Init builds its "Default" entry from
        /// that field, not from this property. Its callback ignores Locked and only raises
        /// DefaultLogicalProcessorChanged.
        /// </summary>
        public static readonly DependencyProperty   DefaultLogicalProcessorProperty 
        =   DependencyProperty.Register
            (
                "DefaultLogicalProcessor",
                typeof(  LogicalProcessor ),
                typeof( LogicalProcessorEditor ),
                new PropertyMetadata( null, OnDefaultLogicalProcessorChanged )
            );
        #endregion
        #region DefaultLogicalProcessor - Dependency Property CLR Wrapper

        public LogicalProcessor DefaultLogicalProcessor
        {
            get { return (LogicalProcessor)GetValue(DefaultLogicalProcessorProperty); }
            set { SetValue(DefaultLogicalProcessorProperty, value); }
        }
        #endregion
        #region OnDefaultLogicalProcessorChanged - DependencyProperty Change Event Function

        private static void OnDefaultLogicalProcessorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LogicalProcessorEditor control = (LogicalProcessorEditor)sender;
            control.OnDefaultLogicalProcessorChanged((LogicalProcessor)args.OldValue, (LogicalProcessor)args.NewValue);
        }
        #endregion
        #region DefaultLogicalProcessor - RoutedEvent Handler
        public static readonly RoutedEvent DefaultLogicalProcessorChangedEvent =
            EventManager.RegisterRoutedEvent
            (
                "DefaultLogicalProcessorChanged",
                RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<ILogicalProcessor>),
                typeof( LogicalProcessorEditor )
            );

        public event RoutedPropertyChangedEventHandler<ILogicalProcessor> DefaultLogicalProcessorChanged
        {
            add { AddHandler(DefaultLogicalProcessorChangedEvent, value); }
            remove { RemoveHandler(DefaultLogicalProcessorChangedEvent, value); }
        }

        /// <summary>
        /// The LogicalProcessor values are passed as ILogicalProcessor so the event shares the
        /// handler type used by CurrentLogicalProcessorChanged.
        /// </summary>
        private void OnDefaultLogicalProcessorChanged( LogicalProcessor oldValue, LogicalProcessor newValue)
        {
            RoutedPropertyChangedEventArgs<ILogicalProcessor> evtArgs = new RoutedPropertyChangedEventArgs<ILogicalProcessor>(oldValue, newValue);
            evtArgs.RoutedEvent = LogicalProcessorEditor.DefaultLogicalProcessorChangedEvent;
            RaiseEvent( evtArgs );
        }
        #endregion

        /// <summary>
        /// Null whenever the DataContext is missing or is not a ViewModelBaseEntity.
        /// </summary>
        public ViewModelBaseEntity              ViewModel => this.DataContext as ViewModelBaseEntity;

        public void Init()
        {
            // Cleared first so the selection changes caused by swapping the collections below are
            // ignored, rather than being written into CurrentLogicalProcessor.
            m_Initialised                       = false;
            if( ViewModel != null )
            {
                editor                          = ViewModel.Editor;
            }
            if( editor == null )
            {
                // Returning here leaves m_Initialised false, so the combo stays inert until a
                // later Init finds an editor.
                return;
            }
            project                             = editor.Project;
            // With no project, the lists and selection are left as they were, yet m_Initialised
            // still becomes true below.
            if( project               != null )
            {
                // Types defined for the project
                if (project.LogicalProcessors          != null &&
                    project.LogicalProcessors.Count    >  0    )
                {
                    // We allow a NULL processor - this is only used on 
                    // the Overview datasource where the SelectdEntities are
                    // combined from selected Points.
                    if (AllowDefaultProcessor)
                    {
                        // Example: with three processors and AllowDefaultProcessor true, the combo
                        // offers the "Default" placeholder plus the three processors sorted by
                        // Name. Choosing "Default" yields a null CurrentLogicalProcessor.
                        ObservableCollection<FENRATRA.IBaseObject> ocNull = new ObservableCollection<FENRATRA.IBaseObject>();
                        nullLogicalProcessor = defaultLogicalProcessor;
                        ocNull.Add(defaultLogicalProcessor);
                        collectionContainerNull.Collection = ocNull;
                        collectionContainer.Collection = project.LogicalProcessors.Objects;
                        // The sort is added to the default view of the project's collection, which
                        // WPF shares with every other binding to that same collection.
                        CollectionViewSource.GetDefaultView(collectionContainer.Collection).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        IsEnabled = true;
                    }
                    else
                    {
                        // Without the placeholder, the only way to reach a null value is an empty
                        // selection.
                        ObservableCollection<FENRATRA.IBaseObject> ocEmpty = new ObservableCollection<FENRATRA.IBaseObject>();
                        collectionContainerNull.Collection = ocEmpty;
                        nullLogicalProcessor = null;
                        collectionContainer.Collection = project.LogicalProcessors.Objects;
                        CollectionViewSource.GetDefaultView(collectionContainer.Collection).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        IsEnabled = true;
                    }

                }
                else
                {
                    // With no processors, only the placeholder is offered and the control is
                    // disabled. collectionContainer keeps whatever an earlier Init gave it.
                    nullLogicalProcessor = defaultLogicalProcessor;
                    ObservableCollection<FENRATRA.IBaseObject> ocNull = new ObservableCollection<FENRATRA.IBaseObject>();
                    ocNull.Add(nullLogicalProcessor);
                    collectionContainerNull.Collection = ocNull;
                    IsEnabled = false;
                }
                // Matches the combo to the value already held. The SelectionChanged this causes is
                // ignored because m_Initialised is still false.
                if (CurrentLogicalProcessor == null)
                {
                    PART_SelectorCombo.SelectedItem = nullLogicalProcessor;
                }
                else
                {
                    PART_SelectorCombo.SelectedItem = CurrentLogicalProcessor;
                }
            }
            // Only from this point do user selections write CurrentLogicalProcessor.
            m_Initialised                       = true;
        }


        /// <summary>
        /// The collection's contents are not read here. Replacing the collection makes the callback
        /// rerun Init; adding or removing items in the existing collection does not.
        /// </summary>
        public ObservableCollection<object> SelectedEntities
        {
            get { return (ObservableCollection<object>)GetValue(SelectedEntitiesProperty); }
            set { SetValue(SelectedEntitiesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedEntities.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedEntitiesProperty =
            DependencyProperty.Register("SelectedEntities", typeof(ObservableCollection<object>), typeof(LogicalProcessorEditor), 
                new UIPropertyMetadata(new ObservableCollection<object>(), OnSelectedEntitiesChanged));

        private static void OnSelectedEntitiesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LogicalProcessorEditor                  control = (LogicalProcessorEditor)sender;
            control.Init();
        }
    }
}
