/*
 * Hosts an Infragistics XamDataGrid that shows the log entries of an IEventLogService and applies
 * the settings of an IControlEventDisplay to it. Run must be given a project and a service. It
 * binds the grid to a ListCollectionView over the service's Logs, which is built on first use and
 * refreshed on the dispatcher whenever Logs changes, and in Modifying mode it opens filtering,
 * grouping and the field chooser. Assigning EventDisplayLogic subscribes to its PropertyChanged,
 * so each changed property name goes through UpdateProperty to the grid, and builds the context
 * menu from its Menu. Menu clicks report user activity, may write an event log entry and run the
 * item's action; BeforeDispose detaches the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.UI.WPF;
using Infragistics.Windows.Editors;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewEventDisplay.xaml
    /// </summary>
    public partial class ViewEventDisplay : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Passed as the source object when menu-click activity is reported and when menu and
        /// selection actions are executed.
        /// </summary>
        IControlEventDisplayUI controlEventDisplayUI;

        #region properties

        // Talnedor client to provide access to runtime functionality.
        public ISym3OperatorClient Client { get; set; }

        // Current project.
        public ISym3Project Project { get; set; }

        // Helper object representing XamEventDisplay component logic.
        IControlEventDisplay eventDisplayLogic = null;
        /// <summary>
        /// Replacing the logic moves the PropertyChanged subscription from the old object to the
        /// new one, so only the current logic drives the grid.
        /// </summary>
        public IControlEventDisplay EventDisplayLogic
        {
            get => eventDisplayLogic;
            set
            {

                if (eventDisplayLogic != null)
                    eventDisplayLogic.PropertyChanged -= ComponentLogicPropertyChanged;


                eventDisplayLogic = value;
                if (value != null)
                {
                    operatorProject = value.BaseProject as ISym3Project;
                    // Pushes every display setting of the new logic to the grid at once, because
                    // PropertyChanged only reports later changes.
                    UpdateUI();
                }

                if (eventDisplayLogic != null)
                    eventDisplayLogic.PropertyChanged += ComponentLogicPropertyChanged;

                // The context menu is built once, from the first non-null logic's Menu, and
                // assigning a different logic later keeps that menu. If Menu is null,
                // contextualMenu stays null and the next assignment tries again.
                if (contextualMenu == null && eventDisplayLogic != null)
                {
                    contextualMenu = CreateContextualMenu(eventDisplayLogic.Menu, null);
                    this.xamDataGrid1.ContextMenu = contextualMenu;

                }
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// The grid starts with filtering, the group-by area and the header prefix area turned off;
        /// UpdateProperty and Setup may turn them on later.
        /// </summary>
        public ViewEventDisplay(IControlEventDisplayUI controlEventDisplayUI)
        {
            this.controlEventDisplayUI = controlEventDisplayUI;
            InitializeComponent();

            // Flexible filtering
            xamDataGrid1.FieldSettings.AllowRecordFiltering = false;
            xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.None;
            xamDataGrid1.FieldLayoutSettings.HeaderPrefixAreaDisplayMode = HeaderPrefixAreaDisplayMode.None;
        }

        #endregion


        #region methods

        /// <summary>
        /// Set up Client, eventLogic and Data sources
        /// </summary>

        ISym3Project operatorProject = null;
        IEventLogService eventClientService = null;
        ContextMenu contextualMenu = null;
        /// <summary>
        /// True when Run was given ControlRunningMode.Modifying; in that mode UpdateProperty leaves
        /// alone the filtering and grouping that Setup turned on.
        /// </summary>
        bool isSetupMode = false;

        /// <summary>
        /// Project is stored before the null checks, so it is set even when Run returns early; with
        /// a null project or a null service nothing is bound.
        /// </summary>
        public void Run(ISym3Project operatorProject, IEventLogService eventClientService, ControlRunningMode runningMode)
        {
            this.Project = operatorProject;

            this.eventClientService = eventClientService;

            if (Project == null)
                return;

            if (eventClientService == null)
                return;

            isSetupMode = (runningMode == ControlRunningMode.Modifying);

            // Setup does nothing while EventDisplayLogic is unassigned, so the logic has to be set
            // before Run for setup mode to take effect.
            if (isSetupMode == true)
                Setup();

            // Times the binding under one numeric key, and Start, Stop and Remove must all use
            // that key; the elapsed time is only written to the console.
            FENRATRA.ToolExecutingTime.Instance.Start(333);
            this.DataContext = eventClientService;
            // Reading CollectionView builds the view over eventClientService.Logs on first use,
            // which is why the service null check has to come first.
            xamDataGrid1.DataSource = CollectionView;
            var time = FENRATRA.ToolExecutingTime.Instance.Stop(333);
            Console.WriteLine("{0}: Set Datacontext in {1}", this.GetHashCode(), time);
            FENRATRA.ToolExecutingTime.Instance.Remove(333);

            xamDataGrid1.Visibility = System.Windows.Visibility.Visible;

            // Reapplies the logic's settings now that isSetupMode is known, so the filter and
            // group flags are skipped in setup mode.
            UpdateUI();
        }

        /// <summary>
        /// Respond to language changes and update the translation
        /// for the display.
        /// </summary>
        private void Client_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentLanguage")
            {
                UpdateColumnTranslations();
            }
        }

        /// <summary>
        /// Renames each field whose Tag holds a resource key to that key's text in the client's
        /// current language; fields with no Tag keep their names.
        /// </summary>
        private void UpdateColumnTranslations()
        {
            foreach (var fieldLayout in xamDataGrid1.FieldLayouts)
            {
                foreach (var field in fieldLayout.Fields)
                {
                    if (field.Tag != null)
                    {
                        string key = field.Tag as string;
                        field.Name = Project.ResolveResourceText(eventClientService.Client.CurrentLanguage, key);
                    }
                }
            }
        }

        public void SaveColumns(IControlEventDisplay display)
        {
            if (display == null)
                return;

            display.CustomLayout = xamDataGrid1.SaveCustomizations();
        }

        /// <summary>
        /// Loads the display's stored layout into the grid; a null display, or an empty or
        /// whitespace layout, leaves the grid unchanged.
        /// </summary>
        public void InitColumns(IControlEventDisplay display)
        {
            if (display == null)
                return;

            SetGridCustomizations(display.CustomLayout);
        }

        /// <summary>
        /// Reapplies only the current EventDisplayLogic's CustomLayout; the display argument
        /// supplies nothing but the property name.
        /// </summary>
        public void UpdateColumns(IControlEventDisplay display)
        {
            UpdateProperty(nameof(display.CustomLayout));
        }

        /// <summary>
        /// Replays each setting name through UpdateProperty as if it had just changed; a name with
        /// no case in UpdateProperty has no effect here.
        /// </summary>
        public void UpdateUI()
        {
            UpdateProperty(nameof(eventDisplayLogic.CustomLayout));
            UpdateProperty(nameof(eventDisplayLogic.CanUserFilter));
            UpdateProperty(nameof(eventDisplayLogic.CanUserGroup));
            UpdateProperty(nameof(eventDisplayLogic.DateTimeFormat));
            UpdateProperty(nameof(eventDisplayLogic.BorderColor));
            UpdateProperty(nameof(eventDisplayLogic.BorderWidth));
            UpdateProperty(nameof(eventDisplayLogic.BorderStyle));

            UpdateProperty(nameof(eventDisplayLogic.FontFamily));
            UpdateProperty(nameof(eventDisplayLogic.FontSize));
            UpdateProperty(nameof(eventDisplayLogic.FontStyle));
            UpdateProperty(nameof(eventDisplayLogic.FontAlignment));
            UpdateProperty(nameof(eventDisplayLogic.FontColor));

            UpdateProperty(nameof(eventDisplayLogic.HeaderFontFamily));
            UpdateProperty(nameof(eventDisplayLogic.HeaderFontSize));
            UpdateProperty(nameof(eventDisplayLogic.HeaderFontStyle));
            UpdateProperty(nameof(eventDisplayLogic.HeaderFontAlignment));
            UpdateProperty(nameof(eventDisplayLogic.HeaderFontColor));

            UpdateProperty(nameof(eventDisplayLogic.BackgroundColor));
            UpdateProperty("HeaderBackgroundStartColor");
            UpdateProperty(nameof(eventDisplayLogic.HeaderBackgroundEndColor));
        }

        /// <summary>
        /// Separators become Separator items and every other item becomes a MenuItem whose Tag
        /// keeps the source item for MenuItem_Click. Header text is resolved once, here, with text
        /// variables evaluated against this view and the logic.
        /// </summary>
        private ContextMenu CreateContextualMenu(IResourceMenu menu, object caller)
        {
            if (menu == null)
                return null;

            ContextMenu menuContainer = new ContextMenu();

            foreach (IResourceMenuItem menuItem in menu.MenuItems)
            {
                if (menuItem.IsSeparator)
                {
                    Separator separator = new Separator();
                    menuContainer.Items.Add(separator);
                    continue;
                }

                MenuItem item = new MenuItem();
                item.Tag = menuItem;
                string text = TextVariables.Resolve(Project, Client, menuItem.Text, this.EventDisplayLogic, caller, this);
                item.Header = text;
                item.Click += MenuItem_Click;
                menuContainer.Items.Add(item);
            }

            return menuContainer;
        }

        /// <summary>
        /// Clicks from items with no resource item in Tag are ignored. With a Client, activity is
        /// reported only when the user holds the item's permission set, and CreateEventLog runs.
        /// The item's Action runs whether or not a Client is set and receives that permission set.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
                return;

            IResourceMenuItem menuItem = item.Tag as IResourceMenuItem;
            if (menuItem == null)
                return;

            if ((Client != null))
            {
                if (Client.Authentication.IsAuthorized(menuItem.PermissionSet))
                {
                    Client.FireUserActivity(this.controlEventDisplayUI, UserActivityType.MenuClick, menuItem);
                }

                CreateEventLog(menuItem);
            }

            if (menuItem.Action != null)
            {
                menuItem.Action.Execute(this.controlEventDisplayUI, Client, menuItem.PermissionSet);
            }
        }

        /// <summary>
        /// Writes a log entry only when the item enables it; variables in the configured text are
        /// resolved against the client's project and the menu item.
        /// </summary>
        private void CreateEventLog(IResourceMenuItem menuItem)
        {
            if (Client == null)
            {
                return;
            }

            if (menuItem.OnMenuItemClickedEventLogEnabled == true)
            {
                string result = TextVariables.Resolve(Client.Project, Client, menuItem.OnMenuItemClickedEventLogText, menuItem, null, null);
                Client.Events.AddLog(result);
            }
        }

        #endregion

        #region logic

        /// <summary>
        /// Rewrites the RuntimeEvent field layout key to IEventLog, so stored layouts that use the
        /// RuntimeEvent key still match the grid's IEventLog layout. Empty or whitespace XML leaves
        /// the current layout in place.
        /// </summary>
        private void SetGridCustomizations(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                return;

            string transitionedXml = xml.Replace("<fieldLayout key=\"RuntimeEvent\"", "<fieldLayout key=\"IEventLog\"");
            xamDataGrid1.LoadCustomizations(transitionedXml);
        }

        /// <summary>
        /// Update logic based on property events.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            // With no logic object nothing is applied, so UpdateUI can run before a logic is
            // assigned and does nothing then.
            if (eventDisplayLogic == null)
                return;

            switch (propertyName)
            {
                case nameof(eventDisplayLogic.CustomLayout):
                    SetGridCustomizations(eventDisplayLogic.CustomLayout);
                    break;
                case nameof(eventDisplayLogic.CanUserFilter):
                    // In setup mode, Setup has already turned filtering and grouping on, and these
                    // two cases leave that in place.
                    if (isSetupMode == true)
                        break;

                    xamDataGrid1.FieldSettings.AllowRecordFiltering = eventDisplayLogic.CanUserFilter;
                    break;
                case nameof(eventDisplayLogic.CanUserGroup):
                    if (isSetupMode == true)
                        break;

                    if (eventDisplayLogic.CanUserGroup == true)
                        xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
                    else
                        xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.None;

                    break;
                case nameof(eventDisplayLogic.DateTimeFormat):
                    ApplyDateTimeFormat();
                    break;

                case nameof(eventDisplayLogic.BorderColor):
                    // A null BorderColor gives opaque black: alpha 255, with red, green and blue
                    // at 0.
                    byte alpha = 255;
                    byte red = 0;
                    byte green = 0;
                    byte blue = 0;

                    if (eventDisplayLogic.BorderColor != null)
                    {
                        alpha = eventDisplayLogic.BorderColor.ActiveColor.Value.A;
                        red = eventDisplayLogic.BorderColor.ActiveColor.Value.R;
                        green = eventDisplayLogic.BorderColor.ActiveColor.Value.G;
                        blue = eventDisplayLogic.BorderColor.ActiveColor.Value.B;
                    }

                    System.Windows.Media.Color borderColor = System.Windows.Media.Color.FromArgb(alpha, red, green, blue);
                    xamDataGrid1.BorderBrush = new SolidColorBrush(borderColor);
                    break;

                case nameof(eventDisplayLogic.BorderWidth):
                    // The single width applies to all four sides; for example, 2 gives
                    // Thickness(2,2,2,2).
                    xamDataGrid1.BorderThickness = new Thickness(eventDisplayLogic.BorderWidth);
                    break;

                case nameof(eventDisplayLogic.FontFamily):
                    xamDataGrid1.FontFamily = new System.Windows.Media.FontFamily(eventDisplayLogic.FontFamily);
                    break;
                case nameof(eventDisplayLogic.FontSize):
                    xamDataGrid1.FontSize = eventDisplayLogic.FontSize;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Formats the LogTime column by giving its editor a XamTextEditor style whose Format is
        /// the logic's DateTimeFormat. Until the grid has a field layout it returns without effect;
        /// it is also called on DataContext changes and in Setup, so it is attempted again at those
        /// points.
        /// </summary>
        private void ApplyDateTimeFormat()
        {
            if (eventDisplayLogic == null)
                return;

            if (FieldLayout == null)
                return;

            Style style = new Style(typeof(XamTextEditor));
            Setter formatSetter = new Setter(XamTextEditor.FormatProperty, eventDisplayLogic.DateTimeFormat);
            style.Setters.Add(formatSetter);

            GetField("LogTime").Settings.EditorStyle = style;
        }

        /// <summary>
        /// The grid's first field layout, or null when it has none; any further layouts are not
        /// used.
        /// </summary>
        private FieldLayout FieldLayout
        {
            get
            {
                foreach (FieldLayout fieldLayout in xamDataGrid1.FieldLayouts)
                {
                    return fieldLayout;
                }
                return null;
            }
        }

        private Field GetField(string key)
        {
            if (FieldLayout == null)
                return null;

            return FieldLayout.Fields[key];
        }

        private void ComponentLogicPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        #endregion

        /// <summary>
        /// Run sets DataContext to the event service, which raises this handler, and the date
        /// format is then reapplied.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            System.Console.WriteLine($"{this.GetHashCode()}: Datacontext changed");
            ApplyDateTimeFormat();
        }

        private ICollection SelectedRows
        {
            get
            {
                return xamDataGrid1.SelectedItems.Records;
            }
        }

        /// <summary>
        /// Returns a new list of the event entries behind the selected records; a selected record
        /// whose data item is not an EventLog is left out.
        /// </summary>
        public List<FENRATRA.Talnedor.Alarm.Contracts.EventLog> SelectedEvents
        {
            get
            {
                List<FENRATRA.Talnedor.Alarm.Contracts.EventLog> SelectedEvents = new List<Alarm.Contracts.EventLog>();
                foreach (DataRecord record in this.xamDataGrid1.SelectedItems.Records)
                {
                    if (record != null)
                    {
                        FENRATRA.Talnedor.Alarm.Contracts.EventLog e = record.DataItem as FENRATRA.Talnedor.Alarm.Contracts.EventLog;
                        if (e != null)
                        {
                            SelectedEvents.Add(e);
                        }
                    }
                }
                return SelectedEvents;
            }
        }

        /// <summary>
        /// Puts the grid into setup mode: no context menu, filtering on, an expanded group-by area,
        /// and the field chooser button in the header prefix area.
        /// </summary>
        private void Setup()
        {
            if (eventDisplayLogic == null)
                return;

            this.xamDataGrid1.ContextMenu = null;
            ApplyDateTimeFormat();
            xamDataGrid1.FieldSettings.AllowRecordFiltering = true;
            xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
            xamDataGrid1.IsGroupByAreaExpanded = true;
            xamDataGrid1.FieldLayoutSettings.HeaderPrefixAreaDisplayMode = HeaderPrefixAreaDisplayMode.FieldChooserButton;
        }

        private void xamDataGrid1_FieldLayoutInitializing(object sender, Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializingEventArgs e)
        {
            _ = e.FieldLayout;
        }

        private void AddField(IUserProperty userProperty, FieldLayout fieldLayout)
        {
            UnboundField field = new UnboundField();
            field.Name = userProperty.Name;
            field.BindingPath = new PropertyPath(string.Format("[{0}]", userProperty.Name));
            fieldLayout.Fields.Add(field);
        }

        /// <summary>
        /// Built on the first read of CollectionView from eventClientService.Logs, which must be an
        /// ObservableCollection&lt;object&gt; or the cast throws. The change handler is attached
        /// once, together with the view.
        /// </summary>
        protected ListCollectionView collectionView = null;
        protected ListCollectionView CollectionView
        {
            get
            {
                if (collectionView == null)
                {
                    CollectionViewSource cvs = new CollectionViewSource();
                    cvs.Source = eventClientService.Logs;
                    this.collectionView = (ListCollectionView)cvs.View;
                    ((ObservableCollection<object>)eventClientService.Logs).CollectionChanged
                        += eventClientService_DataModified;
                }
                return collectionView;
            }
        }
        private void eventClientService_DataModified(object sender, EventArgs e)
        {
            RefreshCollectionView();
        }

        /// <summary>
        /// Queues the refresh on the view's dispatcher at Background priority. A change raised on
        /// any thread therefore refreshes on the thread that owns the view, after higher-priority
        /// work.
        /// </summary>
        private void RefreshCollectionView()
        {
            CollectionView.Dispatcher.BeginInvoke((Action)delegate
            {
                if (CollectionView != null)
                    CollectionView.Refresh();
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Removes the filter and the event subscriptions. A view that was never built is left
        /// unbuilt.
        /// </summary>
        public void BeforeDispose()
        {
            // The handler is detached through the view's SourceCollection, the same Logs
            // collection that CollectionView subscribed to.
            if (collectionView != null)
            {
                collectionView.Filter = null;
                ((ObservableCollection<object>)collectionView.SourceCollection).CollectionChanged -= eventClientService_DataModified;
            }
            if (eventDisplayLogic != null)
                eventDisplayLogic.PropertyChanged -= ComponentLogicPropertyChanged;
            if (eventClientService != null && eventClientService.Client != null)
                eventClientService.Client.PropertyChanged -= Client_PropertyChanged;
        }

        /// <summary>
        /// Every selection change runs the logic's OnSelectionChangedAction, if there is one, with
        /// no permission set.
        /// </summary>
        private void xamDataGrid1_SelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            if (eventDisplayLogic != null)
            {
                if (eventDisplayLogic.OnSelectionChangedAction != null) eventDisplayLogic.OnSelectionChangedAction.Execute(this.controlEventDisplayUI, this.Client, null);
            }
        }

        /// <summary>
        /// A right click on a record that is not selected selects that record alone, so the
        /// context menu's actions apply to the record clicked.
        /// </summary>
        private void DataRecordPresenter_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Record record = (sender as DataRecordPresenter)?.Record;
            if (record == null || record.IsSelected) { return; }
            this.xamDataGrid1.SelectedItems.Records.Clear();
            record.IsSelected = true;
        }
    }
}
