/*
 * Code-behind for a list of a project's audio resources; the Manager override binds it to the
 * project's Audios collection, and the click, drop and double-click handlers pass the real work to
 * the editor. Add and delete open an undo operation before the change and commit it afterwards, so
 * each completed click becomes one named undo step. Copy serialises the selected audios into a
 * single <Import> XML block on the clipboard, and paste hands the clipboard back to the editor.
 * Selection changes set the delete button's state and then go on to the base handler.
 */
using FENRATRA;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Undo;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewAudioManager.xaml
    /// </summary>
    public partial class ViewAudioManager : UserControlOperatorBaseManager
    {
        #region Constructors

        public ViewAudioManager()
        {
            InitializeComponent();

            // Runs after InitializeComponent because the named controls it sets do not exist
            // before that call.
            UpdateUIText();
        }

        #endregion

        #region UI Text

        private void UpdateUIText()
        {
            // SearchTextBox: search...
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";

            // add: new audio file...
            buttonAdd.ToolTip = LanguageService.Instance["StringAddanewaudiofile"] + "...";

            // delete: delete selected audio resources
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedaudioresources"];
        }

        #endregion

        #region Events

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opened before the editor creates anything, so everything the action changes lands in
            // the single "Add Audio" commit.
            UndoManager.Instance?.NewOperation();
            // action: new audio
            if (OperatorEditor == null) return;
            // SelectItem ignores null, so if ActionNewAudio returns null the current selection
            // stays as it is.
            SelectItem(OperatorEditor.ActionNewAudio());

            UndoManager.Instance?.Commit("Add Audio");
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            UndoManager.Instance?.NewOperation();


            // Inherited delete acting on the current selection; the surrounding
            // NewOperation/Commit pair makes it one "Delete Audio" undo step however many items
            // are removed.
            DeleteSelection();

            UndoManager.Instance?.Commit("Delete Audio");
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // selection
            buttonDelete.IsEnabled = SelectedItems.Count > 0;

            // selected objects
            base.ItemsSource_SelectionChanged(sender, e);
        }

        private void listObjects_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Editor == null) return;

            // The selection is copied into a new list because ActionEditProperties takes it by ref
            // and may replace it, which must not touch listObjects.SelectedItems.
            List<IBaseObject> selection = new List<IBaseObject>();
            foreach (IBaseObject item in listObjects.SelectedItems)
            {
                selection.Add(item);
            }

            // action: edit, show dialog
            Editor.ActionEditProperties(ref selection, true);
        }

        private void This_Drop(object sender, DragEventArgs e)
        {
            if (OperatorEditor == null) return;

            // With autoconvert true, GetData may convert other formats to a file list; `as
            // string[]` gives null when the drop carries no file paths.
            string[] filepaths = e.Data.GetData(DataFormats.FileDrop, true) as string[];
            List<IResourceAudio> audios = OperatorEditor.ActionImportAudios(filepaths);

            if (audios == null) return;

            // When several files are dropped, the last imported audio is the one left selected.
            SelectItem(audios.Last());
        }

        #endregion

        #region IHandleCopyKeys

        public override bool HandleCopyKeyDown()
        {
            // Returns true only when at least one audio was put on the clipboard, which tells the
            // caller the copy key was handled.
            return CopyAudios();
        }

        #endregion

        #region Copy/Paste

        private bool CopyAudios()
        {
            // build xml data
            bool found = false;
            // Example: with two audios selected the text is "<Import>" and a newline, then both
            // XML strings joined with no separator, then "</Import>" and a newline.
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<Import>");
            // Each selected item is cast to IResourceAudio; null entries are skipped and do not
            // count as found.
            foreach (IResourceAudio item in listObjects.SelectedItems)
            {
                if (item == null) continue;

                found = true;

                // append xml string
                sb.Append(item.ToXmlString());
            }
            sb.AppendLine("</Import>");

            // With nothing selected the clipboard is left alone, so whatever it held before
            // survives.
            if (found) System.Windows.Forms.Clipboard.SetText(sb.ToString());

            return found;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            // The menu ignores the result that matters to the copy-key path.
            CopyAudios();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            // paste
            if (Editor != null) Editor.PasteFromClipboard();
        }

        #endregion

        #region Properties

        public override IBaseManagerCollection Manager
        {
            get
            {
                // Without a project the base sees no collection to show.
                if (OperatorProject == null) return null;

                return OperatorProject.Audios;
            }
        }

        public IResourceAudioManager ManagerAudio
        {
            // Null when the Audios collection does not implement IResourceAudioManager.
            get { return Manager as IResourceAudioManager; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Tells the base class which control holds the items and their selection.
        /// </summary>
        protected override ItemsControl ItemsControl
        {
            get { return listObjects; }
        }

        public override bool DetachProject()
        {
            // clear search
            tbSearch.SearchText = "";

            // base
            return base.DetachProject();
        }

        #endregion

        #region Methods

        private void SelectItem(IBaseObject item)
        {
            // A null item leaves the current selection unchanged.
            if (item != null) listObjects.SelectedItem = item;
        }

        #endregion
    }
}
