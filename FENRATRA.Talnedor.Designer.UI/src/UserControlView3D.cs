/*
 * Hosts a 3D view panel under an Infragistics toolbar and turns toolbar clicks into camera moves,
 * screenshots, a dock/undock request and editor flag changes. The constructor looks up the toolbar
 * tools by key, creates the screenshot helper and subscribes to editor property changes so the
 * state buttons follow edits made elsewhere. In experimental mode it also shows a status bar
 * filled from the panel's coordinate and pick events. Camera buttons and background-color changes
 * act on the IView3D set through View3D, and equipment picks read the project given to
 * AttachProject, so both must be supplied before those features are used.
 */
using FENRATRA.Talnedor.UI;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Designer.UI
{
  /// <summary>
  /// Summary description for UserControlView3D.
  /// </summary>
  public class UserControlView3D : UserControl, IProjectable, IView3DHostControl
  {
    #region Member variables
    /// <summary>
    /// Set only through the View3D property, which also passes it to the panel; the camera cases in
    /// ToolClick use it directly.
    /// </summary>
    private IView3D m_view3D = null;
    /// <summary>
    /// May stay null; the constructor then hides the toolbar, and the edit-mode and drop-in-middle
    /// buttons write to it.
    /// </summary>
    private ISym3BaseEditor m_editor = null;
    private ISym3Project m_project = null;
    /// <summary>
    /// Picks the dock/undock caption and icon in UpdateToolbar.
    /// </summary>
    private bool m_isFloating = false;
    private UltraToolbarsManager ultraToolbarsManager1;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    #endregion
    #region Construction
    public UserControlView3D(ISym3BaseEditor editor)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Short-circuit evaluation means editor.Application is read only when an editor exists.
      if(editor == null || !editor.Application.IsLicensed)
      {
        // If no editor passed or not licensed, disable all design functions via the toolbar.
        ultraToolbarsManager1.Visible = false;
      }
      // In the designer, stop after InitializeComponent so no tool lookups or event wiring run.
      if(DesignMode)
      {
        return;
      }
      // These keys must match those registered with the manager in InitializeComponent; the fields
      // get the manager's tools, not the same-named locals created there.
      popupColorPickerBackground = (ultraToolbarsManager1.Tools["PopupColorPickerBackground"] as PopupColorPickerTool);
      popupColorPickerBackground.ToolValueChanged += new ToolEventHandler(popupColorPickerTool_ToolValueChanged);
      stateButtonEditMode = (ultraToolbarsManager1.Tools["ButtonEditMode"] as StateButtonTool);
      stateButtonDropInMiddle = (ultraToolbarsManager1.Tools["buttondropproductinmiddle"] as StateButtonTool);
      // The localized text replaces the caption set in InitializeComponent.
      stateButtonDropInMiddle.SharedPropsInternal.Caption = LanguageService.Instance["AlwaysDropProductInMiddle"];

      // Screenshots capture the fill panel; the ToolClick screenshot cases go through this
      // handler.
      printableControl = new FENRATRA.UI.PrintableControlHandler(this.UserControlView3D_Fill_Panel, false);
      // IsFloating is still false here, so the button starts as "Float View" with the unpin icon.
      UpdateToolbar();

      m_editor = editor;
      // The panel receives the editor even when it is null.
      panelView3D1.Editor = editor;
      if(m_editor != null)
      {
        // Only the EditMode3D and AlwaysDropProductInMiddle properties are handled; the null
        // checks cover tools that were not found.
        m_editor.PropertyChanged += (s, e) =>
                                    {
                                      if(e.PropertyName == "EditMode3D")
                                      {
                                        if(stateButtonEditMode != null)
                                        {
                                          stateButtonEditMode.Checked = m_editor.EditMode3D;
                                        }
                                      }
                                      else if(e.PropertyName == "AlwaysDropProductInMiddle")
                                      {
                                        if(stateButtonDropInMiddle != null)
                                        {
                                          stateButtonDropInMiddle.Checked = m_editor.AlwaysDropProductInMiddle;
                                        }
                                      }
                                    };
      }

      // The status bar overlaps the bottom of the anchored 3D panel, so the panel is shortened by
      // its height, e.g. 345 - 23 = 322 pixels.
      if(EditorSettingsManager.Instance.ExperimentalMode)
      {
        ultraStatusBar1.Visible = true;
        panelView3D1.Size = new System.Drawing.Size(panelView3D1.Size.Width, panelView3D1.Size.Height - ultraStatusBar1.Size.Height);
        // A value of -1 clears the text. Panel 0 shows the 2D point, and panel 2 shows world and
        // local coordinates together.
        panelView3D1.CoordinatesUpdated += (x, y, wx, wy, wz, cx, cy, cz) =>
                                           {
                                             if(x == -1)
                                             {
                                               ultraStatusBar1.Panels[0].Text = "";
                                             }
                                             else
                                             {
                                               ultraStatusBar1.Panels[0].Text = "2D: x=" + x + ", y=" + y;
                                             }
                                             if(wx == -1.0)
                                             {
                                               ultraStatusBar1.Panels[2].Text = "";
                                             }
                                             else
                                             {
                                               // Each value gets two decimals, e.g. 1.5 becomes
                                               // "1.50".
                                               string t = string.Format("3D World: x={0:0.00}, y={1:0.00}, z={2:0.00} | 3D local: x={3:0.00}, y={4:0.00}, z={5:0.00}", wx, wy, wz, cx, cy, cz);
                                               ultraStatusBar1.Panels[2].Text = t;
                                             }
                                           };
        // Only the name is used; the second argument is ignored.
        panelView3D1.EquipmentPicked += (n, t) =>
                                       {
                                         UpdatePickedEquipmentName(n);
                                       };
      }
    }

    /// <summary>
    /// Updates the ultraStatusBar with the name of the equipment object that was clicked
    /// (and its identifier when the equipment is found in the project).
    /// </summary>
    /// <param name="name">The name of the Equipment object</param>
    private void UpdatePickedEquipmentName(string name)
    {
      // Does nothing outside experimental mode, matching the constructor, which wires the event
      // only in that mode.
      if(EditorSettingsManager.Instance.ExperimentalMode)
      {
        if(InvokeRequired)
        {
          // Called again on the UI thread, where InvokeRequired is false, so the else branch runs
          // there.
          BeginInvoke(new Action<string>(UpdatePickedEquipmentName), new object[] { name });
        }
        else
        {
          // Needs an attached project. When the lookup gives no IBaseEquipment, panel 1 shows the
          // bare name.
          IBaseEquipment eq = m_project.Equipment.Get(name) as IBaseEquipment;
          if(eq != null)
          {
            ultraStatusBar1.Panels[1].Text = name + " (" + eq.Identifier + ")";
          }
          else
          {
            ultraStatusBar1.Panels[1].Text = name;
          }
        }
      }
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets or sets the managed IView3D instance this UserControl wraps.
    /// </summary>
    public IView3D View3D
    {
      get { return m_view3D; }
      set
      {
        // Stores the view and passes it to the panel. The color picker is then set to the view's
        // current background so the toolbar matches it.
        m_view3D = value;
        panelView3D1.View3D = value;
        if(m_view3D != null)
        {    // Need to update the toolbar button color to that of the View3D current color.
          (ultraToolbarsManager1.Tools["PopupColorPickerBackground"] as PopupColorPickerTool).SelectedColor = m_view3D.BackgroundColor;
        }
      }
    }

    public void FocusPanelView3D()
    {
      panelView3D1.Focus();
    }

    /// <summary>
    /// Raised by DockUndock when the dock/undock button is clicked; the handler decides what
    /// docking means.
    /// </summary>
    public event EventHandler OnDetach;
    public bool IsFloating
    {
      get { return m_isFloating; }
      set
      {
        // Refreshes the dock/undock button right away so its caption and icon follow the flag.
        m_isFloating = value;
        UpdateToolbar();
      }
    }
    /// <summary>
    /// Assigned in the constructor and left null when it returns early in design mode.
    /// </summary>
    PopupColorPickerTool popupColorPickerBackground;
    StateButtonTool stateButtonEditMode;
    StateButtonTool stateButtonDropInMiddle;
    #endregion
    #region Methods
    private UltraToolbarsDockArea _UserControlView3D_Toolbars_Dock_Area_Left;
    private UltraToolbarsDockArea _UserControlView3D_Toolbars_Dock_Area_Right;
    private UltraToolbarsDockArea _UserControlView3D_Toolbars_Dock_Area_Top;
    private UltraToolbarsDockArea _UserControlView3D_Toolbars_Dock_Area_Bottom;
    private Panel UserControlView3D_Fill_Panel;
    private DesignerPanelView3D panelView3D1;
    private Panel panel1;
    private FENRATRA.UI.AwesomePanel awesomePanel1;
    private PictureBox pictureBox1;
    private Label labelView3DDisabled;
    private Infragistics.Win.UltraWinStatusBar.UltraStatusBar ultraStatusBar1;
    /// <summary>
    /// Shows or hides the whole toolbar; the constructor and AttachProject may also hide it.
    /// </summary>
    public bool ToolbarIsVisible
    {
      get { return ultraToolbarsManager1.Visible; }
      set { ultraToolbarsManager1.Visible = value; }
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Builds a new Appearance on each call and sets caption and icon from IsFloating: floating
    /// shows "Dock View" with the pin icon.
    /// </summary>
    private void UpdateToolbar()
    {
      ButtonTool buttonDockUndock = ultraToolbarsManager1.Tools["ButtonDockUndock"] as ButtonTool;
      Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
      if(IsFloating)
      {
        buttonDockUndock.SharedPropsInternal.Caption = "Dock View";
        appearance.Image = FENRATRA.Talnedor.UI.Properties.Resources.Talnedor_Pin_16;
      }
      else
      {
        buttonDockUndock.SharedPropsInternal.Caption = "Float View";
        appearance.Image = FENRATRA.Talnedor.UI.Properties.Resources.Talnedor_Unpin_16;
      }
      buttonDockUndock.SharedPropsInternal.AppearancesSmall.Appearance = appearance;
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The 3D panel is disposed explicitly before the container, and only when components exists.
      if(disposing && (components != null))
      {
        panelView3D1.Dispose();
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanelInfo = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanelCameraPosition = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusBarWorldCoords = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      UltraToolbar ultraToolbar1 = new UltraToolbar("UltraToolbar1");
      ButtonTool buttonTool1 = new ButtonTool("ButtonRotateLeft");
      ButtonTool buttonTool2 = new ButtonTool("ButtonRotateRight");
      ButtonTool buttonTool3 = new ButtonTool("ButtonRotateUp");
      ButtonTool buttonTool4 = new ButtonTool("ButtonRotateDown");
      ButtonTool buttonTool5 = new ButtonTool("ButtonMoveForward");
      ButtonTool buttonTool6 = new ButtonTool("ButtonMoveBackward");
      ButtonTool buttonTool7 = new ButtonTool("ButtonMoveLeft");
      ButtonTool buttonTool8 = new ButtonTool("ButtonMoveRight");
      ButtonTool buttonTool9 = new ButtonTool("ButtonMoveUp");
      ButtonTool buttonTool10 = new ButtonTool("ButtonMoveDown");
      ButtonTool buttonTool11 = new ButtonTool("ButtonZoomIn");
      ButtonTool buttonTool12 = new ButtonTool("ButtonZoomOut");
      PopupMenuTool popupMenuToolScreenshot = new PopupMenuTool("PopupMenuScreenshot");
      PopupColorPickerTool popupColorPickerBackground = new PopupColorPickerTool("PopupColorPickerBackground");
      ButtonTool buttonDockUndock = new ButtonTool("ButtonDockUndock");
      StateButtonTool stateButtonSelectMode = new StateButtonTool("ButtonSelectMode", "");
      StateButtonTool stateButtonEditMode = new StateButtonTool("ButtonEditMode", "");
      PopupMenuTool popupMenuToolOptions = new PopupMenuTool("Options");
      ButtonTool buttonTool26 = new ButtonTool("ButtonRotateLeft");
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlView3D));
      ButtonTool buttonTool27 = new ButtonTool("ButtonRotateRight");
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool28 = new ButtonTool("ButtonRotateUp");
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool29 = new ButtonTool("ButtonRotateDown");
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool30 = new ButtonTool("ButtonMoveForward");
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool31 = new ButtonTool("ButtonMoveBackward");
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool32 = new ButtonTool("ButtonMoveLeft");
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool33 = new ButtonTool("ButtonMoveRight");
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool34 = new ButtonTool("ButtonMoveUp");
      Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool35 = new ButtonTool("ButtonMoveDown");
      Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool36 = new ButtonTool("ButtonZoomIn");
      Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool37 = new ButtonTool("ButtonZoomOut");
      Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
      PopupMenuTool popupMenuToolScreenshot1 = new PopupMenuTool("PopupMenuScreenshot");
      Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
      ButtonTool buttonToolScreenshotClipboard = new ButtonTool("ButtonScreenshotToClipboard");
      ButtonTool buttonToolScreenshotFile = new ButtonTool("ButtonScreenshotToFile");
      ButtonTool buttonTool42 = new ButtonTool("ButtonScreenshotToClipboard");
      ButtonTool buttonTool43 = new ButtonTool("ButtonScreenshotToFile");
      ButtonTool buttonTool44 = new ButtonTool("ButtonDockUndock");
      Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
      ButtonTool buttonTool45 = new ButtonTool("ButtonCloseView");
      Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
      PopupColorPickerTool popupColorPickerBackground1 = new PopupColorPickerTool("PopupColorPickerBackground");
      LabelTool labelTool2 = new LabelTool("Background Color");
      StateButtonTool stateButtonSelectMode1 = new StateButtonTool("ButtonSelectMode", "");
      Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
      StateButtonTool stateButtonEditMode1 = new StateButtonTool("ButtonEditMode", "");
      Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
      PopupMenuTool popupMenuToolOptions1 = new PopupMenuTool("Options");
      Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
      StateButtonTool stateButtonDropInMiddle1 = new StateButtonTool("buttondropproductinmiddle", "");
      StateButtonTool stateButtonDropInMiddle2 = new StateButtonTool("buttondropproductinmiddle", "");
      this.UserControlView3D_Fill_Panel = new System.Windows.Forms.Panel();
      this.ultraStatusBar1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
      this.panel1 = new System.Windows.Forms.Panel();
      this.awesomePanel1 = new FENRATRA.UI.AwesomePanel(this.components);
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.labelView3DDisabled = new System.Windows.Forms.Label();
      this.panelView3D1 = new FENRATRA.Talnedor.Designer.UI.DesignerPanelView3D();
      this._UserControlView3D_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
      this._UserControlView3D_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._UserControlView3D_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._UserControlView3D_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this.UserControlView3D_Fill_Panel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar1)).BeginInit();
      this.panel1.SuspendLayout();
      this.awesomePanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
      this.SuspendLayout();
      // 
      // UserControlView3D_Fill_Panel
      // 
      this.UserControlView3D_Fill_Panel.Controls.Add(this.ultraStatusBar1);
      this.UserControlView3D_Fill_Panel.Controls.Add(this.panel1);
      this.UserControlView3D_Fill_Panel.Controls.Add(this.panelView3D1);
      this.UserControlView3D_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
      this.UserControlView3D_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.UserControlView3D_Fill_Panel.Location = new System.Drawing.Point(0, 23);
      this.UserControlView3D_Fill_Panel.Name = "UserControlView3D_Fill_Panel";
      this.UserControlView3D_Fill_Panel.Size = new System.Drawing.Size(691, 344);
      this.UserControlView3D_Fill_Panel.TabIndex = 0;
      // 
      // ultraStatusBar1
      // 
      appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(199)))), ((int)(((byte)(216)))));
      appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.None;
      this.ultraStatusBar1.Appearance = appearance1;
      this.ultraStatusBar1.Location = new System.Drawing.Point(0, 321);
      this.ultraStatusBar1.Name = "ultraStatusBar1";
      ultraStatusPanelCameraPosition.Width = 340;
      ultraStatusBarWorldCoords.Width = 400;
      this.ultraStatusBar1.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanelInfo,
            ultraStatusPanelCameraPosition,
            ultraStatusBarWorldCoords});
      this.ultraStatusBar1.Size = new System.Drawing.Size(691, 23);
      this.ultraStatusBar1.TabIndex = 2;
      this.ultraStatusBar1.Text = "ultraStatusBar1";
      this.ultraStatusBar1.Visible = false;
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.Color.LightGray;
      this.panel1.Controls.Add(this.awesomePanel1);
      this.panel1.Location = new System.Drawing.Point(161, 126);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(406, 156);
      this.panel1.TabIndex = 1;
      this.panel1.Visible = false;
      // 
      // awesomePanel1
      // 
      this.awesomePanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.awesomePanel1.Antialias = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      this.awesomePanel1.BackColor = System.Drawing.Color.Transparent;
      this.awesomePanel1.BackgroundImageEx = null;
      this.awesomePanel1.BackgroundImageWrap = FENRATRA.UI.AwesomePanelImageMode.Tile;
      this.awesomePanel1.BorderColor = System.Drawing.Color.Gray;
      this.awesomePanel1.BorderWidth = ((uint)(1u));
      this.awesomePanel1.Controls.Add(this.pictureBox1);
      this.awesomePanel1.Controls.Add(this.labelView3DDisabled);
      this.awesomePanel1.FirstColor = System.Drawing.Color.WhiteSmoke;
      this.awesomePanel1.HatchColor = System.Drawing.Color.White;
      this.awesomePanel1.Location = new System.Drawing.Point(86, 51);
      this.awesomePanel1.Name = "awesomePanel1";
      this.awesomePanel1.Radius = ((uint)(8u));
      this.awesomePanel1.SecondColor = System.Drawing.Color.White;
      this.awesomePanel1.ShadowColor = System.Drawing.Color.Black;
      this.awesomePanel1.ShadowDistance = ((uint)(0u));
      this.awesomePanel1.Size = new System.Drawing.Size(235, 55);
      this.awesomePanel1.TabIndex = 3;
      // 
      // pictureBox1
      // 
      this.pictureBox1.BackgroundImage = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Disable3D_32;
      this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.pictureBox1.Location = new System.Drawing.Point(34, 9);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(36, 36);
      this.pictureBox1.TabIndex = 2;
      this.pictureBox1.TabStop = false;
      // 
      // labelView3DDisabled
      // 
      this.labelView3DDisabled.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.labelView3DDisabled.AutoSize = true;
      this.labelView3DDisabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelView3DDisabled.ForeColor = System.Drawing.Color.DimGray;
      this.labelView3DDisabled.Location = new System.Drawing.Point(108, 21);
      this.labelView3DDisabled.Name = "labelView3DDisabled";
      this.labelView3DDisabled.Size = new System.Drawing.Size(73, 13);
      this.labelView3DDisabled.TabIndex = 1;
      this.labelView3DDisabled.Text = "3D is disabled";
      // 
      // panelView3D1
      // 
      this.panelView3D1.AllowDrop = true;
      this.panelView3D1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panelView3D1.Editor = null;
      this.panelView3D1.IsContextualMenuDisabled = false;
      this.panelView3D1.Location = new System.Drawing.Point(0, 0);
      this.panelView3D1.Margin = new System.Windows.Forms.Padding(0);
      this.panelView3D1.Name = "panelView3D1";
      this.panelView3D1.SelectionByBoxMode = false;
      this.panelView3D1.Size = new System.Drawing.Size(691, 345);
      this.panelView3D1.TabIndex = 0;
      this.panelView3D1.View3D = null;
      // 
      // _UserControlView3D_Toolbars_Dock_Area_Left
      // 
      this._UserControlView3D_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._UserControlView3D_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
      this._UserControlView3D_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
      this._UserControlView3D_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
      this._UserControlView3D_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 23);
      this._UserControlView3D_Toolbars_Dock_Area_Left.Name = "_UserControlView3D_Toolbars_Dock_Area_Left";
      this._UserControlView3D_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 344);
      this._UserControlView3D_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
      // 
      // ultraToolbarsManager1
      // 
      appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(199)))), ((int)(((byte)(216)))));
      appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(199)))), ((int)(((byte)(216)))));
      appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.None;
      this.ultraToolbarsManager1.Appearance = appearance2;
      this.ultraToolbarsManager1.DesignerFlags = 1;
      this.ultraToolbarsManager1.DockWithinContainer = this;
      this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
      this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2007;
      ultraToolbar1.DockedColumn = 0;
      ultraToolbar1.DockedRow = 0;
      ultraToolbar1.IsMainMenuBar = true;
      buttonTool1.InstanceProps.IsFirstInGroup = true;
      buttonTool5.InstanceProps.IsFirstInGroup = true;
      buttonTool11.InstanceProps.IsFirstInGroup = true;
      popupMenuToolScreenshot.InstanceProps.IsFirstInGroup = true;
      popupColorPickerBackground.InstanceProps.IsFirstInGroup = true;
      buttonDockUndock.InstanceProps.IsFirstInGroup = true;
      stateButtonSelectMode.InstanceProps.IsFirstInGroup = true;
      popupMenuToolOptions.InstanceProps.IsFirstInGroup = true;
      ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            popupMenuToolScreenshot,
            popupColorPickerBackground,
            buttonDockUndock,
            stateButtonSelectMode,
            stateButtonEditMode,
            popupMenuToolOptions});
      ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
      ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
      ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
      ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
      ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
      ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
      ultraToolbar1.Settings.BorderStyleDocked = Infragistics.Win.UIElementBorderStyle.None;
      ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
      ultraToolbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
      ultraToolbar1.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
      ultraToolbar1.Text = "UltraToolbar1";
      this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
      appearance3.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance11.Image", 16, 16);
      buttonTool26.SharedPropsInternal.AppearancesSmall.Appearance = appearance3;
      buttonTool26.SharedPropsInternal.Caption = "Rotate Left";
      buttonTool26.SharedPropsInternal.Visible = false;
      appearance4.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance12.Image", 16, 16);
      buttonTool27.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
      buttonTool27.SharedPropsInternal.Caption = "Rotate Right";
      buttonTool27.SharedPropsInternal.Visible = false;
      appearance5.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance13.Image", 16, 16);
      buttonTool28.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
      buttonTool28.SharedPropsInternal.Caption = "Rotate Up";
      buttonTool28.SharedPropsInternal.Visible = false;
      appearance6.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance14.Image", 16, 16);
      buttonTool29.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
      buttonTool29.SharedPropsInternal.Caption = "Rotate Down";
      buttonTool29.SharedPropsInternal.Visible = false;
      appearance7.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance15.Image", 16, 16);
      buttonTool30.SharedPropsInternal.AppearancesSmall.Appearance = appearance7;
      buttonTool30.SharedPropsInternal.Caption = "Move Forward";
      buttonTool30.SharedPropsInternal.Visible = false;
      appearance8.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance16.Image", 16, 16);
      buttonTool31.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
      buttonTool31.SharedPropsInternal.Caption = "Move Backward";
      buttonTool31.SharedPropsInternal.Visible = false;
      appearance9.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance17.Image", 16, 16);
      buttonTool32.SharedPropsInternal.AppearancesSmall.Appearance = appearance9;
      buttonTool32.SharedPropsInternal.Caption = "Move Left";
      buttonTool32.SharedPropsInternal.Visible = false;
      appearance10.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance18.Image", 16, 16);
      buttonTool33.SharedPropsInternal.AppearancesSmall.Appearance = appearance10;
      buttonTool33.SharedPropsInternal.Caption = "Move Right";
      buttonTool33.SharedPropsInternal.Visible = false;
      appearance11.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance19.Image", 16, 16);
      buttonTool34.SharedPropsInternal.AppearancesSmall.Appearance = appearance11;
      buttonTool34.SharedPropsInternal.Caption = "Move Up";
      buttonTool34.SharedPropsInternal.Visible = false;
      appearance12.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance20.Image", 16, 16);
      buttonTool35.SharedPropsInternal.AppearancesSmall.Appearance = appearance12;
      buttonTool35.SharedPropsInternal.Caption = "Move Down";
      buttonTool35.SharedPropsInternal.Visible = false;
      appearance13.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance21.Image", 16, 16);
      buttonTool36.SharedPropsInternal.AppearancesSmall.Appearance = appearance13;
      buttonTool36.SharedPropsInternal.Caption = "Zoom In";
      appearance14.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance22.Image", 16, 16);
      buttonTool37.SharedPropsInternal.AppearancesSmall.Appearance = appearance14;
      buttonTool37.SharedPropsInternal.Caption = "Zoom Out";
      appearance15.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance23.Image", 16, 16);
      popupMenuToolScreenshot1.SharedPropsInternal.AppearancesSmall.Appearance = appearance15;
      popupMenuToolScreenshot1.SharedPropsInternal.Caption = "Screenshot";
      popupMenuToolScreenshot1.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
      popupMenuToolScreenshot1.SharedPropsInternal.Visible = false;
      popupMenuToolScreenshot1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonToolScreenshotClipboard,
            buttonToolScreenshotFile});
      buttonTool42.SharedPropsInternal.Caption = "To clipboard";
      buttonTool43.SharedPropsInternal.Caption = "To file...";
      appearance16.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance25.Image", 16, 16);
      buttonTool44.SharedPropsInternal.AppearancesSmall.Appearance = appearance16;
      buttonTool44.SharedPropsInternal.Caption = "Dock/Undock view";
      buttonTool44.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.DefaultForToolType;
      appearance17.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance24.Image", 16, 16);
      buttonTool45.SharedPropsInternal.AppearancesSmall.Appearance = appearance17;
      buttonTool45.SharedPropsInternal.Caption = "Close view";
      popupColorPickerBackground1.SharedPropsInternal.Caption = "Background Color";
      popupColorPickerBackground1.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.DefaultForToolType;
      labelTool2.SharedPropsInternal.Caption = "Background Color";
      labelTool2.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
      appearance18.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlView3D.appearance27.Image", 16, 16);
      stateButtonSelectMode1.SharedPropsInternal.AppearancesSmall.Appearance = appearance18;
      stateButtonSelectMode1.SharedPropsInternal.Caption = "Select Mode";
      appearance19.Image = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Move32;
      stateButtonEditMode1.SharedPropsInternal.AppearancesLarge.Appearance = appearance19;
      appearance20.Image = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Move16;
      stateButtonEditMode1.SharedPropsInternal.AppearancesSmall.Appearance = appearance20;
      stateButtonEditMode1.SharedPropsInternal.Caption = "Edit Mode";
      appearance21.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(199)))), ((int)(((byte)(216)))));
      appearance21.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(199)))), ((int)(((byte)(216)))));
      popupMenuToolOptions1.Settings.Appearance = appearance21;
      popupMenuToolOptions1.Settings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
      popupMenuToolOptions1.SharedPropsInternal.Caption = "Options";
      stateButtonDropInMiddle1.Checked = true;
      stateButtonDropInMiddle1.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayCheckmark;
      popupMenuToolOptions1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonDropInMiddle1});
      stateButtonDropInMiddle2.Checked = true;
      stateButtonDropInMiddle2.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayCheckmark;
      stateButtonDropInMiddle2.SharedPropsInternal.Caption = "Always drop product on center line";
      this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool26,
            buttonTool27,
            buttonTool28,
            buttonTool29,
            buttonTool30,
            buttonTool31,
            buttonTool32,
            buttonTool33,
            buttonTool34,
            buttonTool35,
            buttonTool36,
            buttonTool37,
            popupMenuToolScreenshot1,
            buttonTool42,
            buttonTool43,
            buttonTool44,
            buttonTool45,
            popupColorPickerBackground1,
            labelTool2,
            stateButtonSelectMode1,
            stateButtonEditMode1,
            popupMenuToolOptions1,
            stateButtonDropInMiddle2});
      this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
      // 
      // _UserControlView3D_Toolbars_Dock_Area_Right
      // 
      this._UserControlView3D_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._UserControlView3D_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
      this._UserControlView3D_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
      this._UserControlView3D_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
      this._UserControlView3D_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(691, 23);
      this._UserControlView3D_Toolbars_Dock_Area_Right.Name = "_UserControlView3D_Toolbars_Dock_Area_Right";
      this._UserControlView3D_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 344);
      this._UserControlView3D_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
      // 
      // _UserControlView3D_Toolbars_Dock_Area_Top
      // 
      this._UserControlView3D_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._UserControlView3D_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
      this._UserControlView3D_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
      this._UserControlView3D_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
      this._UserControlView3D_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
      this._UserControlView3D_Toolbars_Dock_Area_Top.Name = "_UserControlView3D_Toolbars_Dock_Area_Top";
      this._UserControlView3D_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(691, 23);
      this._UserControlView3D_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
      // 
      // _UserControlView3D_Toolbars_Dock_Area_Bottom
      // 
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 367);
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.Name = "_UserControlView3D_Toolbars_Dock_Area_Bottom";
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(691, 0);
      this._UserControlView3D_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
      // 
      // UserControlView3D
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.UserControlView3D_Fill_Panel);
      this.Controls.Add(this._UserControlView3D_Toolbars_Dock_Area_Left);
      this.Controls.Add(this._UserControlView3D_Toolbars_Dock_Area_Right);
      this.Controls.Add(this._UserControlView3D_Toolbars_Dock_Area_Top);
      this.Controls.Add(this._UserControlView3D_Toolbars_Dock_Area_Bottom);
      this.Name = "UserControlView3D";
      this.Size = new System.Drawing.Size(691, 367);
      this.UserControlView3D_Fill_Panel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar1)).EndInit();
      this.panel1.ResumeLayout(false);
      this.awesomePanel1.ResumeLayout(false);
      this.awesomePanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
    #endregion // Methods

    #region Implementation of IProjectable
    /// <summary>
    /// Attach the Project to this UserControl.
    /// </summary>
    /// <param name="project">FENRATRA.IBaseProject derived interface.</param>
    /// <returns>Returns true (always).</returns>
    public bool AttachProject(FENRATRA.IBaseProject project)
    {
      m_project = project as ISym3Project;
      panelView3D1.AttachProject(project);
      // With 3D disabled, the 3D panel and toolbar are hidden and the "3D is disabled" notice
      // fills the control; DetachProject does not undo this.
      if(m_project.Is3dDisable)
      {
        panelView3D1.Visible = false;
        panel1.Dock = DockStyle.Fill;
        panel1.Visible = true;
        ultraToolbarsManager1.Visible = false;
      }
      return true; // Always return true. No need to detach first!
    }

    /// <summary>
    /// Detach the Project from this UserControl. The Project must be currently attached.
    /// </summary>
    /// <returns>Return true on success (always).</returns>
    public bool DetachProject()
    {
      // After this, equipment picks need a project to be attached again before they can look up
      // names.
      m_project = null;
      panelView3D1.DetachProject();
      return true; // Always return true.
    }
    public FENRATRA.IBaseProject BaseProject { get { return m_project; } }
    #endregion

    private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
    {
      // Lowercasing the key makes the match case-insensitive. Keys without a case, such as the
      // close-view button or the options menu, do nothing.
      switch(e.Tool.Key.ToLower())
      {
        case "buttonscreenshottoclipboard":
          printableControl.ScreenshotToClipboard();
          break;

        case "buttonscreenshottofile":
          printableControl.ScreenshotToFile();
          break;

        case "buttonrotateleft":
          // The null-conditional guards only ManagedView; m_view3D itself must already be set.
          m_view3D.ManagedView?.RotateLeft();
          break;
        case "buttonrotateright":
          m_view3D.ManagedView?.RotateRight();
          break;
        case "buttonrotateup":
          m_view3D.ManagedView?.RotateUp();
          break;
        case "buttonrotatedown":
          m_view3D.ManagedView?.RotateDown();
          break;
        case "buttonzoomin":
          m_view3D.ManagedView?.ZoomIn();
          break;
        case "buttonzoomout":
          m_view3D.ManagedView?.ZoomOut();
          break;
        case "buttonmovebackward":
          m_view3D.ManagedView?.MoveBackward();
          break;
        case "buttonmoveforward":
          m_view3D.ManagedView?.MoveForward();
          break;
        case "buttonmoveleft":
          m_view3D.ManagedView?.MoveLeft();
          break;
        case "buttonmoveright":
          m_view3D.ManagedView?.MoveRight();
          break;
        case "buttonmoveup":
          m_view3D.ManagedView?.MoveUp();
          break;
        case "buttonmovedown":
          m_view3D.ManagedView?.MoveDown();
          break;

        case "buttondockundock":
          DockUndock();
          break;

        case "buttonselectmode":
          // Reads the button's Checked state as it stands after the click.
          panelView3D1.SelectionByBoxMode = (e.Tool as StateButtonTool).Checked;
          break;

        case "buttoneditmode":
          // Uses the editor given to the constructor; the PropertyChanged handler then syncs the
          // button back.
          m_editor.EditMode3D = (e.Tool as StateButtonTool).Checked;
          break;

        case "buttondropproductinmiddle":
          m_editor.AlwaysDropProductInMiddle = (e.Tool as StateButtonTool).Checked;
          break;
      }
    }

    private void DockUndock()
    {
      // Raised only when a handler is attached.
      if(OnDetach != null)
      {
        OnDetach(this, new EventArgs());
      }
    }

    private void popupColorPickerTool_ToolValueChanged(object sender, ToolEventArgs e)
    {
      // The background color changes only when the tool is a color picker and a view with a
      // managed view is attached.
      PopupColorPickerTool popupColorPicker = (e.Tool as PopupColorPickerTool);
      if(popupColorPicker == null)
      {
        return;
      }
      if(m_view3D == null)
      {
        return;
      }
      if(m_view3D.ManagedView == null)
      {
        return;
      }

      m_view3D.BackgroundColor = popupColorPicker.SelectedColor;
    }

    /// <summary>
    /// Gets the managed IView3DControl instance this IView3DHostControl wraps.
    /// </summary>
    public IView3DControl View3DControl { get { return panelView3D1; } }

    #region Printing infrastructure
    /// <summary>
    /// Created in the constructor; remains null when the constructor returns early in design mode.
    /// </summary>
    protected FENRATRA.UI.PrintableControlHandler printableControl;
    #endregion
  }
}
