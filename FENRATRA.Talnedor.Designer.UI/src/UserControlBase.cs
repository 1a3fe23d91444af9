/*
 * Lists one kind of equipment from an attached project in a list view, with a property editor
 * below it and a toolbar of Apply, New, Delete and Import buttons. AttachProject subscribes to the
 * project's equipment add and remove events and its simulation-state event, then seeds the list
 * through the same add handler that later events use. Each row's key is the decimal string of the
 * component's identifier, and RefreshItem renders a row by reading component properties through
 * reflection, using column metadata and an optional state-to-image map that subclasses supply. The
 * Dirty flag enables Apply, and CheckDirty asks whether to apply pending edits before the
 * selection moves, the panel loses focus, the project is detached or an item is duplicated.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA.UI;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinToolbars;

namespace FENRATRA.Talnedor.Designer.UI
{
    /// <summary>
    /// Base panel that subclasses specialise by overriding the equipment filter hooks and by
    /// setting the property control, image display and list columns. It implements IProjectable
    /// through AttachProject, DetachProject and BaseProject.
    /// </summary>
    public class UserControlBase : UserControl, IProjectable
    {
        #region / Declarations /
        /// <summary>
        /// Null between DetachProject and the next AttachProject; most methods return early while
        /// it is null.
        /// </summary>
        protected ISym3Project m_CurrentProject;
        /// <summary>
        /// Kind of panel given to Init; inside this class a bare Type resolves to the nested enum,
        /// not System.Type, so the reflection code spells out System.Type.
        /// </summary>
        protected Type m_Type;
        /// <summary>
        /// Editor for the selected component, created by the subclass before Init so Init can dock
        /// it into the lower split panel; it may be null.
        /// </summary>
        protected ComponentPropertyControl m_PropertyControl;
        /// <summary>
        /// Set by OnDuplicate; Refresh rebuilds the list only while it is set and then clears it.
        /// </summary>
        protected bool m_NeedsRefresh;
        /// <summary>
        /// When set, RefreshItem reads the property named by StateName from each component and
        /// picks the row image from the map.
        /// </summary>
        protected ImageDisplay m_ImageDisplay;
        protected string m_Title = "";
        /// <summary>
        /// Backing field for Dirty; assign through the property so the Apply button stays in step.
        /// </summary>
        protected bool m_Dirty;

        private IContainer components;
        private UltraToolbarsManager ultraToolbarsManager1;
        private Panel UserControlBase_Fill_Panel;
        private UltraToolbarsDockArea _UserControlBase_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _UserControlBase_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _UserControlBase_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _UserControlBase_Toolbars_Dock_Area_Bottom;
        private SplitContainer splitContainer1;
        protected UltraListView ultraListViewComponentList;
        protected ImageList imageList1;

        #endregion / Declarations /

        #region / Constructors and Destructor / 

        public UserControlBase()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion / Constructors and Destructor / 

        #region / Properties /

        /// <summary>
        /// Returns null with no project; otherwise casts, so the attached project must derive from
        /// Sym3BaseProject.
        /// </summary>
        protected ISimulationContext SimulationContext
        {
            get
            {
                if (m_CurrentProject == null) return null;
                return((Sym3BaseProject)m_CurrentProject).SimulationContext;
            }
        }

	    /// <summary>
	    /// Stored by Init; nothing in this class reads it.
	    /// </summary>
	    public int DefaultComponentControlMode { get; set; }

        public bool Dirty
        {
            get { return m_Dirty; } 
            // Apply is clickable only while there are unapplied edits.
            set
            {
                m_Dirty = value;
                ultraToolbarsManager1.Tools["buttonApply"].SharedProps.Enabled = m_Dirty;
            }
        }

        #endregion / Properties /

        #region / Methods /

        /// <summary>
        /// The subclass must create m_PropertyControl before calling this, or the editor is never
        /// docked. Import is shown only when this instance is a PanelProductSchedule.
        /// </summary>
        public virtual void Init(Type type, int defaultComponentControlMode)
        {
            DefaultComponentControlMode = defaultComponentControlMode;

            m_Type = type;

            if (m_PropertyControl != null)
            {
                splitContainer1.Panel2.Controls.Add(m_PropertyControl);
            }

            if (this is PanelProductSchedule)
            {
                ultraToolbarsManager1.Tools["buttonImport"].SharedProps.Visible = true;
            }
            else
            {
                ultraToolbarsManager1.Tools["buttonImport"].SharedProps.Visible = false;
            }
        }

        /// <summary>
        /// Fills the list with no preferred component, so the first row is selected.
        /// </summary>
        public void Populate()
        {
            Populate(null);
        }

        /// <summary>
        /// Disables the whole control; AttachProject sets Enabled back to true.
        /// </summary>
        public void Clear()
        {
            Enabled = false;

            ultraListViewComponentList.Items.Clear();

            if (m_PropertyControl != null)
            {
                m_PropertyControl.Enabled = false;
                m_PropertyControl.Clear();
            }
        }

        /// <summary>
        /// Acts only after OnDuplicate has set m_NeedsRefresh. It empties the editor and list,
        /// repopulates, and reselects the given component if its row exists.
        /// </summary>
        public void Refresh(IBaseEquipment component)
        {
            if (!m_NeedsRefresh) return;

            if (m_PropertyControl != null)
            {
                m_PropertyControl.Enabled = false;
                m_PropertyControl.Clear();
            }

            ultraListViewComponentList.Items.Clear();
            Populate(component);
            m_NeedsRefresh = false;
        }

        /// <summary>
        /// Hook with an empty default.
        /// </summary>
        public virtual void CreateByComponent(long id)
        {
        }

        #endregion / Methods /

        #region / Enums /

        public enum Type
        {
            Invalid = 0,
            ProductSchedule = 1,
            HandlerGroup = 2,
            OperatorGroup = 3,
            DivertDule = 4
        }

        #endregion / Enums /

        #region / IProperty Implementation /

        /// <summary>
        /// Returns false for null. Dirty is cleared and the editor and Delete are disabled before
        /// the existing equipment is fed through Equipment_OnObjectsAdded, which enables them again
        /// once a matching row is added. Subscription comes before seeding, so additions during
        /// seeding are not missed.
        /// </summary>
        public virtual bool AttachProject(IBaseProject project)
        {
            if (project == null)
            {
                return false;
            }

            m_CurrentProject = project as ISym3Project;
            Enabled = true;
            ultraToolbarsManager1.Tools["buttonNew"].SharedProps.Enabled = true;
            ultraToolbarsManager1.Tools["buttonImport"].SharedProps.Enabled = true;


            Dirty = false;

            EnableControls(false);

            SubscribeProjectEvents();

            var equipment = m_CurrentProject.Equipment.EquipmentByTypeName(EquipmentTypeName);
            Equipment_OnObjectsAdded(equipment);


            return true;
        }

        /// <summary>
        /// Empty by default; subclasses name the equipment type whose existing items are listed on
        /// attach.
        /// </summary>
        public virtual string EquipmentTypeName => "";

        /// <summary>
        /// Returns false when nothing is attached. CheckDirty runs first so pending edits can still
        /// be applied to the project. Handlers are removed before the rows, which are collected by
        /// GetComponentInterface, are passed to the remove handler.
        /// </summary>
        public virtual bool DetachProject()
        {
            if (m_CurrentProject == null)
            {
                return false;
            }

            CheckDirty();

            UnSubscribeProjectEvents();

            var equipment = m_CurrentProject.Equipment.EquipmentByInterface(GetComponentInterface());
            Equipment_OnObjectsRemoved(equipment);

            Enabled = false;
            m_CurrentProject = null;
            ultraToolbarsManager1.Tools["buttonNew"].SharedProps.Enabled = false;
            ultraToolbarsManager1.Tools["buttonImport"].SharedProps.Enabled = false;

            EnableControls(false);

            return true;
        }

        public IBaseProject BaseProject => m_CurrentProject;

        /// <summary>
        /// Hooks three handlers; UnSubscribeProjectEvents must detach the same three, or the panel
        /// keeps receiving events from a detached project.
        /// </summary>
        private void SubscribeProjectEvents()
        {
            if (m_CurrentProject == null)
            {
                return;
            }

            if (m_CurrentProject.Equipment == null)
            {
                return;
            }

            m_CurrentProject.Equipment.OnObjectsAdded += Equipment_OnObjectsAdded;
            m_CurrentProject.Equipment.OnObjectsRemoved += Equipment_OnObjectsRemoved;
            m_CurrentProject.OnSimulationStateChanged += OnProjectSimulationRunningChanged;
        }

        private void UnSubscribeProjectEvents()
        {
            if (m_CurrentProject == null)
            {
                return;
            }

            if (m_CurrentProject.Equipment == null)
            {
                return;
            }

            m_CurrentProject.Equipment.OnObjectsAdded -= Equipment_OnObjectsAdded;
            m_CurrentProject.Equipment.OnObjectsRemoved -= Equipment_OnObjectsRemoved;
            m_CurrentProject.OnSimulationStateChanged -= OnProjectSimulationRunningChanged;
        }

        /// <summary>
        /// Keeps only components that IsValidComponentType accepts, hooks their PropertyChanged so
        /// rows follow edits, and adds a row for each. The first accepted component in the batch
        /// becomes the selection; for a batch [A rejected, B, C], B is selected. Controls are
        /// enabled whenever the list has rows, even if this batch added none.
        /// </summary>
        private void Equipment_OnObjectsAdded(ICollection value)
        {
            if (value == null)
            {
                return;
            }

            if (value.Count == 0)
            {
                return;
            }

            IBaseEquipment firstComponent = null;
            foreach (IBaseEquipment component in value)
            {
                if (component != null)
                {
                    if (IsValidComponentType(component))
                    {
                        ((INotifyPropertyChanged)component).PropertyChanged += Component_PropertyChanged;

                        AddListItem(component);
                        if (firstComponent == null)
                        {
                            firstComponent = component;
                        }
                    }
                }
            }



            if (ultraListViewComponentList.Items.Count > 0)
            {
                if (firstComponent != null)
                {
                    var id = firstComponent.Identifier;
                    var key = IdentifierToKey(id);
                    if (ultraListViewComponentList.Items.Exists(key))
                    {
                        ultraListViewComponentList.SelectedItems.Clear();
                        ultraListViewComponentList.SelectedItems.Add(ultraListViewComponentList.Items[key]);
                    }
                }
                EnableControls(true);
            }
        }

        /// <summary>
        /// Unhooks each component and drops its row. If the editor is showing a removed component,
        /// Dirty is cleared so no apply prompt appears for it. Afterwards the first remaining row
        /// is selected, or the editor is disabled and cleared when the list is empty.
        /// </summary>
        private void Equipment_OnObjectsRemoved(ICollection value)
        {
            if (value == null || value.Count == 0)
            {
                return;
            }

            foreach (IBaseEquipment component in value)
            {
                ((INotifyPropertyChanged)component).PropertyChanged -= Component_PropertyChanged;
                string key = IdentifierToKey(component.Identifier);
                if (ultraListViewComponentList.Items.Exists(key))
                {
                    if (m_PropertyControl.CurrentItem == component)
                    {
                        Dirty = false;
                    }

                    ultraListViewComponentList.Items.Remove(ultraListViewComponentList.Items[key]);
                }
            }


            if (ultraListViewComponentList.Items.Count > 0)
            {
                ultraListViewComponentList.SelectedItems.Clear();
                ultraListViewComponentList.SelectedItems.Add(ultraListViewComponentList.Items[0]);
            }
            else
            {
                EnableControls(false);
                if (m_PropertyControl != null)
                {
                    m_PropertyControl.Clear();
                }
            }
        }

        /// <summary>
        /// Raised by any hooked component. It redraws that component's row and reloads the editor
        /// only when the editor shows this same component, so edits elsewhere do not replace what
        /// is on screen.
        /// </summary>
        private void Component_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var component = sender as IBaseEquipment;
            if (component != null)
            {
                var key = IdentifierToKey(component.Identifier);
                if (ultraListViewComponentList.Items.Exists(key))
                {
                    var item = ultraListViewComponentList.Items[key];
                    if (item != null)
                    {
                        RefreshItem(item);

                        if (m_PropertyControl != null)
                        {
                            if (m_PropertyControl.CurrentItem == component)
                            {
                                m_PropertyControl.UpdateProperties(component);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the new state is Stopped, redrawing every row with the values left after
        /// the run.
        /// </summary>
        private void OnProjectSimulationRunningChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
        {
            if (project == null)
            {
                return;
            }

            if (project.SimulationState == SimulationRunningState.Stopped)
            {
                RefreshAllItems();
            }
        }

        /// <summary>
        /// The default rejects every component, so a subclass must override it or event-driven
        /// additions list nothing.
        /// </summary>
        protected virtual bool IsValidComponentType(IBaseEquipment component) { return false; }

        /// <summary>
        /// Interface name passed to EquipmentByInterface by Populate and DetachProject.
        /// </summary>
        protected virtual string GetComponentInterface()
        {
            return "";
        }

        /// <summary>
        /// Appends rows without clearing, so callers clear first. With null the first row is
        /// selected. Otherwise the component's row is selected if present; if it is absent the
        /// selection is left as it was.
        /// </summary>
        private void Populate(IBaseEquipment component)
        {
            if (m_CurrentProject == null) return;

            var list = m_CurrentProject.Equipment.EquipmentByInterface(GetComponentInterface());

            if (list == null) return;

            foreach (IBaseEquipment item in list)
            {
                AddListItem(item);
            }

            if (ultraListViewComponentList.Items.Count > 0)
            {
                if (component == null)
                {
                    ultraListViewComponentList.SelectedItems.Clear();
                    ultraListViewComponentList.SelectedItems.Add(ultraListViewComponentList.Items[0]);
                }
                else
                {
                    var id = component.Identifier;
                    var key = IdentifierToKey(id);
                    if (ultraListViewComponentList.Items.Exists(key))
                    {
                        ultraListViewComponentList.SelectedItems.Clear();
                        ultraListViewComponentList.SelectedItems.Add(ultraListViewComponentList.Items[key]);
                    }
                }
                EnableControls(true);
            }
        }

        /// <summary>
        /// Switches the editor and Delete together; New and Import are switched in AttachProject
        /// and DetachProject.
        /// </summary>
        private void EnableControls(bool bEnable)
        {
            if (m_PropertyControl != null)
            {
                m_PropertyControl.Enabled = bEnable;
            }

            ultraToolbarsManager1.Tools["buttonDelete"].SharedProps.Enabled = bEnable;
        }

        /// <summary>
        /// Redraws every row, then reloads the editor's current item so it matches the refreshed
        /// data.
        /// </summary>
        protected void RefreshAllItems()
        {
            foreach (UltraListViewItem item in ultraListViewComponentList.Items)
            {
                RefreshItem(item);
            }

            if (m_PropertyControl != null)
            {
                if (m_PropertyControl.CurrentItem != null)
                {
                    m_PropertyControl.UpdateProperties(m_PropertyControl.CurrentItem);
                }
            }
        }

        /// <summary>
        /// Looks the component up again by the row key so the row shows current values, and returns
        /// silently if it is gone. Each sub-item column's Key must name a public property of the
        /// component, and its Tag must be a ColumnType. A null property value leaves that cell
        /// unchanged.
        /// </summary>
        protected virtual void RefreshItem(UltraListViewItem item)
        {
            if (m_CurrentProject == null) return;
            if (m_CurrentProject.Equipment == null) return;

            var id = KeyToIdentifier(item.Key);
            var component = m_CurrentProject.Equipment.GetByIdentifier(id);

            if (component == null) return;

            System.Type type = component.GetType();

            if (m_ImageDisplay != null)
            {
                var prop = type.GetProperty(m_ImageDisplay.StateName);
                Object value = prop.GetValue(component, null);
                if (value != null)
                {
                    // The image changes only when the state value's string form is a key in the
                    // map; other values keep the previous image.
                    if (m_ImageDisplay.StateValueToImageMap.ContainsKey(value.ToString()))
                    {
                        item.Appearance.Image = m_ImageDisplay.StateValueToImageMap[value.ToString()];
                    }
                }
            }

            item.Value = component.Name;
            foreach (UltraListViewSubItemColumn subItemColumn in ultraListViewComponentList.SubItemColumns)
            {
                var columnType = subItemColumn.Tag as ColumnType;

                var prop = type.GetProperty(subItemColumn.Key);
                Object value = prop.GetValue(component, null);

                if (value != null)
                {
                    String str = value.ToString();

                    // Values with any other column type keep their ToString form.
                    switch (columnType.Value)
                    {
                        case "time":
                            // Parts are not zero-padded: 09:05:07 becomes "9:5:7".
                            str = ((DateTime) value).Hour + ":" + ((DateTime) value).Minute + ":" + ((DateTime) value).Second;
                            break;

                        case "itemList":
                            str = GetItemListValue(value as List<IBaseEquipment>);
                            break;

                        case "enum":
                            // Maps the integer value to a display name through GetEnumValue, using
                            // the list in the column's Data.
                            str = GetEnumValue((int)value, columnType.Data as List<string>);
                            break;
                    }

                    item.SubItems[subItemColumn].Value = str;
                }
            }

            // Redraws the list once the row's text, image and cells are set.
            ultraListViewComponentList.Refresh();
        }

        /// <summary>
        /// Reverses IdentifierToKey; a key that is not a decimal number makes Convert.ToInt64 throw
        /// FormatException.
        /// </summary>
        protected long KeyToIdentifier(string key)
        {
            return Convert.ToInt64(key);
        }

        /// <summary>
        /// Row key for a component; identifier 42 gives "42".
        /// </summary>
        private string IdentifierToKey(long id)
        {
            return id.ToString();
        }

        /// <summary>
        /// The key is fixed when the row is built, and RefreshItem then fills its name, image and
        /// cells.
        /// </summary>
        private void AddListItem(IBaseEquipment component)
        {
            var item = new UltraListViewItem(IdentifierToKey(component.Identifier));
            ultraListViewComponentList.Items.Add(item);

            RefreshItem(item);
        }

        /// <summary>
        /// Joins the names of non-null entries with ", ", so the separator only goes between names:
        /// [A, null, B] gives "A, B", and an empty list gives "".
        /// </summary>
        protected string GetItemListValue(List <IBaseEquipment> list)
        {
            var str = "";
            foreach (IBaseEquipment component in list)
            {
                if (component != null)
                {
                    if (str.Length == 0)
                    {
                        str += component.Name;
                    }
                    else
                    {
                        str += ", ";
                        str += component.Name;
                    }
                }
            }

            return str;
        }

        /// <summary>
        /// Walks the list to the zero-based index; index 2 in ["x", "y", "z"] gives "z". A null
        /// list, a negative index or an index past the end gives "".
        /// </summary>
        protected string GetEnumValue(int index, List<string> list)
        {
            string str = "";

            if (list != null)
            {
                int n = 0;
                foreach (string value in list)
                {
                    if (n == index)
                    {
                        str = value;
                        break;
                    }
                    n++;
                }
            }

            return str;
        }


        /// <summary>
        /// Returns false without applying when the editor reports invalid input, which lets
        /// CheckDirty cancel the pending move. After applying, only the selected row is redrawn.
        /// With no property control it returns true and does nothing.
        /// </summary>
        private bool OnApply()
        {
            if (m_PropertyControl != null)
            {
                if (!m_PropertyControl.CheckValid())
                {
                    return false;
                }

                m_PropertyControl.OnApply();

                if (ultraListViewComponentList.SelectedItems.Count > 0)
                {
                    RefreshItem(ultraListViewComponentList.SelectedItems[0]);
                    ultraListViewComponentList.Refresh();
                }
            }
            return true;
        }

        /// <summary>
        /// Hook for the New button, empty by default.
        /// </summary>
        protected virtual void OnNew()
        {
        }

        /// <summary>
        /// Hook for the Import button, empty by default.
        /// </summary>
        protected virtual void OnImport()
        {
        }

        /// <summary>
        /// Settles pending edits first, then sets m_NeedsRefresh so a later Refresh rebuilds the
        /// list, then asks the project to copy the selected component.
        /// </summary>
        private void OnDuplicate()
        {
            if (ultraListViewComponentList.SelectedItems.Count <= 0)
            {
                return;
            }

            if (!CheckDirty()) return;

            m_NeedsRefresh = true;

            var key = ultraListViewComponentList.SelectedItems[0].Key;
            var id = KeyToIdentifier(key);

            m_CurrentProject.Equipment.Duplicate(id);
        }

        /// <summary>
        /// Asks for confirmation by row name. On Yes, Dirty is cleared because edits to a deleted
        /// component are dropped. The component is removed from the project before its row. The
        /// Exists check covers the row already being removed by Equipment_OnObjectsRemoved when the
        /// project raises its event. Afterwards the first row is selected, or the editor is
        /// disabled and cleared.
        /// </summary>
        private void OnDelete()
        {
            if (ultraListViewComponentList.SelectedItems.Count > 0)
            {

                var name = ultraListViewComponentList.SelectedItems[0].Value.ToString();

                DialogResult result = MessageBox.Show(
                    $@"Are you sure you want to delete {name}?",
                    m_Title,
                MessageBoxButtons.YesNo);

                if (result == DialogResult.Yes)
                {
                    Dirty = false;

                    var key = ultraListViewComponentList.SelectedItems[0].Key;
                    var id = KeyToIdentifier(key);

                    var component = m_CurrentProject.Equipment.GetByIdentifier(id);

                    if (component == null) return;

                    m_CurrentProject.Equipment.Remove(component);

                    if(ultraListViewComponentList.Items.Exists(key))
                    {
                        ultraListViewComponentList.Items.Remove(ultraListViewComponentList.Items[key]);
                    }

                    if (ultraListViewComponentList.Items.Count > 0)
                    {
                        ultraListViewComponentList.SelectedItems.Add(ultraListViewComponentList.Items[0]);
                    }
                    else
                    {
                        EnableControls(false);
                        if (m_PropertyControl != null)
                        {
                            m_PropertyControl.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the newly selected component into the editor; a project must be attached, since it
        /// is dereferenced without a check.
        /// </summary>
        private void OnSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {

            if (e.SelectedItems.Count > 0)
            {
                var key = e.SelectedItems[0].Key;
                var id = KeyToIdentifier(key);
                var component = m_CurrentProject.Equipment.GetByIdentifier(id);

                if (component != null && m_PropertyControl != null)
                {
                    m_PropertyControl.UpdateProperties(component);
                }
            }
        }

        /// <summary>
        /// Dispatches on the tool key set in InitializeComponent; other keys are ignored.
        /// </summary>
        private void OnToolClick(object sender, ToolClickEventArgs e)
        {
            var key = e.Tool.Key;

            if (key == "buttonApply")
            {
                OnApply();
            }
            else if (key == "buttonNew")
            {
                OnNew();
            }
            else if (key == "buttonImport")
            {
                OnImport();
            }
            else if (key == "buttonDelete")
            {
                OnDelete();
            }
        }

        /// <summary>
        /// Runs before the selection moves; cancelling keeps the current row when the user chose to
        /// apply and validation failed.
        /// </summary>
        private void OnSelectionChanging(object sender, ItemSelectionChangingEventArgs e)
        {
            if (!CheckDirty())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns true when nothing is dirty, when the user applies successfully, or when the user
        /// answers No. On No the edits are discarded: Dirty is cleared and the editor's edited
        /// markers are reset. It returns false only when the user answers Yes and OnApply fails
        /// validation.
        /// </summary>
        protected bool CheckDirty()
        {
            if (Dirty)
            {
                DialogResult result = MessageBox.Show(
                    "Do you want to apply your changes?",
                    m_Title,
                MessageBoxButtons.YesNo);

                if (result == DialogResult.Yes)
                {
                    return OnApply();
                }

                Dirty = false;
                m_PropertyControl.ClearEditedControls();
            }

            return true;
        }

        /// <summary>
        /// On entry every row is redrawn, picking up changes made while another panel had focus.
        /// </summary>
        private void Panel_Enter(object sender, EventArgs e)
        {
            RefreshAllItems();
        }

        /// <summary>
        /// Wired to Validating, so cancelling keeps focus in this panel. Once edits are settled,
        /// the editor is reloaded from its item so discarded values are no longer shown.
        /// </summary>
        private void Panel_Leave(object sender, CancelEventArgs e)
        {
            if (!CheckDirty())
            {
                e.Cancel = true;
                return;
            }

            if (m_PropertyControl != null)
            {
                if (m_PropertyControl.CurrentItem != null)
                {
                    m_PropertyControl.UpdateProperties(m_PropertyControl.CurrentItem); 
                }
            }
        }

        #endregion / Methods /

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: the toolbar is fixed at the top with the Apply, New, Delete and Import
        /// tools. The list allows single selection with full-row select above the editor panel. The
        /// list's selection events, ToolClick, Enter and Validating are wired to the handlers
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            UltraToolbar ultraToolbar1 = new UltraToolbar("UltraToolbar1");
            ButtonTool buttonTool1 = new ButtonTool("buttonApply");
            ButtonTool buttonTool2 = new ButtonTool("buttonNew");
            ButtonTool buttonTool3 = new ButtonTool("buttonDelete");
            ButtonTool buttonTool4 = new ButtonTool("buttonImport");
            ButtonTool buttonTool5 = new ButtonTool("buttonApply");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControlBase));
            ButtonTool buttonTool6 = new ButtonTool("buttonNew");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool7 = new ButtonTool("buttonDelete");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool8 = new ButtonTool("buttonImport");
            this.UserControlBase_Fill_Panel = new Panel();
            this.splitContainer1 = new SplitContainer();
            this.ultraListViewComponentList = new UltraListView();
            this._UserControlBase_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new UltraToolbarsManager(this.components);
            this._UserControlBase_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._UserControlBase_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._UserControlBase_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            this.imageList1 = new ImageList(this.components);
            this.UserControlBase_Fill_Panel.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.ultraListViewComponentList)).BeginInit();
            ((ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // UserControlBase_Fill_Panel
            // 
            this.UserControlBase_Fill_Panel.Controls.Add(this.splitContainer1);
            this.UserControlBase_Fill_Panel.Cursor = Cursors.Default;
            this.UserControlBase_Fill_Panel.Dock = DockStyle.Fill;
            this.UserControlBase_Fill_Panel.Location = new Point(0, 24);
            this.UserControlBase_Fill_Panel.Name = "UserControlBase_Fill_Panel";
            this.UserControlBase_Fill_Panel.Size = new Size(541, 375);
            this.UserControlBase_Fill_Panel.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.ultraListViewComponentList);
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Size = new Size(541, 375);
            this.splitContainer1.SplitterDistance = 167;
            this.splitContainer1.TabIndex = 0;
            // 
            // ultraListViewComponentList
            // 
            this.ultraListViewComponentList.Dock = DockStyle.Fill;
            this.ultraListViewComponentList.ItemSettings.HideSelection = false;
            this.ultraListViewComponentList.ItemSettings.SelectionType = SelectionType.Single;
            this.ultraListViewComponentList.Location = new Point(0, 0);
            this.ultraListViewComponentList.MainColumn.Text = "Name";
            this.ultraListViewComponentList.Name = "ultraListViewComponentList";
            this.ultraListViewComponentList.Size = new Size(541, 167);
            this.ultraListViewComponentList.TabIndex = 0;
            this.ultraListViewComponentList.Text = "ultraListView1";
            this.ultraListViewComponentList.View = UltraListViewStyle.Details;
            this.ultraListViewComponentList.ViewSettingsDetails.FullRowSelect = true;
            this.ultraListViewComponentList.ItemSelectionChanging += new ItemSelectionChangingEventHandler(this.OnSelectionChanging);
            this.ultraListViewComponentList.ItemSelectionChanged += new ItemSelectionChangedEventHandler(this.OnSelectionChanged);
            // 
            // _UserControlBase_Toolbars_Dock_Area_Left
            // 
            this._UserControlBase_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._UserControlBase_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(191, 219, 255);
            this._UserControlBase_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._UserControlBase_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._UserControlBase_Toolbars_Dock_Area_Left.Location = new Point(0, 24);
            this._UserControlBase_Toolbars_Dock_Area_Left.Name = "_UserControlBase_Toolbars_Dock_Area_Left";
            this._UserControlBase_Toolbars_Dock_Area_Left.Size = new Size(0, 375);
            this._UserControlBase_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.Style = ToolbarStyle.Office2010;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4});
            ultraToolbar1.Settings.AllowCustomize = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockBottom = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowFloating = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = DefaultableBoolean.False;
            ultraToolbar1.Settings.BorderStyleDocked = UIElementBorderStyle.None;
            ultraToolbar1.Settings.FillEntireRow = DefaultableBoolean.True;
            ultraToolbar1.Settings.GrabHandleStyle = GrabHandleStyle.None;
            ultraToolbar1.Settings.ShowToolTips = DefaultableBoolean.True;
            ultraToolbar1.Text = "UltraToolbar1";
            this.ultraToolbarsManager1.Toolbars.AddRange(new UltraToolbar[] {
            ultraToolbar1});
            appearance27.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlBase.appearance27.Image", 16, 16); // no .resx: a blank image
            buttonTool5.SharedPropsInternal.AppearancesSmall.Appearance = appearance27;
            buttonTool5.SharedPropsInternal.Caption = "Apply";
            buttonTool5.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageAndText;
            appearance11.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlBase.appearance11.Image", 16, 16); // no .resx: a blank image
            buttonTool6.SharedPropsInternal.AppearancesSmall.Appearance = appearance11;
            buttonTool6.SharedPropsInternal.Caption = "New";
            buttonTool6.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageAndText;
            appearance13.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlBase.appearance13.Image", 16, 16); // no .resx: a blank image
            buttonTool7.SharedPropsInternal.AppearancesSmall.Appearance = appearance13;
            buttonTool7.SharedPropsInternal.Caption = "Delete";
            buttonTool7.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageAndText;
            buttonTool8.SharedPropsInternal.Caption = "Import";
            buttonTool8.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageAndText;
            this.ultraToolbarsManager1.Tools.AddRange(new ToolBase[] {
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8});
            this.ultraToolbarsManager1.ToolClick += new ToolClickEventHandler(this.OnToolClick);
            // 
            // _UserControlBase_Toolbars_Dock_Area_Right
            // 
            this._UserControlBase_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._UserControlBase_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(191, 219, 255);
            this._UserControlBase_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._UserControlBase_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._UserControlBase_Toolbars_Dock_Area_Right.Location = new Point(541, 24);
            this._UserControlBase_Toolbars_Dock_Area_Right.Name = "_UserControlBase_Toolbars_Dock_Area_Right";
            this._UserControlBase_Toolbars_Dock_Area_Right.Size = new Size(0, 375);
            this._UserControlBase_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _UserControlBase_Toolbars_Dock_Area_Top
            // 
            this._UserControlBase_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._UserControlBase_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(191, 219, 255);
            this._UserControlBase_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._UserControlBase_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._UserControlBase_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._UserControlBase_Toolbars_Dock_Area_Top.Name = "_UserControlBase_Toolbars_Dock_Area_Top";
            this._UserControlBase_Toolbars_Dock_Area_Top.Size = new Size(541, 24);
            this._UserControlBase_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _UserControlBase_Toolbars_Dock_Area_Bottom
            // 
            this._UserControlBase_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._UserControlBase_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(191, 219, 255);
            this._UserControlBase_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._UserControlBase_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._UserControlBase_Toolbars_Dock_Area_Bottom.Location = new Point(0, 399);
            this._UserControlBase_Toolbars_Dock_Area_Bottom.Name = "_UserControlBase_Toolbars_Dock_Area_Bottom";
            this._UserControlBase_Toolbars_Dock_Area_Bottom.Size = new Size(541, 0);
            this._UserControlBase_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // imageList1
            // 
            this.imageList1.Images.AddStrip(global::FENRATRA.Resources.SharedResources.Blank("UserControlBase.imageList1", 32, 16)); // no .resx: blank state images
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "MT2_16x16.png");
            this.imageList1.Images.SetKeyName(1, "MT1_16x16.png");
            // 
            // UserControlBase
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.UserControlBase_Fill_Panel);
            this.Controls.Add(this._UserControlBase_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._UserControlBase_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._UserControlBase_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._UserControlBase_Toolbars_Dock_Area_Bottom);
            this.Name = "UserControlBase";
            this.Size = new Size(541, 399);
            this.Enter += new EventHandler(this.Panel_Enter);
            this.Validating += new CancelEventHandler(this.Panel_Leave);
            this.UserControlBase_Fill_Panel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.ultraListViewComponentList)).EndInit();
            ((ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region / Subclasses /

        /// <summary>
        /// StateName is the component property to read, and the map goes from that value's ToString
        /// form to the row image.
        /// </summary>
        protected class ImageDisplay
        {
            public string StateName { get; set; }
            public Dictionary<string, Image> StateValueToImageMap { get; set; }
        }

        /// <summary>
        /// Stored in a list column's Tag to pick the cell format in RefreshItem: Value "time",
        /// "itemList" or "enum". For "enum", Data holds the List&lt;string&gt; of names indexed by
        /// the integer value. The one-argument constructor leaves Data null.
        /// </summary>
        protected class ColumnType
        {
            private readonly string m_Value;
            private readonly Object m_Data;

            public ColumnType(string value)
            {
                m_Value = value;
            }

            public ColumnType(string value, Object data)
            {
                m_Value = value;
                m_Data = data;
            }

            public string Value
            {
                get { return m_Value; }
            }

            public Object Data
            {
                get { return m_Data; }
            }
        }
        #endregion / Subclasses / 
    }
}
