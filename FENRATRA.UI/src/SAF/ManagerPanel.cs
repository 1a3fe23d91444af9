/*
 * Manages the dockable panels of the main application form through the Infragistics dock manager,
 * and saves and restores the window and dock layout in per-user files. The constructor checks the
 * application manager and its form, hooks two dock manager events, resolves the layout file paths
 * and creates five dock areas: left, right, top, bottom and floating. AddDockablePanel puts each
 * admitted panel into one of those areas by its default location and tracks its Sym3DockablePanel
 * wrapper in m_panels. Every key-based operation, including pane events and tool clicks, searches
 * that list in order and acts on the first match. LoadLayout first writes the current dock state
 * as a default file, then tries the user's dock file and falls back to the default, and then
 * restores the form's bounds, state, ribbon and quick access toolbar from XML; WriteLayout saves
 * both. Panels added at runtime get their own floating areas and are tracked in separate lists
 * until CloseRuntimePanels.
 */
using System;
using System.Collections.Generic;

namespace FENRATRA.SAF
{
    using System.IO;
    using System.Windows.Forms;
    using System.Drawing;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinDock;
    using Infragistics.Win.UltraWinTree;
    using Infragistics.Win.UltraWinToolbars;
    using FENRATRA.UI.Forms;
    using System.Xml;
    using System.Text;
    using System.Xml.Linq;
    using System.Drawing.Drawing2D;
    using System.Linq;

    public class ManagerPanel : IDisposable
    {
        /// <summary>
        /// Set once in the constructor and cleared by Dispose(true). The DockManager and
        /// ApplicationForm properties both go through it, so nearly every member needs it to be
        /// non-null.
        /// </summary>
        private BaseApplication AppManager = null;

        private UltraDockManager DockManager
        {
            get { return this.ApplicationForm.DockManager; }
        }

        private FormApplication ApplicationForm
        {
            get
            {
                return this.AppManager.ApplicationForm;
            }
        }

        // Wrappers for var DockableControlPane
        private List<Sym3DockablePanel> m_panels = null;

        /// <summary>
        /// Chooses binary instead of XML for every dock layout load and save in this class. It
        /// starts out false, so the XML methods are used.
        /// </summary>
        private bool _BinarySerializing = false;

        /// <summary>
        /// When true, WriteLayout and LoadLayout return true at once and never touch the files.
        /// </summary>
        public bool DisableLayout = false;

        /// <summary>
        /// layout.xml under UserSettingsPath; it holds the main form bounds, state, ribbon, color
        /// scheme and quick access toolbar.
        /// </summary>
        private string m_LayoutFileName = null;
        /// <summary>
        /// The user's dock manager state file, under ApplicationData\CompanyName\ProductName.
        /// </summary>
        private string m_LayoutDockFileName = null;
        /// <summary>
        /// One document reused for both loading and saving layout.xml. SaveMainFormLayout replaces
        /// its whole content each time.
        /// </summary>
        private XmlDocument m_LayoutXmlDoc = null;

        /// <summary>
        /// Holds the saved window state from the last LoadMainFormLayout, unless that state was
        /// Minimized. It keeps its default, FormWindowState.Normal, until a layout file is loaded.
        /// </summary>
        public FormWindowState LoadedMainFormState { get; set; }

        #region Constructors and Destructors

        /// <summary>
        /// AppManager must be assigned before the event hookups and path lookups, because
        /// DockManager and ApplicationForm read through it. The path getters create missing folders
        /// as a side effect, and InitDockableAreas adds the five areas to the form's dock manager.
        /// </summary>
        public ManagerPanel(BaseApplication appMgr)
        {
            if (appMgr == null)
            {
                throw new NullObjectException("Unable to instantiate PanelManager. Application Manager is null");
            }

            if (appMgr.ApplicationForm == null)
            {
                throw new NullObjectException("Unable to instantiate PanelManager. Application Form is null");
            }

            this.AppManager = appMgr;

            this.DockManager.AfterPaneButtonClick += new PaneButtonEventHandler(this.DockManager_AfterPaneButtonClick);
            this.DockManager.PaneDeactivate += new ControlPaneEventHandler(this.DockManager_PaneDeactivate);

            m_LayoutFileName = this.GetLayoutFile();
            m_LayoutDockFileName = this.GetDockLayoutFile();
            m_LayoutXmlDoc = new XmlDocument();
            // With no resolver, loading layout.xml does not fetch external entities or DTDs.
            m_LayoutXmlDoc.XmlResolver = null;

            m_panels = new List<Sym3DockablePanel>();

            this.InitDockableAreas();
        }

        /// <summary>
        /// Passes false, and Dispose(bool) does all its work only when disposing is true, so
        /// finalization releases nothing.
        /// </summary>
        ~ManagerPanel()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// All cleanup runs in one try whose exceptions are ignored. If any step throws, the later
        /// steps are skipped silently; for example, a failing dock area Dispose leaves AppManager
        /// set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (this.DockManager != null)
                    {
                        // A newly built delegate still removes the handler, because delegate
                        // equality compares the target and the method.
                        this.DockManager.AfterPaneButtonClick -= new PaneButtonEventHandler(this.DockManager_AfterPaneButtonClick);
                    }

                    m_panels.Clear();
                    m_LayoutXmlDoc = null;

                    m_DockAreaLeft.Dispose();
                    m_DockAreaRight.Dispose();
                    m_DockAreaTop.Dispose();
                    m_DockAreaBottom.Dispose();
                    m_DockAreaFloat.Dispose();

                    // After this point DockManager and ApplicationForm can no longer be reached,
                    // so the instance must not be used again.
                    this.AppManager = null;
                }
                catch (System.Exception)
                {
                }

            }// end if
        }

        #endregion Constructors and Destructors

        #region Public Methods
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes straight through to the dock manager and must be paired with
        /// ResumeDockablePanelLayout.
        /// </summary>
        public void SuspendDockablePanelLayout()
        {
            this.DockManager.SuspendLayout();
        }

        public void ResumeDockablePanelLayout()
        {
            this.DockManager.ResumeLayout();
        }

        /// <summary>
        /// A panel that needs a license is silently skipped when the application is unlicensed. A
        /// panel whose UIControl is not a Control throws. The dock areas are rebuilt when the dock
        /// manager has none, and any PanelPosition value not listed in the switch falls back to the
        /// left area.
        /// </summary>
        public void AddDockablePanel(IDockablePanel panelToAdd)
        {
            if (panelToAdd == null)
            {
                throw new NullObjectException("Unable to add dockable panel: the panel object is null.");
            }

            if (panelToAdd.NeedLicense && this.AppManager.IsLicensed == false)
            {
                return; // Cannot display it!
            }

            Control panelControl = panelToAdd.UIControl as Control;
            if (panelControl == null)
            {
                throw new NullObjectException("Unable to add dockable panel: the panel has to inherit from System.Windows.Forms.Control.");
            }

            if (ApplicationForm.DockManager.DockAreas.Count == 0)
            {
                this.InitDockableAreas();
            }

            Sym3DockablePanel container = new Sym3DockablePanel(panelToAdd);
            container.DockManager = ApplicationForm.DockManager;

            // The fixed bounds 712,141 with size 200x100 become the pane's OriginalControlBounds,
            // whatever the target area.
            Rectangle r = new Rectangle(712, 141, 200, 100);
            DockAreaPane destinationPane = m_DockAreaLeft;

            switch (panelToAdd.DefaultLocation)
            {
                case PanelPosition.Left:
                    destinationPane = m_DockAreaLeft;
                    break;
                case PanelPosition.Right:
                    destinationPane = m_DockAreaRight;
                    break;
                case PanelPosition.Top:
                    destinationPane = m_DockAreaTop;
                    // Size is set on the shared area pane, so every Top or Bottom addition resets
                    // that whole area to 555x150, replacing the 197x588 from InitDockableAreas.
                    destinationPane.Size = new System.Drawing.Size(555, 150);
                    break;
                case PanelPosition.Bottom:
                    destinationPane = m_DockAreaBottom;
                    destinationPane.Size = new System.Drawing.Size(555, 150);
                    break;
                case PanelPosition.Floating:
                    destinationPane = m_DockAreaFloat;
                    // The floating area takes the size of the latest floating panel added and sits
                    // at 200,200.
                    destinationPane.Size = panelToAdd.DefaultFloatingSize;
                    destinationPane.FloatingLocation = new System.Drawing.Point(200, 200);
                    break;
            }

            DockableControlPane blankPane = new DockableControlPane();
            blankPane.Control = panelControl;
            blankPane.OriginalControlBounds = r;
            blankPane.Settings.CanDisplayAsMdiChild = DefaultableBoolean.False;
            blankPane.Size = new System.Drawing.Size(100, 100);
            blankPane.Text = panelToAdd.Title;
            destinationPane.Panes.AddRange(new DockablePaneBase[] { blankPane });

            // Add the ribbon tool if we have one
            if (panelToAdd.RibbonTool != null)
            {
                // The result is cast with as, so when AddRibbonTool returns something that is not
                // a StateButtonTool, the wrapper's RibbonTool is null.
                ToolBase tb = this.AppManager.AddRibbonTool(panelToAdd.RibbonTool) as ToolBase;
                container.RibbonTool = tb as StateButtonTool;
            } // end if

            // Initiate after everything is setup.
            if (container.Init())
            {
                // Only wrappers whose Init returns true are tracked. A panel whose Init fails
                // still sits in its dock area, but key lookups, layout resets and document
                // notifications never reach it.
                this.m_panels.Add(container);

                // Visibility is applied last, after the wrapper is tracked and its ribbon tool is
                // attached.
                container.Visible = panelToAdd.DefaultVisibility;
            }

        }// end void

        /// <summary>
        /// There is no license check here. Each call creates its own floating area with a fresh
        /// Guid, sized 200x650 at 200,200, holding one pane with bounds 712,141,200x600. These
        /// panes are not in m_panels, so key-based methods, ResetPanels and document notifications
        /// skip them. They are tracked in two lists so CloseRuntimePanels can remove them.
        /// </summary>
        public void AddRuntimeDockablePanel(Control control, string title)
        {
            if (control == null)
            {
                throw new NullObjectException("Unable to add dockable panel: the child control object is null.");
            }


            DockableControlPane pane = new DockableControlPane();
            var r = new Rectangle(712, 141, 200, 600);
            pane.Control = control;
            pane.OriginalControlBounds = r;
            pane.Settings.CanDisplayAsMdiChild = DefaultableBoolean.False;
            pane.Size = new System.Drawing.Size(100, 100);
            pane.Text = title;

            Guid newId = Guid.NewGuid();

            DockAreaPane dap = new DockAreaPane(DockedLocation.Floating, newId);
            dap.Size = new System.Drawing.Size(200, 650);

            dap.FloatingLocation = new System.Drawing.Point(200, 200);

            dap.Panes.AddRange(new DockablePaneBase[] { pane });

            runtimePanels.Add(pane);
            runtimeDockAreaPanes.Add(dap);

            ApplicationForm.DockManager.DockAreas.AddRange(new DockAreaPane[] { dap });
        }

        /// <summary>
        /// A linear search that returns the first wrapper whose Key equals key, or null when none
        /// matches. Because string equality handles null, a null key matches a wrapper whose Key is
        /// null.
        /// </summary>
        public IDockablePanel GetIDockablePanel(string key)
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.Key == key)
                {
                    return item.IDockPanel;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on each read. Adding to or removing from the returned list does not
        /// change the tracked panels.
        /// </summary>
        public List<IDockablePanel> DockablePanels
        {
            get
            {
                List<IDockablePanel> list = new List<IDockablePanel>();
                foreach (Sym3DockablePanel item in this.m_panels)
                {
                    list.Add(item.IDockPanel);
                }
                return list;
            }
        }

        /// <summary>
        /// Puts the form back to the Normal state at 1024x768, located at 100,100, then loads the
        /// default dock file. If that file is missing, the method returns before ResetPanels, so
        /// the panels keep their current state. Load errors are not caught here.
        /// </summary>
        public void ResetLayout()
        {
            System.Drawing.Size formSize = new Size(1024, 768);
            System.Drawing.Point formLocation = new Point(100, 100);

            ApplicationForm.WindowState = FormWindowState.Normal;
            ApplicationForm.Size = formSize;
            ApplicationForm.Location = formLocation;

            string defaultLayoutFile = GetDefaultDockLayoutFile();

            if (File.Exists(defaultLayoutFile) == false)
            {
                return;
            }

            using (FileStream readWriteStream = new FileStream(defaultLayoutFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Load the XML from our file stream
                if (_BinarySerializing)
                {
                    DockManager.LoadFromBinary(readWriteStream);
                }
                else
                {
                    DockManager.LoadFromXML(readWriteStream);
                }
            }

            this.ResetPanels();
        }

        /// <summary>
        /// Hides only the first wrapper with this key. An unknown key does nothing.
        /// </summary>
        public void CloseDockablePanel(string key)
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.Key == key)
                {
                    item.Visible = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Shows only the first wrapper with this key. An unknown key does nothing.
        /// </summary>
        public void OpenDockablePanel(string key)
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.Key == key)
                {
                    item.Visible = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Flips the visibility of the first wrapper with this key. An unknown key does nothing.
        /// </summary>
        public void ToggleDockablePanel(string key)
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.Key == key)
                {
                    item.ToggleVisibility();
                    return;
                }
            }
        }

        /// <summary>
        /// Returns false both for a hidden panel and for an unknown key, so callers cannot tell the
        /// two cases apart.
        /// </summary>
        public bool IsDockablePanelOpened(string key)
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.Key == key)
                {
                    return item.Visible;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs Init again on every tracked wrapper and forces each one visible. Init's result and
        /// each panel's DefaultVisibility are ignored here.
        /// </summary>
        public void Init()
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                item.Init();
                item.Visible = true;
            }
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Resets each wrapper, then reapplies visibility through UpdateRibbon.
        /// </summary>
        private void ResetPanels()
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                item.Reset();
            }

            this.UpdateRibbon();
        }

        /// <summary>
        /// Assigns each wrapper's Visible to itself, so whatever the setter does is redone for the
        /// current state without changing it. Wrappers without a DockablePane are skipped.
        /// </summary>
        public void UpdateRibbon()
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.DockablePane != null)
                {
                    item.Visible = item.Visible;
                }
            }
        }

        /// <summary>
        /// SaveDockSettings swallows its own errors, so the result reflects only whether layout.xml
        /// was saved.
        /// </summary>
        public bool WriteLayout()
        {
            if (DisableLayout)
            {
                return true;
            }
            this.SaveDockSettings(m_LayoutDockFileName);

            return this.SaveMainFormLayout();
        }

        /// <summary>
        /// Order matters here. The default file is written from the dock state as it stands at this
        /// call, before the user file is loaded. That way a missing file, a failed load or a
        /// changed pane count falls back to that state. The result is true only when layout.xml
        /// existed; otherwise the Silver color scheme is applied.
        /// </summary>
        public bool LoadLayout()
        {
            if (DisableLayout)
            {
                return true;
            }

            string defaultLayoutFile = GetDefaultDockLayoutFile();

            // Create the default layout dock file
            this.SaveDockSettings(defaultLayoutFile);

            // Try and load dock layout, if fails, load the default layout
            if (this.LoadDockSettings(m_LayoutDockFileName) == false)
            {
                // Errors while loading the default file are ignored, which leaves whatever state
                // the dock manager holds.
                using (FileStream readWriteStream = new FileStream(defaultLayoutFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    try
                    {
                        // Load the XML from our file stream
                        if (_BinarySerializing)
                        {
                            DockManager.LoadFromBinary(readWriteStream);
                        }
                        else
                        {
                            DockManager.LoadFromXML(readWriteStream);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            // Only the presence of layout.xml counts as a modified layout; the dock file does not.
            bool isLayoutModified = false;

            // Try and load the main form layout
            if (File.Exists(m_LayoutFileName))
            {
                this.LoadMainFormLayout();
                isLayoutModified = true;
            }
            else
            {
                ApplicationForm.ColorScheme = Infragistics.Win.Office2007ColorScheme.Silver;
            }

            this.ResetPanels();

            ApplicationForm.SetDragWindowStyle();

            return isLayoutModified;
        }

        /// <summary>
        /// Null or empty keys are ignored; otherwise this toggles the first matching wrapper, the
        /// same as ToggleDockablePanel.
        /// </summary>
        public void ToolClicked(string panelKey)
        {
            if (String.IsNullOrEmpty(panelKey))
            {
                return;
            }
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item.Key == panelKey)
                {
                    item.ToggleVisibility();
                    return;
                }
            }
        }

        #region Document methods

        /// <summary>
        /// Passes the document to every tracked panel. Null wrappers and wrappers without an
        /// IDockPanel are skipped, and runtime panels are not told.
        /// </summary>
        public void DocumentOpened(IDocument document)
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item == null)
                {
                    continue;
                }
                IDockablePanel panel = item.IDockPanel;
                if (panel != null)
                {
                    panel.OnDocumentOpened(document);
                }
            }
        }

        /// <summary>
        /// Same broadcast as DocumentOpened, for the close notification.
        /// </summary>
        public void DocumentClosed()
        {
            foreach (Sym3DockablePanel item in this.m_panels)
            {
                if (item == null)
                {
                    continue;
                }
                IDockablePanel panel = item.IDockPanel;
                if (panel != null)
                {
                    panel.OnDocumentClosed();
                }
            }
        }

        #endregion Document methods

        /// <summary>
        /// Closes each runtime pane before disposing the floating areas that held them. Clearing
        /// both lists afterwards means a second call finds nothing to repeat.
        /// </summary>
        public void CloseRuntimePanels()
        {
            foreach (var panel in runtimePanels)
            {
                panel.Close();
            }

            foreach (var dock in runtimeDockAreaPanes)
            {
                dock.Dispose();
            }

            runtimeDockAreaPanes.Clear();
            runtimePanels.Clear();
        }

        /// <summary>
        /// Removes the user dock file and the default dock file, and leaves layout.xml in place.
        /// File.Delete does not throw for a missing file. Any other error is ignored, and if the
        /// first delete throws, the second is skipped.
        /// </summary>
        public void DeleteLayoutFile()
        {
            try
            {
                File.Delete(this.m_LayoutDockFileName);
                File.Delete(this.GetDefaultDockLayoutFile());
            }
            catch (System.Exception)
            {
            }
        }
        #endregion Private Methods

        #region Dock settings
        /// <summary>
        /// layout.xml is written under UserSettingsPath, while both dock files go under
        /// ApplicationData\CompanyName\ProductName.
        /// </summary>
        private string FILENAMELAYOUT = "layout.xml";
        private string FILENAMEDOCK = "layoutdock.dat";
        private string FILENAMEDOCKDEFAULT = "defaultlayoutdock.dat";

        /// <summary>
        /// Each read creates the CompanyName and ProductName folders under
        /// ToolApplication.ApplicationUserPath when they are missing. Merely reading the path
        /// therefore writes to disk.
        /// </summary>
        public string UserSettingsPath
        {
            get
            {
                string path = ToolApplication.ApplicationUserPath;
                path = Path.Combine(path, AppManager.CompanyName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = Path.Combine(path, AppManager.ProductName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        private string GetLayoutFile()
        {
            return Path.Combine(this.UserSettingsPath, this.FILENAMELAYOUT);
        }

        /// <summary>
        /// Builds the same folder path as GetDefaultDockLayoutFile and creates it on demand; the
        /// two differ only in file name.
        /// </summary>
        private string GetDockLayoutFile()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, AppManager.CompanyName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = Path.Combine(path, AppManager.ProductName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.Combine(path, this.FILENAMEDOCK);
        }

        private string GetDefaultDockLayoutFile()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, AppManager.CompanyName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = Path.Combine(path, AppManager.ProductName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.Combine(path, this.FILENAMEDOCKDEFAULT);
        }

        /// <summary>
        /// Load errors are swallowed. A document that never loaded has no DocumentElement, so the
        /// method returns without changing the form. The MainForm element must be the root's first
        /// child.
        /// </summary>
        private void LoadMainFormLayout()
        {
            if (!File.Exists(m_LayoutFileName))
            {
                return;
            }

            try
            {
                m_LayoutXmlDoc.Load(m_LayoutFileName);
            }
            catch (System.Exception)
            {
            }

            XmlElement root = m_LayoutXmlDoc.DocumentElement;

            if (root == null)
            {
                return;
            }

            if (root.FirstChild.NodeType != XmlNodeType.Element)
            {
                return;
            }

            XmlElement elem = (XmlElement)root.FirstChild;

            string x = elem.GetAttribute("X");
            int intX = 10;
            int.TryParse(x, out intX);

            string y = elem.GetAttribute("Y");
            int intY = 10;
            int.TryParse(y, out intY);

            string width = elem.GetAttribute("Width");
            int intWidth = 1024;
            int.TryParse(width, out intWidth);

            string height = elem.GetAttribute("Height");
            int intHeight = 768;
            int.TryParse(height, out intHeight);

            FormWindowState windowState = FormWindowState.Normal;
            // Matched without regard to case. Any value other than minimized or maximized,
            // including a missing attribute, means Normal.
            string ws = elem.GetAttribute("WindowState");
            if (ws.ToLower() == "minimized")
            {
                windowState = FormWindowState.Minimized;
            }
            else if (ws.ToLower() == "maximized")
            {
                windowState = FormWindowState.Maximized;
            }

            ApplicationForm.StartPosition = FormStartPosition.Manual;
            ApplicationForm.WindowState = windowState;

            string ribbonMaximized = elem.GetAttribute("RibbonMaximized");
            bool intiRibbonMaximized = true;
            // The attribute is written from Ribbon.IsMinimized and read back into IsMinimized, so
            // the value round-trips despite its name.
            bool.TryParse(ribbonMaximized, out intiRibbonMaximized);

            string colorScheme = elem.GetAttribute("ColorScheme");
            int intColorScheme = 2;
            int.TryParse(colorScheme, out intColorScheme);

            // InnerXml is the <Tools> element written by QuickAccessToolbarToXmlString. Its tools
            // are added to the current toolbar, and parse errors are not caught here.
            XmlNode n = root["QuickAccessToolbar"];
            if (n != null)
            {
                this.QuickAccessToolbarFromXmlString(n.InnerXml);
            }

            ApplicationForm.SuspendLayout();

            Size formSize = new Size(intWidth, intHeight);
            // The stored integer is cast straight back to Office2007ColorScheme.
            ApplicationForm.ColorScheme = (Infragistics.Win.Office2007ColorScheme)intColorScheme;

            if (windowState != FormWindowState.Minimized)
            {
                LoadedMainFormState = windowState;
            }

            // Size and position are restored only for a Normal window; for Maximized or Minimized,
            // the form keeps its current bounds.
            if (windowState == FormWindowState.Normal)
            {
                // Set window size
                if (formSize != Size.Empty)
                {
                    if (ApplicationForm.IsResizable)
                    {
                        ApplicationForm.Size = formSize;
                    }
                }

                // Set window pos
                if (intX < intWidth * -1)
                {
                    intX = 10;
                }

                if (intY < intHeight * -1)
                {
                    intY = 10;
                }

                Point formLocation = new Point(intX, intY);

                // A location of exactly 0,0 equals Point.Empty and is not applied.
                if (formLocation != Point.Empty)
                {
                    ApplicationForm.Location = formLocation;
                }
            }// end if

            ApplicationForm.ToolBarManager.Ribbon.IsMinimized = intiRibbonMaximized;

            ApplicationForm.ResumeLayout();
        }

        /// <summary>
        /// Writes layout.xml with the form position, size, state, ribbon flag, color scheme and
        /// quick access tools. It returns false when the document is null or the save throws. A
        /// typical MainForm line is X="50" Y="40" Width="1024" Height="768" WindowState="Normal"
        /// RibbonMaximized="False" ColorScheme="2".
        /// </summary>
        private bool SaveMainFormLayout()
        {
            if (m_LayoutXmlDoc == null)
            {
                return false;
            }

            StringBuilder strXml = new StringBuilder();
            strXml.AppendLine("<?xml version=\"1.0\" encoding=\"windows-1250\"?>");
            strXml.AppendLine("<Layout>");

            int formX = ApplicationForm.Location.X;
            int formY = ApplicationForm.Location.Y;

            // A minimized form reports a position that is not its normal one, so X and Y come from
            // RestoreBounds. Width and Height still come from the current Size.
            if (ApplicationForm.WindowState == FormWindowState.Minimized)
            {
                formX = ApplicationForm.RestoreBounds.X;
                formY = ApplicationForm.RestoreBounds.Y;
            }

            // The color scheme comes from the static Office2007ColorTable.ColorScheme, not from
            // ApplicationForm.ColorScheme.
            string windowState = String.Format("    <MainForm X=\"{0}\" Y=\"{1}\" Width=\"{2}\" Height=\"{3}\" WindowState=\"{4}\" RibbonMaximized=\"{5}\" ColorScheme=\"{6}\" />", formX, formY, ApplicationForm.Size.Width, ApplicationForm.Size.Height, ApplicationForm.WindowState, ApplicationForm.ToolBarManager.Ribbon.IsMinimized, (int)Infragistics.Win.Office2007ColorTable.ColorScheme);
            strXml.AppendLine(windowState);

            // If the toolbar string is null, StringBuilder.Append adds nothing, and the layout is
            // saved without a toolbar.
            strXml.Append(this.QuickAccessToolbarToXmlString());

            strXml.AppendLine("</Layout>");

            // Assigning InnerXml parses the built text and replaces the whole document.
            m_LayoutXmlDoc.InnerXml = strXml.ToString();

            bool ok = false;

            try
            {
                m_LayoutXmlDoc.Save(m_LayoutFileName);
                ok = true;
            }
            catch (System.Exception)
            {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Returns false when the file is missing, when loading throws, or when the load changes
        /// the number of control panes. A file saved with a different set of panels is an example.
        /// In the count case the load has already been applied, and LoadLayout then overwrites it
        /// with the default file.
        /// </summary>
        private bool LoadDockSettings(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            using (FileStream readWriteStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    int dockablePanelsCount = DockManager.ControlPanes.Count;
                    // Load the XML from our file stream
                    if (_BinarySerializing)
                    {
                        DockManager.LoadFromBinary(readWriteStream);
                    }
                    else
                    {
                        DockManager.LoadFromXML(readWriteStream);
                    }

                    if (DockManager.ControlPanes.Count != dockablePanelsCount)
                    {
                        return false;
                    }
                }
                catch (System.Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. Every exception is ignored, so callers
        /// never learn whether the file was written.
        /// </summary>
        private void SaveDockSettings(string file)
        {
            try
            {
                using (FileStream readWriteStream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    if (_BinarySerializing)
                    {
                        DockManager.SaveAsBinary(readWriteStream);
                    }
                    else
                    {
                        DockManager.SaveAsXML(readWriteStream);
                    }
                } // End Of Using Block
            }
            catch (UnauthorizedAccessException)
            {
                // irrelevant
            }
            catch (System.Exception)
            {
                // irrelevant
            }
        }

        /// <summary>
        /// The five areas AddDockablePanel chooses from, replaced on each InitDockableAreas call
        /// and disposed in Dispose(true).
        /// </summary>
        private DockAreaPane m_DockAreaLeft;
        private DockAreaPane m_DockAreaRight;
        private DockAreaPane m_DockAreaTop;
        private DockAreaPane m_DockAreaBottom;
        private DockAreaPane m_DockAreaFloat;

        /// <summary>
        /// A new Guid is generated for each area on every InitDockableAreas call, so area keys
        /// differ between runs.
        /// </summary>
        private Guid m_DockAreaLeftGuid;
        private Guid m_DockAreaRightGuid;
        private Guid m_DockAreaTopGuid;
        private Guid m_DockAreaBottomGuid;
        private Guid m_DockAreaFloatGuid;

        /// <summary>
        /// Each area uses TabGroup, so panels docked together show as tabs. All five start at
        /// 197x588 and are added in one AddRange, left, right, top, bottom and floating.
        /// </summary>
        private void InitDockableAreas()
        {
            m_DockAreaLeftGuid = Guid.NewGuid();
            m_DockAreaLeft = new DockAreaPane(DockedLocation.DockedLeft, m_DockAreaLeftGuid);
            m_DockAreaLeft.ChildPaneStyle = ChildPaneStyle.TabGroup;
            m_DockAreaLeft.Size = new System.Drawing.Size(197, 588);

            m_DockAreaRightGuid = Guid.NewGuid();
            m_DockAreaRight = new DockAreaPane(DockedLocation.DockedRight, m_DockAreaRightGuid);
            m_DockAreaRight.ChildPaneStyle = ChildPaneStyle.TabGroup;
            m_DockAreaRight.Size = new System.Drawing.Size(197, 588);

            m_DockAreaTopGuid = Guid.NewGuid();
            m_DockAreaTop = new DockAreaPane(DockedLocation.DockedTop, m_DockAreaTopGuid);
            m_DockAreaTop.ChildPaneStyle = ChildPaneStyle.TabGroup;
            m_DockAreaTop.Size = new System.Drawing.Size(197, 588);

            m_DockAreaBottomGuid = Guid.NewGuid();
            m_DockAreaBottom = new DockAreaPane(DockedLocation.DockedBottom, m_DockAreaBottomGuid);
            m_DockAreaBottom.ChildPaneStyle = ChildPaneStyle.TabGroup;
            m_DockAreaBottom.Size = new System.Drawing.Size(197, 588);

            m_DockAreaFloatGuid = Guid.NewGuid();
            m_DockAreaFloat = new DockAreaPane(DockedLocation.Floating, m_DockAreaFloatGuid);
            m_DockAreaFloat.ChildPaneStyle = ChildPaneStyle.TabGroup;
            m_DockAreaFloat.Size = new System.Drawing.Size(197, 588);

            ApplicationForm.DockManager.DockAreas.AddRange(new DockAreaPane[] { m_DockAreaLeft, m_DockAreaRight, m_DockAreaTop, m_DockAreaBottom, m_DockAreaFloat });
        }
        #endregion Dock settings

        /// <summary>
        /// Adds one toolbar tool for each child element, keyed by its key attribute. A missing
        /// attribute or a failed AddTool, such as an unknown or duplicate key, is ignored for that
        /// element only. Malformed XML throws from Parse to the caller.
        /// </summary>
        public void QuickAccessToolbarFromXmlString(string xmlText)
        {
            XElement elem = XElement.Parse(xmlText);
            if (elem != null)
            {
                foreach (XElement item in elem.Elements())
                {
                    XAttribute key = item.Attribute("key");

                    try
                    {
                        ApplicationForm.QAT.Tools.AddTool(key.Value);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Produces text such as &lt;QuickAccessToolbar&gt;&lt;Tools&gt;&lt;Tool key='a'
        /// /&gt;&lt;Tool key='b' /&gt;&lt;/Tools&gt;&lt;/QuickAccessToolbar&gt;, with keys inserted
        /// as they are and not escaped. It returns null if reading the tools throws.
        /// </summary>
        public string QuickAccessToolbarToXmlString()
        {
            try
            {
                var xml = new StringBuilder();
                xml.AppendLine("<QuickAccessToolbar>");
                xml.AppendLine("<Tools>");

                foreach (ToolBase item in ApplicationForm.QAT.Tools)
                {
                    xml.AppendFormat("<Tool key='{0}' />", item.Key);
                }
                xml.AppendLine("</Tools>");

                xml.AppendLine("</QuickAccessToolbar>");

                return xml.ToString();
            }
            catch (System.Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// Reacts only to the Close button. Closing an area hides the wrapper of each pane in it
        /// and then shows the area again; closing a single pane hides just its wrapper. Panes are
        /// hidden by key, so only panels tracked in m_panels are affected.
        /// </summary>
        private void DockManager_AfterPaneButtonClick(object sender, PaneButtonEventArgs e)
        {
            if (e.Button != PaneButton.Close)
            {
                return;
            }

            if (e.Pane is DockAreaPane)
            {
                DockAreaPane pane = e.Pane as DockAreaPane;
                foreach (DockableControlPane item in pane.Panes)
                {
                    if (item != null)
                    {
                        this.CloseDockablePanel(item.Key);
                    }
                }
                pane.Show();
            }
            else
            {
                DockableControlPane item = e.Pane as DockableControlPane;
                if (item != null)
                {
                    this.CloseDockablePanel(item.Key);
                }
            }
        }
        /// <summary>
        /// Panes without a control are ignored; otherwise the matching tracked panel, if any, gets
        /// Deactivated.
        /// </summary>
        private void DockManager_PaneDeactivate(object sender, ControlPaneEventArgs e)
        {
            DockableControlPane pane = e.Pane;

            if (pane.Control == null)
            {
                return;
            }

            IDockablePanel panel = this.GetIDockablePanel(pane.Key);
            if (panel != null)
            {
                panel.Deactivated();
            }
        }

        /// <summary>
        /// Runtime panes from AddRuntimeDockablePanel, closed and cleared by CloseRuntimePanels.
        /// </summary>
        private List<DockableControlPane> runtimePanels = new List<DockableControlPane>();

        /// <summary>
        /// The floating areas created one per runtime pane, disposed and cleared by
        /// CloseRuntimePanels.
        /// </summary>
        private List<DockAreaPane> runtimeDockAreaPanes = new List<DockAreaPane>();

    }
}
