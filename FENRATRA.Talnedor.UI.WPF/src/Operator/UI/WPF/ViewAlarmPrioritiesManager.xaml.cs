using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Collections;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Undo;
using Microsoft.Win32;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewAlarmPrioritiesManager.xaml
    /// </summary>
    public partial class ViewAlarmPrioritiesManager : UserControlOperatorBaseManager
    {
        #region Constructors

        public ViewAlarmPrioritiesManager()
        {
            InitializeComponent();
            UpdateUIText();
            // These handlers are attached once, in the constructor. They switch editor-level copy
            // and paste off while a text cell is being edited.
            dataGrid.BeginningEdit += DataGrid_BeginningEdit;
            dataGrid.CellEditEnding += DataGrid_CellEditEnding;
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // CellEditEnding fires on both commit and cancel, so editor copy and paste is always
            // turned back on here.
            enableEditorCopyPaste = true;
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            DataGridManager dataGrid = sender as DataGridManager;

            if (dataGrid == null) return;

            //Enable copy and paste for template and text columns only.  Combo, Date, and bool columns use their own key handling...
            Type cellType = dataGrid.CurrentCell.Column.GetType();
            // While a text or template cell is in edit mode, editor-level copy and paste is off so
            // Ctrl+C and Ctrl+V reach the cell's TextBox.
            if (cellType == typeof(DataGridTemplateColumn) || cellType == typeof(DataGridTextColumn))
            {
                enableEditorCopyPaste = false;
            }
        }
        #endregion
        #region Properties

        public override IBaseManagerCollection Manager
        {
            get
            {
                // Returns null when no project is attached, so callers check Manager before use.
                if (OperatorProject == null) return null;

                return OperatorProject.AlarmPriorities;
            }
        }

        protected override System.Windows.Controls.ItemsControl ItemsControl
        {
            get { return dataGrid; }
        }

        #endregion


        #region Methods

        private void UpdateUIText()
        {
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewalarmpriority"];  
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedalarmpriorities"]; 
            buttonDeleteAll.ToolTip = LanguageService.Instance["StringDeleteallalarmpriorities"];

            // The only column is the Name column, at display index 0.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName"];
        }




        #endregion

        #region Events

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            if (Manager == null) return;

            // Request a new alarm priority from the current manager
            IBaseObject newObject = Manager.New();

            //After the new alarm priority is returned, select it from the list
            if (newObject != null)
            {
                dataGrid.SelectedItem = newObject;

                // The operation is committed only when a priority was created, with its name
                // included in the undo label.
                UndoManager.Instance?.Commit("Add Alarm Priority " + newObject.Name);
            }
            
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            // Have the manager delete all of the selected items
            DeleteSelection();

            // A single commit covers the whole selection, so undo restores all the deleted
            // priorities together.
            UndoManager.Instance?.Commit("Delete Alarm Priority");
        }
        private void buttonDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();
            if (OperatorEditor == null) return;

            OperatorEditor.ActionDeleteAllAlarmPriorities();

            UndoManager.Instance?.Commit("Delete All Alarm Priority");
        }


        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Delete button is enabled only while at least one row is selected.
            buttonDelete.IsEnabled = SelectedItems.Count > 0;

            base.ItemsSource_SelectionChanged(sender, e);
        }

        private void buttonImportAlarmPriorities_Click(object sender, RoutedEventArgs e)
        {
            //Add New operation marker so all statements within a transaction can be undone
            UndoManager.Instance?.NewOperation();

            if (Manager == null) return;

            UndoManager.Instance?.Commit("Import Alarm Priority");
        }

        private void buttonExportAlarmPriorities_Click(object sender, RoutedEventArgs e)
        {
            if (Manager == null) return;


        }

        #endregion

        #region ManagerBase

        protected override IComparer CreateComparer(DataGridColumn column)
        {
            return new AlarmPriorityComparer(column);
        }

        #endregion


        #region Overrides

        #endregion

        #region Copy & Paste


        /// <summary>
        /// Override the base HandleKeyDown so it uses the FENRATRA copy
        /// </summary>
        public override bool HandleCopyKeyDown()
        {
            return CopyAlarmPriorities();
        }
        private bool CopyAlarmPriorities()
        {
            // The clipboard is left untouched when no priority is selected. The return value tells
            // the key handler whether the copy was handled.
            bool copiedAll = false;   //If no valid item was selected then we will not perform the copy

            System.Text.StringBuilder copiedAlarms = new System.Text.StringBuilder();
            // All selected priorities are wrapped in one <Import> root, so the result is a single
            // XML document that paste can read.
            copiedAlarms.AppendLine("<Import>");

            foreach (IAlarmPriority alarmPriority in dataGrid.SelectedItems)
            {
                if (alarmPriority != null)
                {
                    copiedAll = true;
                    copiedAlarms.Append(alarmPriority.ToXmlString());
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
            CopyAlarmPriorities();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null) Editor.PasteFromClipboard();
        }

        #endregion

        public override bool DetachProject()
        {
            // Clearing the search prevents an old filter from carrying over to the next project.
            tbSearch.SearchText = "";
            return base.DetachProject();
        }
    }
}
