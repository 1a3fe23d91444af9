/*
 * Dockable panel that lists divert-rule equipment and lets the user create and edit it. The
 * constructor builds the ribbon toggle. Init then adds a single summary column, attaches a
 * UserControlDivertRule as the property editor and hands off to the base list logic. OnNew and
 * CreateByComponent ask the project's equipment collection for a new "DivertRule", either blank or
 * built from an existing component, once CheckDirty agrees. RefreshItem rebuilds one list row from
 * the rule's fields, leaving the wording to static helpers on UserControlDivertRule.
 */
using FENRATRA.SAF;
using Infragistics.Shared;
using Infragistics.Win.UltraWinListView;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Designer.UI
{
    /// <summary>
    /// Divert Rule Panel
    /// </summary>
    public partial class PanelDivertRule : UserControlBase, IDockablePanel
    {
        private IRibbonTool m_ribbonTool;
        private ISym3BaseEditor m_editor;

        public PanelDivertRule(ISym3BaseEditor editor)
        {
            m_editor = editor;
            // The ribbon tool is keyed by Key, and its caption and tooltip come from the language
            // service. It is built before InitializeComponent and is the object RibbonTool
            // returns.
            m_ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(Key, LanguageService.Instance["StringDivertRule"], LanguageService.Instance["StringShowHidedivertrulepanel"], ToolType.Button, ToolSize.Small, "", "StringSimulation", "SimulationManage", Properties.Resources.DivertRule_32, Properties.Resources.DivertRule_16);

            InitializeComponent();
            // Init runs after the component layout is set up, with 0 as the default component
            // control mode.
            Init(UserControlBase.Type.DivertDule, 0);
        }

        public bool NeedLicense
        {
            get { return true; }
        }

        public string Key
        {
            get { return "PanelDivertRule"; }
        }

        public object UIControl
        {
            get { return this; }
        }

        public PanelPosition DefaultLocation
        {
            get { return PanelPosition.Floating; }
        }

        public Size DefaultFloatingSize
        {
            get { return new System.Drawing.Size(500, 400); }
        }

        public bool DefaultVisibility
        {
            get { return false; }
        }

        public string Title
        {
            get { return "Divert Rule"; }
        }

        public IRibbonTool RibbonTool
        {
            get {  return m_ribbonTool; }
        }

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

        public override string EquipmentTypeName
        {
            get { return "DivertRule"; }
        }

        /// <summary>
        /// The one column added here is keyed "DivertRule", which is the key RefreshItem looks for
        /// when it fills the summary text. The property control gets this panel as its owner. The
        /// column, property control and title are all set before base.Init runs with the same
        /// arguments.
        /// </summary>
        public override void Init(UserControlBase.Type type, int defaultComponentControlMode)
        {
            UltraListViewSubItemColumn columnHandlerName = new UltraListViewSubItemColumn();
            columnHandlerName.Key = "DivertRule";
            columnHandlerName.Text = "Divert Rule";

            ultraListViewComponentList.SubItemColumns.Add(columnHandlerName);

            m_PropertyControl = new UserControlDivertRule();
            m_PropertyControl.Init(this);

            m_Title = "Divert Rule Manager";
            // A zero image size keeps list rows free of icons.
            ultraListViewComponentList.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);

            base.Init(type, defaultComponentControlMode);
        }

        /// <summary>
        /// Creates a new DivertRule from the existing component with this id. A missing project,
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

            IBaseEquipment handler = m_CurrentProject.Equipment.GetByIdentifier(id);
            if (handler == null)
            {
                return;
            }

            if (!CheckDirty())
            {
                return;
            }

            // The refresh flag is set before the new item is requested, so it is already raised
            // while NewFromComponent runs.
            m_NeedsRefresh = true;
            m_CurrentProject.Equipment.NewFromComponent("DivertRule", handler);

        }

        /// <summary>
        /// Same guards and flag as CreateByComponent, but it asks for a blank DivertRule.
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
            m_CurrentProject.Equipment.New("DivertRule");
        }

        /// <summary>
        /// Rewrites one list row. The row's key is turned back into an equipment identifier, and
        /// rows whose equipment is gone or is not an IDivertRule are left unchanged.
        /// </summary>
        protected override void RefreshItem(UltraListViewItem item)
        {
            if (m_CurrentProject == null)
            {
                return;
            }

            if (m_CurrentProject.Equipment == null)
            {
                return;
            }

            long key = KeyToIdentifier(item.Key);
            IBaseEquipment divertRuleComp = m_CurrentProject.Equipment.GetByIdentifier(key);

            if (divertRuleComp == null)
            {
                return;
            }

            Talnedor.Equipment.IDivertRule divertRule = (divertRuleComp as Talnedor.Equipment.IDivertRule);            

            if (divertRule == null)
            {
                return;
            }

            item.Value = divertRuleComp.Name;

            // Only the column keyed "DivertRule" is filled, and the loop stops at the first match.
            foreach (UltraListViewSubItemColumn column in ultraListViewComponentList.SubItemColumns)
            {
                if (column.Key == "DivertRule")
                {

                    string everyXType = divertRule.EveryXType.ToString();
                    string everyX = divertRule.EveryX.ToString();
                    string everyXApplyMode = divertRule.EveryXApplyMode.ToString();
                    var conditionList = divertRule.Conditions;

                    // The summary joins three parts: the every-X description, which is told
                    // whether the condition list is empty; the numbered conditions; and a
                    // max-discharge part that stays empty unless ApplyMaxDischarge is set.
                    string divertRuleString = UserControlDivertRule.GetDivertRuleString(everyXType, everyX, everyXApplyMode, (conditionList.Count == 0));
                    string conditionListString = GetConditionListString(conditionList);
                    string maxDischargeString = divertRule.ApplyMaxDischarge ? UserControlDivertRule.GetMaxDischargeString(divertRule.MaxDischargeRate.ToString()) : "";

                    item.SubItems[column].Value = divertRuleString + conditionListString + maxDischargeString;

                    break;
                }
            }

            // The whole list view is redrawn after each single-row update.
            ultraListViewComponentList.Refresh();           
        }



        /// <summary>
        /// Only equipment whose TypeName is exactly "DivertRule" belongs to this panel.
        /// </summary>
        protected override bool IsValidComponentType(IBaseEquipment component)
        {
            return component.TypeName == "DivertRule";
        }

        protected override string GetComponentInterface()
        {
            return "FENRATRA.IRule.1";
        }

        /// <summary>
        /// Builds the condition text, with each part starting with a space. No conditions give "",
        /// and one condition gives " A" with no number. Three give " (1) A (2) B (3) C": the helper
        /// receives the zero-based index i - 1, while the label shows i.
        /// </summary>
        private string GetConditionListString(List<Talnedor.Equipment.IDivertRuleCondition> conditionList)
        {
            string conditionListString = "";
            if (conditionList.Count == 1)
            {
                string conditionString = UserControlDivertRule.GetConditionString(conditionList[0], 0, m_CurrentProject);
                conditionListString = " " + conditionString;
            }
            else if (conditionList.Count > 1)
            {
                int i = 1;
                foreach (Talnedor.Equipment.IDivertRuleCondition condition in conditionList)
                {
                    // When there are several conditions, each one is cast to the
                    // DivertRuleCondition class before it is formatted.
                    string conditionString = UserControlDivertRule.GetConditionString((Talnedor.Equipment.DivertRuleCondition)condition, i - 1, m_CurrentProject);
                    conditionListString += " (" + i + ") " + conditionString;
                    i++;
                }
            }

            return conditionListString;
        }
    }
}
