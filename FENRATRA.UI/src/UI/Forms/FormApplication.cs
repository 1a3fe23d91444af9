/*
 * Builds a main application window on Infragistics toolbars, docking and status bar, running in
 * one of two modes chosen at construction. When the form is an MDI container, documents are forms
 * shown as tabs in the MDI client; otherwise a single control fills a panel. Whether the MdiClient
 * field is null is the mode switch tested by the background, document and root-control members.
 * Toolbar clicks, including picks from the recent-projects list, are turned into the OnToolClicked
 * event, and MDI tab closes are turned into OnDocumentClosed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA.SAF;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Sym3GradientStyle = Infragistics.Win.GradientStyle;

namespace FENRATRA.UI.Forms;

public class FormApplication : Form
{
    private UltraPanel m_ultraPanelMain;

    private UltraTabbedMdiManager ultraTabbedMdiManager1;

    internal UltraToolbarsManager ultraToolbarsManager1;

    private UltraToolbarsDockArea _FormBase_Toolbars_Dock_Area_Left;

    private UltraToolbarsDockArea _FormBase_Toolbars_Dock_Area_Right;

    private UltraToolbarsDockArea _FormBase_Toolbars_Dock_Area_Top;

    private UltraToolbarsDockArea _FormBase_Toolbars_Dock_Area_Bottom;

    private AutoHideControl _Sym3BaseFormAutoHideControl;

    private UltraDockManager ultraDockManager1;

    private UnpinnedTabArea _Sym3BaseFormUnpinnedTabAreaBottom;

    private UnpinnedTabArea _Sym3BaseFormUnpinnedTabAreaTop;

    private UnpinnedTabArea _Sym3BaseFormUnpinnedTabAreaRight;

    private UnpinnedTabArea _Sym3BaseFormUnpinnedTabAreaLeft;

    private UltraStatusBar ultraStatusBar1;

    /// <summary>
    /// The MDI client found after the form becomes an MDI container; null in single-document mode,
    /// where the panel above is used instead.
    /// </summary>
    private MdiClient mdiClient;

    /// <summary>
    /// Created only when the constructor is asked for sticky behaviour; otherwise null.
    /// </summary>
    private StickyWindow stickyWindow;

    /// <summary>
    /// The one document in single-document mode; null when no document is open, which OpenDocument
    /// requires before adding another.
    /// </summary>
    private Control m_monoDocument;

    private System.ComponentModel.IContainer components;

    public QuickAccessToolbar QAT => ultraToolbarsManager1.Ribbon.QuickAccessToolbar;

    public Image ApplicationMenuImage
    {
        get
        {
            return ultraToolbarsManager1.Ribbon.ApplicationMenuButtonImage;
        }
        set
        {
            ultraToolbarsManager1.Ribbon.ApplicationMenuButtonImage = value;
        }
    }

    public UltraToolbarsManager ToolBarManager => ultraToolbarsManager1;

    public UltraDockManager DockManager => ultraDockManager1;

    public UltraStatusBar UltraStatusBar => ultraStatusBar1;

    /// <summary>
    /// The getter reads the shared color table, so it can differ from what was set: setting Blue or
    /// Black stores Silver and then reads back Silver.
    /// </summary>
    public Office2007ColorScheme ColorScheme
    {
        get
        {
            return Office2007ColorTable.ColorScheme;
        }
        set
        {
            ultraStatusBar1.Appearance.ForeColor = Color.Black;
            Office2007ColorScheme colorScheme = value;
            if (value == Office2007ColorScheme.Black || value == Office2007ColorScheme.Blue)
            {
                colorScheme = Office2007ColorScheme.Silver;
            }
            Office2007ColorTable.ColorScheme = colorScheme;
            // This tests the requested value, not the stored one, so white status text applies
            // only to an explicit Silver; Blue or Black mapped to Silver keep black text.
            if (value == Office2007ColorScheme.Silver)
            {
                ultraStatusBar1.Appearance.ForeColor = Color.White;
            }
        }
    }

    /// <summary>
    /// Returns whichever surface holds documents in the current mode.
    /// </summary>
    public Control RootControl
    {
        get
        {
            if (mdiClient != null)
            {
                return mdiClient;
            }
            return m_ultraPanelMain;
        }
    }

    public bool StatusBarVisible
    {
        get
        {
            return ((Control)(object)ultraStatusBar1).Visible;
        }
        set
        {
            ((Control)(object)ultraStatusBar1).Visible = value;
        }
    }

    public bool IsResizable
    {
        get
        {
            return FormBorderStyle == FormBorderStyle.Sizable;
        }
        // False gives a fixed dialog border, and the maximize box follows the same flag.
        set
        {
            if (value)
            {
                FormBorderStyle = FormBorderStyle.Sizable;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.FixedDialog;
            }
            MaximizeBox = value;
        }
    }

    public event ToolClickedEventHandler OnToolClicked;

    public event EventHandler OnDocumentClosed;

    public FormApplication(bool isMdi, bool isRibbon, bool isSticky)
    {
        // Being an MDI container makes WinForms add an MdiClient child, which GetMdiClient looks
        // for further down.
        IsMdiContainer = isMdi;
        InitializeComponent();
        if (isSticky)
        {
            stickyWindow = new StickyWindow(this);
        }
        ultraToolbarsManager1.Ribbon.Visible = isRibbon;
        if (isRibbon)
        {
            ultraToolbarsManager1.Style = ToolbarStyle.Office2007;
            LabelTool tool = new LabelTool("Recent projects");
            ListTool listTool = new ListTool("ListRecentProjects");
            listTool.InstanceProps.IsFirstInGroup = false;
            listTool.DisplayCheckmark = true;
            LabelTool labelTool = new LabelTool("Recent projects");
            ((ToolPropsBase)labelTool.SharedPropsInternal).Caption = "Recent projects";
            labelTool.SharedPropsInternal.Category = "ApplicationMenuRecent";
            ultraToolbarsManager1.Tools.Add(labelTool);
            ListTool listTool2 = new ListTool("(MRU Files)");
            listTool2.DisplayCheckmark = true;
            ultraToolbarsManager1.Tools.Add(listTool2);
            ListTool listTool3 = new ListTool("ListRecentProjects");
            listTool3.DisplayCheckmark = true;
            ultraToolbarsManager1.Tools.Add(listTool3);
            // Only the label and the list created at the top are placed in the application menu's
            // right area; the list registered under the same key in Tools is the one the
            // recent-file methods look up.
            ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaRight.NonInheritedTools.AddRange(new ToolBase[2] { tool, listTool });
        }
        else
        {
            ultraToolbarsManager1.FormDisplayStyle = FormDisplayStyle.Standard;
        }
        // The tabbed MDI manager is set up inside BeginInit/EndInit with layout suspended, and its
        // TabClosing handler decides how closes behave.
        if (isMdi)
        {
            components = new System.ComponentModel.Container();
            ultraTabbedMdiManager1 = new UltraTabbedMdiManager(components);
            ((System.ComponentModel.ISupportInitialize)ultraTabbedMdiManager1).BeginInit();
            ((Control)(object)this).SuspendLayout();
            ultraTabbedMdiManager1.BorderStyle = MdiClientBorderStyle.Etched;
            ultraTabbedMdiManager1.MdiParent = this;
            ultraTabbedMdiManager1.SplitterWidth = 0;
            ultraTabbedMdiManager1.TabSettings.DisplayFormIcon = DefaultableBoolean.True;
            ultraTabbedMdiManager1.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Office2007;
            ultraTabbedMdiManager1.TabClosing += ultraTabbedMdiManager1_TabClosing;
            ((System.ComponentModel.ISupportInitialize)ultraTabbedMdiManager1).EndInit();
            ((Control)(object)this).ResumeLayout(performLayout: false);
            mdiClient = GetMdiClient();
        }
        // The panel is built only when no MdiClient was found, so exactly one of the two document
        // surfaces exists.
        if (mdiClient == null)
        {
            m_ultraPanelMain = new UltraPanel();
            ((Control)(object)m_ultraPanelMain).SuspendLayout();
            ((Control)(object)m_ultraPanelMain).Dock = DockStyle.Fill;
            ((Control)(object)m_ultraPanelMain).Location = new Point(4, 31);
            ((Control)(object)m_ultraPanelMain).Name = "ultraPanelMain";
            ((Control)(object)m_ultraPanelMain).Size = new Size(554, 324);
            ((Control)(object)m_ultraPanelMain).TabIndex = 16;
            ((Control)(object)m_ultraPanelMain).Text = "ultraPanel1";
            ((Control)(object)this).Controls.Add((Control)(object)m_ultraPanelMain);
            ((Control)(object)m_ultraPanelMain).ResumeLayout(performLayout: false);
        }
        // The default dark gray goes to whichever surface the mode produced.
        SetBackgroundColor(System.Drawing.Color.FromArgb(255, 70, 70, 70));
    }

    public void SetDragWindowStyle()
    {
        ultraDockManager1.DragWindowStyle = DragWindowStyle.LayeredWithIndicators;
    }

    public void SetBackgroundImage(Image image, ImageStyle style)
    {
        if (mdiClient != null)
        {
            mdiClient.BackgroundImage = image;
            // Any style not listed, and Stretched, both give stretch layout; in single-document
            // mode the style is passed to the panel appearance unchanged.
            switch (style)
            {
                default:
                    mdiClient.BackgroundImageLayout = ImageLayout.Stretch;
                    break;
                case ImageStyle.Centered:
                    mdiClient.BackgroundImageLayout = ImageLayout.Center;
                    break;
                case ImageStyle.Stretched:
                    mdiClient.BackgroundImageLayout = ImageLayout.Stretch;
                    break;
                case ImageStyle.Tiled:
                    mdiClient.BackgroundImageLayout = ImageLayout.Tile;
                    break;
            }
        }
        else if (m_ultraPanelMain != null)
        {
            m_ultraPanelMain.Appearance.ImageBackground = image;
            m_ultraPanelMain.Appearance.ImageBackgroundStyle = style;
        }
    }

    public void SetBackgroundColor(System.Drawing.Color color)
    {
        if (mdiClient != null)
        {
            mdiClient.BackColor = color;
        }
        else if (m_ultraPanelMain != null)
        {
            m_ultraPanelMain.Appearance.BackColor = color;
        }
    }

    /// <summary>
    /// Gradients apply only in single-document mode; in MDI mode the call has no effect.
    /// </summary>
    public void SetBackgroundGradientColor(System.Drawing.Color color1, System.Drawing.Color color2, Sym3GradientStyle style)
    {
        if (mdiClient == null && m_ultraPanelMain != null)
        {
            m_ultraPanelMain.Appearance.BackColor = color1;
            m_ultraPanelMain.Appearance.BackColor2 = color2;
            m_ultraPanelMain.Appearance.BackGradientStyle = style;
        }
    }

    /// <summary>
    /// A null control is ignored. In MDI mode the control must be a Form, which becomes a tab
    /// titled with the document name; in single-document mode it fills the panel's client area and
    /// only one may be open.
    /// </summary>
    public void OpenDocument(Control control, string documentName)
    {
        if (control == null)
        {
            return;
        }
        ((Control)(object)this).SuspendLayout();
        if (mdiClient != null)
        {
            if (!(control is Form form))
            {
                throw new ArgumentException("The document user interface control has to be a form! This is a multi-document application.");
            }
            form.MdiParent = this;
            form.Text = documentName;
            form.Show();
        }
        else
        {
            if (m_monoDocument != null)
            {
                throw new ArgumentException("A document is already opened, this is a mono-document application.");
            }
            control.Dock = DockStyle.Fill;
            ((Control)(object)m_ultraPanelMain.ClientArea).Controls.Add(control);
            m_monoDocument = control;
            control.Show();
        }
        ((Control)(object)this).ResumeLayout();
    }

    /// <summary>
    /// Only single-document mode does anything here: the control is disposed and the field cleared
    /// so OpenDocument will accept a new one. Call it only while a document is open.
    /// </summary>
    public void CloseDocument()
    {
        if (mdiClient == null)
        {
            m_monoDocument.Dispose();
            m_monoDocument = null;
        }
    }

    /// <summary>
    /// In MDI mode this is the form of the active tab, or null with no tabs.
    /// </summary>
    public Control GetActiveDocumentControl()
    {
        if (mdiClient != null)
        {
            if (ultraTabbedMdiManager1.ActiveTab == null)
            {
                return null;
            }
            return ultraTabbedMdiManager1.ActiveTab.Form;
        }
        return m_monoDocument;
    }

    /// <summary>
    /// The list is cleared first, then each path is added keyed by its index, e.g. the third entry
    /// gets key "2ListRecentProjects" and its path as text.
    /// </summary>
    public void UpdateRecentFiles(string[] recentFiles)
    {
        ClearImageFileUI();
        ListTool listTool = ultraToolbarsManager1.Tools["ListRecentProjects"] as ListTool;
        for (int i = 0; i < recentFiles.Length; i++)
        {
            string text = recentFiles[i];
            listTool.ListToolItems.Add(i.ToString() + "ListRecentProjects", text);
        }
    }

    public void CurrentRecentFile(string file)
    {
        _ = ultraToolbarsManager1.Tools["ListRecentProjects"] as ListTool;
    }

    public void EnableRecentFiles(bool enable)
    {
        ListTool listTool = ultraToolbarsManager1.Tools["ListRecentProjects"] as ListTool;
        if (listTool != null)
        {
            listTool.SharedProps.Enabled = enable;
        }
    }

    private void ClearImageFileUI()
    {
        (ultraToolbarsManager1.Tools["ListRecentProjects"] as ListTool).ListToolItems.Clear();
    }

    /// <summary>
    /// Returns the first MdiClient among the form's direct children, or null if there is none.
    /// </summary>
    private MdiClient GetMdiClient()
    {
        MdiClient mdiClient = null;
        foreach (Control control in ((Control)this).Controls)
        {
            mdiClient = control as MdiClient;
            if (mdiClient != null)
            {
                break;
            }
        }
        return mdiClient;
    }

    /// <summary>
    /// Raises OnToolClicked with the tool key; for the recent-projects list the second argument is
    /// the clicked item's text, for every other tool it is null.
    /// </summary>
    private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
    {
        object param = null;
        if (e.Tool.Key == "ListRecentProjects")
        {
            param = e.ListToolItem.Text;
        }
        if (this.OnToolClicked != null)
        {
            this.OnToolClicked(e.Tool.Key, param);
        }
    }

    /// <summary>
    /// Subscribers get the closing tab's form as sender, and then the close is always cancelled, so
    /// the manager never closes a tab by itself.
    /// </summary>
    private void ultraTabbedMdiManager1_TabClosing(object sender, CancelableMdiTabEventArgs e)
    {
        if (this.OnDocumentClosed != null)
        {
            this.OnDocumentClosed(e.Tab.Form, null);
        }
        e.Cancel = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the toolbar dock areas, the dock manager with its four unpinned tab
    /// areas and auto-hide control, and the status bar. Toolbars dock within this form, and
    /// ToolClick is wired here. Initialization and layout stay suspended until everything is added.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
        _FormBase_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
        ultraToolbarsManager1 = new UltraToolbarsManager(components);
        _FormBase_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
        _FormBase_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
        _FormBase_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
        ultraDockManager1 = new UltraDockManager(components);
        _Sym3BaseFormUnpinnedTabAreaLeft = new UnpinnedTabArea();
        _Sym3BaseFormUnpinnedTabAreaRight = new UnpinnedTabArea();
        _Sym3BaseFormUnpinnedTabAreaTop = new UnpinnedTabArea();
        _Sym3BaseFormUnpinnedTabAreaBottom = new UnpinnedTabArea();
        _Sym3BaseFormAutoHideControl = new AutoHideControl();
        ultraStatusBar1 = new UltraStatusBar();
        ((System.ComponentModel.ISupportInitialize)ultraToolbarsManager1).BeginInit();
        ((System.ComponentModel.ISupportInitialize)ultraDockManager1).BeginInit();
        ((System.ComponentModel.ISupportInitialize)ultraStatusBar1).BeginInit();
        ((Control)(object)this).SuspendLayout();
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Left).AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Left).BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
        _FormBase_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Left).ForeColor = System.Drawing.SystemColors.ControlText;
        _FormBase_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 4;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Left).Location = new System.Drawing.Point(0, 28);
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Left).Name = "_FormBase_Toolbars_Dock_Area_Left";
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Left).Size = new System.Drawing.Size(4, 327);
        _FormBase_Toolbars_Dock_Area_Left.ToolbarsManager = ultraToolbarsManager1;
        ultraToolbarsManager1.DesignerFlags = 1;
        ultraToolbarsManager1.DockWithinContainer = this;
        ultraToolbarsManager1.DockWithinContainerBaseType = typeof(Form);
        ultraToolbarsManager1.FormDisplayStyle = FormDisplayStyle.Standard;
        ultraToolbarsManager1.ToolClick += ultraToolbarsManager1_ToolClick;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Right).AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Right).BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
        _FormBase_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Right).ForeColor = System.Drawing.SystemColors.ControlText;
        _FormBase_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 4;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Right).Location = new System.Drawing.Point(558, 28);
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Right).Name = "_FormBase_Toolbars_Dock_Area_Right";
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Right).Size = new System.Drawing.Size(4, 327);
        _FormBase_Toolbars_Dock_Area_Right.ToolbarsManager = ultraToolbarsManager1;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Top).AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Top).BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
        _FormBase_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Top).ForeColor = System.Drawing.SystemColors.ControlText;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Top).Location = new System.Drawing.Point(0, 0);
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Top).Name = "_FormBase_Toolbars_Dock_Area_Top";
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Top).Size = new System.Drawing.Size(562, 28);
        _FormBase_Toolbars_Dock_Area_Top.ToolbarsManager = ultraToolbarsManager1;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom).AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom).BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
        _FormBase_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom).ForeColor = System.Drawing.SystemColors.ControlText;
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom).Location = new System.Drawing.Point(0, 355);
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom).Name = "_FormBase_Toolbars_Dock_Area_Bottom";
        ((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom).Size = new System.Drawing.Size(562, 0);
        _FormBase_Toolbars_Dock_Area_Bottom.ToolbarsManager = ultraToolbarsManager1;
        ultraDockManager1.CaptionStyle = CaptionStyle.Office2007;
        ultraDockManager1.CompressUnpinnedTabs = false;
        ultraDockManager1.DragWindowStyle = DragWindowStyle.LayeredWithIndicators;
        ultraDockManager1.HostControl = this;
        ultraDockManager1.ShowMenuButton = DefaultableBoolean.True;
        appearance.BorderColor = System.Drawing.SystemColors.ControlDark;
        ultraDockManager1.SplitterBarAppearance = appearance;
        ultraDockManager1.SplitterBarWidth = 4;
        ultraDockManager1.WindowStyle = WindowStyle.Office2007;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft).Dock = DockStyle.Left;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft).Location = new System.Drawing.Point(4, 28);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft).Name = "_Sym3BaseFormUnpinnedTabAreaLeft";
        ((Infragistics.Win.ManagedContainerControlBase)_Sym3BaseFormUnpinnedTabAreaLeft).Owner = ultraDockManager1;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft).Size = new System.Drawing.Size(0, 327);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft).TabIndex = 6;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight).Dock = DockStyle.Right;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight).Location = new System.Drawing.Point(558, 28);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight).Name = "_Sym3BaseFormUnpinnedTabAreaRight";
        ((Infragistics.Win.ManagedContainerControlBase)_Sym3BaseFormUnpinnedTabAreaRight).Owner = ultraDockManager1;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight).Size = new System.Drawing.Size(0, 327);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight).TabIndex = 7;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop).Dock = DockStyle.Top;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop).Location = new System.Drawing.Point(4, 28);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop).Name = "_Sym3BaseFormUnpinnedTabAreaTop";
        ((Infragistics.Win.ManagedContainerControlBase)_Sym3BaseFormUnpinnedTabAreaTop).Owner = ultraDockManager1;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop).Size = new System.Drawing.Size(554, 0);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop).TabIndex = 8;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom).Dock = DockStyle.Bottom;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom).Location = new System.Drawing.Point(4, 355);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom).Name = "_Sym3BaseFormUnpinnedTabAreaBottom";
        ((Infragistics.Win.ManagedContainerControlBase)_Sym3BaseFormUnpinnedTabAreaBottom).Owner = ultraDockManager1;
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom).Size = new System.Drawing.Size(554, 0);
        ((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom).TabIndex = 9;
        ((Control)(object)_Sym3BaseFormAutoHideControl).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        ((Control)(object)_Sym3BaseFormAutoHideControl).Location = new System.Drawing.Point(0, 0);
        ((Control)(object)_Sym3BaseFormAutoHideControl).Name = "_Sym3BaseFormAutoHideControl";
        ((Infragistics.Win.ManagedContainerControlBase)_Sym3BaseFormAutoHideControl).Owner = ultraDockManager1;
        ((Control)(object)_Sym3BaseFormAutoHideControl).Size = new System.Drawing.Size(0, 0);
        ((Control)(object)_Sym3BaseFormAutoHideControl).TabIndex = 10;
        ((Control)(object)ultraStatusBar1).Location = new System.Drawing.Point(0, 355);
        ((Control)(object)ultraStatusBar1).Name = "ultraStatusBar1";
        ((Control)(object)ultraStatusBar1).Size = new System.Drawing.Size(562, 23);
        ((Control)(object)ultraStatusBar1).TabIndex = 15;
        ((Control)(object)ultraStatusBar1).Text = "Ready";
        ultraStatusBar1.ViewStyle = Infragistics.Win.UltraWinStatusBar.ViewStyle.Office2007;
        base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.ClientSize = new System.Drawing.Size(562, 378);
        ((Control)(object)this).Controls.Add((Control)(object)_Sym3BaseFormAutoHideControl);
        ((Control)(object)this).Controls.Add((Control)(object)_Sym3BaseFormUnpinnedTabAreaBottom);
        ((Control)(object)this).Controls.Add((Control)(object)_Sym3BaseFormUnpinnedTabAreaTop);
        ((Control)(object)this).Controls.Add((Control)(object)_Sym3BaseFormUnpinnedTabAreaRight);
        ((Control)(object)this).Controls.Add((Control)(object)_Sym3BaseFormUnpinnedTabAreaLeft);
        ((Control)(object)this).Controls.Add((Control)(object)_FormBase_Toolbars_Dock_Area_Left);
        ((Control)(object)this).Controls.Add((Control)(object)_FormBase_Toolbars_Dock_Area_Right);
        ((Control)(object)this).Controls.Add((Control)(object)_FormBase_Toolbars_Dock_Area_Top);
        ((Control)(object)this).Controls.Add((Control)(object)_FormBase_Toolbars_Dock_Area_Bottom);
        ((Control)(object)this).Controls.Add((Control)(object)ultraStatusBar1);
        ((Form)this).Name = "FormApplication";
        ((Control)(object)this).Text = "FormBase";
        ((System.ComponentModel.ISupportInitialize)ultraToolbarsManager1).EndInit();
        ((System.ComponentModel.ISupportInitialize)ultraDockManager1).EndInit();
        ((System.ComponentModel.ISupportInitialize)ultraStatusBar1).EndInit();
        ((Control)(object)this).ResumeLayout(performLayout: false);
    }
}
