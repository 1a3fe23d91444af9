/*
 * Lets the user open, delete, export and import state recordings; each recording is a subfolder
 * named recording.* under a store root. InitList scans those folders, builds one RecordingItem per
 * folder keyed by creation time, and fills listBox1 with their display strings, newest first. The
 * list box holds only the strings, so FindItem and FindSelectedItem map them back to items by
 * comparing text. The constructor does not fill the list, so InitList must run before the window
 * shows anything. After the window closes, GetRecordingNameToOpen tells which folder was chosen,
 * if any.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;

namespace FENRATRA.Talnedor.StatePlayer {
    /// <summary>
    /// Interaction logic for ManageRecordingsWindow.xaml
    /// </summary>
    public partial class ManageRecordingsWindow : Window {
        /// <summary>
        /// One recording folder: InternalName is the folder name, UserDefinedName is the optional
        /// text from its name file, and DisplayString is the exact text put in the list box and
        /// used to find the item again.
        /// </summary>
        private class RecordingItem {
            public string InternalName;
            public string UserDefinedName;
            public DateTime CreationTime;
            public string DisplayString;
            public bool IsCurrent;

            public RecordingItem(DateTime creationTime, string internalName, string userDefinedName,
                                 bool isCurrent) {
                InternalName = internalName;
                UserDefinedName = userDefinedName;
                CreationTime = creationTime;
                IsCurrent = isCurrent;
                // The time uses the general "G" format. A folder recording.3 named demo shows as
                // Created <time> : recording.3 ("demo"), followed by (current recording) for the
                // current one. Without a user name only the folder name appears.
                DisplayString = string.Format("Created {0} : {1} {2}",
                    creationTime.ToString("G"), string.IsNullOrEmpty(userDefinedName) ? internalName : string.Format("{0} (\"{1}\")", internalName, userDefinedName),
                    isCurrent ? "(current recording)" : "");
            }
        }

        /// <summary>
        /// If the OPEN button or a double click on the listbox
        /// is pressed, this is true, if the window is closed, false
        /// </summary>
        private bool m_OpenIsSelected = false;

        /// <summary>
        /// map of available creation time and the corrsponding subfolder names
        /// </summary>
        private SortedDictionary<DateTime, RecordingItem> m_Items;

        /// <summary>
        /// root of the state recording folder store
        /// </summary>
        private string m_StorePath;

        /// <summary>
        /// currentRecordingFolder is compared with the full paths returned by
        /// Directory.GetDirectories, so it must be the store path joined with the folder name in
        /// the same form to be marked current.
        /// </summary>
        public ManageRecordingsWindow(string storePath, string currentRecordingFolder,
                                     bool autoOpenNewRecordings) {
            InitializeComponent();
            
            m_Items = new SortedDictionary<DateTime,RecordingItem>();
            m_StorePath = storePath;
            m_CurrentRecordingFolder = currentRecordingFolder;

            cbAutoOpen.IsChecked = autoOpenNewRecordings;

            // Runs with nothing selected, so every selection-dependent button starts disabled.
            EnableButtons();
        }

        /// <summary>
        /// Returns null when nothing is selected or when no item has the selected display string.
        /// </summary>
        private RecordingItem FindSelectedItem() {
            var sel = listBox1.SelectedItem;

            if (sel == null) {
                return null;
            }

            var selName = sel as string;

            foreach (var item in m_Items) {
                if (item.Value.DisplayString == selName) {
                    return item.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan in creation-time order; if two items shared a display string, the earlier
        /// one would be returned.
        /// </summary>
        private RecordingItem FindItem(string displayString) {
            foreach (var item in m_Items) {
                if (item.Value.DisplayString == displayString) {
                    return item.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the folder name, not a full path, and only when the window was closed through
        /// Open or a double click with exactly one entry selected; otherwise returns null.
        /// </summary>
        public string GetRecordingNameToOpen() {
            if (m_OpenIsSelected) {
                if (listBox1.SelectedItem != null && listBox1.SelectedItems.Count == 1) {
                    var item = FindSelectedItem();

                    if (item != null) {
                        return item.InternalName;
                    }
                }
            }

            return null;
        }


        private void listBox1_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // check if listbox item is clicked
            var pos = e.GetPosition(this);      //Position relative to form 
            // Only a hit on a TextBlock (the text of an entry) counts, so double clicks on empty
            // space are ignored. Requiring btnOpen to be enabled keeps the current recording and
            // multiple selections from being opened.
            var hitTest = VisualTreeHelper.HitTest(this, pos);
            var item = hitTest.VisualHit as TextBlock;

            if (item != null && btnOpen.IsEnabled) {
                m_OpenIsSelected = true;

                Close();
            }
        }

        /// <summary>
        /// Unlike Open and Delete, Export is enabled for the current recording; it only needs
        /// exactly one selected entry.
        /// </summary>
        private void EnableButtons() {
            var item = FindSelectedItem();
            bool isCurrentSet = false;

            // The current recording cannot be opened or deleted. With several items selected, every
            // selected item is checked.
            if (item != null) {
                isCurrentSet = item.IsCurrent;
            }

            if (listBox1.SelectedItems != null) {
                foreach (var sel in listBox1.SelectedItems) {
                    var selItem = FindItem(sel as string);

                    if (selItem != null && selItem.IsCurrent) {
                        isCurrentSet = true;
                    }
                }
            }

            // check if an item <open> button can be enabled
            btnOpen.IsEnabled =
                !isCurrentSet &&
                listBox1.SelectedItems != null &&
                listBox1.SelectedItems.Count == 1;

            // check if an item <delete> button can be enabled
            btnDelete.IsEnabled =
                !isCurrentSet &&
                listBox1.SelectedItems != null &&
                listBox1.SelectedItems.Count > 0;

            // check if an item <export> button can be enabled
            btnExport.IsEnabled =
                listBox1.SelectedItems != null &&
                listBox1.SelectedItems.Count == 1;
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            EnableButtons();   
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e) {
            m_OpenIsSelected = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// List files in recordings folder
        /// </summary>
        public bool InitList() {
            m_Items.Clear();
            // Returns full paths of subfolders whose names start with recording.; files are not
            // listed.
            string[] subDirs = Directory.GetDirectories(m_StorePath, "recording.*");

            int filesCount = 0;

            foreach (var dir in subDirs) {
                var dirInfo = new DirectoryInfo(dir);
                // The optional name file holds a user-defined name, which is trimmed and cut to
                // its first 128 characters.
                var recordingNameFileName = dir + @"\recording.name";
                string userDefinedName = null;

                if (File.Exists(recordingNameFileName)) {
                    userDefinedName = File.ReadAllText(recordingNameFileName).Trim();

                    if (userDefinedName.Length > 128) {
                        userDefinedName = userDefinedName.Substring(0, 128);
                    }
                }

                var internalName = Path.GetFileName(dir);

                var item = new RecordingItem(
                    dirInfo.CreationTime,
                    internalName,
                    userDefinedName,
                    m_CurrentRecordingFolder == dir);

                // Keyed by creation time, so SortedDictionary.Add throws ArgumentException if two
                // folders share a creation time, and that aborts the rebuild.
                m_Items.Add(dirInfo.CreationTime, item);

                filesCount++;
            }

            // sort ascending by creation time
            var sortedList = new List<RecordingItem>();

            // SortedDictionary enumerates in ascending key order, so sortedList runs from oldest
            // to newest.
            foreach (var item in m_Items) {
                sortedList.Add(item.Value);
            }

            // delete all items
            listBox1.Items.Clear();

            // start with last files (descending)
            for (int i = sortedList.Count - 1; i >= 0; i--) {
                // Added in reverse, so the newest recording is at the top.
                listBox1.Items.Add(sortedList[i].DisplayString);
            }

            // True if at least one recording folder was found.
            return m_Items.Count > 0;
        }


        /// <summary>
        /// Replaces any existing content of the folder's name file with name; InitList shows that
        /// text as the user-defined name.
        /// </summary>
        private void SaveRecordingName(string recordingFolder, string name) {
            var recordingNameFileName = Path.Combine(recordingFolder, "recording.Name");

            File.WriteAllText(recordingNameFileName, name);
        }


        private void btnExport_Click(object sender, RoutedEventArgs e) {
            var selItem = FindSelectedItem();

            if (selItem == null) {
                return;
            }

            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = @"Export recording - " + Path.GetFileName(selItem.InternalName);
            saveFileDialog.DefaultExt = ".s3r";
            saveFileDialog.Filter = "Talnedor Recording|*.s3r";

            var result = saveFileDialog.ShowDialog();

            if (result == true) {
                var zipFileName = saveFileDialog.FileName;
                // The selected folder is compressed into the chosen .s3r file, and the file name
                // without extension then becomes that recording's user-defined name.
                var recordingFolder = Path.Combine(m_StorePath, selItem.InternalName);

                try {
                    FolderCompression.CompressFolder(recordingFolder, zipFileName);
                    SaveRecordingName(recordingFolder, Path.GetFileNameWithoutExtension(zipFileName));
                } catch (Exception ex) {
                    // Errors show the full exception text, and the list is refreshed either way so
                    // a changed name appears.
                    MessageBox.Show(ex.ToString(), "Export recording",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                InitList();
            }
        }

        private void btnImport_Click(object sender, RoutedEventArgs e) {
            var openFileDialog = new OpenFileDialog();

            openFileDialog.Title = @"Import recording";
            openFileDialog.DefaultExt = ".s3r";
            openFileDialog.Filter = "Talnedor Recording|*.s3r";

            var result = openFileDialog.ShowDialog();

            if (result == true) {
                var zipFileName = openFileDialog.FileName;

                // find file name for new recording
                string recordingName = "";
                // Takes the first free folder name recording.N counting from 0. With recording.0
                // and recording.1 present, the import goes to recording.2; a gap, such as a
                // missing recording.0, is filled first.
                int i = 0;

                while (true) {
                    // create the file
                    recordingName = "recording." + i;
                    var recordingFolder = Path.Combine(m_StorePath, recordingName);

                    if (!Directory.Exists(recordingFolder)) {
                        break;
                    }

                    i++;
                }

                var recordingFolderPath = Path.Combine(m_StorePath, recordingName);

                try {
                    // The archive is unpacked into the new folder, which is then named after the
                    // imported file.
                    Directory.CreateDirectory(recordingFolderPath);
                    FolderCompression.DecompressFiles(zipFileName, recordingFolderPath);
                    SaveRecordingName(recordingFolderPath, Path.GetFileNameWithoutExtension(zipFileName));
                } catch (Exception ex) {
                    MessageBox.Show(ex.ToString(), "Import recording",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                InitList();
            }
        }

        /// <summary>
        /// Full path of the recording in use, used by InitList to mark its entry as current.
        /// </summary>
        private string m_CurrentRecordingFolder;

        /// <summary>
        /// Asks for confirmation, naming the entry for a single selection and asking a general
        /// question for several, then deletes each selected folder with all its contents.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            // With nothing selected no question is asked, and the loop below has nothing to
            // delete.
            if (listBox1.SelectedItem != null) {
                string message = null;

                if (listBox1.SelectedItems.Count == 1) {
                    var item = FindItem(listBox1.SelectedItem as string);

                    if (item != null) {
                        var text = string.IsNullOrEmpty(item.UserDefinedName) ? item.InternalName : string.Format("{0} (\"{1}\")", item.InternalName, item.UserDefinedName);
                        message = string.Format("Delete '{0}'?", text);
                    }
                } else if (listBox1.SelectedItems.Count > 1) {
                    message = "Delete selected recordings?";
                }

                if (message == null) {
                    return;
                }

                if (MessageBox.Show(message, "Delete recordings", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) {
                    return;
                }
            }

            // Folders are deleted in selection order. An exception ends the loop, so folders after
            // the failing one are kept, and the error is shown in a message box.
            try {
                foreach (var item in listBox1.SelectedItems) {
                    var foundItem = FindItem(item as string);

                    if (foundItem != null) {
                        var recordingFolderPath = Path.Combine(m_StorePath, foundItem.InternalName);

                        Directory.Delete(recordingFolderPath, true);
                    }                    
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.ToString(), "Delete recordings",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Refreshes the list whether or not every delete succeeded.
            InitList();
        }
    }
}
