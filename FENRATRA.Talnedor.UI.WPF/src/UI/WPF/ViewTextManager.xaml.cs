/*
 * Code-behind for the grid that lists a project's text resources, with a Key column, a default
 * language column and one editable column for each project language. Toolbar buttons wrap adds,
 * deletes and imports in undo operations, and export, paste and language management are passed to
 * the editor. Language columns are rebuilt whenever a project is attached or the language dialog
 * closes. The grid's edit events switch the editor's copy and paste handling off while a cell is
 * being edited.
 */
namespace FENRATRA.Talnedor.UI.WPF {
    using FENRATRA.Talnedor.UI.WPF.Controls;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using DrawingColor = System.Drawing.Color;

    using Windows = System.Windows;

    /// <summary>
    /// Interaction logic for ViewTextManager.xaml
    /// </summary>
    public partial class ViewTextManager : UserControlBaseManager {
        /// <summary>
        /// UpdateUIText runs right after InitializeComponent because it reaches named controls and
        /// the grid's first two columns.
        /// </summary>
        public ViewTextManager() {
            InitializeComponent();
            UpdateUIText();

            this.dataGrid.BeginningEdit += this.DataGrid_BeginningEdit;
            this.dataGrid.CellEditEnding += DataGrid_CellEditEnding;
        }

        /// <summary>
        /// CellEditEnding fires for both committed and cancelled edits, so editor copy and paste is
        /// turned back on either way.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
            this.enableEditorCopyPaste = true;
        }

        /// <summary>
        /// Copy and paste through the editor is switched off only while a text or template cell is
        /// in edit mode.
        /// </summary>
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e) {
            DataGridManager dataGrid = sender as DataGridManager;
            if (dataGrid != null) {
                Type cellType = dataGrid.CurrentCell.Column.GetType();

                if (cellType == typeof(DataGridTemplateColumn) || cellType == typeof(DataGridTextColumn)) {
                    this.enableEditorCopyPaste = false;
                }
            }
        }

        private void UpdateUIText() {
            this.buttonAdd.ToolTip = global::FENRATRA.LanguageService.Instance["StringCreateanewText"];
            this.buttonDelete.ToolTip = global::FENRATRA.LanguageService.Instance["StringDeleteselectedtexts"];

            // The search box watermark is the localized search label followed by an ellipsis.
            tbSearch.WatermarkText = global::FENRATRA.LanguageService.Instance["StringSearchKey"] + "...";
            this.buttonDeleteAll.ToolTip = global::FENRATRA.LanguageService.Instance["StringDeletealltags"];

            this.buttonImportCSV.ToolTip = global::FENRATRA.LanguageService.Instance["StringImporttagsTSVfiles"] + "...";
            this.tbImport.Text = global::FENRATRA.LanguageService.Instance["StringImport"] + "...";
            this.buttonExportCSV.ToolTip = global::FENRATRA.LanguageService.Instance["StringExporttagsTSVfile"];
            this.tbExport.Text = global::FENRATRA.LanguageService.Instance["StringExport"] + "...";
            this.buttonManageLanguages.ToolTip = global::FENRATRA.LanguageService.Instance["StringEditlanguages"];

            // Assumes the grid already has columns at display positions 0 and 1, the fixed Key and
            // default language columns that RefreshColumns always keeps.
            dataGrid.ColumnFromDisplayIndex(0).Header = global::FENRATRA.LanguageService.Instance["StringKey"];
            dataGrid.ColumnFromDisplayIndex(1).Header = global::FENRATRA.LanguageService.Instance["StringDefaultLanguage"];
        }

        #region Event handlers

        //new texts can only be added to the default language
        private void buttonAdd_Click(object sender, RoutedEventArgs e) {

            // The undo operation is opened before New so that the created text is recorded as one
            // "Add Text" step.
            IUndoManager undoManager = global::FENRATRA.Undo.UndoManager.Instance;
            undoManager?.NewOperation();

            if (this.Manager == null) return;
            this.Manager.New();

            undoManager?.Commit("Add Text");
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e) {
            IUndoManager undoManager = global::FENRATRA.Undo.UndoManager.Instance;
            undoManager?.NewOperation();

            // Runs between NewOperation and Commit, so all texts removed by one click are undone
            // together.
            DeleteSelection();

            undoManager?.Commit("Delete Text");
        }

        private void buttonManageLanguages_Click(object sender, RoutedEventArgs e) {

            // The dialog opens at the mouse pointer, raised by 10 units.
            WindowManageLanguages win = new WindowManageLanguages() {
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = System.Windows.Forms.Cursor.Position.X,
                Top = System.Windows.Forms.Cursor.Position.Y - 10
            };

            win.Init(this.Editor);

            // ShowDialog blocks until the window closes, so RefreshColumns below sees the language
            // list as edited in the dialog.
            win.ShowDialog();

            RefreshColumns();
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Delete is enabled only while at least one row is selected.
            this.buttonDelete.IsEnabled = SelectedItems.Count > 0;
            base.ItemsSource_SelectionChanged(sender, e);
        }

        private void buttonDeleteAll_Click(object sender, RoutedEventArgs e) {
            IUndoManager undoManager = global::FENRATRA.Undo.UndoManager.Instance;
            undoManager?.NewOperation();

            if (this.Editor == null) return;
            this.Editor.ActionDeleteAllTexts();

            undoManager?.Commit("Delete All Text");
        }

        private void buttonImportTexts_Click(object sender, RoutedEventArgs e) {

            IUndoManager undoManager = global::FENRATRA.Undo.UndoManager.Instance;
            undoManager?.NewOperation();

            this.Editor.ActionImportTexts();

            undoManager?.Commit("Import Text");

        }

        private void buttonExportTexts_Click(object sender, RoutedEventArgs e) {
            this.Editor.ActionExportTexts();
        }

        /// <summary>
        /// Wraps the XML of each selected text in one Import element and puts it on the clipboard.
        /// For two selected texts the result is "&lt;Import&gt;", a line break, both XML strings
        /// back to back, then "&lt;/Import&gt;". The clipboard is left alone if nothing non-null
        /// was selected, and the return value reports whether anything was copied.
        /// </summary>
        private Boolean CopyTexts() {
            bool contentCopied = false;

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<Import>");
            foreach (IResourceText text in this.dataGrid.SelectedItems) {
                if (text != null) {
                    contentCopied = true;
                    sb.Append(text.ToXmlString());
                }
            }
            sb.AppendLine("</Import>");

            if (contentCopied) {
                System.Windows.Forms.Clipboard.SetText(sb.ToString());
            }

            return contentCopied;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e) {
            this.CopyTexts();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e) {
            if (this.Editor != null) this.Editor.PasteFromClipboard();
        }
        /// <summary>
        /// The copy key uses the same path as the Copy menu item and passes its success result back
        /// to the caller.
        /// </summary>
        public override Boolean HandleCopyKeyDown() {
            return this.CopyTexts();
        }

        #endregion

        #region Private methods and properties

        /// <summary>
        /// Null until a project is attached, after which it returns that project's Texts
        /// collection.
        /// </summary>
        public override IBaseManagerCollection Manager {
            get {
                if (sym3Project == null) return null;
                return sym3Project.Texts;
            }
        }

        protected override ItemsControl ItemsControl {
            get { return this.dataGrid; }
        }

        protected override IComparer CreateComparer(DataGridColumn column) {
            return new TextComparer(column);
        }

        public override Boolean AttachProject(IBaseProject project) {
            Boolean result = base.AttachProject(project);

            RefreshColumns();

            return result;
        }

        public override Boolean DetachProject() {
            this.tbSearch.SearchText = "";
            return base.DetachProject();
        }

        /// <summary>
        /// Keeps a row only if it is an IResourceText whose key contains the filter text, ignoring
        /// case: a key "Alarm_Title" matches the filter "alarm", and null or other item types are
        /// hidden.
        /// </summary>
        protected override Boolean Filtering(Object obj) {
            if (obj == null) return false;

            IResourceText text = obj as IResourceText;
            if (text == null) return false;

            return text.Key.ToLower().Contains(this.FilterText.ToLower());
        }

        /// <summary>
        /// After adding the columns, texts are stripped of any language missing from the project's
        /// list. This step runs only when the manager also implements IResourceTextManager.
        /// </summary>
        private void CreateLanguageColumns() {
            //add a column for each resource language
            if (sym3Project == null) return;
            if (sym3Project.Languages == null) return;

            foreach (ILanguage language in sym3Project.Languages) {
                AddLanguageColumn(language);
            }

            //in case we haven't previously saved (or have removed) the language from the resource, remove all instances of it in the texts
            IResourceTextManager resourceTextManager = this.Manager as IResourceTextManager;
            if (resourceTextManager != null) {
                resourceTextManager.RemoveLanguagesNotInList(sym3Project.Languages);
            }
        }

        /// <summary>
        /// Removes columns from the end until only the first two remain, then adds one per current
        /// language. With five columns, those at indexes 4, 3 and 2 are removed in that order.
        /// </summary>
        private void RefreshColumns() {
            while (this.dataGrid.Columns.Count > 2) {
                this.dataGrid.Columns.RemoveAt(this.dataGrid.Columns.Count - 1);
            }
            CreateLanguageColumns();
        }

        private void AddLanguageColumns(IList list) {
            foreach (Object o in list) {
                AddLanguageColumn(o as ILanguage);
            }
        }

        private void RemoveLanguageColumns(IList list) {
            foreach (Object o in list) {
                RemoveLanguageColumn(o as ILanguage);
            }
        }

        /// <summary>
        /// Each language column binds two-way through the row's indexer with the language name as
        /// the key. A language named "fr" gives the path "[fr]", so edits write back through that
        /// indexer, and sorting uses the name as its member path.
        /// </summary>
        private void AddLanguageColumn(ILanguage lang) {
            // Create the column for the grid control.
            DataGridTextColumn column = new DataGridTextColumn();
            column.Header = lang.Name;
            column.SortMemberPath = lang.Name;
            column.IsReadOnly = false;
            column.CanUserSort = true;
            Windows.Data.Binding myBinding = new Windows.Data.Binding("[" + lang.Name + "]");
            myBinding.Mode = BindingMode.TwoWay;
            column.Binding = myBinding;

            // Add the column to the control.
            dataGrid.Columns.Add(column);
        }

        /// <summary>
        /// Matches a column by comparing its header text with the language name. The break stops
        /// the foreach straight after the Columns collection is changed, so only the first match is
        /// removed.
        /// </summary>
        private void RemoveLanguageColumn(ILanguage lang) {
            foreach (DataGridColumn column in dataGrid.Columns) {
                if (column.Header.ToString() == lang.Name) {
                    Manager.Remove(lang);
                    dataGrid.Columns.Remove(column);

                    break;
                }
            }
        }
        #endregion

    }
}
