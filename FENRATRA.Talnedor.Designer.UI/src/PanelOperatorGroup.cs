/*
 * Provides the dockable panel for managing OperatorGroup equipment. The constructor builds a
 * ribbon tool to show or hide the panel, then lays out the control and runs Init. Init adds the
 * list columns, the property editor, the title and the enabled-state icons before handing over to
 * the base class. New OperatorGroup items are created either empty or from an existing component,
 * and only once a project with equipment is attached and CheckDirty allows it. Opening a document
 * enables the panel and closing one disables it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using FENRATRA;
using FENRATRA.SAF;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// Map to IDockablePanel
	/// </summary>
	public class PanelOperatorGroup : UserControlBase, IDockablePanel
	{
		/// <summary>
		/// Created once in the constructor and returned unchanged by RibbonTool.
		/// </summary>
		private IRibbonTool m_ribbonTool;
		private ISym3BaseEditor m_editor;
		private System.ComponentModel.IContainer components = null;

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="editor"></param>
		public PanelOperatorGroup(ISym3BaseEditor editor)
		{
			this.m_editor = editor;
			// Key can be read before InitializeComponent because its getter returns a fixed string
			// and uses no control state.
			m_ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(Key, LanguageService.Instance["StringOperatorGroup"],
				 LanguageService.Instance["StringShowHideoperatorgrouppanel"], ToolType.Tab, ToolSize.Large, "", "StringSimulation",
				 "SimulationManage", Properties.Resources.OperatorGroup_32, Properties.Resources.OperatorGroup_16);

			// InitializeComponent runs before Init, so the layout is set up before Init adds
			// columns to the list and reads icons from imageList1.
			InitializeComponent();
			Init(UserControlBase.Type.OperatorGroup, 0);
		}
		#endregion Constructor

		#region IDockablePanel Members

		/// <summary>
		/// Need valid license to show this panel
		/// </summary>
		public bool NeedLicense
		{
			get { return true; }
		}

		/// <summary>
		/// Key word
		/// </summary>
		public string Key
		{
			get { return "PanelOperatorGroup"; }
		}

		/// <summary>
		/// Set control
		/// </summary>
		public object UIControl
		{
			get { return this; }
		}

		/// <summary>
		/// Default panel docking location
		/// </summary>
		public PanelPosition DefaultLocation
		{
			get { return PanelPosition.Right; }
		}

		/// <summary>
		/// Default floating size
		/// </summary>
		public Size DefaultFloatingSize
		{
			get { return new Size(500, 400); }
		}

		/// <summary>
		/// Default visibility
		/// </summary>
		public bool DefaultVisibility
		{
			get { return false; }
		}

		/// <summary>
		/// Title
		/// </summary>
		public string Title
		{
			get { return "Operator Group"; }
		}

		/// <summary>
		/// Set RibbonTool
		/// </summary>
		public FENRATRA.SAF.IRibbonTool RibbonTool
		{
			get { return m_ribbonTool; }
		}


		#endregion IDockablePanel Members

		#region IPanel Members

		/// <summary>
		/// Enable panel after document opened
		/// </summary>
		/// <param name="document"></param>
		public void OnDocumentOpened(IDocument document)
		{
			this.Enabled = true;
		}

		/// <summary>
		/// Disable panel after document closed
		/// </summary>
		public void OnDocumentClosed()
		{
			this.Enabled = false;
		}

		/// <summary>
		/// Panel activated
		/// </summary>
		public void Activated()
		{
		}

		/// <summary>
		/// Panel deactivated
		/// </summary>
		public void Deactivated()
		{
		}

		/// <summary>
		/// Panel visiblity changed
		/// </summary>
		public void Shown()
		{

		}

		/// <summary>
		/// Panel visiblity changed
		/// </summary>
		public void Hidden()
		{

		}

		#endregion IPanel Members

		#region Custom Methods
		/// <summary>
		/// Adds the five sub-item columns in a fixed order, each tagged with a ColumnType that
		/// names how its values are typed. Then it installs the property control, the title and the
		/// state icons, and calls base.Init last so the base class sees the finished setup.
		/// </summary>
		public override void Init(UserControlBase.Type type, int defaultComponentControlMode)
		{
			UltraListViewSubItemColumn column;
			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "NoOfOperators";
			column.Text = "Number of Operators";
			column.Tag = new UserControlBase.ColumnType("int");
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "StartTime";
			column.Text = "Start Time";
			column.Tag = new UserControlBase.ColumnType("time");
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "EndTime";
			column.Text = "End Time";
			column.Tag = new UserControlBase.ColumnType("time");
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "OperatingLevel";
			column.Text = "Operation";
			// The Operation column only offers these two choices, passed to ColumnType as the
			// enum's item list.
			List<string> items = new List<string>();
			items.Add("Level2");
			items.Add("Level3");
			column.Tag = new UserControlBase.ColumnType("enum", items);
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "HandleFrom";
			column.Text = "From";
			column.Tag = new UserControlBase.ColumnType("itemList");
			ultraListViewComponentList.SubItemColumns.Add(column);

			m_PropertyControl = new UserControlOperatorGroup();
			m_PropertyControl.Init(this);
			m_Title = "Operator Group Manager";

			m_ImageDisplay = new ImageDisplay();
			m_ImageDisplay.StateName = "Enabled";
			// Keys are bool.ToString() results ("False", "True"), so an item whose Enabled state
			// is false shows image 0 and an enabled item shows image 1.
			Dictionary<string, Image> imageMap = new Dictionary<string, Image>();
			imageMap.Add(false.ToString(), imageList1.Images[0]);
			imageMap.Add(true.ToString(), imageList1.Images[1]);
			m_ImageDisplay.StateValueToImageMap = imageMap;

			base.Init(type, defaultComponentControlMode);
		}

		/// <summary>
		/// Each missing precondition returns silently with nothing created: no project, no
		/// equipment collection, an id that doesn't resolve to IBaseEquipment, or CheckDirty
		/// refusing.
		/// </summary>
		public override void CreateByComponent(long id)
		{
			if (m_CurrentProject == null)
			{
                return;
			}
			if (m_CurrentProject.Equipment == null)
			{
				return;
			}

			IBaseEquipment equipment = m_CurrentProject.Equipment.GetByIdentifier(id) as IBaseEquipment;
			if (equipment == null)
			{
				return;
			}

			// Stops here if CheckDirty returns false.
			if (!CheckDirty())
			{
				return;
			}

			// The refresh flag is raised before the equipment call, so the list is marked for
			// reload even though the new item is added elsewhere.
			m_NeedsRefresh = true;
			m_CurrentProject.Equipment.NewFromComponent("OperatorGroup", equipment);
		}



		#endregion Custom Methods

		/// <summary>
		/// Follows the same guard order as CreateByComponent but creates a blank OperatorGroup with
		/// no source component.
		/// </summary>
		protected override void OnNew()
		{
			if (m_CurrentProject == null)
			{
				return;
			}
			if (m_CurrentProject.Equipment == null)
			{
				return;
			}

			if (!CheckDirty())
			{
				return;
			}

			m_NeedsRefresh = true;
			m_CurrentProject.Equipment.New("OperatorGroup");
		}


		/// <summary>
		/// Accepts only equipment whose TypeName is exactly "OperatorGroup", the same type string
		/// passed to New and NewFromComponent.
		/// </summary>
		protected override bool IsValidComponentType(IBaseEquipment component)
		{
			return component.TypeName == "OperatorGroup";
		}

        protected override string GetComponentInterface()
        {
            return "FENRATRA.Talnedor.IOperatorGroup";
        }

		/// <summary>
		/// Disposes the designer container only on explicit disposal, then always defers to the
		/// base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PanelOperatorGroup";
			this.Size = new System.Drawing.Size(214, 213);
			this.ResumeLayout(false);
		}
    }
    
}
