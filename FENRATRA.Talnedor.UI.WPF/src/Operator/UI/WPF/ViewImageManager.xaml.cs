/*
 * Code-behind for a list of a project's image resources; the Manager override binds it to the
 * project's Images collection, and add, delete, replace, drop, copy and paste go through the
 * editor. Add and delete open an undo operation before the change and commit it afterwards as one
 * named step. Selection changes decide which of delete and replace are enabled before the base
 * handler runs. Copy writes the selected images as one <Import> XML block to the clipboard, and
 * paste hands the clipboard back to the editor.
 */
using FENRATRA;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Undo;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewImageManager.xaml
    /// </summary>
    public partial class ViewImageManager : UserControlOperatorBaseManager
    {
        #region Constructors

        public ViewImageManager()
        {
            InitializeComponent();

            UpdateUIText();
        }

        #endregion

        #region UI Text

        private void UpdateUIText()
        {
            // SearchTextBox: search...
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";

            // add: import a new image
            buttonAdd.ToolTip = LanguageService.Instance["StringImportanewimage"];

            // delete: delete selected images
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedimages"];

            // replace: replace selected image
            buttonReplace.ToolTip = LanguageService.Instance["StringReplaceselectedimage"];
        }

        #endregion

        #region Events

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opened before the editor acts so everything the add changes lands in the single "Add
            // Image" commit.
            UndoManager.Instance?.NewOperation();
            // action: New Image
            if (OperatorEditor == null) return;
            List<IBaseObject> items = OperatorEditor.ActionNewImage();
            // ActionNewImage can return several items, but only the first is selected; an empty
            // list leaves the selection as it is.
            if (items.Count > 0) SelectItem(items[0]);

            UndoManager.Instance?.Commit("Add Image");
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            UndoManager.Instance?.NewOperation();


            // Inherited delete of the current selection, grouped into one "Delete Image" undo
            // step.
            DeleteSelection();

            UndoManager.Instance?.Commit("Delete Image");
        }

        private void buttonReplace_Click(object sender, RoutedEventArgs e)
        {
            ReplaceSelection();
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // selection
            buttonDelete.IsEnabled = SelectedItems.Count > 0;
            // Replace works on exactly one image, while delete accepts any number: with three
            // selected, delete is enabled and replace is disabled.
            buttonReplace.IsEnabled = SelectedItems.Count == 1;

            // selected objects
            base.ItemsSource_SelectionChanged(sender, e);
        }

        private void This_Drop(object sender, DragEventArgs e)
        {
            if (OperatorEditor == null) return;

            string[] filepaths = e.Data.GetData(DataFormats.FileDrop, true) as string[];
            // Data that is not a file list gives null here, and the drop is ignored.
            if (filepaths == null) return;
            List<IResourceImage> images = OperatorEditor.ActionImportImages(filepaths);

            if (images == null || images.Count == 0) return;

            // Last() throws on an empty list; null and empty results are filtered out.
            SelectItem(images.Last());
        }

        #endregion

        #region Properties

        public override IBaseManagerCollection Manager
        {
            get
            {
                if (OperatorProject == null) return null;

                return OperatorProject.Images;
            }
        }

        public IResourceImageManager ManagerImage
        {
            // Null when the Images collection does not implement IResourceImageManager.
            get { return Manager as IResourceImageManager; }
        }

        #endregion

        #region Overrides

        protected override ItemsControl ItemsControl
        {
            // Tells the base class which control holds the items and their selection.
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

        protected void SelectItem(IBaseObject item)
        {
            // A null item leaves the current selection unchanged.
            if (item != null) listObjects.SelectedItem = item;
        }

        protected void ReplaceSelection()
        {
            if (Editor == null) return;

            // The list is filled from whichever selector ItemsControl turns out to be; one object
            // cannot be both a ListBox and a DataGrid, so at most one branch adds items, and if it
            // is neither, an empty list is passed on.
            List<IBaseObject> items = new List<IBaseObject>();

            ListBox listbox = ItemsControl as ListBox;
            if (listbox != null)
            {
                foreach (IBaseObject item in listbox.SelectedItems)
                {
                    items.Add(item);
                }
            }

            DataGrid datagrid = ItemsControl as DataGrid;
            if (datagrid != null)
            {
                foreach (IBaseObject item in datagrid.SelectedItems)
                {
                    items.Add(item);
                }
            }

            // action: replace images
            OperatorEditor.ActionReplaceImages(items);
        }

        #endregion

        #region IHandleCopyKeys

        public override bool HandleCopyKeyDown()
        {
            // Returns true only when at least one image reached the clipboard, which tells the
            // caller the copy key was handled.
            return CopyImages();
        }

        #endregion

        #region Copy/Paste

        private bool CopyImages()
        {
            // build xml data
            bool found = false;
            // Example: with two images selected the text is "<Import>" and a newline, both XML
            // strings joined directly, then "</Import>" and a newline.
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<Import>");
            foreach (IResourceImage item in listObjects.SelectedItems)
            {
                if (item == null) continue;

                found = true;

                // append xml string
                sb.Append(item.ToXmlString());
            }
            sb.AppendLine("</Import>");

            // With nothing selected the clipboard keeps its previous contents.
            if (found) System.Windows.Forms.Clipboard.SetText(sb.ToString());

            return found;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyImages();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            // paste
            if (Editor != null) Editor.PasteFromClipboard();
        }

        #endregion
    }
}
