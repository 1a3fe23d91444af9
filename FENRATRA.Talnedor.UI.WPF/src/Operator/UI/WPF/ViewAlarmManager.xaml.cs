/*
 * Shows a project's alarm definitions in a data grid and lets the operator add, delete, import,
 * export, copy and paste them. Each change is wrapped as an undo operation: NewOperation is called
 * first, then the action runs, then Commit is called. The fixed columns get localized headers at
 * construction. When a project is attached, a text column is appended for each "Alarm" user
 * property, and the project's user property events add or remove columns after that. A column's
 * header string is the user property's name, and the rename, removal and cell edit handlers all
 * find their property by matching on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewAlarmManager.xaml
    /// </summary>
    public partial class ViewAlarmManager : UserControlOperatorBaseManager
    {
        public ViewAlarmManager()
        {
            InitializeComponent();
            // Runs once per instance, so the grid edit handlers subscribed inside UpdateUIText are
            // attached only once.
            UpdateUIText();
  
        }

        #region Methods

        private void UpdateUIText()
        {
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewalarm"];
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedalarms"];
            buttonDeleteAll.ToolTip = LanguageService.Instance["StringDeleteallalarms"];
            
            buttonImportCSV.ToolTip = LanguageService.Instance["StringImportalarms"] + "...";
            tbImport.Text = LanguageService.Instance["StringImport"] + "...";
            buttonExportCSV.ToolTip = LanguageService.Instance["StringExportalarms"];
            tbExport.Text = LanguageService.Instance["StringExport"] + "...";
            
            // The fixed columns are addressed by display index 0 through 11. User property columns
            // are appended after them by AddUserPropertyColumn, so these indexes refer to the
            // fixed columns only while the user has not reordered them.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringPrimaryTag"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringCompareWith"];
            dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringOperator"];
            dataGrid.ColumnFromDisplayIndex(4).Header = LanguageService.Instance["StringThreshold"];
            dataGrid.ColumnFromDisplayIndex(5).Header = LanguageService.Instance["StringSecondaryTag"];
            dataGrid.ColumnFromDisplayIndex(6).Header = LanguageService.Instance["StringPriority"];
            dataGrid.ColumnFromDisplayIndex(7).Header = LanguageService.Instance["StringEnabled"];
            dataGrid.ColumnFromDisplayIndex(8).Header = LanguageService.Instance["StringDisplayed"];
            dataGrid.ColumnFromDisplayIndex(9).Header = LanguageService.Instance["StringMessage"];
            dataGrid.ColumnFromDisplayIndex(10).Header = LanguageService.Instance["StringEquipment"];
            dataGrid.ColumnFromDisplayIndex(11).Header = LanguageService.Instance["StringAudio"];

            //Add a cell editing handler
            dataGrid.BeginningEdit += DataGrid_BeginningEdit;
            dataGrid.CellEditEnding += DataGrid_CellEditEnding;
        }

        /// <summary>
        /// Turns editor-level copy/paste back on, which DataGrid_BeginningEdit turned off. On a
        /// committed edit in a user property column, it records the change as an undo edit pair.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            enableEditorCopyPaste = true;

            if (e.EditAction == DataGridEditAction.Commit &&
                dataGrid.Columns.IndexOf(e.Column) >= 11) //User property column
            {
                IAlarmDefinition alarm = e.Row.Item as IAlarmDefinition;
                TextBox box = e.EditingElement as TextBox;

                // The header is the only link from a column to its user property.
                // AddUserPropertyColumn and userProperty_OnObjectNameChanging both set it to the
                // property name.
                string colHeader = e.Column.Header.ToString(); //This should be the UserDefinitionName

                if (box != null &&
                    alarm != null &&
                    alarm.UserPropertyInstances.Any(x => (x.Name == colHeader)))
                {
                    // The old value is read from the alarm before the binding writes the new text.
                    // This gives the before/after pair that the undo manager stores.
                    IUndoableEdit oldValue = alarm.MakeUndoableEdit(colHeader, alarm.GetUserPropertyValue(colHeader));
                    IUndoableEdit newValue = alarm.MakeUndoableEdit(colHeader, box.Text);

                    //Set the edit type for undo
                    oldValue.EditType = newValue.EditType = UndoableEditType.UpdateUserProperty;

                    //Don't create undo record if nothing really changed... avoids duplicate undo records in some cases
                    if (newValue.PropertyValue == null ||
                        oldValue.PropertyValue == null ||
                        (!oldValue.PropertyValue.Equals(newValue.PropertyValue)))
                    {
                        // A record is made when either value is null or the two differ. For
                        // example, old "5" and new "5" make no record, while old null and new "5"
                        // always make one.
                        UndoManager.Instance?.ObjectEditBefore(alarm.Id, colHeader, oldValue);
                        UndoManager.Instance?.ObjectEditAfter(alarm.Id, colHeader, newValue);
                    }
                }
            } 

        }

        /// <summary>
        /// Clears enableEditorCopyPaste only while a text or template cell is being edited. Other
        /// column types leave it unchanged, and DataGrid_CellEditEnding sets it back to true.
        /// </summary>
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            DataGridManager dataGrid = sender as DataGridManager;

            if (dataGrid == null) return;

            //Enable copy and paste for template and text columns only.  Combo, Date, and bool columns use their own key handling...
            Type cellType = dataGrid.CurrentCell.Column.GetType();
            if (cellType == typeof(DataGridTemplateColumn) || cellType == typeof(DataGridTextColumn))
            {
                enableEditorCopyPaste = false;
            }
        }

        #endregion

        #region Events

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            // A new alarm is created only when a project is attached. The Commit, which gives the
            // undo entry its label, happens only if Manager.New returned an object.
            if (Manager == null) return;

            // Request a new alarm from the current manager
            IBaseObject newObject = Manager.New();

            //After the new alarm is returned, select it from the list
            if (newObject != null)
            {
                dataGrid.SelectedItem = newObject;

                // The undo entry's label includes the new alarm's name. For example, an alarm
                // named "HighTemp" gives "Add Alarm HighTemp".
                UndoManager.Instance?.Commit("Add Alarm " + newObject.Name);
            }
        }

  
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            // Have the manager delete all of the selected items
            DeleteSelection();

            UndoManager.Instance?.Commit("Delete Alarm");
        }

        private void buttonDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            // Delete All goes through the editor action rather than through the Manager collection
            // used by Add.
            if (OperatorEditor == null) return;

            OperatorEditor.ActionDeleteAllAlarms();

            UndoManager.Instance?.Commit("Delete All Alarm");
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is usable only while at least one row is selected.
            buttonDelete.IsEnabled = SelectedItems.Count > 0;

            base.ItemsSource_SelectionChanged(sender, e);
        }

        private void buttonImportAlarms_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            // Import runs between NewOperation and Commit, so everything it adds is grouped under
            // one "Import Alarms" undo entry.
            OperatorEditor.ActionImportAlarms();

            UndoManager.Instance?.Commit("Import Alarms");
        }

        private void buttonExportAlarms_Click(object sender, RoutedEventArgs e)
        {
            OperatorEditor.ActionExportAlarms();
        }

        /// <summary>
        /// Override the base HandleKeyDown so it uses the FENRATRA copy
        /// </summary>
        public override bool HandleCopyKeyDown()
        {
            // Copy keys produce the same XML clipboard text as the context menu's Copy. The return
            // value reports whether anything was copied.
            return CopyAlarms();
        }
        #endregion


        #region Properties

        /// <summary>
        /// Returns null when no project is attached. Add, AttachProject, DetachProject and
        /// Objects_CollectionChanged all check for that before using it.
        /// </summary>
        public override IBaseManagerCollection Manager
        {
            get
            {
                if (OperatorProject == null) return null;

                return OperatorProject.Alarms;
            }
        }

        protected override System.Windows.Controls.ItemsControl ItemsControl
        {
            get { return dataGrid; }
        }

        #endregion


        #region ManagerBase

        protected override IComparer CreateComparer(DataGridColumn column)
        {
            // Grid sorting uses a comparer built for the clicked column.
            return new AlarmComparer(column);
        }
        
        #endregion


        #region Overrides
        public override bool AttachProject(IBaseProject project)
        {
            // The base attach runs first. Column creation and the event subscriptions below then
            // read OperatorProject.
            var attached = base.AttachProject(project);
            
            if (project != null)
            {
                //Setup user property columns
                CreateUserPropertyColumns();
            }
            if (Manager != null)
            {
                // Keeps Export enabled only while the collection has at least one alarm. The
                // initial state is set right after, and Objects_CollectionChanged updates it on
                // later changes.
                Manager.Objects.CollectionChanged += Objects_CollectionChanged;

                buttonExportCSV.IsEnabled = (Manager.Objects.Count > 0);
            }
            //Watch for user property changes so you can add columns
            if (OperatorProject?.UserProperties != null)
            {
                // Lets user properties that are added or deleted later add or remove their columns
                // while this project stays attached.
                OperatorProject.UserProperties.OnUserPropertyEvent += UserProperties_OnUserPropertyEvent;
            }

            return attached;
        }

        /// <summary>
        /// Reverses AttachProject: it removes the user property columns and unsubscribes both
        /// events. This is done before base.DetachProject, while the project's user properties can
        /// still be read.
        /// </summary>
        public override bool DetachProject()
        {
            //Remove user property columns
            DeleteAllUserPropertyColumns(OperatorProject);

            if (OperatorProject != null && OperatorProject.UserProperties != null)
            {
                OperatorProject.UserProperties.OnUserPropertyEvent -= UserProperties_OnUserPropertyEvent;
            }

            if (Manager != null && Manager.Objects != null)
            {
                Manager.Objects.CollectionChanged -= Objects_CollectionChanged;
            }

            // Clears the search box so the next attached project is not shown filtered.
            tbSearch.SearchText = "";

            return base.DetachProject();
        }

        private void Objects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Manager == null) return;
            if (Manager.Objects == null) return;

            buttonExportCSV.IsEnabled = (Manager.Objects.Count > 0);
        }
        #endregion


        #region UserPropertyDataGridColumn Logic
        private void CreateUserPropertyColumns()
        {
            if (OperatorProject == null) return;

            if (OperatorProject.UserProperties == null) return;

            // Only properties whose owner type is "Alarm" get columns. AddUserPropertyColumn
            // checks the owner type again for properties arriving through events.
            var properties = OperatorProject.UserProperties.GetByOwnerTypeName("Alarm");

            foreach (IUserProperty p in properties)
            {
                AddUserPropertyColumn(p);
            }
        }

        private void DeleteAllUserPropertyColumns(ISym3Project project)
        {
            if (project == null) return;

            if (OperatorProject?.UserProperties == null) return;

            var properties = OperatorProject.UserProperties.GetByOwnerTypeName("Alarm");

            foreach (IUserProperty p in properties)
            {
                RemoveUserPropertyColumn(p);
            }
        }

        /// <summary>
        /// Skips null properties, properties of other owner types, and properties filtered from
        /// manual edit. Otherwise it appends a sortable text column, read-only unless the property
        /// is editable, and subscribes to the property's rename event.
        /// </summary>
        private void AddUserPropertyColumn(IUserProperty userProperty)
        {
            if (userProperty == null) return;

            if (userProperty.OwnerTypeName != "Alarm") return;

            if (UserPropertyManager.IsFilteredFromManualEdit(userProperty))
            {
                return;
            }

            DataGridTextColumn column = new DataGridTextColumn();
            
            column.Header = userProperty.Name;
            userProperty.OnObjectNameChanging += userProperty_OnObjectNameChanging;

            // The sort path uses the same property name as the binding, so sorting goes through
            // the row item's property of that name.
            column.SortMemberPath = userProperty.Name;
            
            column.IsReadOnly = !userProperty.IsEditable;
            column.CanUserSort = true;

            // Setup the column to bind into the user property dictionary based on the property name
            Binding binding = new Binding("[" + userProperty.Name + "]");

            binding.Mode = BindingMode.TwoWay;
            
            column.Binding = binding;
            // Append the new column to the datagrid
            dataGrid.Columns.Add(column);
        }

        private void userProperty_OnObjectNameChanging(object sender, string newName)
        {
            IUserProperty userProperty = sender as IUserProperty;

            if (userProperty != null)
            {
                foreach (DataGridColumn column in dataGrid.Columns)
                {
                    // The match is made against userProperty.Name while it still holds the old
                    // name. The header and binding are then rebuilt with the new name, so later
                    // lookups by header keep working.
                    if (column.Header.ToString() == userProperty.Name)
                    {
                        column.Header = newName;

                        Binding binding = new Binding("[" + newName + "]");

                        binding.Mode = BindingMode.TwoWay;

                        ((DataGridTextColumn)column).Binding = binding;
                        // Only the first column with a matching header is renamed.
                        break;
                    }
                }
            }
        }

        private void RemoveUserPropertyColumn(IUserProperty userProperty)
        {
            // Removes the first column whose header equals the property name, then unsubscribes
            // from its rename event. The unsubscribe happens even if no column matched, for
            // example when the property was filtered from manual edit.
            foreach(DataGridColumn column in dataGrid.Columns)
            {
                if (column.Header.ToString() == userProperty.Name)
                {
                    dataGrid.Columns.Remove(column);
                    // Stops enumerating right after removing the column, because changing the
                    // collection during a foreach would throw.
                    break;
                }
            }

            userProperty.OnObjectNameChanging -= userProperty_OnObjectNameChanging;
        }

        /// <summary>
        /// Event types other than Add and Delete leave the columns unchanged.
        /// </summary>
        private void UserProperties_OnUserPropertyEvent(object sender, UserPropertyEvent eventArgs)
        {
            if (eventArgs.EventType == UserPropertyEventType.Add)
            {
                AddUserPropertyColumn(eventArgs.UserProperty);
            }
            else if (eventArgs.EventType == UserPropertyEventType.Delete)
            {
                RemoveUserPropertyColumn(eventArgs.UserProperty);
            }
        }

      

        #endregion

        #region Copy & Paste
        /// <summary>
        /// Builds one XML text with an Import root that wraps each selected alarm's ToXmlString.
        /// For example, two selected alarms give "&lt;Import&gt;" plus a line break, then xml1,
        /// xml2, then "&lt;/Import&gt;". The clipboard is written only if at least one non-null
        /// alarm was found.
        /// </summary>
        private bool CopyAlarms()
        {
            bool copiedAll = false;   //If no valid item was selected then we will not perform the copy

            System.Text.StringBuilder copiedAlarms = new System.Text.StringBuilder();
            copiedAlarms.AppendLine("<Import>");

            foreach (IAlarmDefinition alarm in dataGrid.SelectedItems)
            {
                if (alarm != null)
                {
                    copiedAll = true;
                    copiedAlarms.Append(alarm.ToXmlString());
                }
            }
            copiedAlarms.AppendLine("</Import>");

            if (copiedAll)
            {
                //Move the copied data to the clipboard
                System.Windows.Forms.Clipboard.SetText(copiedAlarms.ToString());
            }

            return copiedAll;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyAlarms();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            // Pasting goes through the editor, which reads the clipboard text that CopyAlarms
            // writes.
            if (Editor != null) Editor.PasteFromClipboard();
        }

        #endregion
    }
}
