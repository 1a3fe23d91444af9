/*
 * WPF code-behind for a tag editor that lists a project's tags in a data grid and lets the user
 * add, delete, import, export, browse, validate, copy and paste them. It can also show live
 * values. These come from the project's server live value service when an integrator project's
 * simulation is running and the service is online; otherwise they come from OPC DA client sessions
 * built for the tags. Rows report their tags as they are realized and released, and m_TagsInView
 * holds that set; every start and stop of live values walks only those tags. AttachProject must
 * run before live values can work, because it wires the service, the collection and the
 * simulation-state handlers that the rest of the class relies on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using FENRATRA.Talnedor.OpcDAClient;
using FENRATRA.UI.Forms;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewTagManager.xaml
    /// </summary>
    public partial class ViewTagManager : UserControlBaseManager, IServerLiveValueUpdate, IViewTagManager
    {
        /// <summary>
        /// Set by the live values toggle button. Row loading and unloading, property-change
        /// handling and server updates only touch live values while this is true.
        /// </summary>
        private bool m_ShowLiveValuesOn = false;
        /// <summary>
        /// True when the attached project's product flags include Sym3Operator; set in
        /// AttachProject. It decides which grid columns and which context menu entry are shown.
        /// </summary>
        private bool m_DisplayTagEquipmentProperties = false;
        /// <summary>
        /// Tags whose grid rows are currently realized, keyed by name; filled by
        /// DataGrid_LoadingRow and emptied by DataGrid_UnloadingRow. With a second tag of the same
        /// name only the first is kept. The live value methods work only on these tags.
        /// </summary>
        private Dictionary<string, ITag> m_TagsInView = new Dictionary<string, ITag>();

        /// <summary>
        /// Taken from an integrator project in AttachProject; stays null for other projects and is
        /// set back to null by DetachProject.
        /// </summary>
        private ServerLiveValueService m_ServerLiveValueService = null;
        /// <summary>
        /// Set true and false by ServerLiveValueServiceOnline on the service's Connect and
        /// Disconnect events; server subscriptions are only made while it is true.
        /// </summary>
        private bool m_ServerLiveValueService_Online = false;

        /// <summary>
        /// Normal cell style, cached from columnName after InitializeComponent, and a read-only
        /// style (transparent background, grey text, italics); SetColumnReadOnly swaps between the
        /// two.
        /// </summary>
        private Style styleCell;
        private Style styleCellReadOnly;

        public static bool IsIntegratorVisible;

        /// <summary>
        /// The read-only style is built before InitializeComponent. The normal style can only be
        /// cached after it, because the columns come from the XAML. Column visibility is first
        /// applied with m_DisplayTagEquipmentProperties still false, so equipment columns stay
        /// collapsed until AttachProject.
        /// </summary>
        public ViewTagManager()
        {
            this.styleCellReadOnly = new Style(typeof(System.Windows.Controls.DataGridCell));
            this.styleCellReadOnly.Setters.Add(new Setter(
                        Control.BackgroundProperty,  new SolidColorBrush(Colors.Transparent))
                         );
            this.styleCellReadOnly.Setters.Add(new Setter(
                       Control.ForegroundProperty, new SolidColorBrush(
                           Color.FromArgb(255, (byte)100, (byte)100, (byte)100)))
                        );
            this.styleCellReadOnly.Setters.Add(new Setter(
       Control.FontStyleProperty, FontStyles.Italic));

       
            InitializeComponent();
            // cache style
            this.styleCell = this.columnName.CellStyle;
            UpdateUIText();
            UpdateDataGridColumns();

            this.dataGrid.BeginningEdit += new EventHandler<DataGridBeginningEditEventArgs>(DataGrid_BeginningEdit);
            this.dataGrid.CellEditEnding += new EventHandler<DataGridCellEditEndingEventArgs>(DataGrid_CellEditEnding);
            this.dataGrid.Sorted += DataGrid_Sorted;
        }

        /// <summary>
        /// Keeps each secondary bit tag right after its primary after a sort, instead of letting
        /// secondaries sort on their own. For example, a sorted view of [Pump, Motor.Bit1, Motor,
        /// Motor.Bit0] is filtered to [Pump, Motor]. It is then rebuilt as [Pump, Motor,
        /// Motor.Bit0, Motor.Bit1], with the secondaries taken in the order of Motor's
        /// SecondaryBitWordTags.
        /// </summary>
        private void DataGrid_Sorted(object sender, RoutedEventArgs e)
        {
            ObservableCollection<IBaseObject> tList = this.ItemsControl.ItemsSource as ObservableCollection<IBaseObject>;
            // The sorted order is copied into a list first, because clearing the items source
            // below changes the view it is read from.
            List<Tag> tempCollection = this.CollectionView.Cast<Tag>().ToList().Where(x => x.IsSecondaryBitWordTag == false).ToList().ToList();

            tList.Clear();
            
            foreach (Tag item in tempCollection)
            {
                tList.Add(item);
                if (item.IsPrimaryBitWordTag)
                {
                    foreach (Tag sItem in item.SecondaryBitWordTags)
                    {
                        tList.Add(sItem);
                    }
                }
            }

            // Clearing CustomSort leaves the view showing the rebuilt collection in its insertion
            // order.
            this.CollectionView.CustomSort = null;          
        }

        /// <summary>
        /// Turns the control's copy/paste flag back on once an edit ends; DataGrid_BeginningEdit
        /// turns it off.
        /// </summary>
        void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            this.enableEditorCopyPaste = true;
        }

        /// <summary>
        /// Edits in columns marked read-only (see SetColumnReadOnly) are cancelled. For text and
        /// template columns the copy/paste flag is switched off while the edit runs. The type check
        /// is exact, so classes derived from these column types do not match.
        /// </summary>
        void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            DataGridManager grid = sender as DataGridManager;
            if ((bool)e.Column.GetValue(DataGridColumn.IsReadOnlyProperty))
            {
                e.Cancel = true;
            }
            else if (grid != null)
            {
                Type type = grid.CurrentCell.Column.GetType();
                if (type == typeof(DataGridTemplateColumn) || type == typeof(DataGridTextColumn))
                {
                    this.enableEditorCopyPaste = false;
                }
            }
        }

        /// <summary>
        /// Reads the localized texts for tooltips, headers and labels from LanguageService; actions
        /// that open a dialog get a trailing "...".
        /// </summary>
        private void UpdateUIText()
        {
            this.tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            this.buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewtag"];
            this.buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedtags"];
            this.buttonDeleteAll.ToolTip = LanguageService.Instance["StringDeletealltags"];
            this.buttonImportCSV.ToolTip = LanguageService.Instance["StringImporttags"] + "...";
            this.tbImport.Text = LanguageService.Instance["StringImport"] + "...";
            this.buttonExportCSV.ToolTip = LanguageService.Instance["StringExporttags"];
            this.tbExport.Text = LanguageService.Instance["StringExport"] + "...";
            this.buttonBrowse.ToolTip = LanguageService.Instance["StringBrowsetags"] + "...";
            this.tbBrowse.Text = LanguageService.Instance["StringBrowse"];
            this.buttonShowLiveValues.ToolTip = LanguageService.Instance["StringShowLiveValues"];
            this.columnName.Header = LanguageService.Instance["StringName2"];
            this.columnAddress.Header = LanguageService.Instance["StringAddress"];
            this.columnDataType.Header = LanguageService.Instance["StringDataType"];
            this.columnCurrentValue.Header = LanguageService.Instance["StringCurrentValue"];
            this.columnOverrideValue.Header = LanguageService.Instance["StringOverrideValue"];
            this.columnQuality.Header = LanguageService.Instance["StringCurrentQuality"];
            this.columnOverride.Header = LanguageService.Instance["StringOverride"];
        }

        /// <summary>
        /// The equipment-related columns are shown only for operator projects, and
        /// operatorColumnIOImage gets the opposite visibility. This way only one of the two IO
        /// image columns is visible at a time.
        /// </summary>
        private void UpdateDataGridColumns()
        {
            Visibility visibility = m_DisplayTagEquipmentProperties ? Visibility.Visible : Visibility.Collapsed;
            this.columnIOImage.Visibility = visibility;
            this.columnOverrideValue.Visibility = visibility;
            this.columnOverride.Visibility = visibility;
            this.columnDatasource.Visibility = visibility;
            this.columnEquipmentName.Visibility = visibility;
            this.columnEquipmentType.Visibility = visibility;
            this.columnEquipmentProperty.Visibility = visibility;
            this.columnScriptHandler.Visibility = visibility;
            this.columnIOType.Visibility = visibility;
            this.columnInvertedLogic.Visibility = visibility;
            this.columnComment.Visibility = visibility;

            Visibility visibility1 = m_DisplayTagEquipmentProperties ?  Visibility.Collapsed : Visibility.Visible;
            this.operatorColumnIOImage.Visibility = visibility1;
        }

        #region Button handlers
        /// <summary>
        /// Finds the tag through the clicked button's binding group owner, the DataGridRow. Each
        /// secondary bit tag's ShowTagInGrid is flipped, and the primary takes the value of the
        /// last secondary flipped. UpdateUI then refreshes the grid.
        /// </summary>
        private void ExpandRowDetailsButton_Click(object sender, RoutedEventArgs e)
        {
            var item = ((DataGridRow)((System.Windows.Controls.Button)e.Source).BindingGroup.Owner).Item as Tag;
            bool res = false;
            foreach (Tag bitTag in item.SecondaryBitWordTags)
            {
                bitTag.ShowTagInGrid = !bitTag.ShowTagInGrid;
                res = bitTag.ShowTagInGrid;
            }

            item.ShowTagInGrid = res;
            UpdateUI();
        }

        /// <summary>
        /// The undo operation is opened first and committed only when Manager.New returns a tag.
        /// The new tag is selected, and its name goes into the undo label.
        /// </summary>
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            Undo.UndoManager.Instance?.NewOperation();

            if (Manager == null)
                return;

            IBaseObject newTag = Manager.New();
            if (newTag != null)
            {
                dataGrid.SelectedItem = newTag;
                Undo.UndoManager.Instance?.Commit("Add Tag " + newTag.Name);
            }
        }

        /// <summary>
        /// DeleteSelection removes the selected tags; SelectedItems leaves out hidden bit tags. The
        /// delete is wrapped in a single undo operation.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            Undo.UndoManager.Instance?.NewOperation();

            DeleteSelection();

            Undo.UndoManager.Instance?.Commit("Delete Tag");
        }

        /// <summary>
        /// Editor performs the deletion; the undo operation wraps it so it can be undone in one
        /// step.
        /// </summary>
        private void buttonDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            Undo.UndoManager.Instance?.NewOperation();

            if (Editor == null)
                return;

            Editor.ActionDeleteAllTags();

            Undo.UndoManager.Instance?.Commit("Delete All Tags");
        }

        /// <summary>
        /// Imported tags are recorded as one undo operation.
        /// </summary>
        private void buttonImportTags_Click(object sender, RoutedEventArgs e)
        {
            Undo.UndoManager.Instance?.NewOperation();

            Editor.ActionImportTags();

            Undo.UndoManager.Instance?.Commit("Import Tags");
        }

        /// <summary>
        /// Export does not change the project, so no undo operation is opened.
        /// </summary>
        private void buttonExportTags_Click(object sender, RoutedEventArgs e)
        {
            Editor.ActionExportTags();
        }

        private void buttonExportTagsAlarms_Click(object sender, RoutedEventArgs e)
        {
            _ = Manager;
        }

        /// <summary>
        /// Browsing needs at least one data source; without one a warning is shown and no dialog
        /// opens. The dialog gets this control through Init and is disposed by the using block
        /// after it closes.
        /// </summary>
        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            if (Manager == null)
                return;

            if (sym3Project.DataSources.Count == 0)
            {
                MessageBox.Show("No datasource defined in the project.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            using (DialogOpcTagBrowser dtb = new DialogOpcTagBrowser())
            {
                dtb.Init(this);
                dtb.ShowDialog();
            }
        }

        /// <summary>
        /// IsChecked is nullable; null or false stops live values. The flag is set before start or
        /// stop, and an exception is only written to the console, so the flag keeps its new value
        /// even if the start fails.
        /// </summary>
        private void buttonShowLiveValues_Click(object sender, RoutedEventArgs e)
        {
            if (Manager == null)
                return;

            try
            {
                if (buttonShowLiveValues.IsChecked.HasValue && buttonShowLiveValues.IsChecked.Value)
                {
                    m_ShowLiveValuesOn = true;
                    StartLiveValues();
                }
                else
                {
                    m_ShowLiveValuesOn = false;
                    StopLiveValues();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// ActionValidateTagConfig reports problems through the out list. A non-empty list is shown
        /// in the error list dialog; otherwise a success message appears.
        /// </summary>
        private void buttonValidate_Click(object sender, RoutedEventArgs e)
        {
            List<string> errors = null;
            Editor.ActionValidateTagConfig(out errors);
            if (errors != null && errors.Count > 0)
            {
                DisplayErrors(errors, "Validation Errors");
                return;
            }
            MessageBox.Show("Tag Validation Success", "Validation", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Shows the messages in a modal WinForms dialog centered on the screen; an empty list
        /// shows nothing.
        /// </summary>
        private void DisplayErrors(List<string> errors, string title)
        {
            if (errors.Count == 0)
                return;

            FormErrorList fErrors = new FormErrorList();
            fErrors.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            fErrors.Title = title;
            fErrors.SetErrorList(errors);
            fErrors.ShowDialog();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Only grid selections with ShowTagInGrid set are returned. Collapsed secondary bit tags
        /// therefore never take part in delete, copy or selection, even when the grid has them
        /// selected.
        /// </summary>
        protected override System.Collections.IList SelectedItems
        {
            get
            {
                IList items = new List<Tag>();
                foreach (Tag item in (this.ItemsControl as DataGrid).SelectedItems)
                    if (item.ShowTagInGrid)
                        items.Add(item);

                return items ;
            }
        }

        /// <summary>
        /// Only selection changes raised by the grid itself count, not those bubbling up from
        /// controls inside its cells. The delete button is updated even while freeze is set, but
        /// selection is forwarded only when not frozen and not empty.
        /// </summary>
        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == this.dataGrid)
            {
                this.buttonDelete.IsEnabled = this.SelectedItems.Count > 0 && this.Project.SimulationIsRunning == false;

                if (this.freeze == true)
                    return;

                if (this.SelectedItems.Count == 0)
                    return;

                ObservableCollection<object> list = new ObservableCollection<object>();
                foreach (object i in SelectedItems)
                    if((i as Tag).ShowTagInGrid)
                        list.Add(i);

                SelectEntity(list);
            }
        }

        /// <summary>
        /// Records the row's tag and, while live values are on, connects it to a source. For an
        /// integrator project with a running simulation, the server subscription index is stored on
        /// the tag. Otherwise the tag's property changes are watched, and an OPC DA tag gets its
        /// OPC item from the client, which is registered first if needed.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ITag tag = e.Row.Item as Tag;
            if (tag == null)
                return;

            if (!m_TagsInView.ContainsKey(tag.Name))
                m_TagsInView.Add(tag.Name, tag);

            if (m_ShowLiveValuesOn == true)
            {
                if (this.sym3Project.IsIntegratorProject && this.sym3Project.SimulationIsRunning)
                {
                    if(m_ServerLiveValueService != null)
                    {
                        tag.LiveValueServiceTagIndex = m_ServerLiveValueService.SubscribeToTag(tag.Name, this);
                    }
                }
                else
                {
                    // The handler is attached before the data source check, so a tag with no data
                    // source yet still reacts when one is assigned later.
                    tag.PropertyChanged += new PropertyChangedEventHandler(Tag_PropertyChanged);
                    if (tag.DataSource == null)
                        return;

                    if (tag.DataSource.DataSourceType == DataSourceTypeEnum.OPCDA)
                    {
                        // The client is asked first for an existing item for this data source and
                        // address. A null result means a session holding just this one tag must be
                        // registered.
                        IOPCTag iOPCTag = tag.OpcTag = OpcClientApplication.Instance.GetTag(tag.DataSource.Name, tag.Address);
                        if (iOPCTag == null)
                        {
                            var cfg = new DaSessionConfig()
                            {
                                Name = tag.DataSource.Name,
                                ProgId = tag.DataSource.ServerId,
                                HostName = tag.DataSource.HostName
                            };

                            var drivers = new List<DaTagConfig>();
                            DaTagConfig dc = new DaTagConfig
                            {
                                Address = tag.Address,
                                UpdateRate = 1000,
                                IsPrimaryBitWordTag = tag.IsPrimaryBitWordTag
                            };
                            // A secondary bit tag also carries its primary's address and its
                            // position within the word.
                            if (tag.IsSecondaryBitWordTag == true)
                            {
                                dc.IsSecondaryBitWordTag = tag.IsSecondaryBitWordTag;
                                dc.PrimaryBitWordTag = new DaTagConfig()
                                {
                                    Address = tag.PrimaryBitWordTag.Address,
                                    UpdateRate = 1000
                                };
                                dc.Position = tag.SecondaryTagOrder;
                            }
                            drivers.Add(dc);
                            OpcClientApplication.Instance.AddDataSource(cfg, drivers);
                            // The item is looked up again after registration, and ActiveConnection
                            // is called so the new session starts delivering values.
                            iOPCTag = OpcClientApplication.Instance.GetTag(tag.DataSource.Name, tag.Address);
                            OpcClientApplication.Instance.ActiveConnection();
                        }

                        tag.OpcTag = iOPCTag;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes what DataGrid_LoadingRow set up. A server subscription index of 0 means not
        /// subscribed, and it is reset to 0 after unsubscribing. For OPC, the item is dropped and
        /// the handler detached. The tag leaves m_TagsInView whether or not live values are on.
        /// </summary>
        private void DataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (this.sym3Project == null)
                return;

            ITag tag = e.Row.Item as Tag;
            if (tag == null)
                return;


            if (m_ShowLiveValuesOn == true)
            {
                if (this.sym3Project.IsIntegratorProject && this.sym3Project.SimulationIsRunning)
                {
                    if (m_ServerLiveValueService != null)
                    {
                        if (tag.LiveValueServiceTagIndex != 0)
                        {
                            m_ServerLiveValueService.UnSubscribeToTag(tag.LiveValueServiceTagIndex);
                            tag.LiveValueServiceTagIndex = 0;
                        }
                    }
                }
                else
                {
                    tag.OpcTag = null;
                    // Removing a new delegate works because delegates compare equal when target
                    // and method match.
                    tag.PropertyChanged -= new PropertyChangedEventHandler(Tag_PropertyChanged);
                }
            }

            m_TagsInView.Remove(tag.Name);
        }

        /// <summary>
        /// Each selected tag writes itself through Store into an in-memory stream. The text is read
        /// back, placed between &lt;Import&gt; and &lt;/Import&gt; lines, and put on the clipboard
        /// as text. Returns false and leaves the clipboard untouched when nothing is selected.
        /// </summary>
        private bool CopyTags()
        {
            bool hasTags = false;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<Import>");
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    foreach (var tag in this.SelectedItems)
                    {
                        FENRATRA.BaseObject bo = (Tag)tag;
                        hasTags = true;
                        if (bo == null)
                        {
                            // Consume
                        }
                        else
                        {
                            bo.Store(sw);
                        }
                    }
                    // Flushing pushes the writer's buffered text into the stream, and rewinding
                    // lets the reader start at the beginning; without both, the read would return
                    // nothing.
                    sw.Flush();
                    stream.Position = 0;
                    using(StreamReader sr = new StreamReader(stream))
                    {
                        sb.Append(sr.ReadToEnd());
                    }
                }
            }
            sb.AppendLine("</Import>");
            if(hasTags)
                System.Windows.Forms.Clipboard.SetText(sb.ToString());

            return hasTags;           
        }

        /// <summary>
        /// Opens the selected tag's equipment properties and also locates that equipment in 3D.
        /// </summary>
        private void MenuItemLocateEquipment_Click(object sender, RoutedEventArgs e)
        {
            ShowEquipmentProperties(true);
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyTags();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null) Editor.PasteFromClipboard();
        }

        /// <summary>
        /// Keyboard copy uses the same path as the context menu and reports whether anything was
        /// copied.
        /// </summary>
        public override bool HandleCopyKeyDown()
        {
            return CopyTags();
        }

        public bool DisplayTagEquipmentProperties
        {
            get
            {
                return m_DisplayTagEquipmentProperties;
            }
        }

        public void AddOpcTagReference(DaSessionConfig session, Dictionary<DaTagConfig, ITag> tags)
        {
        }
        #endregion

        #region Attaching / Detaching
        #region Virtual methods
        /// <summary>
        /// The project's tag collection; null when no project is attached, which is why many
        /// handlers check it first.
        /// </summary>
        public override IBaseManagerCollection Manager
        {
            get
            {
                if (Project == null)
                    return null;

                return Project.Tags;
            }
        }

        protected override ItemsControl ItemsControl
        {
            get
            {
                return dataGrid;
            }
        }

        /// <summary>
        /// The base class sorts a column with a TagComparer built for that column.
        /// </summary>
        protected override System.Collections.IComparer CreateComparer(DataGridColumn column)
        {
            return new TagComparer(column);
        }
        #endregion

        /// <summary>
        /// The operator flag is worked out before base.AttachProject so the columns and the context
        /// menu entry at index 2 are already set. Reordering that menu in the XAML would change
        /// which entry is toggled. Afterwards the export button follows the collection's size, an
        /// integrator project wires its live value service, and simulation start and stop toggle
        /// editing.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            // For example, a Product holding Sym3Operator among other flags still yields true,
            // because only that bit is compared.
            m_DisplayTagEquipmentProperties = (project.Product & Sym3SuiteProduct.Sym3Operator) == Sym3SuiteProduct.Sym3Operator;
            MenuItem menuItem = this.dataGrid.ContextMenu.Items[2] as MenuItem;
            if(menuItem != null)
            {
                menuItem.Visibility = m_DisplayTagEquipmentProperties ? Visibility.Visible : Visibility.Collapsed;
            }
            UpdateDataGridColumns();
            bool result = base.AttachProject(project);
            if (this.Manager != null)
            {
                this.Manager.Objects.CollectionChanged += Objects_CollectionChanged;
                buttonExportCSV.IsEnabled = this.Manager.Objects.Count > 0;
            }

            // Intergrator Talnedor specific
            if (Project.IsIntegratorProject)
            {
                Sym3IntegratorProject p = sym3Project as Sym3IntegratorProject;
                // The service is initialised with what the simulation context returns for it. It
                // gets the editor's logger, and its Online event switches live values between the
                // server and the OPC clients.
                m_ServerLiveValueService = p.ServerLiveValueService;
                m_ServerLiveValueService.Init(p.SimulationContext.InitServerLiveValueService(m_ServerLiveValueService));

                m_ServerLiveValueService.SetLogger(Editor.Logger);
                m_ServerLiveValueService.Online += ServerLiveValueServiceOnline;
            }

            // Disable column editing if simulation is running
            Project.PropertyChanged += (s, e)
                =>
                {
                    if(e.PropertyName == nameof(Project.SimulationIsRunning))
                        SimulationStateChanged();
                };
            return result;
        }

        /// <summary>
        /// While the simulation runs, the configuration columns become read-only with the greyed
        /// style and the buttons that change tags are disabled. Current value, override value and
        /// override columns are not listed here, so they keep their editability.
        /// </summary>
        private void SimulationStateChanged()
        {
            SetColumnReadOnly(this.columnName, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnAddress, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnQuality, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnDataType, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnDatasource, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnEquipmentName, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnEquipmentType, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnEquipmentProperty, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnScriptHandler, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnIOType, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnInvertedLogic, Project.SimulationIsRunning);
            SetColumnReadOnly(this.columnComment, Project.SimulationIsRunning);
            buttonAdd.IsEnabled = !Project.SimulationIsRunning;
            buttonDelete.IsEnabled = !Project.SimulationIsRunning;
            buttonDeleteAll.IsEnabled = !Project.SimulationIsRunning;
            buttonImportCSV.IsEnabled = !Project.SimulationIsRunning;
            buttonExportCSV.IsEnabled = !Project.SimulationIsRunning;
            buttonBrowse.IsEnabled = !Project.SimulationIsRunning;
        }

        /// <summary>
        /// The style follows the read-only state so the user can see which columns cannot be
        /// edited.
        /// </summary>
        private void SetColumnReadOnly(DataGridColumn column, bool readOnly)
        {
            column.IsReadOnly = readOnly;
            if(readOnly)
                column.CellStyle = styleCellReadOnly;
            else
                column.CellStyle = styleCell;
        }

        /// <summary>
        /// Detaches the collection handler, drops the service reference and clears the search text
        /// before the base class detaches.
        /// </summary>
        public override bool DetachProject()
        {
            if (this.Manager != null && this.Manager.Objects != null)
            {
                this.Manager.Objects.CollectionChanged -= Objects_CollectionChanged;
            }
            m_ServerLiveValueService = null;

            this.tbSearch.SearchText = "";

            return base.DetachProject();
        }

        /// <summary>
        /// Keeps export enabled only while there is at least one tag; ignored while freeze is set
        /// or no collection is attached.
        /// </summary>
        void Objects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (freeze == true)
                return;

            if (Manager == null)
                return;

            if (Manager.Objects == null)
                return;

            buttonExportCSV.IsEnabled = Manager.Objects.Count > 0;
        }

        /// <summary>
        /// Update UI depending on the state of the project
        /// </summary>
        protected override void UpdateUI()
        {
            // Export is re-evaluated after every base refresh; this assumes a project, and thus
            // Manager, is attached.
            base.UpdateUI();
            buttonExportCSV.IsEnabled = Manager.Objects.Count > 0;
        }

        /// <summary>
        /// Re-resolves a visible tag's live source when its data source, address or primary bit
        /// flag changes. OPC DA tags get a fresh item, registering a session if the client has
        /// none, and the item's primary flag follows the tag. Other data sources are resubscribed
        /// on the server while it is online and the simulation runs.
        /// </summary>
        void Tag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_ShowLiveValuesOn == true)
            {
                if (e.PropertyName == nameof(FENRATRA.Talnedor.Tag.DataSource) ||
                    e.PropertyName == nameof(FENRATRA.Talnedor.Tag.Address) ||
                    e.PropertyName == nameof(FENRATRA.Talnedor.Tag.IsPrimaryBitWordTag))
                {
                    Tag tag = sender as Tag;
                    if (tag == null || tag.DataSource == null)
                        return;
                    if (!m_TagsInView.ContainsKey(tag.Name))
                        return;

                    if (tag.DataSource.DataSourceType == DataSourceTypeEnum.OPCDA)
                    {
                        IOPCTag iOPCTag = tag.OpcTag = OpcClientApplication.Instance.GetTag(tag.DataSource.Name, tag.Address);
                        if (iOPCTag == null)
                        {
                            var cfg = new DaSessionConfig()
                            {
                                Name = tag.DataSource.Name,
                                ProgId = tag.DataSource.ServerId,
                                HostName = tag.DataSource.HostName
                            };

                            var drivers = new List<DaTagConfig>();
                            DaTagConfig dc = new DaTagConfig
                            {
                                Address = tag.Address,
                                UpdateRate = 1000,
                                IsPrimaryBitWordTag = tag.IsPrimaryBitWordTag
                            };
                            if (tag.IsSecondaryBitWordTag == true)
                            {
                                dc.IsSecondaryBitWordTag = tag.IsSecondaryBitWordTag;
                                dc.PrimaryBitWordTag = new DaTagConfig()
                                {
                                    Address = tag.PrimaryBitWordTag.Address,
                                    UpdateRate = 1000
                                };
                                dc.Position = tag.SecondaryTagOrder;
                            }
                            drivers.Add(dc);
                            OpcClientApplication.Instance.AddDataSource(cfg, drivers);
                            iOPCTag = OpcClientApplication.Instance.GetTag(tag.DataSource.Name, tag.Address);
                            OpcClientApplication.Instance.ActiveConnection();
                        }
                        if (iOPCTag is OpcDaItem)
                        {
                            (iOPCTag as OpcDaItem).IsPrimaryTag = tag.IsPrimaryBitWordTag;
                        }
                        tag.OpcTag = iOPCTag;
                    }
                    else
                    {
                        if (m_ServerLiveValueService_Online && this.sym3Project != null && this.sym3Project.SimulationIsRunning  && this.sym3Project.SimulationContext != null)
                        {
                            if (tag.LiveValueServiceTagIndex != 0)
                            {
                                m_ServerLiveValueService.UnSubscribeToTag(tag.LiveValueServiceTagIndex);
                            }
                            tag.LiveValueServiceTagIndex = m_ServerLiveValueService.SubscribeToTag(tag.Name, this);
                        }
                    }
                    
                }
            }
        }
        /// <summary>
        /// On Connect, the OPC clients are stopped and server subscriptions are queued on the
        /// control's dispatcher. On Disconnect, server subscriptions are dropped while the online
        /// flag is still true, because StopLiveValueProviderValues checks it. The OPC clients are
        /// then queued to start, and m_ShowLiveValuesOn is rechecked when that work runs.
        /// </summary>
        private void ServerLiveValueServiceOnline(object sender, EventArgs e)
        {
            ServerLiveValueServiceEventArgs evArgs = e as ServerLiveValueServiceEventArgs;

            if (evArgs.Event == ServerLiveValueServiceEventType.Connect)
            {
                m_ServerLiveValueService_Online = true;
                if (m_ShowLiveValuesOn)
                {
                    StopManagedClientValues();

                    Dispatcher.BeginInvoke(new Action(() => StartLiveValueProviderValues()));
                }
            }
            else if (evArgs.Event == ServerLiveValueServiceEventType.Disconnect)
            {
                StopLiveValueProviderValues();
                m_ServerLiveValueService_Online = false;
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (m_ShowLiveValuesOn)
                        {
                            // Server lost. Switch to Managed clients
                            StartManagedClientValues();
                        }
                    }));
            }
        }

        /// <summary>
        /// Only one source feeds values at a time: the other one is stopped before the chosen one
        /// starts.
        /// </summary>
        private void StartLiveValues()
        {
            if (this.sym3Project.IsIntegratorProject && this.sym3Project.SimulationIsRunning)
            {
                // Stop the managed client since we now have access to the server live values
                StopManagedClientValues();
                StartLiveValueProviderValues();
            }
            else
            {
                StopLiveValueProviderValues();
                StartManagedClientValues();
            }
        }

        /// <summary>
        /// Needs the service online and a simulation context. Each visible tag's previous
        /// subscription is replaced, so calling this twice does not leave duplicate subscriptions.
        /// </summary>
        private void StartLiveValueProviderValues()
        {
            if (!m_ServerLiveValueService_Online)
                return;

            if (this.sym3Project == null)
                return;

            if (this.sym3Project.SimulationContext != null)
            {
                foreach (ITag tag in m_TagsInView.Values)
                {
                    if (tag.LiveValueServiceTagIndex != 0)
                    {
                        m_ServerLiveValueService.UnSubscribeToTag(tag.LiveValueServiceTagIndex);
                    }

                    tag.LiveValueServiceTagIndex = m_ServerLiveValueService.SubscribeToTag(tag.Name, this);
                }
            }
        }

        /// <summary>
        /// Groups visible OPC DA tags by data source name, with one session config and one tag list
        /// per source. Each source is registered once, then items are assigned, handlers attached
        /// and the connection activated once. For example, two tags on DS1 and one on DS2 give two
        /// AddDataSource calls with lists of 2 and 1. When there are no OPC DA tags, nothing is
        /// registered and no handlers are attached.
        /// </summary>
        private void StartManagedClientValues()
        {
            try
            {
                Dictionary<string, DaSessionConfig> sessionLookup = new Dictionary<string, DaSessionConfig>();
                Dictionary<string, List<DaTagConfig>> datasourceLookup = new Dictionary<string, List<DaTagConfig>>();

                foreach (ITag tag in m_TagsInView.Values)
                {
                    if (tag.DataSource != null && tag.DataSource.DataSourceType == DataSourceTypeEnum.OPCDA)
                    {
                        if (!sessionLookup.ContainsKey(tag.DataSource.Name))
                        {
                            var cfg = new DaSessionConfig()
                            {
                                Name = tag.DataSource.Name,
                                ProgId = tag.DataSource.ServerId,
                                HostName = tag.DataSource.HostName
                            };
                            sessionLookup[tag.DataSource.Name] = cfg;
                            datasourceLookup[tag.DataSource.Name] = new List<DaTagConfig>();
                        }
                        var drivers = datasourceLookup[tag.DataSource.Name];
                        DaTagConfig dc = new DaTagConfig
                        {
                            Address = tag.Address,
                            UpdateRate = 1000,
                            IsPrimaryBitWordTag = tag.IsPrimaryBitWordTag,
                            IsSecondaryBitWordTag = tag.IsSecondaryBitWordTag,
                            PrimaryBitWordTag = tag.IsSecondaryBitWordTag ? new DaTagConfig()
                            { 
                                Address = tag.PrimaryBitWordTag.Address,
                                UpdateRate = 1000,
                            } : null,
                            Position = tag.IsSecondaryBitWordTag ? tag.SecondaryTagOrder : 0,
                        };
                        drivers.Add(dc);
                    }
                }

                if (sessionLookup.Count > 0)
                {
                    foreach (var session in sessionLookup.Values)
                    {
                        OpcClientApplication.Instance.AddDataSource(session, datasourceLookup[session.Name]);
                    }

                    // Every visible tag with a data source gets the client's lookup result,
                    // including non-OPC tags, and has its property changes watched.
                    foreach (ITag tag in m_TagsInView.Values)
                    {
                        if (tag.DataSource != null)
                        {
                            tag.OpcTag = OpcClientApplication.Instance.GetTag(tag.DataSource.Name, tag.Address);
                            tag.PropertyChanged += new PropertyChangedEventHandler(Tag_PropertyChanged);
                        }
                    }

                    OpcClientApplication.Instance.ActiveConnection();
                }
            }
            catch(Exception ex)
            {
                // A failure is logged and reported to the user; the toggle button stays checked.
                Editor.Logger.Error($"StartLiveValues failed: {ex.Message}");
                MessageBox.Show($"Show Live Values failed. For more information, please check Operator Editor log file.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        private void StopLiveValues()
        {
            StopManagedClientValues();
            StopLiveValueProviderValues();
        }

        /// <summary>
        /// Unsubscribes only while the service is online; indexes are reset to 0 so a later start
        /// or row unload does not unsubscribe them again.
        /// </summary>
        private void StopLiveValueProviderValues()
        {
            // We must stop the client values from the server
            if (m_ServerLiveValueService != null && m_ServerLiveValueService_Online)
            {
                foreach (ITag tag in m_TagsInView.Values)
                {
                    if (tag.LiveValueServiceTagIndex != 0)
                    {
                        m_ServerLiveValueService.UnSubscribeToTag(tag.LiveValueServiceTagIndex);
                        tag.LiveValueServiceTagIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Drops every visible tag's OPC item and handler, then shuts down the OPC client
        /// application. A failure there is logged and not rethrown, so callers go on to start the
        /// other source.
        /// </summary>
        private void StopManagedClientValues()
        {
            foreach (ITag tag in m_TagsInView.Values)
            {
                tag.OpcTag = null;
                tag.PropertyChanged -= new PropertyChangedEventHandler(Tag_PropertyChanged);
            }
            try
            {
                OpcClientApplication.Instance.Terminate();
            }
            catch(Exception ex)
            {
                Editor.Logger.Error($"StopLiveValues failed: {ex.Message}");
            }
        }
       

        /// <summary>
        /// Works on the grid's single current item and needs a tag linked to an equipment property
        /// that has equipment. It opens the equipment's properties, selects it and, when asked,
        /// locates it in 3D through a one-element list.
        /// </summary>
        private void ShowEquipmentProperties(bool locateIn3D)
        {
            ITag tag = dataGrid.SelectedItem as ITag;
            if (tag != null)
            {
                if (tag.EquipmentProperty != null && tag.EquipmentProperty.Equipment != null)
                {
                    Editor.ActionEditProperties(tag.EquipmentProperty.Equipment);
                    Editor.Project.Equipment.Select(tag.EquipmentProperty.Equipment);
                    if(locateIn3D)
                    {
                        System.Collections.Generic.List<IBaseObject> list = new System.Collections.Generic.List<IBaseObject>();
                        list.Add(tag.EquipmentProperty.Equipment);
                        Editor.ActionLocateEquipment(ref list);
                    }
                }
            }
        }
        #endregion

        #region IServerLiveValueUpdate
        void IServerLiveValueUpdate.OnTagValueUpdate(int id, object value, ushort quality, int objectIndex)
        {

        }

        /// <summary>
        /// Finds the visible tag whose subscription index equals id by scanning a copy of the view
        /// set. The raw quality is cast to Quality and its name stored, and the value goes through
        /// the tag's DataConversion, with null shown as an empty string. Updates are dropped while
        /// live values are off.
        /// </summary>
        void IServerLiveValueUpdate.OnTagValueUpdate(int id, string propertyName, object value, ushort quality, int objectIndex)
        {
            if(m_ShowLiveValuesOn)
            {
                ITag tag = m_TagsInView.Values.ToList().Find(t => t.LiveValueServiceTagIndex == id);
                if(tag != null)
                {
                    FENRATRA.Quality q = (FENRATRA.Quality)quality;

                    tag.CurrentQuality = q.ToString();
                    tag.CurrentValue = value == null ? "" : tag.DataConversion(value);
                }
            }
        }

        void IServerLiveValueUpdate.OnSubscriptionComplete(int clientId, int serverId)
        {
        }

        void IServerLiveValueUpdate.OnUnSubscriptionComplete(int clientId, int serverId)
        {
        }
        #endregion
    }
}
