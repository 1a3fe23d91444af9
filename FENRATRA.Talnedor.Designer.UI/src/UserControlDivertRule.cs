/*
 * Edits a divert rule in a Windows Forms property panel. Populate loads the rule's name, "apply
 * to" settings, max discharge rate and condition list into the controls, and OnApply writes back
 * only the values whose controls are in m_EditedControls. Conditions appear in a read-only grid as
 * one text line each, built by the static Get...String helpers. Activating a row fills the
 * criteria controls, and changing a criteria control updates that condition object in
 * m_ConditionList and rebuilds only its row text. m_InternalEditing is raised around programmatic
 * grid and control updates so the change handlers do not feed those updates back into the
 * conditions. The label above the grid sums the whole rule up in one sentence.
 */
namespace FENRATRA.Talnedor.Designer.UI
{
    using FENRATRA;
    using FENRATRA.Talnedor;
    using FENRATRA.Talnedor.Equipment;
    using Infragistics.Win.UltraWinGrid;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Label = System.Windows.Forms.Label;

    /// <summary>
    /// Property panel built on ComponentPropertyControl. Init fills the lists and wires the
    /// handlers, Populate loads a rule, CheckValid validates the condition list, and OnApply saves
    /// the edited values.
    /// </summary>
    public class UserControlDivertRule : ComponentPropertyControl
    {
        /// <summary>
        /// Designer component container, disposed in Dispose.
        /// </summary>
        private IContainer components = null;
        private ComboBox comboBoxOperatingMode;
        private TextBox textBoxDivertRuleName;
        private Label label1;
        private Label labelOperatingMode;
        private GroupBox groupBoxDivertRule;
        private GroupBox groupBoxDivertCriteria;
        private GroupBox groupBoxSeperator;
        private Label labelDestination;
        private Label labelApplyTo;
        private Label labelScreeningResult;
        private Label labelSchedule;
        private ComboBox comboBoxScheduleType;
        private ComboBox comboBoxSchedule;
        private ComboBox comboBoxScreeningResult;
        private ComboBox comboBoxApplyTo;
        private NumericUpDown numericUpDownApplyTo;
        private ComboBox comboBoxDestinationType;
        private Label labelDivertRule;
        private UltraGrid ultraGridDivertRule;
        private Button buttonDelete;
        private Button buttonNew;
        /// <summary>
        /// Second destination number; it is enabled only when the destination type is "Between".
        /// </summary>
        private TextBox textBoxDestination2;
        /// <summary>
        /// First destination number, used by every destination type except "Ignore", "Odd" and
        /// "Even".
        /// </summary>
        private TextBox textBoxDestination1;
        private Label labelIdentified;
        private ComboBox comboBoxIdentified;
        private CheckBox checkBoxApplyLast;
        private Label labelApplyLast;
        private CheckBox checkBoxApplyMaxDischarge;
        private Label labelMaxDischarge;
        private TextBox textBoxMaxDischargeRate;
        /// <summary>
        /// InitializeComponent only creates and lays out the controls; the list items and event
        /// handlers are added later in Init.
        /// </summary>
        public UserControlDivertRule()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each control's Name is replaced by readable text, and CheckValid later rewrites the
        /// grid's Name to point at a failing condition.
        /// </summary>
        protected override void Init()
        {
            this.textBoxDivertRuleName.Name = "Divert Rule Name";
            this.textBoxDivertRuleName.Tag = "name";
            this.comboBoxOperatingMode.Name = "Operating Mode";
            this.comboBoxOperatingMode.Tag = "operatingMode";
            this.comboBoxApplyTo.Name = "Apply To Type";
            this.comboBoxApplyTo.Tag = "everyXType";
            this.numericUpDownApplyTo.Name = "Apply To X";
            this.numericUpDownApplyTo.Tag = "everyX";
            this.checkBoxApplyLast.Name = "Apply Last";
            this.checkBoxApplyLast.Tag = "everyXApplyMode";
            this.ultraGridDivertRule.Name = "Conditions";
            this.ultraGridDivertRule.Tag = "conditionList";
            this.checkBoxApplyMaxDischarge.Name = "Apply Max Discharge";
            this.checkBoxApplyMaxDischarge.Tag = "applyMaxDischarge";

            // These items appear only when ShowControls is passed true, and Populate always passes
            // false.
            this.comboBoxOperatingMode.Items.AddRange(new object[]{
            "Not Cleared/Not Identified",
            "Not Cleared/Identified",
            "Cleared/Not Identified",
            "Cleared/Identified"});

            // Item order matters: OnApply casts SelectedIndex to EveryXType and Populate casts it
            // back, so All=0, Every=1 and Not Every=2. GetDivertRuleString accepts either these
            // texts or "0", "1" and "2".
            this.comboBoxApplyTo.Items.AddRange(new object[]{
            "All",
            "Every",
            "Not Every"});

            // Populate assigns the stored EveryX straight to Value, so it must lie between 2 and
            // int.MaxValue; NumericUpDown throws when a value falls outside Minimum..Maximum.
            this.numericUpDownApplyTo.Minimum = 2;
            this.numericUpDownApplyTo.Maximum = int.MaxValue;

            // These lookup lists are static, so every instance shares them and they are built
            // once. A condition's integer fields are indexes into them, and the static string
            // helpers resolve names by index, so the order of entries must stay fixed and Init
            // must run before those helpers are used.
            if (m_DestinationTypeValues == null)
            {
                m_DestinationTypeValues = new List<string>(new string[] { "Ignore", "Is...", "Between", "Odd", "Even", "Greater Than", "Smaller Than", "Is Not..." });
            }
            this.comboBoxDestinationType.Items.AddRange(m_DestinationTypeValues.ToArray());

            if (m_ScreeningResultValues == null)
            {
                m_ScreeningResultValues = new List<string>(new string[] { "Ignore", "Cleared", "Not Cleared", "Rejected", "Not Rejected", "Known", "UnKnown" });
            }
            this.comboBoxScreeningResult.Items.AddRange(m_ScreeningResultValues.ToArray());

            if (m_ScheduleTypeValues == null)
            {
                m_ScheduleTypeValues = new List<string>(new string[] { "Ignore", "Is...", "Is Not..." });
            }
            this.comboBoxScheduleType.Items.AddRange(m_ScheduleTypeValues.ToArray());

            if (m_IdentifiedValues == null)
            {
                m_IdentifiedValues = new List<string>(new string[] { "Ignore", "Yes", "No" });
            }
            this.comboBoxIdentified.Items.AddRange(m_IdentifiedValues.ToArray());


            // Rule-level controls go to OnApplyToChanged, which refreshes the summary label. The
            // name and operating mode only report the edit.
            this.textBoxDivertRuleName.TextChanged += new System.EventHandler(this.OnEdit);
            this.comboBoxOperatingMode.SelectedIndexChanged += new System.EventHandler(this.OnEdit);
            this.comboBoxApplyTo.SelectedIndexChanged += new System.EventHandler(this.OnApplyToChanged);
            this.numericUpDownApplyTo.ValueChanged += new System.EventHandler(this.OnApplyToChanged);
            this.checkBoxApplyLast.CheckedChanged += new System.EventHandler(this.OnApplyToChanged);
            this.checkBoxApplyMaxDischarge.CheckedChanged += new System.EventHandler(this.OnApplyToChanged);
            this.textBoxMaxDischargeRate.TextChanged += new System.EventHandler(this.OnApplyToChanged);
            this.textBoxMaxDischargeRate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressNumericTextBox);

            // Per-condition controls go to OnEditDivertRule, which writes into the condition of
            // the active grid row.
            this.comboBoxDestinationType.SelectedIndexChanged += new System.EventHandler(this.OnEditDivertRule);
            this.textBoxDestination1.TextChanged += new System.EventHandler(this.OnEditDivertRule);
            this.textBoxDestination2.TextChanged += new System.EventHandler(this.OnEditDivertRule);
            this.textBoxDestination1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressNumericTextBox);
            this.textBoxDestination2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressNumericTextBox);
            this.comboBoxScreeningResult.SelectedIndexChanged += new System.EventHandler(this.OnEditDivertRule);
            this.comboBoxScheduleType.SelectedIndexChanged += new System.EventHandler(this.OnEditDivertRule);
            this.comboBoxSchedule.SelectedIndexChanged += new System.EventHandler(this.OnEditDivertRule);
            // The schedule list is rebuilt each time it drops down, so schedules added since the
            // last fill are shown.
            this.comboBoxSchedule.DropDown += new System.EventHandler(this.comboBoxSchedule_DropDown);
            this.comboBoxIdentified.SelectedIndexChanged += new System.EventHandler(this.OnEditDivertRule);

            // The grid only displays text; conditions change through the criteria controls, never
            // through cells.
            this.ultraGridDivertRule.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridDivertRule.AfterRowActivate += new System.EventHandler(this.OnGridActiveRowChange);
        }

        /// <summary>
        /// A non-divert-rule component leaves the controls untouched. The "apply to" index is set
        /// before UpdateNumericUpDownApplyTo so the visibility follows the new text.
        /// </summary>
        public override void Populate(IBaseEquipment component)
        {
            IDivertRule divertRule = component as IDivertRule;
            if (divertRule == null)
            {
                return;
            }
            textBoxDivertRuleName.Text = divertRule.Name;
            ShowControls(false);

            // The EveryXType enum values must match the item order of comboBoxApplyTo.
            comboBoxApplyTo.SelectedIndex = (int)divertRule.EveryXType;
            UpdateNumericUpDownApplyTo();
            numericUpDownApplyTo.Value = divertRule.EveryX;
            checkBoxApplyLast.Checked = divertRule.EveryXApplyMode == EveryXApplyMode.ApplyLast;
            checkBoxApplyMaxDischarge.Checked = divertRule.ApplyMaxDischarge;
            textBoxMaxDischargeRate.Text = divertRule.MaxDischargeRate.ToString();

            // This selects row 0 and makes m_ConditionList refer to the list that
            // divertRule.Conditions returns. It also sets checkBoxApplyLast.Enabled from whether
            // the list is empty, and the UpdateNumericUpDownApplyTo call after it then sets that
            // state again from the "apply to" text.
            PopulateConditionListControls(divertRule.Conditions, 0);
            UpdateNumericUpDownApplyTo();
            // divertRule is non-null at this point, so the check box is enabled and the rate box
            // follows its checked state.
            UpdateCheckBoxMaxDischarge(divertRule != null);
            UpdateLabelDivertRule();
        }


        /// <summary>
        /// Only the name and the grid are cleared; the criteria controls keep their last values.
        /// </summary>
        protected override void ClearControls()
        {
            textBoxDivertRuleName.Text = "";
            ultraGridDivertRule.DataSource = null;
        }

        /// <summary>
        /// Only the grid is checked. Each condition whose DestinationType is 2 ("Between" in
        /// m_DestinationTypeValues) needs DestinationNumber1 &lt; DestinationNumber2. For example,
        /// condition 1 with 5 and 5 renames the grid to "Destination Number (Condition[1])" and
        /// returns false. id counts from 0, matching the grid row index.
        /// </summary>
        protected override bool CheckValid(Control control)
        {
           if (control == ultraGridDivertRule)
            {
                int id = 0;
                foreach (DivertRuleCondition condition in m_ConditionList)
                {
                    if (condition.DestinationType == 2)
                    {
                        if (condition.DestinationNumber1 >= condition.DestinationNumber2)
                        {
                            // The grid's Name keeps this text until Init sets it again.
                            control.Name = "Destination Number (Condition[" + id + "])";
                            return false;
                        }
                    }
                    id++;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns early when no item is loaded, the item is not a divert rule, or nothing has been
        /// edited. Each field is written only if its control is in m_EditedControls.
        /// </summary>
        public override void OnApply()
        {
            if (m_CurrentItem == null)
            {
                return;
            }
            IDivertRule rule = this.DivertRule;
            if (rule == null)
            {
                return;
            }
            if (m_EditedControls.Count == 0)
            {
                return;
            }
            m_IsApplying = true;
            try
            {
                if (m_EditedControls.Contains(textBoxDivertRuleName))
                {
                    rule.Name = textBoxDivertRuleName.Text;
                }
                if (m_EditedControls.Contains(comboBoxApplyTo))
                {
                    rule.EveryXType = (EveryXType)comboBoxApplyTo.SelectedIndex;
                }
                if (m_EditedControls.Contains(numericUpDownApplyTo))
                {
                    rule.EveryX = (int)numericUpDownApplyTo.Value;
                }
                if (m_EditedControls.Contains(checkBoxApplyLast))
                {
                    rule.EveryXApplyMode = (checkBoxApplyLast.Checked) ? EveryXApplyMode.ApplyLast : EveryXApplyMode.ApplyEvery;
                }
                if (m_EditedControls.Contains(checkBoxApplyMaxDischarge))
                {
                    rule.ApplyMaxDischarge = (checkBoxApplyMaxDischarge.Checked);
                }
                if (m_EditedControls.Contains(textBoxMaxDischargeRate))
                {
                    rule.MaxDischargeRate = Convert.ToDouble(textBoxMaxDischargeRate.Text);
                }
                // The grid stands for the whole condition list. New, Delete and every criteria
                // edit report the grid to OnEdit, so the list is assigned as a whole.
                if (m_EditedControls.Contains(ultraGridDivertRule))
                {
                    rule.Conditions = m_ConditionList;
                }
                // This runs only when every write succeeded. After an exception the edited set and
                // the owner's Dirty flag stay as they were, so the edits remain pending.
                m_EditedControls.Clear();
                m_Owner.Dirty = false;
            }
            catch (Exception ex)
            {
                TextManager.Current.ShowExceptionMessage(ex);
            }
            m_IsApplying = false;
        }


        static private List<string> m_DestinationTypeValues;
        static private List<string> m_ScreeningResultValues;
        static private List<string> m_ScheduleTypeValues;
        static private List<string> m_IdentifiedValues;
        /// <summary>
        /// Per-instance working list. Grid row i shows m_ConditionList[i], and New and Delete
        /// rebuild the grid so the two stay aligned.
        /// </summary>
        private List<IDivertRuleCondition> m_ConditionList = new List<IDivertRuleCondition>();




        /// <summary>
        /// Null when the current item does not implement IDivertRule.
        /// </summary>
        private IDivertRule DivertRule
        {
            get { return m_CurrentItem as IDivertRule; }
        }

        /// <summary>
        /// Fills the schedule combo with "(None)" at index 0 and then the names of all equipment
        /// found for the IItemSchedule interface. It selects the one whose Identifier equals
        /// selectedId, otherwise index 0. Example: schedules A (id 7) and B (id 9) with selectedId
        /// 9 give "(None)", "A", "B" with index 2. If the lookup returns null, the combo is left
        /// empty.
        /// </summary>
        private void PopulateSchedule(long selectedId)
        {
            if (m_Owner == null)
            {
                return;
            }
            if (this.Sym3Project == null)
            {
                return;
            }
            if (this.Sym3Project.Equipment == null)
            {
                return;
            }
            comboBoxSchedule.Items.Clear();
            List<IBaseEquipment> list = this.Sym3Project.Equipment.EquipmentByInterface("FENRATRA.Talnedor.IItemSchedule");
            if (list == null)
            {
                return;
            }
            comboBoxSchedule.Items.Add("(None)");
            int id = 0;
            foreach (IBaseEquipment equipment in list)
            {
                comboBoxSchedule.Items.Add(equipment.Name);
                if (equipment.Identifier == selectedId)
                {
                    id = comboBoxSchedule.Items.Count - 1;
                }
            }
            comboBoxSchedule.SelectedIndex = id;
        }

        /// <summary>
        /// The stored indexes go straight into SelectedIndex, so each must fit its lookup list;
        /// ComboBox throws for values outside the item range other than -1. A null condition resets
        /// the four combos to "Ignore" and leaves the text boxes and schedule combo as they were.
        /// </summary>
        private void PopulateConditionControls(IDivertRuleCondition condition)
        {
            if (condition != null)
            {
                comboBoxDestinationType.SelectedIndex = condition.DestinationType;
                textBoxDestination1.Text = condition.DestinationNumber1.ToString();
                textBoxDestination2.Text = condition.DestinationNumber2.ToString();
                comboBoxScreeningResult.SelectedIndex = condition.ScreeningResult;
                comboBoxScheduleType.SelectedIndex = condition.ScheduleType;
                comboBoxIdentified.SelectedIndex = condition.Identified;
                PopulateSchedule(condition.ScheduleId);
            }
            else
            {
                comboBoxDestinationType.SelectedIndex = 0;
                comboBoxScreeningResult.SelectedIndex = 0;
                comboBoxScheduleType.SelectedIndex = 0;
                comboBoxIdentified.SelectedIndex = 0;
            }
            // The dependent controls are enabled from the combo text now shown, so these calls
            // must come after the indexes are set.
            this.UpdateTextBoxDestination();
            this.UpdateComboBoxSchedule();
        }

        /// <summary>
        /// Builds one line per condition through GetConditionString, passing its position so later
        /// rows get the "or " prefix. It picks the condition at selectId, which stays null when
        /// selectId is -1 or out of range. It then binds the lines, activates that row and fills
        /// the criteria controls. An empty or null list disables the criteria combos and
        /// checkBoxApplyLast.
        /// </summary>
        private void PopulateConditionListControls(List<IDivertRuleCondition> conditionList, int selectId)
        {
            bool enableControls = true;
            if (conditionList == null || conditionList.Count == 0)
            {
                enableControls = false;
            }
            comboBoxScheduleType.Enabled = enableControls;
            comboBoxScreeningResult.Enabled = enableControls;
            comboBoxDestinationType.Enabled = enableControls;
            comboBoxIdentified.Enabled = enableControls;
            checkBoxApplyLast.Enabled = enableControls;


            List<string> ds = new List<string>();
            DivertRuleCondition condition = null;
            if (conditionList != null)
            {
                int id = 0;
                foreach (DivertRuleCondition tempCondition in conditionList)
                {
                    string tempString = GetConditionString(tempCondition, id, this.Sym3Project);
                    ds.Add(tempString);
                    if (id == selectId)
                    {
                        condition = tempCondition;
                    }
                    id++;
                }
            }
            SetDataSource(ds);
            SelectRow(selectId);
            PopulateConditionControls(condition);

            // New and Delete pass m_ConditionList itself, so this branch runs only when Populate
            // passes a different list. In that case the previous list object is emptied before the
            // field points at the new one.
            if (m_ConditionList != conditionList)
            {
                m_ConditionList.Clear();
                m_ConditionList = conditionList;
            }
        }

        /// <summary>
        /// The flag is saved and restored rather than cleared, so a caller that already raised it
        /// keeps it raised. While it is up, row activations caused by rebinding do not refill the
        /// criteria controls.
        /// </summary>
        private void SetDataSource(List<string> ds)
        {
            bool temp = m_InternalEditing;
            m_InternalEditing = true;
            ultraGridDivertRule.DataSource = ds;
            m_InternalEditing = temp;
        }

        /// <summary>
        /// Negative or past-the-end indexes are ignored. The activation runs under
        /// m_InternalEditing so OnGridActiveRowChange leaves the controls alone.
        /// </summary>
        private void SelectRow(int rowId)
        {
            if (rowId >= 0)
            {
                if (rowId < ultraGridDivertRule.Rows.Count)
                {
                    bool temp = m_InternalEditing;
                    m_InternalEditing = true;
                    ultraGridDivertRule.ActiveRow = ultraGridDivertRule.Rows[rowId];
                    m_InternalEditing = temp;
                }
            }
        }

        /// <summary>
        /// Replaces the designer's cell-click and row-select settings: a click activates the whole
        /// row, and long condition text wraps over rows that size themselves.
        /// </summary>
        private void ultraGridDivertRule_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Override.RowSizing = RowSizing.AutoFree;
            e.Layout.Override.CellMultiLine = Infragistics.Win.DefaultableBoolean.True;

            e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
            e.Layout.Override.SelectTypeRow = SelectType.None;
            e.Layout.Bands[0].ColHeadersVisible = false;
        }

        /// <summary>
        /// true shows only the operating-mode pair; false hides that pair and shows the full rule
        /// editor. The name box and its label are not affected.
        /// </summary>
        private void ShowControls(bool isSimpleDivertRule)
        {
            this.comboBoxOperatingMode.Visible = isSimpleDivertRule;
            this.labelOperatingMode.Visible = isSimpleDivertRule;

            this.groupBoxDivertRule.Visible = !isSimpleDivertRule;
            this.groupBoxDivertCriteria.Visible = !isSimpleDivertRule;
            this.groupBoxSeperator.Visible = !isSimpleDivertRule;
            this.labelDestination.Visible = !isSimpleDivertRule;
            this.labelApplyTo.Visible = !isSimpleDivertRule;
            this.labelScreeningResult.Visible = !isSimpleDivertRule;
            this.labelSchedule.Visible = !isSimpleDivertRule;
            this.comboBoxScheduleType.Visible = !isSimpleDivertRule;
            this.comboBoxSchedule.Visible = !isSimpleDivertRule;
            this.comboBoxScreeningResult.Visible = !isSimpleDivertRule;
            this.textBoxDestination1.Visible = !isSimpleDivertRule;
            this.textBoxDestination2.Visible = !isSimpleDivertRule;
            this.comboBoxApplyTo.Visible = !isSimpleDivertRule;
            this.comboBoxDestinationType.Visible = !isSimpleDivertRule;
            this.labelDivertRule.Visible = !isSimpleDivertRule;
            this.ultraGridDivertRule.Visible = !isSimpleDivertRule;
            this.buttonDelete.Visible = !isSimpleDivertRule;
            this.buttonNew.Visible = !isSimpleDivertRule;
            this.numericUpDownApplyTo.Visible = !isSimpleDivertRule;
            this.labelIdentified.Visible = !isSimpleDivertRule;
            this.comboBoxIdentified.Visible = !isSimpleDivertRule;

            this.labelApplyLast.Visible = !isSimpleDivertRule;
            this.checkBoxApplyLast.Visible = !isSimpleDivertRule;

            this.checkBoxApplyMaxDischarge.Visible = !isSimpleDivertRule;
            this.labelMaxDischarge.Visible = !isSimpleDivertRule;
            this.textBoxMaxDischargeRate.Visible = !isSimpleDivertRule;
        }

        /// <summary>
        /// Only a row activated by the user refills the controls. The flag keeps the
        /// SelectedIndexChanged and TextChanged events fired by that refill from writing the same
        /// values back into the condition.
        /// </summary>
        private void OnGridActiveRowChange(object sender, EventArgs e)
        {
            if (ultraGridDivertRule.ActiveRow != null)
            {
                if (!m_InternalEditing)
                {
                    m_InternalEditing = true;
                    int id = ultraGridDivertRule.ActiveRow.Index;
                    if ((id >= 0) && (id < m_ConditionList.Count))
                    {
                        PopulateConditionControls(m_ConditionList[id]);
                    }
                    m_InternalEditing = false;
                }
            }
        }

        /// <summary>
        /// OnEdit runs before the m_InternalEditing check, so the sender is reported even during
        /// internal updates.
        /// </summary>
        private void OnApplyToChanged(object sender, EventArgs e)
        {
            OnEdit(sender, e);
            if (m_InternalEditing)
            {
                return;
            }
            if (sender == null)
            {
                return;
            }
            if (comboBoxApplyTo == (sender as Control))
            {
                UpdateNumericUpDownApplyTo();
            }
            if (checkBoxApplyMaxDischarge == (sender as Control))
            {
                UpdateTextBoxMaxDischarge();
            }
            // Non-numeric text returns before the label refresh. A value of 0 or less is replaced
            // by "1"; that fires TextChanged again and this pass then gets through. Example:
            // typing "0" ends with the label suffix " with a max discharged of 1".
            if (textBoxMaxDischargeRate == (sender as Control))
            {
                double t;
                if (!double.TryParse(textBoxMaxDischargeRate.Text, out t))
                {
                    return;
                }
                if (t <= 0)
                {
                    textBoxMaxDischargeRate.Text = "1";
                }
            }

            this.UpdateLabelDivertRule();
        }

        /// <summary>
        /// The grid, not the sender, is reported as edited, so OnApply saves the whole condition
        /// list. Only the field that belongs to the sender is then written into the active row's
        /// condition.
        /// </summary>
        private void OnEditDivertRule(object sender, EventArgs e)
        {
            OnEdit(ultraGridDivertRule, e);
            if (m_InternalEditing)
            {
                return;
            }
            if (ultraGridDivertRule.ActiveRow == null)
            {
                return;
            }
            if (sender == null)
            {
                return;
            }

            int id = ultraGridDivertRule.ActiveRow.Index;
            IDivertRuleCondition condition = GetConditionById(id);

            if (condition == null)
            {
                return;
            }
            Control control = (sender as Control);
            if (comboBoxDestinationType == control)
            {
                condition.DestinationType = comboBoxDestinationType.SelectedIndex;
                UpdateTextBoxDestination();
            }

            // Text that does not parse as an int leaves the stored number unchanged.
            int temp;
            if (textBoxDestination1 == control)
            {
                if (int.TryParse(control.Text, out temp))
                {
                    condition.DestinationNumber1 = temp;
                }
            }
            if (textBoxDestination2 == control)
            {
                if (int.TryParse(control.Text, out temp))
                {
                    condition.DestinationNumber2 = temp;
                }
            }

            if (comboBoxScreeningResult == control)
            {
                condition.ScreeningResult = comboBoxScreeningResult.SelectedIndex;
            }
            if (comboBoxIdentified == control)
            {
                condition.Identified = comboBoxIdentified.SelectedIndex;
            }

            if (comboBoxScheduleType == control)
            {
                condition.ScheduleType = comboBoxScheduleType.SelectedIndex;
                UpdateComboBoxSchedule();
            }
            // The schedule is found by its displayed name. "(None)" or any name that is not found
            // stores 0.
            if (comboBoxSchedule == control)
            {
                IBaseEquipment equipment = ((IBaseManager)this.Sym3Project.Equipment).Get(comboBoxSchedule.Text) as IBaseEquipment;
                if (equipment != null)
                {
                    condition.ScheduleId = equipment.Identifier;
                }
                else
                {
                    condition.ScheduleId = 0;
                }
            }
            // Rebuilds the row text so the grid matches the changed condition.
            this.UpdateGridDivertRule(condition, id);
        }


        /// <summary>
        /// The current selection is resolved by name before Items.Clear, because clearing loses the
        /// text. After rebuilding, the same schedule is reselected by Identifier, or "(None)" when
        /// nothing was selected. If the lookup returns null, only "(None)" remains.
        /// </summary>
        private void comboBoxSchedule_DropDown(object sender, EventArgs e)
        {
            if (m_Owner == null)
            {
                return;
            }
            if (this.Sym3Project == null)
            {
                return;
            }
            if (this.Sym3Project.Equipment == null)
            {
                return;
            }
            IBaseEquipment selectedEquipment = ((IBaseManager)this.Sym3Project.Equipment).Get(comboBoxSchedule.Text) as IBaseEquipment;

            comboBoxSchedule.Items.Clear();
            comboBoxSchedule.Items.Add("(None)");
            if (selectedEquipment == null)
            {
                comboBoxSchedule.SelectedIndex = 0;
            }
            List<IBaseEquipment> list = this.Sym3Project.Equipment.EquipmentByInterface("FENRATRA.Talnedor.IItemSchedule");
            if (list == null)
            {
                return;
            }
            foreach (IBaseEquipment equipment in list)
            {
                comboBoxSchedule.Items.Add(equipment.Name);
                if ((selectedEquipment != null) && (selectedEquipment.Identifier == equipment.Identifier))
                {
                    comboBoxSchedule.SelectedIndex = comboBoxSchedule.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Returns null for a null list or an index outside 0..Count-1.
        /// </summary>
        private IDivertRuleCondition GetConditionById(int id)
        {
            if (m_ConditionList != null)
            {
                if (id >= 0 && id < m_ConditionList.Count)
                {
                    return m_ConditionList[id];
                }
            }
            return null;
        }
        /// <summary>
        /// Only row id's string is replaced. A List&lt;string&gt; raises no change notifications,
        /// so a fresh copy is bound to make the grid reload, and row id is then activated again.
        /// </summary>
        private void UpdateGridDivertRule(IDivertRuleCondition condition, int id)
        {
            List<string> ds = ultraGridDivertRule.DataSource as List<string>;
            if (ds != null)
            {
                if (id < ds.Count)
                {
                    ds[id] = GetConditionString(condition, id, this.Sym3Project);
                }
            }
            SetDataSource(new List<string>(ds));
            SelectRow(id);
        }


        /// <summary>
        /// Takes the condition count from the grid's bound strings. Example: "Every", 3, apply last
        /// unchecked, two conditions, max discharge checked with "12" gives "Evaluate every 3rd
        /// product and divert if with a max discharged of 12".
        /// </summary>
        private void UpdateLabelDivertRule()
        {
            int condCount = 0;
            List<string> ds = ultraGridDivertRule.DataSource as List<string>;
            if (ds != null)
            {
                condCount = ds.Count;
            }

            string everyXType = comboBoxApplyTo.Text;
            string everyX = numericUpDownApplyTo.Value.ToString();
            // "1" marks apply-last, which is the value GetDivertRuleString tests for.
            string everyXApplyMode = checkBoxApplyLast.Checked ? "1" : "0";
            this.labelDivertRule.Text = GetDivertRuleString(everyXType, everyX, everyXApplyMode, condCount == 0);

            this.labelDivertRule.Text += checkBoxApplyMaxDischarge.Checked ? GetMaxDischargeString(textBoxMaxDischargeRate.Text) : "";
        }



        /// <summary>
        /// Works from the displayed text. With no selection the text matches no case and nothing
        /// changes.
        /// </summary>
        private void UpdateNumericUpDownApplyTo()
        {
            string applyToType = comboBoxApplyTo.Text;
            switch (applyToType)
            {
                case "All": // ignore.
                    {
                        this.numericUpDownApplyTo.Visible = false;
                        this.checkBoxApplyLast.Enabled = false;
                        return;
                    }
                case "Every":
                case "Not Every":
                    {
                        this.numericUpDownApplyTo.Visible = true;
                        this.checkBoxApplyLast.Enabled = true;
                        return;
                    }
            }
        }
        /// <summary>
        /// Enables as many number boxes as the destination type needs: none for Ignore, Odd and
        /// Even, one for the comparisons, two for Between. Disabled boxes keep their text, and the
        /// condition keeps its stored numbers.
        /// </summary>
        private void UpdateTextBoxDestination()
        {
            string valueType = comboBoxDestinationType.Text;
            switch (valueType)
            {
                case "Ignore":
                    {
                        this.textBoxDestination1.Enabled = false;
                        this.textBoxDestination2.Enabled = false;
                        return;
                    }
                case "Is...":
                case "Is Not...":
                case "Greater Than":
                case "Smaller Than":
                    {
                        this.textBoxDestination1.Enabled = true;
                        this.textBoxDestination2.Enabled = false;
                        return;
                    }
                case "Between":
                    {
                        this.textBoxDestination1.Enabled = true;
                        this.textBoxDestination2.Enabled = true;
                        return;
                    }
                case "Odd":
                case "Even":
                    {
                        this.textBoxDestination1.Enabled = false;
                        this.textBoxDestination2.Enabled = false;
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// The schedule name combo is enabled only for "Is..." and "Is Not..."; with no selection
        /// nothing changes.
        /// </summary>
        private void UpdateComboBoxSchedule()
        {
            string valueType = comboBoxScheduleType.Text;
            switch (valueType)
            {
                case "Ignore":
                    {
                        this.comboBoxSchedule.Enabled = false;
                        return;
                    }
                case "Is...":
                case "Is Not...":
                    {
                        this.comboBoxSchedule.Enabled = true;
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Enables the check box as given, then enables the rate box only when the check box is
        /// checked.
        /// </summary>
        private void UpdateCheckBoxMaxDischarge(bool enable)
        {
            this.checkBoxApplyMaxDischarge.Enabled = enable;
            this.UpdateTextBoxMaxDischarge();
        }
        private void UpdateTextBoxMaxDischarge()
        {
            this.textBoxMaxDischargeRate.Enabled = checkBoxApplyMaxDischarge.Checked;
        }


        /// <summary>
        /// The endings 11 to 13 are tested before the last digit, so 12 gives "12th" and 112 gives
        /// "112th", while 2 gives "2nd" and 23 gives "23rd". A negative value has a negative
        /// remainder in C#, so -1 falls to the default and gives "-1th".
        /// </summary>
        public static string GetOrdinalString(int value)
        {
            string ret = "";
            int lastTwoDigits = value % 100;
            if (lastTwoDigits >= 11 && lastTwoDigits <= 13)
            {
                return value.ToString() + "th";
            }
            switch ((value % 10))
            {
                case 1:
                    {
                        ret = value.ToString() + "st";
                        break;
                    }
                case 2:
                    {
                        ret = value.ToString() + "nd";
                        break;
                    }
                case 3:
                    {
                        ret = value.ToString() + "rd";
                        break;
                    }
                default:
                    {
                        ret = value.ToString() + "th";
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Accepts either the combo texts or "0", "1" and "2", plus "NotEvery". With no conditions
        /// the apply mode is ignored. Example: "Not Every", "4", "1", false gives "Evaluate all
        /// products and divert all but every 4th that". An unknown type returns "". For the two
        /// "every" cases everyX must parse as an int, or Convert.ToInt32 throws FormatException.
        /// </summary>
        public static string GetDivertRuleString(string everyXType, string everyX, string everyXApplyMode, bool noCondition)
        {
            string tempValue = "";
            string temp = "";

            switch (everyXType)
            {
                case "All":
                case "0":
                    {
                        if (noCondition)
                        {
                            tempValue = "Divert all products";
                            return tempValue;
                        }
                        else
                        {
                            tempValue = "Evaluate all products and divert if";
                            return tempValue;
                        }
                    }
                case "Every":
                case "1":
                    {
                        temp = GetOrdinalString(Convert.ToInt32(everyX));
                        if (noCondition)
                        {
                            tempValue = "Divert every " + temp + " product";
                            return tempValue;
                        }
                        else if (everyXApplyMode == "1")
                        {
                            tempValue = "Evaluate all products and divert every " + temp + " that";
                            return tempValue;
                        }
                        else
                        {
                            tempValue = "Evaluate every " + temp + " product and divert if";
                            return tempValue;
                        }
                    }
                case "Not Every":
                case "NotEvery":
                case "2":
                    {
                        temp = GetOrdinalString(Convert.ToInt32(everyX));
                        if (noCondition)
                        {
                            tempValue = "Divert all but every " + temp + " product";
                            return tempValue;
                        }
                        else if (everyXApplyMode == "1")
                        {
                            tempValue = "Evaluate all products and divert all but every " + temp + " that";
                            return tempValue;
                        }
                        else
                        {
                            tempValue = "Evaluate all but every " + temp + " product and divert if";
                            return tempValue;
                        }
                    }
            }
            return tempValue;
        }

        /// <summary>
        /// Index 0 ("Ignore") or an index out of range returns null, so the clause is left out of
        /// the condition text. The lookup list must have been filled by Init.
        /// </summary>
        public static string GetDestinationTypeString(IDivertRuleCondition condition)
        {
            string ret = null;
            int index = condition.DestinationType;
            if ((index > 0) && (index < m_DestinationTypeValues.Count))
            {
                string type = m_DestinationTypeValues[index];
                string destinationNumber1 = condition.DestinationNumber1.ToString();
                string destinationNumber2 = condition.DestinationNumber2.ToString();

                switch (type)
                {
                    case "Odd":
                        {
                            ret = "destination is odd";
                            break;
                        }
                    case "Even":
                        {
                            ret = "destination is even";
                            break;
                        }
                    case "Is...":
                        {
                            ret = "destination is " + destinationNumber1;
                            break;
                        }
                    case "Is Not...":
                        {
                            ret = "destination is not " + destinationNumber1;
                            break;
                        }
                    case "Greater Than":
                        {
                            ret = "destination is greater than " + destinationNumber1;
                            break;
                        }
                    case "Smaller Than":
                        {
                            ret = "destination is smaller than " + destinationNumber1;
                            break;
                        }
                    case "Between":
                        {
                            ret = "destination is between " + destinationNumber1 + " and " + destinationNumber2;
                            break;
                        }
                }
            }
            return ret;
        }

        /// <summary>
        /// Gives a clause only for "Yes" or "No"; "Ignore" and out-of-range indexes give null.
        /// </summary>
        public static string GetIdentifiedString(IDivertRuleCondition condition)
        {
            string value = null;
            int index = condition.Identified;
            if ((index > 0) && (index < m_IdentifiedValues.Count))
            {
                string type = m_IdentifiedValues[index];

                switch (type)
                {
                    case "Yes":
                        {
                            value = "it is identified";
                            break;
                        }
                    case "No":
                        {
                            value = "it is not identified";
                            break;
                        }
                }
            }
            return value;
        }
        /// <summary>
        /// Uses the list text in lower case. For example, index 2 gives "screening result is not
        /// cleared" and "UnKnown" gives "unknown".
        /// </summary>
        public static string GetScreenResultString(IDivertRuleCondition condition)
        {
            string value = null;
            int index = condition.ScreeningResult;
            if ((index > 0) && (index < m_ScreeningResultValues.Count))
            {
                value = "screening result is " + m_ScreeningResultValues[index].ToLower();
            }
            return value;
        }

        /// <summary>
        /// The schedule lookup runs before the index check, so project and project.Equipment must
        /// be set even when the type is "Ignore". An id that is not found is shown as "(None)".
        /// </summary>
        public static string GetScheduleTypeString(IDivertRuleCondition condition, ISym3Project project)
        {
            string value = null;
            int index = condition.ScheduleType;
            long identifier = condition.ScheduleId;
            IBaseEquipment equipment = project.Equipment.GetByIdentifier(identifier);
            if ((index > 0) && (index < m_ScheduleTypeValues.Count))
            {
                string type = m_ScheduleTypeValues[index];
                switch (type)
                {
                    case "Is...":
                        {
                            value = "product schedule is " + ((equipment == null) ? "(None)" : equipment.Name);
                            break;
                        }
                    case "Is Not...":
                        {
                            value = "product schedule is not " + ((equipment == null) ? "(None)" : equipment.Name);
                            break;
                        }
                }
            }
            return value;
        }
        /// <summary>
        /// A parse failure leaves rate at 0 and returns null, which adds nothing to the label. The
        /// original text is used rather than the parsed number, so "2.50" stays "2.50".
        /// </summary>
        public static string GetMaxDischargeString(string everyXMaxApplyDischargeRate)
        {
            string value = null;
            double rate;
            double.TryParse(everyXMaxApplyDischargeRate, out rate);
            if (rate > 0)
            {
                value = " with a max discharged of " + everyXMaxApplyDischargeRate;
            }
            return value;
        }
        /// <summary>
        /// Joins the non-null clauses, in the order destination, identified, screening result,
        /// schedule, with " and ". Rows after the first start with "or ", so the grid reads as OR
        /// over AND groups. Example: id 1 with "Is..." 5 and "Yes" gives "or destination is 5 and
        /// it is identified". An all-Ignore condition gives "" with no prefix.
        /// </summary>
        public static string GetConditionString(IDivertRuleCondition condition, int id, ISym3Project project)
        {
            List<string> cList = new List<string>();
            string tempCondition = GetDestinationTypeString(condition);
            if (tempCondition != null)
            {
                cList.Add(tempCondition);
            }
            tempCondition = GetIdentifiedString(condition);
            if (tempCondition != null)
            {
                cList.Add(tempCondition);
            }
            tempCondition = GetScreenResultString(condition);
            if (tempCondition != null)
            {
                cList.Add(tempCondition);
            }
            tempCondition = GetScheduleTypeString(condition, project);
            if (tempCondition != null)
            {
                cList.Add(tempCondition);
            }

            string ret = "";
            bool isFirst = true;
            foreach (string c in cList)
            {
                if (isFirst)
                {
                    // The prefix is added only with a row's first clause, so an empty row gets no
                    // "or ".
                    if (id != 0)
                    {
                        ret += "or ";
                    }
                    ret += c;
                    isFirst = false;
                }
                else
                {
                    ret += " and ";
                    ret += c;
                }
            }
            return ret;
        }


        /// <summary>
        /// All-zero values select index 0, "Ignore", in every lookup list, and ScheduleId 0 means
        /// no schedule.
        /// </summary>
        private void buttonNew_Click(object sender, EventArgs e)
        {
            DivertRuleCondition tempCondition = new DivertRuleCondition();
            tempCondition.DestinationType = 0;
            tempCondition.DestinationNumber1 = 0;
            tempCondition.DestinationNumber2 = 0;
            tempCondition.Identified = 0;
            tempCondition.ScreeningResult = 0;
            tempCondition.ScheduleType = 0;
            tempCondition.ScheduleId = 0;
            m_ConditionList.Add(tempCondition);

            // The list is repopulated under m_InternalEditing so resetting the criteria controls
            // does not write back into the new condition.
            m_InternalEditing = true;
            PopulateConditionListControls(m_ConditionList, m_ConditionList.Count - 1);
            m_InternalEditing = false;

            this.UpdateLabelDivertRule();
            // Reporting the grid makes OnApply assign the updated list.
            OnEdit(ultraGridDivertRule, e);
        }

        /// <summary>
        /// Removes the active row's condition and then selects the last remaining row, not a
        /// neighbour. Example: deleting row 0 of three selects the new row 1. Rebuilding also
        /// recomputes the "or " prefixes. Deleting the only condition selects -1 and resets and
        /// disables the criteria combos.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (ultraGridDivertRule.ActiveRow != null)
            {
                int id = ultraGridDivertRule.ActiveRow.Index;
                if ((id >= 0) && (id < m_ConditionList.Count))
                {
                    this.m_ConditionList.RemoveAt(id);
                    m_InternalEditing = true;
                    PopulateConditionListControls(m_ConditionList, m_ConditionList.Count - 1);
                    m_InternalEditing = false;

                    this.UpdateLabelDivertRule();
                    OnEdit(ultraGridDivertRule, e);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Init later replaces several control Names, and the InitializeLayout
        /// handler overrides the grid's CellClickAction and SelectTypeRow set here.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column 0 ");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.comboBoxOperatingMode = new System.Windows.Forms.ComboBox();
            this.textBoxDivertRuleName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelOperatingMode = new System.Windows.Forms.Label();
            this.groupBoxDivertRule = new System.Windows.Forms.GroupBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonNew = new System.Windows.Forms.Button();
            this.ultraGridDivertRule = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.labelDivertRule = new System.Windows.Forms.Label();
            this.groupBoxDivertCriteria = new System.Windows.Forms.GroupBox();
            this.checkBoxApplyLast = new System.Windows.Forms.CheckBox();
            this.labelApplyLast = new System.Windows.Forms.Label();
            this.comboBoxIdentified = new System.Windows.Forms.ComboBox();
            this.labelIdentified = new System.Windows.Forms.Label();
            this.textBoxDestination2 = new System.Windows.Forms.TextBox();
            this.textBoxDestination1 = new System.Windows.Forms.TextBox();
            this.numericUpDownApplyTo = new System.Windows.Forms.NumericUpDown();
            this.comboBoxDestinationType = new System.Windows.Forms.ComboBox();
            this.comboBoxScheduleType = new System.Windows.Forms.ComboBox();
            this.comboBoxSchedule = new System.Windows.Forms.ComboBox();
            this.comboBoxScreeningResult = new System.Windows.Forms.ComboBox();
            this.comboBoxApplyTo = new System.Windows.Forms.ComboBox();
            this.labelSchedule = new System.Windows.Forms.Label();
            this.labelScreeningResult = new System.Windows.Forms.Label();
            this.labelDestination = new System.Windows.Forms.Label();
            this.labelApplyTo = new System.Windows.Forms.Label();
            this.checkBoxApplyMaxDischarge = new System.Windows.Forms.CheckBox();
            this.labelMaxDischarge = new System.Windows.Forms.Label();
            this.textBoxMaxDischargeRate = new System.Windows.Forms.TextBox();
            this.groupBoxSeperator = new System.Windows.Forms.GroupBox();
            this.groupBoxDivertRule.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridDivertRule)).BeginInit();
            this.groupBoxDivertCriteria.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownApplyTo)).BeginInit();
            this.SuspendLayout();
            //
            // comboBoxOperatingMode
            //
            this.comboBoxOperatingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOperatingMode.FormattingEnabled = true;
            this.comboBoxOperatingMode.Location = new System.Drawing.Point(129, 67);
            this.comboBoxOperatingMode.Name = "comboBoxOperatingMode";
            this.comboBoxOperatingMode.Size = new System.Drawing.Size(195, 21);
            this.comboBoxOperatingMode.TabIndex = 16;
            //
            // textBoxDivertRuleName
            //
            this.textBoxDivertRuleName.Location = new System.Drawing.Point(113, 6);
            this.textBoxDivertRuleName.Name = "textBoxDivertRuleName";
            this.textBoxDivertRuleName.Size = new System.Drawing.Size(195, 20);
            this.textBoxDivertRuleName.TabIndex = 1;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Divert Rule Name";
            //
            // labelOperatingMode
            //
            this.labelOperatingMode.AutoSize = true;
            this.labelOperatingMode.Location = new System.Drawing.Point(21, 70);
            this.labelOperatingMode.Name = "labelOperatingMode";
            this.labelOperatingMode.Size = new System.Drawing.Size(83, 13);
            this.labelOperatingMode.TabIndex = 17;
            this.labelOperatingMode.Text = "Operating Mode";
            //
            // groupBoxDivertRule
            //
            this.groupBoxDivertRule.Controls.Add(this.buttonDelete);
            this.groupBoxDivertRule.Controls.Add(this.buttonNew);
            this.groupBoxDivertRule.Controls.Add(this.ultraGridDivertRule);
            this.groupBoxDivertRule.Controls.Add(this.labelDivertRule);
            this.groupBoxDivertRule.Location = new System.Drawing.Point(3, 32);
            this.groupBoxDivertRule.Name = "groupBoxDivertRule";
            this.groupBoxDivertRule.Size = new System.Drawing.Size(337, 230);
            this.groupBoxDivertRule.TabIndex = 18;
            this.groupBoxDivertRule.TabStop = false;
            this.groupBoxDivertRule.Text = "Divert Rule";
            //
            // buttonDelete
            //
            this.buttonDelete.Location = new System.Drawing.Point(265, 71);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(61, 23);
            this.buttonDelete.TabIndex = 4;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            //
            // buttonNew
            //
            this.buttonNew.Location = new System.Drawing.Point(265, 42);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(61, 23);
            this.buttonNew.TabIndex = 3;
            this.buttonNew.Text = "New";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            //
            // ultraGridDivertRule
            //
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ultraGridDivertRule.DisplayLayout.Appearance = appearance1;
            this.ultraGridDivertRule.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridBand1.ColHeadersVisible = false;
            ultraGridColumn1.Header.Caption = "";
            ultraGridColumn1.Header.Enabled = false;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn1.Width = 245;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1});
            this.ultraGridDivertRule.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGridDivertRule.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ultraGridDivertRule.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ultraGridDivertRule.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraGridDivertRule.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ultraGridDivertRule.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ultraGridDivertRule.DisplayLayout.GroupByBox.Hidden = true;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraGridDivertRule.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ultraGridDivertRule.DisplayLayout.MaxColScrollRegions = 1;
            this.ultraGridDivertRule.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ultraGridDivertRule.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ultraGridDivertRule.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ultraGridDivertRule.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ultraGridDivertRule.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.ultraGridDivertRule.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridDivertRule.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ultraGridDivertRule.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ultraGridDivertRule.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ultraGridDivertRule.DisplayLayout.Override.CellAppearance = appearance8;
            this.ultraGridDivertRule.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ultraGridDivertRule.DisplayLayout.Override.CellPadding = 0;
            this.ultraGridDivertRule.DisplayLayout.Override.FixedRowIndicator = Infragistics.Win.UltraWinGrid.FixedRowIndicator.None;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ultraGridDivertRule.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ultraGridDivertRule.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ultraGridDivertRule.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ultraGridDivertRule.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ultraGridDivertRule.DisplayLayout.Override.RowAppearance = appearance11;
            this.ultraGridDivertRule.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridDivertRule.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridDivertRule.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridDivertRule.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ultraGridDivertRule.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ultraGridDivertRule.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ultraGridDivertRule.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGridDivertRule.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ultraGridDivertRule.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ultraGridDivertRule.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraGridDivertRule.Location = new System.Drawing.Point(12, 42);
            this.ultraGridDivertRule.Name = "ultraGridDivertRule";
            this.ultraGridDivertRule.Size = new System.Drawing.Size(247, 151);
            this.ultraGridDivertRule.TabIndex = 2;
            this.ultraGridDivertRule.Text = "ultraGrid1";
            this.ultraGridDivertRule.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGridDivertRule_InitializeLayout);
            //
            // labelDivertRule
            //
            this.labelDivertRule.AutoSize = true;
            this.labelDivertRule.Location = new System.Drawing.Point(9, 25);
            this.labelDivertRule.Name = "labelDivertRule";
            this.labelDivertRule.Size = new System.Drawing.Size(92, 13);
            this.labelDivertRule.TabIndex = 20;
            this.labelDivertRule.Text = "Divert all products";
            //
            // groupBoxDivertCriteria
            //
            this.groupBoxDivertCriteria.Controls.Add(this.checkBoxApplyLast);
            this.groupBoxDivertCriteria.Controls.Add(this.labelApplyLast);
            this.groupBoxDivertCriteria.Controls.Add(this.comboBoxIdentified);
            this.groupBoxDivertCriteria.Controls.Add(this.labelIdentified);
            this.groupBoxDivertCriteria.Controls.Add(this.textBoxDestination2);
            this.groupBoxDivertCriteria.Controls.Add(this.textBoxDestination1);
            this.groupBoxDivertCriteria.Controls.Add(this.numericUpDownApplyTo);
            this.groupBoxDivertCriteria.Controls.Add(this.comboBoxDestinationType);
            this.groupBoxDivertCriteria.Controls.Add(this.comboBoxScheduleType);
            this.groupBoxDivertCriteria.Controls.Add(this.comboBoxSchedule);
            this.groupBoxDivertCriteria.Controls.Add(this.comboBoxScreeningResult);
            this.groupBoxDivertCriteria.Controls.Add(this.comboBoxApplyTo);
            this.groupBoxDivertCriteria.Controls.Add(this.labelSchedule);
            this.groupBoxDivertCriteria.Controls.Add(this.labelScreeningResult);
            this.groupBoxDivertCriteria.Controls.Add(this.labelDestination);
            this.groupBoxDivertCriteria.Controls.Add(this.labelApplyTo);
            this.groupBoxDivertCriteria.Controls.Add(this.checkBoxApplyMaxDischarge);
            this.groupBoxDivertCriteria.Controls.Add(this.labelMaxDischarge);
            this.groupBoxDivertCriteria.Controls.Add(this.textBoxMaxDischargeRate);
            this.groupBoxDivertCriteria.Controls.Add(this.groupBoxSeperator);
            this.groupBoxDivertCriteria.Location = new System.Drawing.Point(346, 32);
            this.groupBoxDivertCriteria.Name = "groupBoxDivertCriteria";
            this.groupBoxDivertCriteria.Size = new System.Drawing.Size(350, 230);
            this.groupBoxDivertCriteria.TabIndex = 19;
            this.groupBoxDivertCriteria.TabStop = false;
            this.groupBoxDivertCriteria.Text = "Divert Criteria";
            //
            // checkBoxApplyLast
            //
            this.checkBoxApplyLast.AutoSize = true;
            this.checkBoxApplyLast.Location = new System.Drawing.Point(101, 51);
            this.checkBoxApplyLast.Name = "checkBoxApplyLast";
            this.checkBoxApplyLast.Size = new System.Drawing.Size(15, 14);
            this.checkBoxApplyLast.TabIndex = 7;
            this.checkBoxApplyLast.UseVisualStyleBackColor = true;
            //
            // labelApplyLast
            //
            this.labelApplyLast.AutoSize = true;
            this.labelApplyLast.Location = new System.Drawing.Point(41, 51);
            this.labelApplyLast.Name = "labelApplyLast";
            this.labelApplyLast.Size = new System.Drawing.Size(52, 13);
            this.labelApplyLast.TabIndex = 35;
            this.labelApplyLast.Text = "Apply last";
            //
            // comboBoxIdentified
            //
            this.comboBoxIdentified.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIdentified.FormattingEnabled = true;
            this.comboBoxIdentified.Location = new System.Drawing.Point(101, 140);
            this.comboBoxIdentified.Name = "comboBoxIdentified";
            this.comboBoxIdentified.Size = new System.Drawing.Size(129, 21);
            this.comboBoxIdentified.TabIndex = 11;
            //
            // labelIdentified
            //
            this.labelIdentified.AutoSize = true;
            this.labelIdentified.Location = new System.Drawing.Point(43, 143);
            this.labelIdentified.Name = "labelIdentified";
            this.labelIdentified.Size = new System.Drawing.Size(50, 13);
            this.labelIdentified.TabIndex = 33;
            this.labelIdentified.Text = "Identified";
            //
            // textBoxDestination2
            //
            this.textBoxDestination2.Location = new System.Drawing.Point(294, 112);
            this.textBoxDestination2.Name = "textBoxDestination2";
            this.textBoxDestination2.Size = new System.Drawing.Size(40, 20);
            this.textBoxDestination2.TabIndex = 10;
            //
            // textBoxDestination1
            //
            this.textBoxDestination1.Location = new System.Drawing.Point(243, 112);
            this.textBoxDestination1.Name = "textBoxDestination1";
            this.textBoxDestination1.Size = new System.Drawing.Size(40, 20);
            this.textBoxDestination1.TabIndex = 9;
            //
            // numericUpDownApplyTo
            //
            this.numericUpDownApplyTo.Location = new System.Drawing.Point(279, 23);
            this.numericUpDownApplyTo.Name = "numericUpDownApplyTo";
            this.numericUpDownApplyTo.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownApplyTo.TabIndex = 6;
            //
            // comboBoxDestinationType
            //
            this.comboBoxDestinationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDestinationType.FormattingEnabled = true;
            this.comboBoxDestinationType.Location = new System.Drawing.Point(101, 112);
            this.comboBoxDestinationType.Name = "comboBoxDestinationType";
            this.comboBoxDestinationType.Size = new System.Drawing.Size(129, 21);
            this.comboBoxDestinationType.TabIndex = 8;
            //
            // comboBoxScheduleType
            //
            this.comboBoxScheduleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScheduleType.FormattingEnabled = true;
            this.comboBoxScheduleType.Location = new System.Drawing.Point(101, 196);
            this.comboBoxScheduleType.Name = "comboBoxScheduleType";
            this.comboBoxScheduleType.Size = new System.Drawing.Size(94, 21);
            this.comboBoxScheduleType.TabIndex = 13;
            //
            // comboBoxSchedule
            //
            this.comboBoxSchedule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSchedule.FormattingEnabled = true;
            this.comboBoxSchedule.Location = new System.Drawing.Point(201, 196);
            this.comboBoxSchedule.Name = "comboBoxSchedule";
            this.comboBoxSchedule.Size = new System.Drawing.Size(133, 21);
            this.comboBoxSchedule.TabIndex = 14;
            //
            // comboBoxScreeningResult
            //
            this.comboBoxScreeningResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScreeningResult.FormattingEnabled = true;
            this.comboBoxScreeningResult.Location = new System.Drawing.Point(101, 168);
            this.comboBoxScreeningResult.Name = "comboBoxScreeningResult";
            this.comboBoxScreeningResult.Size = new System.Drawing.Size(129, 21);
            this.comboBoxScreeningResult.TabIndex = 12;
            //
            // comboBoxApplyTo
            //
            this.comboBoxApplyTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxApplyTo.FormattingEnabled = true;
            this.comboBoxApplyTo.Location = new System.Drawing.Point(101, 22);
            this.comboBoxApplyTo.Name = "comboBoxApplyTo";
            this.comboBoxApplyTo.Size = new System.Drawing.Size(172, 21);
            this.comboBoxApplyTo.TabIndex = 5;
            //
            // labelSchedule
            //
            this.labelSchedule.AutoSize = true;
            this.labelSchedule.Location = new System.Drawing.Point(14, 199);
            this.labelSchedule.Name = "labelSchedule";
            this.labelSchedule.Size = new System.Drawing.Size(79, 13);
            this.labelSchedule.TabIndex = 23;
            this.labelSchedule.Text = "Entry Schedule";
            //
            // labelScreeningResult
            //
            this.labelScreeningResult.AutoSize = true;
            this.labelScreeningResult.Location = new System.Drawing.Point(7, 171);
            this.labelScreeningResult.Name = "labelScreeningResult";
            this.labelScreeningResult.Size = new System.Drawing.Size(88, 13);
            this.labelScreeningResult.TabIndex = 22;
            this.labelScreeningResult.Text = "Screening Result";
            //
            // labelDestination
            //
            this.labelDestination.AutoSize = true;
            this.labelDestination.Location = new System.Drawing.Point(33, 115);
            this.labelDestination.Name = "labelDestination";
            this.labelDestination.Size = new System.Drawing.Size(60, 13);
            this.labelDestination.TabIndex = 21;
            this.labelDestination.Text = "Destination";
            //
            // labelApplyTo
            //
            this.labelApplyTo.AutoSize = true;
            this.labelApplyTo.Location = new System.Drawing.Point(48, 25);
            this.labelApplyTo.Name = "labelApplyTo";
            this.labelApplyTo.Size = new System.Drawing.Size(45, 13);
            this.labelApplyTo.TabIndex = 20;
            this.labelApplyTo.Text = "Apply to";
            //
            // checkBoxApplyMaxDischarge
            //
            this.checkBoxApplyMaxDischarge.AutoSize = true;
            this.checkBoxApplyMaxDischarge.Location = new System.Drawing.Point(76, 77);
            this.checkBoxApplyMaxDischarge.Name = "checkBoxDischarge";
            this.checkBoxApplyMaxDischarge.Size = new System.Drawing.Size(15, 14);
            this.checkBoxApplyMaxDischarge.TabIndex = 24;
            this.checkBoxApplyMaxDischarge.UseVisualStyleBackColor = true;
            //
            // labelMaxDischarge
            //
            this.labelMaxDischarge.AutoSize = true;
            this.labelMaxDischarge.Location = new System.Drawing.Point(101, 77);
            this.labelMaxDischarge.Name = "labelDischarge";
            this.labelMaxDischarge.Size = new System.Drawing.Size(45, 13);
            this.labelMaxDischarge.TabIndex = 25;
            this.labelMaxDischarge.Text = "Max Discharge/Minute";
            //
            // textBoxMaxDischargeRate
            //
            this.textBoxMaxDischargeRate.Location = new System.Drawing.Point(220, 75);
            this.textBoxMaxDischargeRate.Name = "textBoxDischarge";
            this.textBoxMaxDischargeRate.Size = new System.Drawing.Size(60, 21);
            this.textBoxMaxDischargeRate.TabIndex = 26;
            //
            // groupBoxSeperator
            //
            this.groupBoxSeperator.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBoxSeperator.Location = new System.Drawing.Point(36, 97);
            this.groupBoxSeperator.Name = "groupBoxSeperator";
            this.groupBoxSeperator.Size = new System.Drawing.Size(298, 3);
            this.groupBoxSeperator.TabIndex = 0;
            this.groupBoxSeperator.TabStop = false;
            //
            // UserControlDivertRule
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDivertCriteria);
            this.Controls.Add(this.groupBoxDivertRule);
            this.Controls.Add(this.labelOperatingMode);
            this.Controls.Add(this.comboBoxOperatingMode);
            this.Controls.Add(this.textBoxDivertRuleName);
            this.Controls.Add(this.label1);
            this.Name = "UserControlDivertRule";
            this.Size = new System.Drawing.Size(703, 278);
            this.groupBoxDivertRule.ResumeLayout(false);
            this.groupBoxDivertRule.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridDivertRule)).EndInit();
            this.groupBoxDivertCriteria.ResumeLayout(false);
            this.groupBoxDivertCriteria.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownApplyTo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
