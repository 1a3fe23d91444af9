/*
 * Shows runtime alarms in an Infragistics data grid and keeps the grid in step with a separate
 * alarm display logic object. Run binds the grid to a ListCollectionView over the alarm client
 * service's RuntimeAlarms, and UpdateUI pushes the logic object's settings into the grid through
 * UpdateProperty; later PropertyChanged events from that object take the same path. The prefilter
 * picks one of the predicate methods as the view's Filter and sets which alarm properties trigger
 * live re-filtering. A context menu built from the logic object's resource menu is rebuilt when
 * the client language changes. AlarmsView dereferences the client service, so Run must supply it
 * before the view is first read, and BeforeDispose detaches the handlers Run and the setter
 * attached.
 */
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewAlarmDisplay : UserControl
    {
        /// <summary>
        /// Passed as the source control to user activities, menu actions and the selection action.
        /// </summary>
        IControlAlarmDisplayUI controlAlarmDisplayUI = null;
        IControlAlarmDisplay alarmDisplayLogic = null;
        /// <summary>
        /// Taken from the logic object's BaseProject and used for menu texts and user property
        /// columns, while Project comes from Run; the two can differ.
        /// </summary>
        ISym3Project operatorProject;
        IAlarmClientService alarmClientService = null;
        ContextMenu contextualMenu = null;
        /// <summary>
        /// Set by Run; while true, UpdateProperty ignores CanUserFilter and CanUserGroup so the
        /// grid keeps the filtering and grouping that Setup turned on.
        /// </summary>
        bool isSetupMode = false;
        /// <summary>
        /// Passed to TextVariables.Resolve when a saved layout is loaded.
        /// </summary>
        private object Caller;

        /// <summary>
        /// Backing field for AlarmsView, created on first read and then kept, even if Run is later
        /// called with another service.
        /// </summary>
        private ListCollectionView _AlarmsView;

        /// <summary>
        /// Alarm property names given to the view's LiveFilteringProperties.
        /// </summary>
        private readonly string FILTER_FIELD_STATUS = "Status";
        private readonly string FILTER_FIELD_ACKNOWLEDGED = "Acknowledged";

        /// <summary>
        /// String values the predicates compare to; the == comparisons are exact and
        /// case-sensitive, so "on" does not match "On".
        /// </summary>
        private readonly string FILTER_FIELD_VALUE_ON = "On";
        private readonly string FILTER_FIELD_VALUE_OFF = "Off";
        private readonly string FILTER_FIELD_VALUE_NO = "No";
        private readonly string FILTER_FIELD_VALUE_YES = "Yes";
        private readonly string FILTER_FIELD_VALUE_TRUE = "TRUE";

        /// <summary>
        /// Lets repeated Run calls detach handlers before attaching them again, so each event is
        /// handled once.
        /// </summary>
        private bool isFirstRun = true;

        public ViewAlarmDisplay(IControlAlarmDisplayUI controlAlarmDisplayUI)
        {
            this.controlAlarmDisplayUI = controlAlarmDisplayUI;

            InitializeComponent();

            // Defaults until a logic object is assigned; UpdateProperty replaces filtering and
            // grouping unless the control is in setup mode.
            this.xamDataGrid1.FieldSettings.AllowRecordFiltering = false;
            this.xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.None;
            this.xamDataGrid1.FieldLayoutSettings.HeaderPrefixAreaDisplayMode = HeaderPrefixAreaDisplayMode.CompactNonInvalid;
            this.xamDataGrid1.RecordContainerGenerationMode = ItemContainerGenerationMode.OptimizeForPerformance;
        }

        public FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient Client { get; set; }

        public ISym3Project Project { get; set; }

        public IControlAlarmDisplay AlarmDisplayLogic
        {
            get
            {
                return alarmDisplayLogic;
            }

            set
            {
                // Detaches from the old logic object so its property changes stop reaching this
                // grid.
                if (alarmDisplayLogic != null) { alarmDisplayLogic.PropertyChanged -= ComponentLogicPropertyChanged; }

                alarmDisplayLogic = value;
                if (value != null)
                {
                    // The as-cast leaves operatorProject null when BaseProject is not an
                    // ISym3Project; CreateUserPropertyColumns then adds no columns.
                    operatorProject = value.BaseProject as ISym3Project;
                    // Applies every setting of the new object once, before subscribing to its
                    // later changes.
                    UpdateUI();
                }
                if (alarmDisplayLogic != null) { alarmDisplayLogic.PropertyChanged += ComponentLogicPropertyChanged; }

                // The menu is built only on the first assignment; later assignments keep it until
                // the client language changes.
                if (contextualMenu == null)
                {
                    contextualMenu = CreateContextualMenu(alarmDisplayLogic.Menu, null);
                    xamDataGrid1.ContextMenu = contextualMenu;
                }
            }
        }

        public void Run(ISym3Project operatorProject, IAlarmClientService alarmClientService, ControlRunningMode runningMode, object caller)
        {
            this.Caller = caller;
            this.Project = operatorProject;
            this.alarmClientService = alarmClientService;
            // Without a project or a service the control stays unbound and no handlers are
            // attached.
            if (this.Project == null) { return; }
            if (this.alarmClientService == null) { return; }

            if (runningMode == ControlRunningMode.SetupMode) { isSetupMode = true; } else { isSetupMode = false; }
            // Setup returns early when no logic object is assigned yet, so AlarmDisplayLogic has
            // to be set before Run for the setup layout to appear.
            if (isSetupMode) { Setup(); }

            // Times how long assigning the DataContext and the grid's DataSource takes, prints it
            // to the console, then removes the timer entry.
            FENRATRA.ToolExecutingTime.Instance.Start(333);
            this.DataContext = alarmClientService;
            // Reading AlarmsView here creates the view from the service just stored, with live
            // filtering already on.
            this.xamDataGrid1.DataSource = AlarmsView;
            string elapsedTime = FENRATRA.ToolExecutingTime.Instance.Stop(333);
            Console.WriteLine("{0}: Set Datacontext in {1}", this.GetHashCode(), elapsedTime);
            FENRATRA.ToolExecutingTime.Instance.Remove(333);

            this.xamDataGrid1.Visibility = System.Windows.Visibility.Visible;

            if (runningMode == ControlRunningMode.RunningMode)
            {
                // Colour handling and language tracking are set up only in running mode, not in
                // setup mode.
                AlarmDisplay.AlarmColorService.Instance.Init(Project, this);

                if (alarmClientService != null && alarmClientService.Client != null)
                {
                    if (!isFirstRun)
                    {
                        alarmClientService.Client.PropertyChanged -= Client_PropertyChanged;
                    }
                    alarmClientService.Client.PropertyChanged += Client_PropertyChanged;
                }
            }

            if (!isFirstRun)
            {
                this.xamDataGrid1.InitializeRecord -= xamDataGrid1_InitializeRecord;
            }
            this.xamDataGrid1.InitializeRecord += xamDataGrid1_InitializeRecord;

            // Runs after the service and view exist, so the Prefilter step can set the view's
            // Filter instead of returning early.
            UpdateUI();

            isFirstRun = false;

        }

        /// <summary>
        /// Queues RefreshSortPosition at Background priority, so each newly initialized record
        /// moves to its sorted place after the dispatcher's higher-priority work has run.
        /// </summary>
        private void xamDataGrid1_InitializeRecord(object sender, InitializeRecordEventArgs args)
        {
            AlarmsView.Dispatcher.BeginInvoke(new Action(
            delegate ()
            {
                args.Record.RefreshSortPosition();
            }), System.Windows.Threading.DispatcherPriority.Background);
            
        }

        private void Client_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a language change is handled: menu texts are resolved when the menu is built,
            // so the menu is rebuilt along with the column headers.
            if (e.PropertyName == "CurrentLanguage")
            {
                UpdateColumnTranslations();
                contextualMenu = CreateContextualMenu(alarmDisplayLogic.Menu, null);
                xamDataGrid1.ContextMenu = contextualMenu;
            }
        }

        /// <summary>
        /// Replaces each field's Name with the text resolved for the current language, using the
        /// field's Tag as the key; fields whose Tag is null keep their name.
        /// </summary>
        private void UpdateColumnTranslations()
        {
            // Update field headers only if we are using localization (Tag is translation key)
            foreach (FieldLayout fieldLayout in this.xamDataGrid1.FieldLayouts)
            {
                foreach (Field field in fieldLayout.Fields)
                {
                    if (field.Tag != null)
                    {
                        string translationKey = field.Tag as string;
                        string text = Project.ResolveResourceText(alarmClientService.Client.CurrentLanguage, translationKey);
                        field.Name = text;
                    }
                }
            }

        }

        public void SaveColumns(IControlAlarmDisplay alarmDisplay)
        {
            if (alarmDisplay == null) { return; }
            // Stores the grid's current layout as a string on the logic object; InitColumns and
            // SetGridCustomizations load it back.
            alarmDisplay.CustomLayout = this.xamDataGrid1.SaveCustomizations(false);
        }

        public void InitColumns(IControlAlarmDisplay alarmDisplay)
        {
            if (alarmDisplay == null) { return; }
            SetGridCustomizations(alarmDisplay.CustomLayout);
        }

        public void UpdateColumns(IControlAlarmDisplay alarmDisplay)
        {
            // The argument is not used; the layout is reloaded from the assigned logic object's
            // CustomLayout.
            UpdateProperty("CustomLayout");
        }

        /// <summary>
        /// Properties that UpdateProperty has no case for, such as the header font settings, change
        /// nothing here.
        /// </summary>
        public void UpdateUI()
        {
            UpdateProperty("CustomLayout");
            UpdateProperty("CanUserFilter");
            UpdateProperty("CanUserGroup");
            UpdateProperty("MaxRows");
            UpdateProperty("MaxDays");
            UpdateProperty("DateTimeFormat");
            UpdateProperty("Prefilter");

            UpdateProperty("BorderColor");
            UpdateProperty("BorderWidth");
            UpdateProperty("BorderStyle");
            UpdateProperty("FontFamily");
            UpdateProperty("FontSize");
            UpdateProperty("FontStyle");
            UpdateProperty("FontAlignment");
            UpdateProperty("FontColor");
            UpdateProperty("HeaderFontFamily");
            UpdateProperty("HeaderFontSize");
            UpdateProperty("HeaderFontStyle");
            UpdateProperty("HeaderFontAlignment");
            UpdateProperty("HeaderFontColor");
            UpdateProperty("BackgroundColor");
            UpdateProperty("HeaderBackgroundStartColor");
            UpdateProperty("HeaderBackgroundEndColor");
        }

        /// <summary>
        /// Returns null when the resource menu is null, which leaves the grid without a context
        /// menu; the callers here pass null as caller.
        /// </summary>
        private ContextMenu CreateContextualMenu(IResourceMenu menu, object caller)
        {
            if (menu == null) { return null; }

            ContextMenu contextMenu = new ContextMenu();

            foreach (IResourceMenuItem resourceMenuItem in menu.MenuItems)
            {
                // Separators get no tag or click handler.
                if (resourceMenuItem.IsSeparator)
                {
                    Separator separator = new Separator();
                    contextMenu.Items.Add(separator);
                    continue;
                }

                MenuItem menuItem = new MenuItem();
                // The tag carries the resource item to MenuItem_Click.
                menuItem.Tag = resourceMenuItem;
                ILanguage language = null;
                // With no client the language stays null and is passed on as null to
                // ResolveResourceText.
                if (Client != null)
                {
                    language = Client.CurrentLanguage;
                }

                // The resource text is resolved first, then text variables in the result are
                // replaced.
                string text = operatorProject.ResolveResourceText(language, resourceMenuItem.Text);
                text = TextVariables.Resolve(Project, Client, text, AlarmDisplayLogic, caller, this);

                menuItem.Header = text;
                menuItem.Click += MenuItem_Click;
                contextMenu.Items.Add(menuItem);
            }
            return contextMenu;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) { return; }

            IResourceMenuItem resourceMenuItem = menuItem.Tag as IResourceMenuItem;
            if (resourceMenuItem == null) { return; }

            // Without a client there is no authorization check, user activity or event log, but
            // the action below still runs.
            if (Client != null)
            {
                if (Client.Authentication.IsAuthorized(resourceMenuItem.PermissionSet))
                {
                    // Only an authorized click is reported as user activity; the log entry is
                    // written either way.
                    Client.FireUserActivity(controlAlarmDisplayUI, UserActivityType.MenuItemClicked, new object[] { resourceMenuItem });
                }

                CreateEventLog(resourceMenuItem);
            }

            if (resourceMenuItem.Action != null)
            {
                // Runs whether or not the authorization check passed; the action receives the
                // item's permission set.
                resourceMenuItem.Action.Execute(controlAlarmDisplayUI, this.Client, resourceMenuItem.PermissionSet);
            }
        }

        private void CreateEventLog(IResourceMenuItem menuItem)
        {
            if (this.Client == null) { return; }

            // Writes a log entry only when the menu item enables it, with its variables resolved
            // against the item.
            if (menuItem.OnMenuItemClickedEventLogEnabled)
            {
                string text = TextVariables.Resolve(Client.Project, Client, menuItem.OnMenuItemClickedEventLogText, menuItem, null, null);
                Client.Events.AddLog(text);
            }

        }

        private void SetGridCustomizations(string xml)
        {
            // An empty or whitespace layout leaves the grid's current layout in place.
            if (!string.IsNullOrWhiteSpace(xml))
            {
                // Saved layouts keyed "RuntimeAlarm" are rewritten to the key "IRuntimeAlarm"
                // before loading.
                string modifiedXml = xml.Replace("<fieldLayout key=\"RuntimeAlarm\"", "<fieldLayout key=\"IRuntimeAlarm\"");
                // Text variables inside the layout XML are resolved before it is parsed.
                modifiedXml = TextVariables.Resolve(this.Project, this.Client, modifiedXml, this.AlarmDisplayLogic, this.Caller, this);

                XmlDocument document = new XmlDocument();
                // LoadXml throws an XmlException when the resolved text is not well-formed XML.
                document.LoadXml(modifiedXml);

                // Loading the customization fails when the <fieldLayouts> element doesn't hold
                // exactly one child <fieldLayout> element.
                XmlNodeList xmlNodeList = document.GetElementsByTagName("fieldLayouts");
                // The indexer gives null when there is no fieldLayouts element, and then the XML
                // is loaded unchanged.
                if (xmlNodeList != null && xmlNodeList[0] != null)
                {
                    // Keep only the first field layout.
                    while(xmlNodeList[0].ChildNodes.Count > 1)
                    {
                      // Removes the second child until only the first remains: with three layouts,
                      // the second is removed twice and the first is kept.
                      xmlNodeList[0].RemoveChild(xmlNodeList[0].ChildNodes[1]);
                    }                    
                }

                this.xamDataGrid1.LoadCustomizations(document.InnerXml, CustomizationType.FieldLayouts);
            }
        }

        private void UpdateProperty(string propertyName)
        {
            // With no logic object every setting is skipped; names without a case also do nothing.
            if (alarmDisplayLogic == null) { return; }            
            switch (propertyName)
            {
                case "Prefilter":                    
                    ApplyPrefilter();
                    break;

                case "CustomLayout":
                    SetGridCustomizations(alarmDisplayLogic.CustomLayout);
                    break;
                case "CanUserFilter":
                    // Returns instead of breaking, so setup mode keeps filtering on.
                    if (isSetupMode) { return; }
                    this.xamDataGrid1.FieldSettings.AllowRecordFiltering = alarmDisplayLogic.CanUserFilter;
                    break;
                case "CanUserGroup":
                    if (isSetupMode) { return; }
                    if (alarmDisplayLogic.CanUserGroup)
                    {                                         
                        this.xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
                    }
                    else
                    {
                        xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.None;
                    }
                    break;
                case "DateTimeFormat":
                    ApplyDateTimeFormat();
                    break;
                case "BorderColor":
                    // Opaque black is used when no border colour is set.
                    byte A = 255, R = 0, G = 0, B = 0;
                    if (alarmDisplayLogic.BorderColor != null)
                    {
                        A = alarmDisplayLogic.BorderColor.ActiveColor.Value.A;
                        R = alarmDisplayLogic.BorderColor.ActiveColor.Value.R;
                        G = alarmDisplayLogic.BorderColor.ActiveColor.Value.G;
                        B = alarmDisplayLogic.BorderColor.ActiveColor.Value.B;
                    }
                    Color color = Color.FromArgb(A, R, G, B);
                    SolidColorBrush solidColorBrush = new SolidColorBrush(color);
                    this.xamDataGrid1.BorderBrush = solidColorBrush;
                    break;
                case "BorderWidth":
                    // One value sets all four sides, so a width of 2 gives a 2-pixel border all
                    // round.
                    this.xamDataGrid1.BorderThickness = new Thickness(alarmDisplayLogic.BorderWidth);
                    break;
                case "FontFamily":
                    this.xamDataGrid1.FontFamily = new FontFamily(alarmDisplayLogic.FontFamily);
                    break;
                case "FontSize":
                    this.xamDataGrid1.FontSize = alarmDisplayLogic.FontSize;
                    break;
            }
        }

        /// <summary>
        /// Builds one XamTextEditor style whose Format is the logic object's DateTimeFormat and
        /// gives it to the three time fields of the first field layout.
        /// </summary>
        private void ApplyDateTimeFormat()
        {
            if (this.alarmDisplayLogic == null) { return; }
            // Before any field layout exists there are no fields to format; DataContextChanged
            // applies the format again later.
            if (this.FieldLayout == null) { return; }

            #region Add Style and read from item
            Style style = new Style(typeof(Infragistics.Windows.Editors.XamTextEditor));
            Setter setter = new Setter(Infragistics.Windows.Editors.ValueEditor.FormatProperty, alarmDisplayLogic.DateTimeFormat);
            style.Setters.Add(setter);

            GetField("StartTime").Settings.EditorStyle = style;
            GetField("AcknowledgedTime").Settings.EditorStyle = style;
            GetField("EndTime").Settings.EditorStyle = style;
            #endregion
        }

        Infragistics.Windows.DataPresenter.FieldLayout FieldLayout
        {
            // Returns the first field layout, or null when the grid has none.
            get {
                // Get first field layout.
                foreach (FieldLayout fieldLayout in this.xamDataGrid1.FieldLayouts)
                {
                    return fieldLayout;
                }
                return null;
            }
        }

        Infragistics.Windows.DataPresenter.Field GetField(string key)
        {
            if (this.FieldLayout==null) { return null; }

            // Field lookup is by key; the indexer's result for an unknown key comes from the grid
            // library.
            return FieldLayout.Fields[key];            
        }

        private void ComponentLogicPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names from the logic object go straight to UpdateProperty, so only names
            // with a case there have an effect.
            UpdateProperty(e.PropertyName);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Console.WriteLine("{0}: Datacontext changed", this.GetHashCode());
            // Field layouts exist only once data is bound, so the date format is applied again
            // when the DataContext changes.
            ApplyDateTimeFormat();
        }

        #region Methods

        private ICollection SelectedRows
        {
            get { return this.xamDataGrid1.SelectedItems.Records; }
        }

        /// <summary>
        /// Builds a new list on each read with the alarms behind the selected data records; records
        /// of other types and items that are not IRuntimeAlarm are skipped, and an empty selection
        /// gives an empty list.
        /// </summary>
        public List<IRuntimeAlarm> SelectedAlarms
        {
            get
            {
                List<IRuntimeAlarm> list = new List<IRuntimeAlarm>();
                foreach (var item in this.xamDataGrid1.SelectedItems.Records)
                {
                    DataRecord dataRecord = item as DataRecord;
                    if (dataRecord != null)
                    {
                        IRuntimeAlarm runtimeAlarm = dataRecord.DataItem as IRuntimeAlarm;
                        if (runtimeAlarm != null)
                        {
                            list.Add(runtimeAlarm);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Setup mode removes the context menu and turns on filtering and an expanded group-by
        /// area, whatever the logic object says.
        /// </summary>
        private void Setup()
        {
            if (alarmDisplayLogic == null) { return; }

            xamDataGrid1.ContextMenu = null;
            ApplyDateTimeFormat();
            this.xamDataGrid1.FieldSettings.AllowRecordFiltering = true;
            this.xamDataGrid1.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
            this.xamDataGrid1.IsGroupByAreaExpanded = true;
            this.xamDataGrid1.FieldLayoutSettings.HeaderPrefixAreaDisplayMode = HeaderPrefixAreaDisplayMode.CompactAlways;

        }

        /// <summary>
        /// Each new field layout gets one extra column per alarm user property before it is shown.
        /// </summary>
        private void xamDataGrid1_FieldLayoutInitializing(object sender, FieldLayoutInitializingEventArgs e)
        {
            FieldLayout fieldLayout = e.FieldLayout;

            CreateUserPropertyColumns(fieldLayout);
        }

        private void CreateUserPropertyColumns(FieldLayout fieldLayout)
        {
            // No project or no user properties means no extra columns.
            if (this.operatorProject == null) { return; }
            if (this.operatorProject.UserProperties == null) { return; }

            // Only user properties whose owner type name is "Alarm" are shown.
            foreach (IUserProperty userProperty in operatorProject.UserProperties.GetByOwnerTypeName(nameof(Alarm)))
            {
                AddField(userProperty, fieldLayout);
            }
        }

        private void AddField(IUserProperty userProperty, FieldLayout fieldLayout)
        {
            // Properties filtered from manual editing get no column.
            if (UserPropertyManager.IsFilteredFromManualEdit(userProperty)) { return; }

            UnboundField field = new UnboundField();
            field.Name = userProperty.Name;

            // The path uses the indexer of the alarm, so a property named Zone binds to "[Zone]".
            field.Binding = new Binding()
            {
                Path = new PropertyPath(string.Format("[{0}]", field.Name)),
            };

            fieldLayout.Fields.Add(field);
        }

        #endregion

        #region Prefilter

        /// <summary>
        /// Each prefilter option selects one predicate; all of them except the All option's also
        /// test status or acknowledgement, and all of them require Displayed to be "TRUE".
        /// </summary>
        private void ApplyPrefilter()
        {
            if (this.alarmClientService == null) { return; }
            // Reading AlarmsView here creates the view when the service is set but the view is not
            // yet built.
            if (this.AlarmsView == null) { return; }

            switch (alarmDisplayLogic.Prefilter)
            {
                case AlarmDisplayPrefilter.All:
                    AlarmsView.Filter = Prefilter_IsDisplayed;                    
                    break;
                case AlarmDisplayPrefilter.OnOrUnacknowledged:
                    AlarmsView.Filter = Prefilter_OnOrUnacknowledged;
                    break;
                case AlarmDisplayPrefilter.OnAndUnacknowledged:
                    AlarmsView.Filter = Prefilter_OnAndUnacknowledged;
                    break;
                case AlarmDisplayPrefilter.OffOrAcknowledged:
                    AlarmsView.Filter = Prefilter_OffOrAcknowledged;
                    break;
                case AlarmDisplayPrefilter.OffAndAcknowledged:
                    AlarmsView.Filter = Prefilter_OffAndAcknowledged;
                    break;
                case AlarmDisplayPrefilter.On:
                    AlarmsView.Filter = Prefilter_On;
                    break;
                case AlarmDisplayPrefilter.Unacknowledged:
                    AlarmsView.Filter = Prefilter_Unacknowledged;
                    break;
                // Any other value keeps the filter already set on the view.
                default:
                    break;
            }

            // Live filtering is adjusted after the filter is set, so changes to the watched
            // properties re-run the new predicate.
            ApplyLiveFilter();
        }

        private void ApplyLiveFilter()
        {
            if (this.alarmClientService == null) { return; }
            if (this.AlarmsView == null) { return; }

            switch (alarmDisplayLogic.Prefilter)
            {
                case AlarmDisplayPrefilter.All:
                    // The All filter depends only on Displayed, so no live re-filtering is used.
                    _AlarmsView.IsLiveFiltering = false;                    
                    break;
                case AlarmDisplayPrefilter.OnOrUnacknowledged:
                case AlarmDisplayPrefilter.OnAndUnacknowledged:
                case AlarmDisplayPrefilter.OffOrAcknowledged:
                case AlarmDisplayPrefilter.OffAndAcknowledged:
                    _AlarmsView.IsLiveFiltering = true;
                    // Names are added to the existing collection; names added earlier, such as the
                    // two added when the view was created, stay in it.
                    _AlarmsView.LiveFilteringProperties.Add(FILTER_FIELD_ACKNOWLEDGED);
                    _AlarmsView.LiveFilteringProperties.Add(FILTER_FIELD_STATUS);
                    break;
                case AlarmDisplayPrefilter.On:
                    _AlarmsView.IsLiveFiltering = true;
                    _AlarmsView.LiveFilteringProperties.Add(FILTER_FIELD_STATUS);
                    break;
                case AlarmDisplayPrefilter.Unacknowledged:
                    _AlarmsView.IsLiveFiltering = true;
                    _AlarmsView.LiveFilteringProperties.Add(FILTER_FIELD_ACKNOWLEDGED);
                    break;
                default:
                    break;
            }
        }

        protected bool Prefilter_IsDisplayed(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            // Only the exact string "TRUE" passes; "True" or null does not.
            if (alarm.Displayed == FILTER_FIELD_VALUE_TRUE)
            {
                return true;
            }
            return false;
        }

        protected bool Prefilter_OnOrUnacknowledged(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            if (alarm.Displayed != FILTER_FIELD_VALUE_TRUE) { return false; }

            // Either condition is enough: Status "Off" with Acknowledged "No" passes.
            if (alarm.Status == FILTER_FIELD_VALUE_ON || alarm.Acknowledged == FILTER_FIELD_VALUE_NO)
            {
                return true;
            }
            return false;
        }

        protected bool Prefilter_OnAndUnacknowledged(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            if (alarm.Displayed != FILTER_FIELD_VALUE_TRUE) { return false; }            

            // Both must hold: Status "On" with Acknowledged "Yes" is rejected.
            if (alarm.Status == FILTER_FIELD_VALUE_ON && alarm.Acknowledged == FILTER_FIELD_VALUE_NO)
            {
                return true;
            }
            return false;
        }

        protected bool Prefilter_OffOrAcknowledged(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            if (alarm.Displayed != FILTER_FIELD_VALUE_TRUE) { return false; }

            // Status "On" with Acknowledged "Yes" passes because one condition holds.
            if (alarm.Status == FILTER_FIELD_VALUE_OFF || alarm.Acknowledged == FILTER_FIELD_VALUE_YES)
            {
                return true;
            }
            return false;
        }

        protected bool Prefilter_OffAndAcknowledged(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            if (alarm.Displayed != FILTER_FIELD_VALUE_TRUE) { return false; }


            // Status "Off" with Acknowledged "No" is rejected.
            if (alarm.Status == FILTER_FIELD_VALUE_OFF && alarm.Acknowledged == FILTER_FIELD_VALUE_YES)
            {
                return true;
            }
            return false;
        }

        protected bool Prefilter_On(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            if (alarm.Displayed != FILTER_FIELD_VALUE_TRUE) { return false; }

            // Acknowledgement is not checked, so an acknowledged alarm that is still On passes.
            if (alarm.Status == FILTER_FIELD_VALUE_ON)
            {
                return true;
            }
            return false;
        }

        protected bool Prefilter_Unacknowledged(object obj)
        {
            IRuntimeAlarm alarm = obj as IRuntimeAlarm;
            if (alarm == null) { return false; }

            if (alarm.Displayed != FILTER_FIELD_VALUE_TRUE) { return false; }

            // Status is not checked, so an unacknowledged alarm that is Off passes.
            if (alarm.Acknowledged == FILTER_FIELD_VALUE_NO)
            {
                return true;
            }
            return false;
        }

        #endregion

        public ListCollectionView AlarmsView
        {
            get
            {
                // The first read creates the view; the explicit cast throws InvalidCastException
                // if RuntimeAlarms is not an IList, and the read fails when no service is set.
                if (_AlarmsView == null)
                {              
                    _AlarmsView = new ListCollectionView((IList)alarmClientService.RuntimeAlarms);

                    // Creating a new ListCollectionView, then set directly the filter and update the live filtering properties
                    // might cause a hit at the first filter being triggered since the LiveFilteringProperties collection instance needs to 
                    // be updated as well based on the passed collection in the constructor.
                    _AlarmsView.IsLiveFiltering = true;
                    // Both names are watched from the start, before any prefilter is chosen.
                    _AlarmsView.LiveFilteringProperties.Add(FILTER_FIELD_ACKNOWLEDGED);
                    _AlarmsView.LiveFilteringProperties.Add(FILTER_FIELD_STATUS);
                }
                return _AlarmsView;
            }
        }

        #region Clean up


        public void BeforeDispose()
        {
            if (_AlarmsView != null)
            {
                // Clearing the filter stops the view from calling this control's predicates.
                _AlarmsView.Filter = null;
            }

            // Detaches the handlers attached by Run and by the AlarmDisplayLogic setter.
            this.xamDataGrid1.InitializeRecord -= xamDataGrid1_InitializeRecord;
            if (alarmDisplayLogic != null) { alarmDisplayLogic.PropertyChanged -= ComponentLogicPropertyChanged; }
            if (alarmClientService != null && alarmClientService.Client != null)
            {
                alarmClientService.Client.PropertyChanged -= Client_PropertyChanged;
            }
        }

        #endregion


        #region Entitité actions


        private void xamDataGrid1_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            if (this.alarmDisplayLogic != null && this.alarmDisplayLogic.OnSelectionChangedAction != null)
            {
                // The selection action always receives a null permission set.
                alarmDisplayLogic.OnSelectionChangedAction.Execute(controlAlarmDisplayUI, this.Client, null);
            }
        }

        /// <summary>
        /// A right click on a record that is not selected selects that record alone, so the
        /// context menu's actions apply to the record clicked.
        /// </summary>
        private void DataRecordPresenter_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Record record = (sender as DataRecordPresenter)?.Record;
            // Right-clicking a record that is already selected keeps the whole selection, so menu
            // actions apply to every selected row.
            if (record == null || record.IsSelected) { return; }
            this.xamDataGrid1.SelectedItems.Records.Clear();
            record.IsSelected = true;
        }

        #endregion

    }
}
