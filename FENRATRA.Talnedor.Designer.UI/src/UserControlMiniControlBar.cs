/*
 * Provides a compact toolbar that starts, pauses, resumes, stops and changes the pace of a
 * simulation, forwarding each click to the attached editor. AttachProject subscribes to the
 * project's simulation state event, and each state change runs UpdateUI, which enables buttons by
 * state and then swaps the pause or resume image and caption. UpdateUI and the click handler do
 * nothing until both an editor and a project are set. AttachProject does not refresh the buttons
 * itself, so they match the state only after the Editor setter runs or a state change arrives.
 */
using System;
using System.Windows.Forms;
using FENRATRA.Talnedor.Core;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.Designer.UI
{
	using FENRATRA.Talnedor.Designer.UI.Properties; // before the namespace FENRATRA.Resources
	/// <summary>
	/// Summary description for UserControlMiniControlBar.
	/// </summary>
	public class UserControlMiniControlBar : UserControl, FENRATRA.IProjectable
	{
		private ButtonTool buttonPauseResume;
		private ButtonTool buttonStop;
		private ButtonTool buttonTimeWarp;
		private ButtonTool buttonRunThrough;
		private ButtonTool buttonRealTime;
		private ButtonTool buttonStartNow;
		private PopupMenuTool menuStart;
		private ISym3BaseEditor _editor = null;
		private ISym3Project _project = null;
		private System.ComponentModel.IContainer components;
		private UltraToolbarsManager ultraToolbarsManager1;
		private UltraToolbarsDockArea _UserControlMiniControlBar_Toolbars_Dock_Area_Left;
		private UltraToolbarsDockArea _UserControlMiniControlBar_Toolbars_Dock_Area_Right;
		private UltraToolbarsDockArea _UserControlMiniControlBar_Toolbars_Dock_Area_Top;
		private UltraToolbarsDockArea _UserControlMiniControlBar_Toolbars_Dock_Area_Bottom;

		public UserControlMiniControlBar()
		{
			InitializeComponent();
			// Looks up the tools by the keys registered in InitializeComponent, so it must run
			// after it; "as" gives null if a key or tool type does not match.
			buttonPauseResume = this.ultraToolbarsManager1.Tools["PauseResume"] as ButtonTool;
			buttonStop = this.ultraToolbarsManager1.Tools["Stop"] as ButtonTool;
			buttonStartNow = this.ultraToolbarsManager1.Tools["Start Now"] as ButtonTool;
			menuStart = this.ultraToolbarsManager1.Tools["Start"] as PopupMenuTool;
			buttonTimeWarp = this.ultraToolbarsManager1.Tools["Time Warp"] as ButtonTool;
			buttonRealTime = this.ultraToolbarsManager1.Tools["Real Time"] as ButtonTool;
			buttonRunThrough = this.ultraToolbarsManager1.Tools["Run Through"] as ButtonTool;
		}

		/// <summary>
		/// Setting the editor refreshes the buttons right away, if a project is already attached.
		/// </summary>
		public ISym3BaseEditor Editor
		{
			get { return this._editor; }
			set { this._editor = value; this.UpdateUI(); }
		}

		private void OnProjectSimulationRunningChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
		{
			UpdateUI();
		}

		private void UpdateUI()
		{
			if (this._editor == null)
				return;
			if (this._project == null)
				return;
			switch (this._project.SimulationState)
			{
				case SimulationRunningState.NONE:
					this.menuStart.SharedProps.Enabled = true;
					this.buttonStop.SharedProps.Enabled = false;
					this.buttonTimeWarp.SharedProps.Enabled = false;
					this.buttonRealTime.SharedProps.Enabled = false;
					this.buttonRunThrough.SharedProps.Enabled = false;
					this.buttonPauseResume.SharedProps.Enabled = false;
					break;
				case SimulationRunningState.RUNNING:
					this.menuStart.SharedProps.Enabled = false;
					this.buttonStop.SharedProps.Enabled = true;
					this.buttonTimeWarp.SharedProps.Enabled = true;
					this.buttonRealTime.SharedProps.Enabled = true;
					// Run Through is offered only with at most one logical processor: a count of 1
					// enables it, a count of 2 disables it.
					this.buttonRunThrough.SharedProps.Enabled = (this._project.LogicalProcessors.Count <= 1);
					this.buttonPauseResume.SharedProps.Enabled = true;
					break;
				case SimulationRunningState.PAUSED:
					this.menuStart.SharedProps.Enabled = false;
					this.buttonStop.SharedProps.Enabled = true;
					this.buttonTimeWarp.SharedProps.Enabled = false;
					this.buttonRealTime.SharedProps.Enabled = false;
					this.buttonRunThrough.SharedProps.Enabled = false;
					this.buttonPauseResume.SharedProps.Enabled = true;
					break;
			}
			// Runs after the switch so the pause button's look follows every state, including any
			// state the switch does not list.
			this.PauseResumeUI();
		}

		private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
		{
			if (this._editor == null)
				return;
			if (this._project == null)
				return;

			// A hard cast, so the editor must implement ISym3DesignerEditor or this throws
			// InvalidCastException.
			ISym3DesignerEditor editor = (ISym3DesignerEditor) this._editor;
			if ((e.Tool.Key == "PauseResume") || (e.Tool.Key == "Stop") )
			{
				//do nothing
			}
			else
			{
				FENRATRA.IUndoManager undoManager = UndoManager.Instance;
				// Every tool except PauseResume and Stop first asks the user to confirm clearing
				// the undo history; declining returns before any action and before UpdateUI.
				if (TextManager.Current.ShowMessage(Resources.ResourceManager, MessageType.Question, true, "StringAskUndoRedoClearHistorySimulation") == MessageResult.OK)
				{
					undoManager.ResetHistory();
				}
				else
				{
					return;
				}
			}

			switch(e.Tool.Key)
			{
				case "PauseResume":
					editor.ActionPauseResumeSimulation();
					break;		
				case "Stop":
					// Declining the stop prompt returns without refreshing the buttons, since
					// nothing changed.
					if (MessageBox.Show("Are you sure you want to stop current simulation ?", "Stop", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						((ISym3DesignerEditor)this._editor).ActionStopSimulation();
					else
						return;
					break;
				case "Start Now":
					editor.ActionStartSimulation();
					break;
				case "Record":
					editor.ActionStartSimulationAndRecord();
					break;
				case "RecordAt":
					editor.ActionStartSimulationAndRecordAt();
					break;	
				case "Start at":
					editor.ActionStartSimulationAt();
					break;	
				case "Time Warp":
					// Asks for a warp two above the project's current value, for example WarpSpeed
					// 4 gives ActionTimeWarp(6).
					editor.ActionTimeWarp(this._project.WarpSpeed + 2);
					break;
				case "Real Time":
					editor.ActionRealTime();	
					break;
				case "Run Through":
					editor.ActionRunThrough();
					break;
			}

			this.UpdateUI();
		}

		private void PauseResumeUI()
		{
			// Builds a fresh Appearance on each call and assigns it to the shared props, so the
			// toolbar and menu instances of the button change together.
			Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
			if (this._project.SimulationState == SimulationRunningState.PAUSED)
			{
				appearance.Image = Resources.Talnedor_Resume_32;
				this.buttonPauseResume.SharedPropsInternal.Caption = "Resume simulation";
			}
			else
			{
				appearance.Image = Resources.Talnedor_Pause_32;
				this.buttonPauseResume.SharedPropsInternal.Caption = "Pause the current simulation";
			}
			this.buttonPauseResume.SharedPropsInternal.AppearancesLarge.Appearance = appearance;

		}
		#region IProjectable Membres
		public bool AttachProject(FENRATRA.IBaseProject project)
		{
			this._project = project as ISym3Project;
			if (this._project != null)
			{
				this._project.OnSimulationStateChanged += new SimulationStateChangedEventHandler(OnProjectSimulationRunningChanged);
				// Removing before adding keeps a single handler when AttachProject is called more
				// than once.
				this.KeyDown -= new KeyEventHandler(UserControlMiniControlBar_KeyDown);
				this.KeyDown += new KeyEventHandler(UserControlMiniControlBar_KeyDown);
			}
			return true;
		}

        private void UserControlMiniControlBar_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
			// KeyData must equal the exact combination, so Ctrl+Shift+Z or Ctrl+Shift+Y do not
			// match.
			if(e.KeyData == (System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control))
			{
				Editor?.ActionUndo();
			}
			else if(e.KeyData == (System.Windows.Forms.Keys.Y | System.Windows.Forms.Keys.Control))
			{
				Editor?.ActionRedo();
			}
		}

		public bool DetachProject()
		{
			if (this._project != null)
			{
				// Removal works with a new delegate because delegates compare by target and
				// method.
				this._project.OnSimulationStateChanged -= new SimulationStateChangedEventHandler(OnProjectSimulationRunningChanged);
			}
			this._project = null;
			return true;
		}


		public FENRATRA.IBaseProject BaseProject
		{
			get { return this._project; }
		}

		#endregion

		/// <summary>
		/// The components container owns the toolbars manager, since the manager is created with
		/// it, so disposing the container releases it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Defines each tool twice by key: once in the toolbar's NonInheritedTools or the Start
		/// menu's Tools, and once in the manager's Tools with the captions and images, which reach
		/// the other instances through SharedProps. It also wires ToolClick to the click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			UltraToolbar ultraToolbar1 = new UltraToolbar("UltraToolbar1");
			PopupMenuTool popupMenuTool1 = new PopupMenuTool("Start");
			ButtonTool buttonTool1 = new ButtonTool("PauseResume");
			ButtonTool buttonTool2 = new ButtonTool("Stop");
			ButtonTool buttonTool3 = new ButtonTool("Time Warp");
			ButtonTool buttonTool4 = new ButtonTool("Real Time");
			ButtonTool buttonTool5 = new ButtonTool("Run Through");
			PopupMenuTool popupMenuTool2 = new PopupMenuTool("Start");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool6 = new ButtonTool("Start Now");
			ButtonTool buttonTool7 = new ButtonTool("Start at");
			ButtonTool buttonTool8 = new ButtonTool("Record");
			ButtonTool buttonTool9 = new ButtonTool("RecordAt");
			ButtonTool buttonTool10 = new ButtonTool("PauseResume");
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool11 = new ButtonTool("Stop");
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool12 = new ButtonTool("Start Now");
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool13 = new ButtonTool("Time Warp");
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool14 = new ButtonTool("Real Time");
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool15 = new ButtonTool("Run Through");
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool16 = new ButtonTool("Start at");
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool17 = new ButtonTool("Record");
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool18 = new ButtonTool("RecordAt");
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
			this.ultraToolbarsManager1 = new UltraToolbarsManager(this.components);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// _UserControlMiniControlBar_Toolbars_Dock_Area_Left
			// 
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 69);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.Name = "_UserControlMiniControlBar_Toolbars_Dock_Area_Left";
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 0);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.AlwaysShowMenusExpanded = DefaultableBoolean.False;
			this.ultraToolbarsManager1.DesignerFlags = 1;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			this.ultraToolbarsManager1.Style = ToolbarStyle.Office2007;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			buttonTool3.InstanceProps.IsFirstInGroup = true;
			ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] {
				popupMenuTool1,
				buttonTool1,
				buttonTool2,
				buttonTool3,
				buttonTool4,
				buttonTool5});
			ultraToolbar1.Settings.AllowCustomize = DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockBottom = DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockLeft = DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockRight = DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockTop = DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowFloating = DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowHiding = DefaultableBoolean.False;
			ultraToolbar1.Settings.BorderStyleDocked = UIElementBorderStyle.None;
			ultraToolbar1.Settings.FillEntireRow = DefaultableBoolean.True;
			ultraToolbar1.Settings.GrabHandleStyle = GrabHandleStyle.None;
			ultraToolbar1.Settings.ToolDisplayStyle = ToolDisplayStyle.ImageAndText;
			ultraToolbar1.Text = "UltraToolbar1";
			this.ultraToolbarsManager1.Toolbars.AddRange(new UltraToolbar[] {
				ultraToolbar1});
			appearance1.Image = Resources.StartSimulation_32;
			popupMenuTool2.SharedPropsInternal.AppearancesLarge.Appearance = appearance1;
			popupMenuTool2.SharedPropsInternal.Caption = "Start simulation";
			popupMenuTool2.Tools.AddRange(new ToolBase[] {
				buttonTool6,
				buttonTool7,
				buttonTool8,
				buttonTool9});
			appearance2.Image = Resources.Talnedor_Pause_32;
			buttonTool10.SharedPropsInternal.AppearancesLarge.Appearance = appearance2;
			buttonTool10.SharedPropsInternal.Caption = "Pause";
			appearance3.Image = Resources.StopSimulation_32;
			buttonTool11.SharedPropsInternal.AppearancesLarge.Appearance = appearance3;
			buttonTool11.SharedPropsInternal.Caption = "Stop current simulation";
			appearance4.Image = Resources.StartSimulation_32;
			buttonTool12.SharedPropsInternal.AppearancesLarge.Appearance = appearance4;
			buttonTool12.SharedPropsInternal.Caption = "Start Simulation";
			appearance5.Image = Resources.TimeWarp_32;
			buttonTool13.SharedPropsInternal.AppearancesLarge.Appearance = appearance5;
			buttonTool13.SharedPropsInternal.Caption = "Time Warp";
			appearance6.Image = Resources.RealTime_32;
			buttonTool14.SharedPropsInternal.AppearancesLarge.Appearance = appearance6;
			buttonTool14.SharedPropsInternal.Caption = "Real Time";
			appearance7.Image = Resources.RunThrough_32;
			buttonTool15.SharedPropsInternal.AppearancesLarge.Appearance = appearance7;
			buttonTool15.SharedPropsInternal.Caption = "Run Through";
			appearance8.Image = Resources.Talnedor_StartAt_32;
			buttonTool16.SharedPropsInternal.AppearancesLarge.Appearance = appearance8;
			buttonTool16.SharedPropsInternal.Caption = "Start Simulation At...";
			appearance9.Image = Resources.Record_32;
			buttonTool17.SharedPropsInternal.AppearancesLarge.Appearance = appearance9;
			buttonTool17.SharedPropsInternal.Caption = "Start Simulation and Record";
			buttonTool17.SharedPropsInternal.ToolTipText = "Starts the simulation and records it.";
			appearance10.Image = Resources.Record_32;
			buttonTool18.SharedPropsInternal.AppearancesLarge.Appearance = appearance10;
			buttonTool18.SharedPropsInternal.Caption = "Start Simulation and Record At...";
			this.ultraToolbarsManager1.Tools.AddRange(new ToolBase[] {
				popupMenuTool2,
				buttonTool10,
				buttonTool11,
				buttonTool12,
				buttonTool13,
				buttonTool14,
				buttonTool15,
				buttonTool16,
				buttonTool17,
				buttonTool18});
			this.ultraToolbarsManager1.UseFlatMode = DefaultableBoolean.True;
			this.ultraToolbarsManager1.UseLargeImagesOnMenu = true;
			this.ultraToolbarsManager1.UseLargeImagesOnToolbar = true;
			this.ultraToolbarsManager1.ToolClick += new ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			// 
			// _UserControlMiniControlBar_Toolbars_Dock_Area_Right
			// 
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(520, 69);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.Name = "_UserControlMiniControlBar_Toolbars_Dock_Area_Right";
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 0);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _UserControlMiniControlBar_Toolbars_Dock_Area_Top
			// 
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.Name = "_UserControlMiniControlBar_Toolbars_Dock_Area_Top";
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(520, 69);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _UserControlMiniControlBar_Toolbars_Dock_Area_Bottom
			// 
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 44);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.Name = "_UserControlMiniControlBar_Toolbars_Dock_Area_Bottom";
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(520, 0);
			this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// UserControlMiniControlBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._UserControlMiniControlBar_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._UserControlMiniControlBar_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._UserControlMiniControlBar_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._UserControlMiniControlBar_Toolbars_Dock_Area_Bottom);
			this.Name = "UserControlMiniControlBar";
			this.Size = new System.Drawing.Size(474, 44);
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
