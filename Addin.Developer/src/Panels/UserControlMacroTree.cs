/*
 * Shows the *.js macro files under one directory as a tree that mirrors its folders, and lets the
 * user run, edit, delete, create and locate them from two context menus. Init stores the owning
 * panel, the editor and the directory, creates the directory if it is absent, fills the tree with
 * a recursive scan and then starts a file system watcher, so Init must run before any menu action.
 * Each macro node uses its full path as both key and Tag, while folder nodes use the folder path
 * as key and have no Tag. The watcher handlers and the add, remove and rename helpers find nodes
 * by that key, and every menu action reads the path from the first selected node's Tag.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Threading;
using Addin.Developer.MacroEditor;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Undo;
using Infragistics.Win.UltraWinTree;

namespace Addin.Developer.Panels
{
    public class UserControlMacroTree : UserControl
    {
        /// <summary>
        /// Same shape as AddFile, so the call can be posted again to the UI thread through
        /// BeginInvoke.
        /// </summary>
        public delegate void AddFileDelegate(string file, UltraTreeNode root);

        /// <summary>
        /// Same shape as RemoveFile, used to post it to the UI thread.
        /// </summary>
        public delegate void RemoveFileDelegate(string file);

        /// <summary>
        /// Same shape as RenameFile, used to post it to the UI thread.
        /// </summary>
        public delegate void RenameFileDelegate(string oldFile, string file);

        /// <summary>
        /// Captured on the creating thread; the watcher handlers compare against it to tell whether
        /// they are running on another thread.
        /// </summary>
        protected Dispatcher dispatcher;

        /// <summary>
        /// Root that is scanned and watched, and where new macros are written; it never gets a node
        /// of its own.
        /// </summary>
        private string macroDirectory;

        private ISym3BaseEditor editor;

        private MacroPanel parent;

        private FileSystemWatcher macroWatcher;

        /// <summary>
        /// Client coordinates of the last right-button press. MouseUp looks up the node here rather
        /// than at the release point, so the menu targets the node that was pressed.
        /// </summary>
        private Point m_LastMouseRButtonDownInPE;

        private IContainer components;

        private UltraTree ultraTree1;

        /// <summary>
        /// Menu shown when right-clicking empty space in the tree.
        /// </summary>
        private ContextMenuStrip contextMenuStripTree;

        private ToolStripMenuItem newMacroToolStripMenuItem;

        /// <summary>
        /// Menu shown when right-clicking a macro node.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;

        private ToolStripMenuItem runToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripMenuItem editToolStripMenuItem;

        private ToolStripMenuItem deleteToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator2;

        private ToolStripMenuItem openContainingFolder;

        private ImageList imageList1;
        private ToolStripMenuItem openContainingFolderToolStripMenuItem;

        public UserControlMacroTree()
        {
            InitializeComponent();
            ultraTree1.MouseDoubleClick += ultraTree1_MouseDoubleClick;
            ultraTree1.MouseDown += ultraTree1_MouseDown;
            ultraTree1.MouseUp += ultraTree1_MouseUp;
            // Stored before any watcher exists, so the handlers always have a thread to compare
            // against.
            dispatcher = Dispatcher.CurrentDispatcher;
            // Must follow InitializeComponent, because it appends items to menus that
            // InitializeComponent creates.
            AddMenuSpecific();
        }

        /// <summary>
        /// Call once after construction; a second call would scan again and start a second watcher.
        /// </summary>
        public void Init(MacroPanel parent, ISym3BaseEditor editor, string macroDirectory)
        {
            this.parent = parent;
            this.editor = editor;
            this.macroDirectory = macroDirectory;

            ultraTree1.ImageList = imageList1;

            if (!Directory.Exists(macroDirectory))
            {
                Directory.CreateDirectory(macroDirectory);
            }

            // A null root makes the scan add the directory's contents as top-level nodes.
            ScanFolder(macroDirectory, null);

            // Started after the scan. If the watcher reports a file the scan already added,
            // AddFile skips it by its key.
            WatchMacroSharedFolder();
        }

        private void runToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExecuteSelectedMacro();
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSelectedMacro();
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteMacro();
        }

        private void openContainingFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenContainingFolder();
        }

        private void newMacroToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateAnEmptyMacro();
        }

        private void ultraTree1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only running with left button        
            if (e.Button != MouseButtons.Left)
                return;

            ExecuteSelectedMacro();
        }

        /// <summary>
        /// On a right press, the node under the pointer becomes the only selection unless it is
        /// already selected, which keeps an existing multi-selection intact. A press on empty space
        /// clears the selection and sets ActiveNode to null, so GetSelectedMacro then returns null.
        /// </summary>
        private void ultraTree1_MouseDown(object sender, MouseEventArgs e)
        {
            // Detect that is a right mouse button down - and store the mouse point
            if (e.Button == MouseButtons.Right)
            {
                m_LastMouseRButtonDownInPE = new Point(e.X, e.Y);

                // Get the treenode by its position
                UltraTreeNode node = ultraTree1.GetNodeFromPoint(e.Location);

                // Check if this node is selected yet
                bool selected = false;
                foreach (UltraTreeNode current in ultraTree1.SelectedNodes)
                {
                    if (current == node)
                    {
                        selected = true;
                        break;
                    }
                }

                // If this node isn't selected, select it
                if (!selected)
                {
                    //First unselect all other nodes
                    foreach (var current in ((SelectedNodesCollection)ultraTree1.SelectedNodes.Clone()))
                    {
                        current.Selected = false;
                    }

                    // And select this node and make it the active node
                    ultraTree1.ActiveNode = node;
                    if (node != null)
                        ultraTree1.ActiveNode.Selected = true;
                }
            }
        }

        /// <summary>
        /// Picks the menu from the node found at the press point: empty space gives the tree menu,
        /// a macro node (non-null Tag) gives the macro menu, and a folder node gives no menu.
        /// </summary>
        private void ultraTree1_MouseUp(object sender, MouseEventArgs e)
        {
            // Only right mouse button supported        
            if (e.Button != MouseButtons.Right)
                return;

            // Get the treenode at the last mouse position - can be null
            UltraTreeNode node = ultraTree1.GetNodeFromPoint(m_LastMouseRButtonDownInPE);

            // Node is null - show full context menu
            if (node == null)
            {
                contextMenuStripTree.Show(ultraTree1, e.Location);
                return;
            }

            // No macro selected
            if (node.Tag == null)
                return;

            // Show macro context menu
            contextMenuStrip1.Show(ultraTree1, e.Location);
        }

        /// <summary>
        /// Watches *.js names in the directory and all its subfolders. Only create, delete and
        /// rename events are handled; changes to a file's content do not affect the tree.
        /// </summary>
        private void WatchMacroSharedFolder()
        {
            if (!Directory.Exists(macroDirectory))
            {
                return;
            }

            macroWatcher = new FileSystemWatcher();
            macroWatcher.Path = macroDirectory;

            macroWatcher.Filter = "*.js";

            macroWatcher.Created += macroWatcher_Created;
            macroWatcher.Deleted += macroWatcher_Deleted;
            macroWatcher.Renamed += macroWatcher_Renamed;

            macroWatcher.IncludeSubdirectories = true;
            macroWatcher.NotifyFilter = NotifyFilters.FileName
                                        | NotifyFilters.DirectoryName
                                        | NotifyFilters.LastWrite
                                        | NotifyFilters.LastAccess;

            macroWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a watcher thread and hands the update to the control's thread with Invoke.
        /// </summary>
        private void macroWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // I am in the wrong Thread
                if (!dispatcher.CheckAccess())
                {
                    // Watcher events arrive on a worker thread. Invoke blocks that thread until
                    // the tree has been updated on the dispatcher thread.
                    // The tree's own Invoke: Mono's Dispatcher is not pumped by a WinForms message loop.
                    Invoke(new Action(() =>
                    {
                        RenameFile(e.OldFullPath, e.FullPath);
                    }));
                }
            }
            catch (Exception e2)
            {
                throw e2;
            }
        }

        /// <summary>
        /// Node lookup and removal happen on the control's thread through Invoke.
        /// </summary>
        private void macroWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                // I am in the wrong Thread
                if (!dispatcher.CheckAccess())
                {
                    Invoke(new Action(() =>
                    {
                        RemoveFile(e.FullPath);
                    }));
                }
            }
            catch (Exception e2)
            {
                throw e2;
            }
        }

        /// <summary>
        /// Runs on a watcher thread and hands the insert to the control's thread with Invoke.
        /// </summary>
        private void macroWatcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                // I am in the wrong Thread
                if (!dispatcher.CheckAccess())
                {
                    Invoke(new Action(() =>
                    {
                        // The parent is found by the key of the file's directory. For a file
                        // directly under the macro directory no node has that key, because the
                        // root has no node, so AddFile receives null and adds the file at top
                        // level.
                        AddFile(e.FullPath, ultraTree1.GetNodeByKey(Path.GetDirectoryName(e.FullPath)));
                    }));
                }
            }
            catch (Exception e2)
            {
                throw e2;
            }
        }

        /// <summary>
        /// Removes every node, folders and macros alike.
        /// </summary>
        private void CleanTree() {
            ultraTree1.Nodes.Clear();
        }

        /// <summary>
        /// Depth-first scan. At each level the files are added before the subfolders, so macros
        /// appear above folders. Folder text comes from GetFileNameWithoutExtension, so a folder
        /// named "v1.2" is shown as "v1".
        /// </summary>
        private void ScanFolder(string path, UltraTreeNode root)
        {
            // Macro files, the names the watcher takes
            string[] files = Directory.GetFiles(path, "*.js");
            
            // Directories
            string[] dirs = Directory.GetDirectories(path);
            
            foreach (string file in files)
            {
                AddFile(file,root);
            }

            foreach (string d in dirs)
            {
                UltraTreeNode node = null;
                if (root == null)
                {
                    node = this.ultraTree1.Nodes.Add(d, Path.GetFileNameWithoutExtension(d));    
                }
                else {
                    node = root.Nodes.Add(d, Path.GetFileNameWithoutExtension(d));
                }

                // Image indices match the order of the image strip keys set in
                // InitializeComponent: FolderClosed, FolderOpen, Macro.
                node.Override.NodeAppearance.Image = 0; //Folder closed
                node.Override.ExpandedNodeAppearance.Image = 1; //Folder open

                ScanFolder(d,node);
            }
        }


        /// <summary>
        /// Only deletes the file; the node goes away later, when the watcher's Deleted event
        /// reaches RemoveFile. Any exception from File.Delete is swallowed, and the node stays.
        /// </summary>
        private void DeleteMacro() {
            string filename = this.GetSelectedMacro();
            if (filename == null)
            {
                return;
            }

            try
            {
                System.IO.File.Delete(filename);
            }
            catch {
            }
        }
        
        /// <summary>
        /// Gives the node its new path as key and the new file name as text. The node keeps its
        /// position under its old parent.
        /// </summary>
        private void RenameFile(string oldFile, string file)
        {
            // Make sure I am on the UI thread
            if (this.InvokeRequired) {
                
                RenameFileDelegate d = new RenameFileDelegate(this.RenameFile); 
                // BeginInvoke queues the call and returns at once, so the rename happens later on
                // the UI thread.
                this.BeginInvoke(d , new Object[] { oldFile, file });
                return;
            }

            // Found the node
            try
            {
                string key = oldFile;

                // New key
                string newKey = file;

                UltraTreeNode node = ultraTree1.GetNodeByKey(key);
                if (node == null)
                {
                    return;
                }

                // New macro name
                string name = Path.GetFileNameWithoutExtension(file);

                // Set
                node.Key = newKey;
                node.Text = name;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add node to the tree
        /// </summary>
        private void AddFile(string file, UltraTreeNode root)
        {
            // Make sure I am on the UI thread
            if (this.InvokeRequired)
            {
                AddFileDelegate d = new AddFileDelegate(AddFile);
                this.BeginInvoke(d, new Object[] {file, root});
                return;
            }

            try
            {
                string key = file;

                // Check for file already on tree
                if (this.ultraTree1.GetNodeByKey(key) != null)
                {
                    return;
                }

                string name = Path.GetFileNameWithoutExtension(file);

                UltraTreeNode node = null;
                if (root == null)
                {
                    node = this.ultraTree1.Nodes.Add(key, name);
                }
                else
                {
                    node = root.Nodes.Add(key, name);
                }

                // A non-null Tag is what marks a node as a macro for MouseUp and GetSelectedMacro.
                node.Tag = file;
                node.Override.NodeAppearance.Image = 2;
                node.Override.ExpandedNodeAppearance.Image = 2;
            }
            catch {
            }
        }

        /// <summary>
        /// Remove node from the tree
        /// </summary>
        private void RemoveFile(string file)
        {
            // Make sure I am on the UI thread
            if (this.InvokeRequired)
            {
                
                RemoveFileDelegate d = new RemoveFileDelegate(this.RemoveFile); 
                this.BeginInvoke(d , new Object[] { file });
                return;
            }

            try
            {
                string key = file;
                string name = Path.GetFileNameWithoutExtension(file);

                UltraTreeNode n = ultraTree1.GetNodeByKey(key);
                if (n == null)
                {
                    return;
                }

                // Remove this node from the tree
                n.Remove();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nothing runs unless an undo manager exists and the user answers Yes. Undo is switched
        /// off for the whole using block, and the history is reset before the selection is checked,
        /// so answering Yes with no macro selected still clears the history.
        /// </summary>
        private void ExecuteSelectedMacro()
        {
            IUndoManager undoManager = UndoManager.Instance;
            if (undoManager != null) {

                MessageResult result = TextManager.Current.ShowMessage(Addin.Developer.Properties.Resources.ResourceManager, MessageType.YesNo, true, "StringAskUndoRedoClearHistoryMacroEditor");
                if (result == MessageResult.Yes) {
                    
                    //Disable undo, clear the stack as we are in an editing button-triggered macro
                    bool previousState = false;
                    // The object returned by SetUndoEnabled is disposed when the block ends,
                    // including on the early return.
                    using (undoManager.SetUndoEnabled(previousState))
                    {
                        undoManager.ResetHistory();
                            
                        // Get current macro
                        string filename = this.GetSelectedMacro();
                        if (filename == null)
                        {
                            return;
                        }

                        // A new engine is built for each run, bound to the editor passed to Init.
                        MacroExecution engine = new MacroExecution(editor);
                        engine.ExecuteScriptFile(filename);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the path to the ribbon of the panel given in Init, so Init must have run first.
        /// </summary>
        private void EditSelectedMacro()
        {
            // Get current macro
            string filename = GetSelectedMacro();
            if (filename == null)
            {
                return;
            }

            // Try to open the macro in the editor
            parent.AddInRibbon.ActionOpenMacroEditor(filename);
        }

        /// <summary>
        /// The /select switch highlights the item in its parent folder. With no macro selected,
        /// that item is the macro directory itself.
        /// </summary>
        private void OpenContainingFolder()
        {
            // Get current macro
            string filename = GetSelectedMacro();
            if (filename != null)
            {
                Process.Start("explorer.exe", "/select,\"" + filename + "\"");
            }
            else
            {
                Process.Start("explorer.exe", "/select,\"" + macroDirectory + "\"");
            }
        }

        /// <summary>
        /// The new file is written directly under the root. Its node appears only when the
        /// watcher's Created event arrives.
        /// </summary>
        private void CreateAnEmptyMacro()
        {
            // From new macro wizard
            string macro = GenerateUniqueFileName(macroDirectory);
            File.WriteAllText(Path.Combine(macroDirectory, macro), string.Empty);
        }

        /// <summary>
        /// Adds a separator to each menu if either external editor is installed. The macro menu
        /// gets an item for each installed editor, and the tree menu gets only the item that opens
        /// the whole macro directory.
        /// </summary>
        private void AddMenuSpecific()
        {
            if (VSCodeExists() || NotepadPlusPlusExists())
            {
                ToolStripSeparator tssep1 = new ToolStripSeparator();
                contextMenuStrip1.Items.Add(tssep1);

                ToolStripSeparator tssep2 = new ToolStripSeparator();
                contextMenuStripTree.Items.Add(tssep2);
            }

            if (VSCodeExists())
            {
                ToolStripMenuItem tsMenuItem1 = new ToolStripMenuItem("Edit with VSCode");
                tsMenuItem1.Image = Addin.Developer.Properties.Resources.vso32;
                tsMenuItem1.Click += (object s, EventArgs e) =>
                {
                    EditWithVSCode();
                };
                contextMenuStrip1.Items.Add(tsMenuItem1);

                ToolStripMenuItem tsMenuItem2 = new ToolStripMenuItem("Edit with VSCode");
                tsMenuItem2.Image = Addin.Developer.Properties.Resources.vso32;   
                tsMenuItem2.Click += (object s, EventArgs e) =>
                {
                    EditFolderWithVSCode();
                };
                contextMenuStripTree.Items.Add(tsMenuItem2);
            }

            if (NotepadPlusPlusExists())
            {
                ToolStripMenuItem tsMenuItem3 = new ToolStripMenuItem("Edit with Notepad++");
                tsMenuItem3.Image = Addin.Developer.Properties.Resources.Notepad_plus_plus32;
                tsMenuItem3.Click += (object s, EventArgs e) =>
                {
                    EditWithNotepadPlusPlus();
                };
                contextMenuStrip1.Items.Add(tsMenuItem3);
            }
        }

        /// <summary>
        /// Checks one fixed install path; an installation anywhere else is not detected.
        /// </summary>
        private bool VSCodeExists() {
            string appCodeVS = @"C:\Program Files\Microsoft VS Code\Code.exe";
            return File.Exists(appCodeVS);
        }

        private bool NotepadPlusPlusExists() {
            string appNP = @"C:\Program Files (x86)\Notepad++\notepad++.exe";
            return File.Exists(appNP);
        }      
        
        /// <summary>
        /// The path is checked again at click time. The file name is quoted so that paths with
        /// spaces arrive as one argument.
        /// </summary>
        private void EditWithVSCode()
        {
            string appCodeVS = @"C:\Program Files\Microsoft VS Code\Code.exe";
            if (File.Exists(appCodeVS))
            {
                // Get current macro
                string filename = GetSelectedMacro();
                if (filename != null)
                {
                    filename = "\"" + filename + "\"";
                    Process.Start(appCodeVS, filename);
                }
            }
        }

        /// <summary>
        /// Opens the whole macro directory rather than the selected file.
        /// </summary>
        private void EditFolderWithVSCode()
        {
            string appCodeVS = @"C:\Program Files\Microsoft VS Code\Code.exe";
            if (File.Exists(appCodeVS))
            {
                Process.Start(appCodeVS, "\"" + macroDirectory + "\"");
            }
        }

        private void EditWithNotepadPlusPlus()
        {
            string appNP = @"C:\Program Files (x86)\Notepad++\notepad++.exe";
            if (File.Exists(appNP))
            {
                // Get current macro
                string filename = GetSelectedMacro();
                if (filename != null)
                {   
                    filename = "\"" + filename + "\"";
                    Process.Start(appNP, filename);
                }
            }
        }

        /// <summary>
        /// Returns the lowest free "MacroN.js" name, starting at 1, among the file names directly
        /// in the folder; subfolders are not checked. For example, with Macro1.js and Macro3.js
        /// present, it tries Macro1.js, then Macro2.js, and returns Macro2.js.
        /// </summary>
        public string GenerateUniqueFileName(string folder)
        {
            string name = "Macro";

            string[] files = Directory.GetFiles(folder);

            StringCollection filenames = new StringCollection();
            foreach (string f in files)
            {
                filenames.Add(Path.GetFileName(f));
            }

            int index = 1;
            string newName = name + "1" + ".js";

            while (filenames.Contains(newName))
            {
                index++;
                newName = string.Format("{0}{1}.js", name, index);
            }

            return newName;
        }

        /// <summary>
        /// Returns the Tag of the first selected node. It returns null when there is no active
        /// node, when nothing is selected, or when the node is a folder, because a null Tag passes
        /// through "as string" as null.
        /// </summary>
        private string GetSelectedMacro()
        {
            if (ultraTree1.ActiveNode == null)
            {
                return null;
            }

            if (ultraTree1.SelectedNodes.Count == 0)
            {
                return null;
            }

            UltraTreeNode node = ultraTree1.SelectedNodes[0];
            if (node == null)
            {
                return null;
            }

            return node.Tag as string;
        }

        /// <summary>
        /// Disposes the components container, which owns the two context menus and the image list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tree, the folder menu, the macro menu and the three-image strip. The two
        /// open-folder items share one click handler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlMacroTree));
            this.ultraTree1 = new Infragistics.Win.UltraWinTree.UltraTree();
            this.contextMenuStripTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newMacroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.openContainingFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.openContainingFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree1)).BeginInit();
            this.contextMenuStripTree.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTree1
            // 
            this.ultraTree1.DisplayStyle = Infragistics.Win.UltraWinTree.UltraTreeDisplayStyle.WindowsVista;
            this.ultraTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTree1.HideSelection = false;
            this.ultraTree1.Location = new System.Drawing.Point(0, 0);
            this.ultraTree1.Name = "ultraTree1";
            this.ultraTree1.Size = new System.Drawing.Size(516, 517);
            this.ultraTree1.TabIndex = 1;
            // 
            // contextMenuStripTree
            // 
            this.contextMenuStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newMacroToolStripMenuItem,
            this.openContainingFolderToolStripMenuItem});
            this.contextMenuStripTree.Name = "contextMenuStripTree";
            this.contextMenuStripTree.Size = new System.Drawing.Size(202, 70);
            // 
            // newMacroToolStripMenuItem
            // 
            this.newMacroToolStripMenuItem.Name = "newMacroToolStripMenuItem";
            this.newMacroToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.newMacroToolStripMenuItem.Tag = "NewMacro";
            this.newMacroToolStripMenuItem.Text = "New Macro";
            this.newMacroToolStripMenuItem.Click += new System.EventHandler(this.newMacroToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runToolStripMenuItem,
            this.toolStripSeparator1,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator2,
            this.openContainingFolder});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(202, 104);
            // 
            // runToolStripMenuItem
            // 
            this.runToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.runToolStripMenuItem.Name = "runToolStripMenuItem";
            this.runToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.runToolStripMenuItem.Tag = "Run";
            this.runToolStripMenuItem.Text = "Run";
            this.runToolStripMenuItem.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(198, 6);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.editToolStripMenuItem.Tag = "Edit";
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(198, 6);
            // 
            // openContainingFolder
            // 
            this.openContainingFolder.Name = "openContainingFolder";
            this.openContainingFolder.Size = new System.Drawing.Size(201, 22);
            this.openContainingFolder.Text = "Open Containing Folder";
            this.openContainingFolder.Click += new System.EventHandler(this.openContainingFolderToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.AddStrip(global::FENRATRA.Resources.SharedResources.Blank("UserControlMacroTree.imageList1", 48, 16)); // no .resx: blank folder/macro images
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "FolderClosed");
            this.imageList1.Images.SetKeyName(1, "FolderOpen");
            this.imageList1.Images.SetKeyName(2, "Macro");
            // 
            // openContainingFolderToolStripMenuItem
            // 
            this.openContainingFolderToolStripMenuItem.Name = "openContainingFolderToolStripMenuItem";
            this.openContainingFolderToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.openContainingFolderToolStripMenuItem.Text = "Open Containing Folder";
            this.openContainingFolderToolStripMenuItem.Click += new System.EventHandler(this.openContainingFolderToolStripMenuItem_Click);
            // 
            // UserControlMacroTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraTree1);
            this.Name = "UserControlMacroTree";
            this.Size = new System.Drawing.Size(516, 517);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree1)).EndInit();
            this.contextMenuStripTree.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
