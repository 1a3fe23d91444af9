/*
 * Lists the project's colors in a data grid, with buttons to add and delete them, copying of
 * selected colors to the clipboard as XML, and a context-menu paste that goes through the editor.
 * The Manager property supplies the project's color collection, or null when no project is
 * attached. The add and delete buttons each run inside one undo operation. The grid's edit events
 * switch the inherited enableEditorCopyPaste flag off while a text or template cell is being
 * edited, and back on when the edit ends.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewColorManager.xaml
    /// </summary>
    public partial class ViewColorManager : UserControlBaseManager
    {
        public ViewColorManager()
        {
            InitializeComponent();
            this.UpdateUIText();

            // These handlers keep editor-wide copy and paste out of the way while a cell editor is
            // open.
            this.dataGrid.BeginningEdit += this.DataGrid_BeginningEdit;
            this.dataGrid.CellEditEnding += this.DataGrid_CellEditEnding;
        }

        #region EnableCopyPaste
        /// <summary>
        /// Re-enables copy and paste at the end of every cell edit, whatever the column type.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            enableEditorCopyPaste = true;
        }

        /// <summary>
        /// Only text and template columns turn the flag off. Any other column type, or a sender
        /// that is not a DataGridManager, leaves the flag as it is.
        /// </summary>
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            DataGridManager g = sender as DataGridManager;
            if (g != null)
            {
                Type type = g.CurrentCell.Column.GetType();
                if (type == typeof(DataGridTemplateColumn))
                {
                    enableEditorCopyPaste = false;
                }
                else if (type == typeof(DataGridTextColumn))
                {
                    enableEditorCopyPaste = false;
                }
            }
        }
        #endregion
        private void UpdateUIText()
        {
            this.buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewcolor"];
            this.buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedcolors"];
            this.tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";

            // Headers are set by display index from 1 to 5, so the column at display index 0 keeps
            // the header defined in XAML.
            this.dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringName2"];
            this.dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringColor1"];
            this.dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringColor2"];
            this.dataGrid.ColumnFromDisplayIndex(4).Header = LanguageService.Instance["StringFlashing"];
            this.dataGrid.ColumnFromDisplayIndex(5).Header = LanguageService.Instance["StringFlashRate"];
        }

        #region Handle User input
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            FENRATRA.Undo.UndoManager.Instance?.NewOperation();
            if (this.Manager == null)
                return;
            // The manager's New() result is assigned to SelectedValue, so the new color becomes
            // the selected row.
            dataGrid.SelectedValue = this.Manager.New();
            FENRATRA.Undo.UndoManager.Instance?.Commit("Add Color");
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            FENRATRA.Undo.UndoManager.Instance?.NewOperation();
            DeleteSelection();
            FENRATRA.Undo.UndoManager.Instance?.Commit("Delete Color");
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is usable only while at least one row is selected.
            this.buttonDelete.IsEnabled = this.SelectedItems.Count > 0;
            base.ItemsSource_SelectionChanged(sender, e);
            this.Focus();
        }
        #endregion

        #region Handle Copy Paste
        public override bool HandleCopyKeyDown()
        {
            return CopyColors();
        }

        /// <summary>
        /// Wraps the XML of each non-null selected color in one Import element. For example, two
        /// selected colors give "&lt;Import&gt;", then both XML strings one after the other, then
        /// "&lt;/Import&gt;". If no color was added, the clipboard is left untouched and false is
        /// returned.
        /// </summary>
        private bool CopyColors()
        {
            bool toCopy = false;
            System.Text.StringBuilder temp = new System.Text.StringBuilder();
            temp.AppendLine("<Import>");
            foreach (IResourceColor r in this.dataGrid.SelectedItems)
            {
                if (r != null)
                {
                    toCopy = true;
                    temp.Append(r.ToXmlString());
                }
            }

            temp.AppendLine("</Import>");
            if (toCopy)
                System.Windows.Forms.Clipboard.SetText(temp.ToString());
            return toCopy;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyColors();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            // Paste is handed to the editor, so this view only produces clipboard content and
            // never reads it.
            if (this.Editor != null) this.Editor.PasteFromClipboard();
        }
        #endregion

        /// <summary>
        /// Returns null while no project is attached. buttonAdd_Click checks for this before
        /// creating a color.
        /// </summary>
        public override IBaseManagerCollection Manager
        {
            get
            {
                if (this.sym3Project == null)
                    return null;
                else
                    return this.sym3Project.Colors;
            }
        }

        protected override ItemsControl ItemsControl => this.dataGrid;

        /// <summary>
        /// Sorting uses a ColorComparer built for the clicked column.
        /// </summary>
        protected override IComparer CreateComparer(DataGridColumn column)
        {
            return new ColorComparer(column);
        }

        public override bool DetachProject()
        {
            // Clears the search box before the base class detaches the project.
            this.tbSearch.SearchText = "";
            return base.DetachProject();
        }
    }
}
