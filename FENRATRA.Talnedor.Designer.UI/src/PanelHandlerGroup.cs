/*
 * Dockable panel that lists handler-group equipment in a table and lets the user create and edit
 * it. The constructor builds the ribbon toggle and calls Init. Init defines five typed columns,
 * attaches a UserControlHandlerGroup as the property editor, maps the Enabled state to icons and
 * then runs the base initialization. OnNew and CreateByComponent request a new "HandlerGroup" from
 * the project's equipment collection, either blank or built from an existing component, once
 * CheckDirty agrees. IsValidComponentType and GetComponentInterface tell the base which equipment
 * this panel handles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA.SAF;
using Infragistics.Shared;
using Infragistics.Win.UltraWinListView;

namespace FENRATRA.Talnedor.Designer.UI
{
    /// <summary>
    /// Handler Group Panel
    /// </summary>
    public partial class PanelHandlerGroup : UserControlBase, IDockablePanel
    {

        private IRibbonTool m_ribbonTool;
        private ISym3BaseEditor m_editor;
        
        public PanelHandlerGroup(ISym3BaseEditor editor)
        {
            m_editor = editor;
            // The ribbon tool is keyed by Key and titled through the language service. It is
            // created before InitializeComponent and returned by RibbonTool.
            m_ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(Key, LanguageService.Instance["StringHandlerGroup"], LanguageService.Instance["StringShowHidehandlergrouppanel"], ToolType.Button, ToolSize.Small, "", "StringSimulation", "SimulationManage", Properties.Resources.HandlerGroup_32, Properties.Resources.HandlerGroup_16);

            InitializeComponent();
            // Init runs after the component layout is set up, with 0 as the default component
            // control mode.
            Init(UserControlBase.Type.HandlerGroup, 0);
        }
        #region IDockablePanel implementation

        /// <summary>
        /// The panel needs a license, starts hidden and floats at 500 by 400 when first shown.
        /// </summary>
        public bool NeedLicense { get { return true; } }
        public string Key { get { return "PanelHandlerGroup"; } }
        public object UIControl { get { return this; } }
        public PanelPosition DefaultLocation { get { return PanelPosition.Floating; } }
        public System.Drawing.Size DefaultFloatingSize { get { return new System.Drawing.Size(500, 400); } }
        public bool DefaultVisibility { get { return false; } }
        public string Title { get { return "Handler Group"; } }
        public IRibbonTool RibbonTool { get { return m_ribbonTool; } }
        /// <summary>
        /// The panel is enabled only while a document is open; OnDocumentClosed disables it again.
        /// </summary>
        public void OnDocumentOpened(IDocument document)
        {
            Enabled = true;
        }

        public void OnDocumentClosed()
        {
            Enabled = false;
        }

        public void Activated() { }
        public void Deactivated() { }
        public void Shown() { }
        public void Hidden() { }
        #endregion


        /// <summary>
        /// Each column's Tag carries a ColumnType naming its value kind: "int" for the handler
        /// count, "time" for the start and end columns, and "itemList" for From and To.
        /// </summary>
        public override void Init(UserControlBase.Type type, int defaultComponentControlMode)
        {
            UltraListViewSubItemColumn columnNoOfHandlers = new UltraListViewSubItemColumn();
            columnNoOfHandlers.Key = "NoOfHandlers";
            columnNoOfHandlers.Text = "Number of Handlers";
            columnNoOfHandlers.Tag = new ColumnType("int");

            UltraListViewSubItemColumn columnStartTime = new UltraListViewSubItemColumn();
            columnStartTime.Key = "StartTime";
            columnStartTime.Text = "Start Time";
            columnStartTime.Tag = new ColumnType("time");

            UltraListViewSubItemColumn columnEndTime = new UltraListViewSubItemColumn();
            columnEndTime.Key = "EndTime";
            columnEndTime.Text = "End Time";
            columnEndTime.Tag = new ColumnType("time");

            UltraListViewSubItemColumn columnMoveFrom = new UltraListViewSubItemColumn();
            columnMoveFrom.Key = "MoveFrom";
            columnMoveFrom.Text = "From";
            columnMoveFrom.Tag = new ColumnType("itemList");

            UltraListViewSubItemColumn columnMoveTo = new UltraListViewSubItemColumn();
            columnMoveTo.Key = "MoveTo";
            columnMoveTo.Text = "To";
            columnMoveTo.Tag = new ColumnType("itemList");

            // The order of these Add calls sets the column order: count, start, end, from, to.
            ultraListViewComponentList.SubItemColumns.Add(columnNoOfHandlers);
            ultraListViewComponentList.SubItemColumns.Add(columnStartTime);
            ultraListViewComponentList.SubItemColumns.Add(columnEndTime);
            ultraListViewComponentList.SubItemColumns.Add(columnMoveFrom);
            ultraListViewComponentList.SubItemColumns.Add(columnMoveTo);

            // The property control gets this panel as its owner before the base initialization
            // runs.
            m_PropertyControl = new UserControlHandlerGroup();
            m_PropertyControl.Init(this);

            m_Title = "Handler Group Manager";

            // Row icons follow the "Enabled" state. The map keys are false.ToString() and
            // true.ToString(), "False" and "True", which pick the first and second images in
            // imageList1.
            m_ImageDisplay = new ImageDisplay();
            m_ImageDisplay.StateName = "Enabled";
            
            Dictionary<string, Image > dictImageMap = new Dictionary<string,Image>();
            dictImageMap.Add(false.ToString(), imageList1.Images[0]);
            dictImageMap.Add(true.ToString(), imageList1.Images[1]);
            m_ImageDisplay.StateValueToImageMap = dictImageMap;

            base.Init(type, defaultComponentControlMode);
        }

        /// <summary>
        /// Creates a new HandlerGroup from the existing component with this id. A missing project,
        /// equipment collection or component ends the call with nothing created, and so does
        /// CheckDirty returning false.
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

            IBaseEquipment comp = m_CurrentProject.Equipment.GetByIdentifier(id);
            if (comp == null)
            {
                return;
            }

            if (!CheckDirty())
            {
                return;
            }

            // The refresh flag is raised before NewFromComponent is called, so it is already set
            // while that call runs.
            m_NeedsRefresh = true;
            m_CurrentProject.Equipment.NewFromComponent("HandlerGroup", comp);

        }

        /// <summary>
        /// Same guards and flag as CreateByComponent, but it asks for a blank HandlerGroup.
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
            m_CurrentProject.Equipment.New("HandlerGroup");

        }

        /// <summary>
        /// Only equipment whose TypeName is exactly "HandlerGroup" belongs to this panel.
        /// </summary>
        protected override bool IsValidComponentType(IBaseEquipment component)
        {
            return component.TypeName == "HandlerGroup";
        }

        /// <summary>
        /// The interface name this panel hands to the base for its component type.
        /// </summary>
        protected override string GetComponentInterface()
        {
            return "FENRATRA.Talnedor.IHandlerGroup";
        }
    }
}
