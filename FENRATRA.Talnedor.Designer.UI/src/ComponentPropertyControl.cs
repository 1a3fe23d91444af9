using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Designer.UI
{
    /// <summary>
    /// Base for property editors hosted by a UserControlBase owner; Init(owner) must be called
    /// before any member that reads m_Owner or Sym3Project.
    /// </summary>
    public class ComponentPropertyControl : UserControl
    {
        protected UserControlBase m_Owner;
        protected IBaseEquipment m_CurrentItem;

        /// <summary>
        /// True while the code itself fills controls, so OnEdit ignores the change events that
        /// raises and does not mark the owner dirty.
        /// </summary>
        protected bool m_InternalEditing = false;
        /// <summary>
        /// While true, UpdateProperties only records the new item and leaves the controls as they
        /// are.
        /// </summary>
        protected bool m_IsApplying = false;

        public ISym3Project Sym3Project
        {
            get { return m_Owner.BaseProject as ISym3Project; }
        }

        public IBaseEquipment CurrentItem
        {
            get { return m_CurrentItem; }
        }

        /// <summary>
        /// Control creator, allowing workspace to be shared and business logic to be implemented in
        /// a separate class
        /// NOTE: Derived classes can optionally use that class
        /// </summary>
        public void Init(UserControlBase owner)
        {
            m_Owner = owner;
            Init();
        }

        public void UpdateProperties(IBaseEquipment selectedItem)
        {
            m_CurrentItem = selectedItem;

            // Selection changes during an apply must not repopulate the controls, or the values
            // being applied would be overwritten.
            if (!m_IsApplying)
            {
                // Restored afterwards rather than set to false, so a call made during another
                // internal edit keeps that edit's flag.
                bool previousInternalEditing = m_InternalEditing;

                m_InternalEditing = true;
                // Dirty is cleared before populating because the freshly loaded values match the
                // item.
                m_Owner.Dirty = false;
                ClearEditedControls();
                Populate(m_CurrentItem);
                m_InternalEditing = previousInternalEditing;
            }
        }

        public void ClearEditedControls()
        {
            m_EditedControls.Clear();
        }

        public bool CheckValid()
        {
            // Only controls the user changed are checked; the first invalid one shows a message
            // naming the control and stops the loop.
            foreach (Control control in m_EditedControls)
            {
                if (!CheckValid(control))
                {
                    MessageBox.Show("Invalid value: " + control.Name);
                    return false;
                }
            }

            return true;
        }

        public virtual void OnApply()
        {
        }

        public void Clear()
        {
            // Set around ClearControls so that resetting values does not count as a user edit.
            m_InternalEditing = true;
            m_CurrentItem = null;
            ClearControls();
            m_InternalEditing = false;
        }

        /// <summary>
        /// Returns a sorted list of the names of all components implementing the specified interface (minus any specified in the exclude list)
        /// </summary>
        /// <param name="excludeList">Identifiers of components to leave out</param>
        /// <param name="interfaceName">Name of the interface the components implement</param>
        protected List<string> GetAllComponentsIdByInterface(List<long> excludeList, string interfaceName)
        {
            List<string> list = new List<string>();

            // An empty exclude list keeps every component; a null one throws on Contains.
            foreach (IBaseEquipment eq in Sym3Project.Equipment.EquipmentByInterface(interfaceName))
            {
                if (!excludeList.Contains(eq.Identifier))
                {
                    list.Add(eq.Name);
                }
            }

            // Sorted by name with the default string comparison, so duplicate names stay in the
            // list.
            list.Sort();

            return list;
        }


        protected string GetStateName(Control control)
        {
            return control.Tag as string;
        }

        protected void OnEdit(object sender, EventArgs e)
        {
            if (!m_InternalEditing)
            {
                // Any user edit marks the owner dirty, even when sender is not a Control.
                this.m_Owner.Dirty = true;
                Control control = sender as Control;
                // Each control is recorded once, so CheckValid validates it once however often it
                // changes.
                if (control != null && !m_EditedControls.Contains(control))
                {
                    m_EditedControls.Add(control);
                }
            }
        }

        protected void OnKeyPressNumericTextBox(object sender, KeyPressEventArgs e)
        {
            // Filters keystrokes only; pasted text and repeated dots still get through, so values
            // still need CheckValid.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }

        protected void OnKeyPressNumericTextBox_Double(object sender, KeyPressEventArgs e)
        {
            // As above but also allows '-', so negative values can be typed.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '-')
            {
                e.Handled = true;
            }
        }

        protected List<string> GetNameList(List<long> itemList)
        {
            System.Collections.Generic.List<string> nameList = new List<string>();
            
            foreach (long itemKey in itemList)
            {
                // Identifiers with no matching component are skipped, so the result may be shorter
                // than itemList.
                IBaseEquipment item = Sym3Project.Equipment.GetByIdentifier(itemKey);
                
                if (item != null)
                {
                    nameList.Add(item.Name);
                }
            }
            
            return nameList;
        }

        //
        // Derived classes should generally use one or more of the following methods
        //

        /// <summary>
        /// Called from Init(owner) once the owner is set
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// Called to populate the controls with a selected components
        /// </summary>
        public virtual void Populate(IBaseEquipment component)
        {
        }

        /// <summary>
        /// Called to clear the controls to their default state
        /// </summary>
        protected virtual void ClearControls()
        {
        }

        /// <summary>
        /// Can be used to validate edits
        /// </summary>
        protected virtual bool CheckValid(Control control)
        {
            return true;
        }

        /// <summary>
        /// Filled by OnEdit, emptied by UpdateProperties through ClearEditedControls.
        /// </summary>
        protected List<Control> m_EditedControls = new List<Control>();
    }
}
