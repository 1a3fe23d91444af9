using FENRATRA.Talnedor.UI.WPF.Git;

using Microsoft.Win32;

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRATRA.Talnedor.UI.WPF
{
    #region Git Control UI
    /// <summary>
    /// Interaction logic for the GitControl
    /// </summary>
    public partial class GitControl : UserControl
    {
        #region UI Display Mode
        /// <summary>
        /// Different display modes for the GitControl
        /// </summary>
        private enum UIDisplayMode
        {
            /// <summary>
            /// No project has been assigned to the control
            /// </summary>
            NoProject,
            /// <summary>
            /// The assigned project has not yet been saved to disk
            /// </summary>
            NewProject,
            /// <summary>
            /// Display an initialisation option in case the user
            /// has chosen to disable the history
            /// </summary>
            NoHistory,
            /// <summary>
            /// The history is enabled and the history log is displayed
            /// </summary>
            HasHistory,
            /// <summary>
            /// The project has been saved and has unsaved changes
            /// </summary>
            Unsaved
        }
        #endregion

        #region Data Fields

        /// <summary>
        /// Provides the path of the external comparison tool executable
        /// </summary>
        public Func<string> GetComparisonToolExecutablePath;

        /// <summary>
        /// Holds the history list bound to lbItems. It is null until the first successful
        /// GetCommitHistory, and each refresh replaces it.
        /// </summary>
        ObservableCollection<FENRATRA.Talnedor.UI.WPF.Git.HistoryItem>? _historyItems;

        /// <summary>
        /// IBaseProject assigned to this control
        /// </summary>
        IBaseProject? _project;

        /// <summary>
        /// Owner object is the Window with this UserControl embedded within in
        /// </summary>
        Window? _owner;

        /// <summary>
        /// Editor used for undo/redo handling and status bar updates
        /// </summary>
        ISym3BaseEditor? _editor;
        #endregion

        #region Constructor and Binding
        /// <summary>
        /// Initializes a new instance of the GitControl.
        /// </summary>
        public GitControl()
        {
            InitializeComponent();
            // The control starts in NoProject mode until AttachProject is called.
            SetUIMode(UIDisplayMode.NoProject);

            DisableVC.ToolTip = LanguageService.Instance["StringVersionControlDisableButtonTooltip"];
            // Bind Undo/Redo keyboard events to the Project data model.
            this.KeyDown += (sender, keyEventArgs) =>
            {
                // Keys are forwarded only after SetBaseEditor has been called. Before that they
                // are ignored.
                _editor?.UndoKeyDownHandler(sender, keyEventArgs);
            };

        }
        #endregion

        #region Set Owner and Project
        /// <summary>
        /// Set the owner object for this GitControl instance. Required for modal dialogs.
        /// </summary>
        /// <param name="owner"></param>
        public void SetOwner(Window owner)
        {
            // The owner is passed to the save dialog so that the dialog is modal to it. A null
            // owner leaves it without an owner.
            _owner = owner;
        }

        /// <summary>
        /// Set the editor used by this GitControl instance.
        /// </summary>
        /// <param name="editor"></param>
        public void SetBaseEditor(ISym3BaseEditor editor)
        {
            // Without an editor, undo keys and status bar updates are skipped.
            _editor = editor;
        }

        /// <summary>
        /// Assign an IBaseProject implementation to this GitControl instance.
        /// </summary>
        /// <param name="project"></param>
        public void AttachProject(IBaseProject project)
        {
            // The refresh handler is subscribed before the file check, so a project not yet saved
            // still updates once a save raises OnRefresh.
            _project = project;
            // Hook up notification to update UI on refresh events
            _project.VersionControl.OnRefresh += VersionControl_OnRefresh;
            // A project that has never been saved has no file on disk and so no repository history
            // to read.
            if (!File.Exists(_project.FileName))
            {
                SetUIMode(UIDisplayMode.NewProject);
                return;
            }
            // Get the data
            Refresh();
        }

        /// <summary>
        /// Update the UI when the assigned IBaseProject has a refresh event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VersionControl_OnRefresh(object? sender, EventArgs e)
        {
            // A project with no file name is ignored. This handler assumes a project is still
            // attached.
            if (string.IsNullOrEmpty(_project!.FileName)) return;
            // OnRefresh may be raised off the UI thread, and Refresh touches controls, so it is
            // marshalled to the dispatcher.
            Dispatcher.Invoke(() =>
            {
                Refresh();
            });
        }

        /// <summary>
        /// Detach any assigned IBaseProject from this GitControl instance.
        /// </summary>
        public void DetachProject()
        {
            // Unsubscribing stops a later refresh event from updating this control. _project
            // itself keeps its reference.
            if (_project != null)
                _project.VersionControl.OnRefresh -= VersionControl_OnRefresh;
            // Wipe the data
            _historyItems?.Clear();
            // Clearing the list also empties the ListBox, because it is bound to the same
            // collection.
            SetUIMode(UIDisplayMode.NoProject);
        }

        #endregion

        #region Get Git History
        /// <summary>
        /// Clear history information and reacquire from the IBaseProject assigned
        /// to this control.
        /// </summary>
        private void Refresh()
        {
            // Get the data
            GetGitHistory();
            // The ItemsSource is reassigned because GetGitHistory may have replaced the collection
            // instance.
            lbItems.ItemsSource = _historyItems;
        }

        /// <summary>
        /// Retrieve the information from the repository in the assigned IBaseProject
        /// implementation
        /// </summary>
        private void GetGitHistory()
        {
            // Any failure while reading history is reported to the user instead of being thrown,
            // and the display mode set before the failure stays in place.
            try
            {
                _historyItems?.Clear();
                // When history is disabled, the UI mode switches to the enable prompt and nothing
                // is read.
                if (!_project!.VersionControl.Enabled)
                {
                    SetUIMode(UIDisplayMode.NoHistory);
                    return;
                }
                SetUIMode(UIDisplayMode.HasHistory);
                _historyItems = GitData.GetCommitHistory(_project.VersionControl.History);
            }
            catch (Exception exc)
            {
                MessageBox.Show(LanguageService.Instance.Get("StringProjectHistoryError") + "\n\"" + exc.Message + "\"",
                    LanguageService.Instance.Get("StringInvalidProject"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        #region Data Manipulate Handler Methods

        /// <summary>
        /// Save project as a different name
        /// </summary>
        private void SaveAsMenu_Click(object sender, RoutedEventArgs e)
        {
            // The SHA of the selected item goes into the proposed file name. This handler assumes
            // an item is selected.
            var filename = GetSaveAsFilename(((HistoryItem)lbItems.SelectedItem).Sha);
            if (string.IsNullOrEmpty(filename)) return;
            try
            {
                Wait(true);
                // The finally block restores the cursor even if the save throws. The confirmation
                // message appears only when the save succeeds.
                _project!.VersionControl.SaveCommitAs(filename, ((HistoryItem)lbItems.SelectedItem).RawId);
            }
            finally
            {
                Wait(false);
            }
            MessageBox.Show(LanguageService.Instance.Get("StringSaveBasedOnCommit"),
                LanguageService.Instance.Get("StringSaveProject"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Get the save as fail name from the user
        /// </summary>
        /// <param name="commitSha"></param>
        /// <returns></returns>
        string GetSaveAsFilename(string commitSha)
        {
            // Assumes a four-character extension such as ".s3d", then inserts the short SHA before
            // it. For example, "a.s3d" with SHA "1234567abc" becomes "a_1234567.s3d". A file name
            // of fewer than four characters or a SHA of fewer than seven would throw.
            var proposedFile = _project!.FileName.Insert(_project.FileName.Length - 4, "_" + commitSha.Substring(0, 7));

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = Path.GetFileName(proposedFile);
            dlg.InitialDirectory = Path.GetDirectoryName(proposedFile);
            dlg.Title = "Save Talnedor Project File";
            dlg.Filter = "Talnedor Project Files|*.s3d;*.s3i;*.s3o";
            dlg.OverwritePrompt = true;
            if (dlg.ShowDialog(_owner) == true)
            {
                return dlg.FileName;
            }
            // An empty return means the user cancelled the dialog.
            return string.Empty;
        }

        /// <summary>
        /// Set the 'Selected for Compare' mark on the specified item
        /// </summary>
        private void SelectForCompare_Click(object sender, RoutedEventArgs e)
        {
            // At most one item is marked at a time: all marks are cleared and only the current
            // selection is marked again.
            foreach (var item in lbItems.Items )
            {
                ((HistoryItem)item).SelectedForCompare = false;
                if (item == lbItems.SelectedItem)
                    ((HistoryItem)item).SelectedForCompare = true;
            }
        }

        /// <summary>
        /// Remove the 'Selected for Compare' mark from the specified item
        /// </summary>
        private void DeselectForCompare_Click(object sender, RoutedEventArgs e)
        {
            ((HistoryItem)lbItems.SelectedItem).SelectedForCompare = false;
        }

        /// <summary>
        /// Set the selected item and the item marked 'Selected for compare'
        /// then launch a comparison window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void Compare_Click(object sender, RoutedEventArgs e)
        {
            // Compare is enabled only when another item is marked (see
            // MenuItem_ContextMenuOpening), so the mark is expected to exist here.
            var selectedForCompare = _historyItems!.FirstOrDefault(i => i.SelectedForCompare);
            var selectedItem = (HistoryItem)lbItems.SelectedItem;
            try
            {
                Wait (true);

                // Both versions are written into one temporary folder. The timestamp in each name
                // makes the two files distinct even when the short SHAs match.
                var tempFolder = ToolFileSystem.GetTempFolder(true);
                var extension = Path.GetExtension(_project!.FileName);
                var baseName = Path.GetFileNameWithoutExtension(_project!.FileName);

                var c1Path = Path.Combine(tempFolder, baseName + "_" + selectedForCompare!.ShortSha + 
                    "_" + selectedForCompare.When.ToString("yyMMdd_HHmmss") + extension);
                var c2Path = Path.Combine(tempFolder, baseName + "_" + selectedItem.ShortSha + 
                    "_" + selectedItem.When.ToString("yyMMdd_HHmmss") + extension);

                _project.VersionControl.SaveCommitAs(c1Path, selectedForCompare.RawId);
                _project.VersionControl.SaveCommitAs(c2Path, selectedItem.RawId);
                // ShowCompare runs before the folder is deleted. Deleting the folder earlier would
                // remove the files being compared.
                MergeProjectWindow.ShowCompare(c1Path, c2Path, GetComparisonToolExecutablePath, this);

                ToolFileSystem.DeleteReadOnlyDirectory(tempFolder);

                // The mark is cleared only after a successful compare. If an exception occurs, the
                // mark stays, and so does the temporary folder.
                selectedForCompare.SelectedForCompare = false;

            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Hook to set/reset the busy cursor
        /// </summary>
        /// <param name="doWait"></param>
        private void Wait(bool doWait)
        {
            // The override cursor applies to the whole application, so each set must be paired
            // with a reset in a finally block.
            Mouse.OverrideCursor = doWait ? Cursors.Wait : null;
        }

        /// <summary>
        /// Control some context menu elements based on selection state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The context menu belongs to the item's Border, so the Border's DataContext is the
            // history item that was clicked.
            var border = (Border)sender;
            var item = (HistoryItem)border.DataContext;
            foreach (var menuItem in border.ContextMenu.Items)
            {
                // Separators and other non-MenuItem entries are skipped.
                if (!(menuItem is MenuItem)) continue;
                switch (((MenuItem)menuItem).Name)
                {
                    // The cases match the MenuItem names declared in the XAML, so renaming an item
                    // there breaks this switch.
                    case ("Select"):
                        ((MenuItem)menuItem).IsEnabled = !item.SelectedForCompare;
                        break;
                    case ("Deselect"):
                        ((MenuItem)menuItem).Visibility = item.SelectedForCompare ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case ("Compare"):
                        ((MenuItem)menuItem).IsEnabled = !item.SelectedForCompare && _historyItems!.Any(h => h.SelectedForCompare);
                        break;
                }
            }
        }

        #endregion

        #region UI Init/Button Click Handler

        /// <summary>
        /// Restructure the UI display depending on the project state.
        /// </summary>
        /// <param name="mode">Required UI display mode</param>
        private void SetUIMode(UIDisplayMode mode)
        {
            // Resources are read as dynamic resources by the XAML, so each assignment updates the
            // layout straight away.
            switch (mode)
            {
                case (UIDisplayMode.NoProject):
                    Resources["MessageText"] = string.Empty;
                    Resources["MessageVisibility"] = Visibility.Visible;
                    Resources["ButtonVisibility"] = Visibility.Hidden;
                    Resources["DisableButtonVisibility"] = Visibility.Hidden;
                    break;
                case (UIDisplayMode.NewProject):
                    Resources["MessageText"] = LanguageService.Instance["StringGitSaveFirst"];
                    Resources["MessageVisibility"] = Visibility.Visible;
                    Resources["ButtonVisibility"] = Visibility.Hidden;
                    Resources["DisableButtonVisibility"] = Visibility.Hidden;
                    break;
                case (UIDisplayMode.NoHistory):
                    Resources["MessageText"] = LanguageService.Instance["StringGitNoHistory"];
                    Resources["MessageVisibility"] = Visibility.Visible;
                    Resources["ButtonVisibility"] = Visibility.Visible;
                    Resources["DisableButtonVisibility"] = Visibility.Hidden;
                    break;
                // HasHistory leaves MessageText and ButtonVisibility as they are. Unsaved changes
                // nothing.
                case (UIDisplayMode.HasHistory):
                    Resources["MessageVisibility"] = Visibility.Hidden;
                    Resources["DisableButtonVisibility"] = Visibility.Visible;
                    break;
                case (UIDisplayMode.Unsaved):
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Initialize version control when it has been disabled or has not been
        /// initialized before button has been clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Wait(true);
                // The status bar flag is read back from Enabled instead of being assumed true, so
                // it matches the result of Enable.
                _project!.VersionControl.Enable();
                if(_editor is not null)
                {
                    _editor.Application.StatusBarVersionControl = _project.VersionControl.Enabled;
                }
            }
            finally
            { 
                Wait(false); 
            }
        }

        /// <summary>
        /// Disable version control when 'Disable' button has been clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisableVC_Click(object sender, RoutedEventArgs e)
        {
            // Only an explicit Yes disables history. No and Cancel both leave it on.
            if (MessageBox.Show(LanguageService.Instance["StringVersionControlDisableMessage"],
                LanguageService.Instance["StringVersionControlDisableTitle"],
                MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    return;
            try
            {
                Wait(true);
                // The UI mode does not change here. That depends on the project raising OnRefresh.
                _project!.VersionControl.Disable();
                if( _editor is not null)
                {
                    _editor.Application.StatusBarVersionControl = _project.VersionControl.Enabled;
                }
            }
            finally
            {
                Wait(false);
            }
        }
        #endregion
    }
    #endregion
}
