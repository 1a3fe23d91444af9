/*
 * Lists the project's windows and offers add, delete, open, copy and paste. The base manager class
 * gets the project's Windows collection and listObjects through the overridden Manager and
 * ItemsControl properties. Add and Delete are each wrapped between UndoManager.NewOperation and a
 * labelled Commit, so the changes each one makes are grouped under one undo label. Copy writes the
 * selected windows as a single Import XML document to the clipboard, and paste is delegated to the
 * editor.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewWindowManager.xaml
    /// </summary>
    public partial class ViewWindowManager : UserControlOperatorBaseManager
    {
        public ViewWindowManager()
        {
            InitializeComponent();
            UpdateUIText();
        }
        private void UpdateUIText()
        {
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewandemptywindow"];
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedwindows"];
        }
        #region events
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            //undo
            UndoManager.Instance?.NewOperation();

            if (Editor == null) return;
            // A null result skips selecting and opening. Otherwise the new window becomes the list
            // selection and is opened.
            IWindow window = OperatorEditor.ActionNewWindow();
            if (window != null)
            {
                listObjects.SelectedItem = window;
                window.Open();
            }

            //undo
            UndoManager.Instance?.Commit("Add Window");  // Labeling for future undo/redo
        }
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            //undo
            UndoManager.Instance?.NewOperation();

            DeleteSelection();

            //undo
            UndoManager.Instance?.Commit("Delete Window");  // Labeling for future undo/redo
        }
        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while something is selected; the base handler then runs its
            // own selection handling.
            buttonDelete.IsEnabled = (SelectedItems.Count > 0);
            base.ItemsSource_SelectionChanged(sender, e);
        }
        private void listObjects_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click opens the selected item if it is an IWindow, then sends the whole
            // selection to the editor's property view. The list is passed by ref, so the editor
            // may replace it.
            IWindow selectedWindow = listObjects.SelectedItem as IWindow;
            if (selectedWindow != null) selectedWindow.Open();

            // Show selection in propertygrid!
            List<IBaseObject> objectlist = new List<IBaseObject>();
            foreach (IBaseObject o in listObjects.SelectedItems) objectlist.Add(o);
            if (Editor != null) Editor.ActionEditProperties(ref objectlist, true);
        }
        #endregion
        #region IEditableUserControl implementation 
        public override bool HandleCopyKeyDown()
        {
            // Returns true only when at least one window was placed on the clipboard.
            return CopyWindows();
        }
        private bool CopyWindows()
        {
            // Check if the selected at least one element is of the correct type
            // Merge xml strings in one doc and return
            bool bNotEmpty = false;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<Import>");
            // The foreach casts each selected item to IWindow, so an item of another type throws
            // InvalidCastException.
            foreach (IWindow window in listObjects.SelectedItems)
            {
                if (window != null)
                {
                    bNotEmpty = true;
                    sb.Append(window.ToXmlString());
                }
            }
            sb.AppendLine("</Import>");
            if (bNotEmpty)
                System.Windows.Forms.Clipboard.SetText(sb.ToString());

            return bNotEmpty;
        }
        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyWindows();
        }
        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            // ask the editor to do all the work. We do not know here what types are allowed (for example a file can only paste a file)
            if (Editor != null) Editor.PasteFromClipboard();
        }
        #endregion
        #region Overridables
        public override IBaseManagerCollection Manager
        {
            get
            {
                // Without an attached project the base class receives no collection.
                if (OperatorProject == null) return null;
                return OperatorProject.Windows;
            }
        }
        protected override ItemsControl ItemsControl
        {
            get { return listObjects; }
        }
        public override bool DetachProject()
        {
            // The search box is reset before the base detach runs, and the base result is
            // returned.
            tbSearch.SearchText = "";
            return base.DetachProject();
        }
        #endregion

    }
}
