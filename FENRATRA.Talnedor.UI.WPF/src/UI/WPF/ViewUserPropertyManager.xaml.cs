/*
 * Hosts a grouped, searchable data grid over the project's user properties, with buttons and menus
 * to add, delete, copy, paste, expand and collapse. Data comes from BaseProject.UserProperties,
 * grouped by OwnerTypeName, and adding goes through a popup ViewAddUserProperty whose OnAdd
 * creates the property inside an undo operation. While a project is attached, the control listens
 * to the project's equipment-type collection and to each type's name changes, and on each of these
 * it rebuilds the popup's owner list from the current master equipment type names. DetachProject
 * removes those subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using FENRATRA.Undo;

using FENRATRA;
using FENRATRA.Talnedor.UI.WPF.Controls;


namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewUserPropertyManager.xaml
    /// </summary>
    public partial class ViewUserPropertyManager : UserControlBaseManager
    {
        public ViewUserPropertyManager()
        {
            InitializeComponent();
            UpdateUIText();

            // The popup's add event creates the property and then closes the popup, so each
            // opening adds at most one property.
            viewAdd.OnAdd += new AddUserPropertyEventHandler(
                delegate(object s, string o, UserPropertyType p)
                {
                    Add(o,p);
                    Popup1.IsOpen = false;
                }
                );

            dataGrid.BeginningEdit += DataGrid_BeginningEdit;
            dataGrid.CellEditEnding += DataGrid_CellEditEnding;
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            enableEditorCopyPaste = true;
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var obj = sender as DataGridManager;
            if (obj!=null){
                Type CellType = obj.CurrentCell.Column.GetType();
                // enableEditorCopyPaste is cleared when editing starts in a text or template
                // column and set again when any cell edit ends; edits in other column types leave
                // it unchanged.
                if( CellType == typeof(DataGridTemplateColumn) || CellType == typeof(DataGridTextColumn))
                {
                    enableEditorCopyPaste = false;
                }
            }
        }

        private void UpdateUIText()
        {
            buttonExpand.ToolTip = LanguageService.Instance["StringExpandAll"];
            buttonCollapse.ToolTip = LanguageService.Instance["StringCollapseAll"];
            
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            // Headers are set by display index during construction, before the user can reorder
            // columns, so indices 0 to 3 follow the declared column order.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName2"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringDataType"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringGroup"];
            dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringDescription"];

            buttonAdd.ToolTip = LanguageService.Instance["StringAddUDPTooltip"];
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteUDPTooltip"];
        }


        // the manager for UserProperties
        public IUserPropertyManager UserPropertyManager
        { get { return Manager as IUserPropertyManager; } }

        // user pressed the menu add button
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            UndoManager.Instance?.NewOperation();

            MenuItem item = sender as MenuItem;
            if (item == null)
                return;
            if ( UserPropertyManager == null)
                return;

            // The menu item's header text is passed to NewDouble, and the NewOperation and Commit
            // pair around it records the change as one undo step labelled "Add UserProperty".
            UserPropertyManager.NewDouble(item.Header.ToString() );
            UndoManager.Instance?.Commit("Add UserProperty" );
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            Popup1.IsOpen = !Popup1.IsOpen;

        }

        private void Add(string owner, UserPropertyType propertyType)
        {
            UndoManager.Instance?.NewOperation();

            if (UserPropertyManager == null)
                return;
            UserPropertyManager.New(propertyType, owner);
            UndoManager.Instance?.Commit("Add UserProperty" );
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            UndoManager.Instance?.NewOperation();
            // DeleteSelection runs inside one undo operation labelled "Delete UserProperty".
            DeleteSelection();
            UndoManager.Instance?.Commit("Delete UserProperty");
        }

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while at least one row is selected, and the base handler runs
            // after the button state is updated.
            buttonDelete.IsEnabled = (SelectedItems.Count > 0);
            base.ItemsSource_SelectionChanged(sender, e);
        }

        private void buttonExpand_Click(object sender, RoutedEventArgs e)
        {
            List<Expander> Expanders = new List<Expander>();
            // Collects every Expander below the grid into the list; expand and collapse differ
            // only in the value they assign.
            UIHelpers.FindChildByType<Expander>(dataGrid, ref Expanders);

            foreach (Expander ex in Expanders)
            {
                    ex.IsExpanded = true;
                
            }

        }

        private void buttonCollapse_Click(object sender, RoutedEventArgs e)
        {
            List<Expander> Expanders = new List<Expander>();
            UIHelpers.FindChildByType<Expander>(dataGrid, ref Expanders);

            foreach (Expander ex in Expanders)
            {

                ex.IsExpanded = false;

            }

        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyUserProperties();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null) Editor.PasteFromClipboard();
        }

        public override bool HandleCopyKeyDown()
        {
            return CopyUserProperties();
        }

        private bool CopyUserProperties()
        {
            bool Success = false;
            System.Text.StringBuilder MyClipboard = new System.Text.StringBuilder();
            MyClipboard.AppendLine("<Import>");
            // Each selected non-null property adds its XML fragment inside one Import root; two
            // selected rows give "<Import>" and a newline, both fragments, then "</Import>" and a
            // newline.
            foreach (IUserProperty UP in dataGrid.SelectedItems)
            {
                if( UP != null )
                {
                    Success = true;
                    MyClipboard.Append(UP.ToXmlString());
                }
            }
            MyClipboard.AppendLine("</Import>");
            // The clipboard is written only when at least one property was appended, and the same
            // flag is returned so HandleCopyKeyDown reports whether the copy was handled.
            if (Success)
                System.Windows.Forms.Clipboard.SetText(MyClipboard.ToString());

            return Success;
        }


        public override string GroupPropertyName
        {
            get { return "OwnerTypeName"; }
        }

        public override IBaseManagerCollection Manager
        {
            // Null until a project is attached; UserPropertyManager casts this collection to
            // IUserPropertyManager and gets null if it does not implement that interface.
            get { if (BaseProject == null)
                    return null;
                return BaseProject.UserProperties; }
        }

        protected override ItemsControl ItemsControl
        {
            get { return dataGrid; }
        }

        protected override IComparer CreateComparer(DataGridColumn column)
        {
            return new UserPropertyComparer(column);
        }

        public override bool DetachProject()
        {
            tbSearch.SearchText = "";
             // Removes exactly the handlers AttachProject added, while BaseProject still refers to
             // the old project and before base.DetachProject is called.
             if (BaseProject != null)
            {
                IMyEquipmentTypeManager my = (BaseProject as ISym3Project).MyEquipmentTypes;

                my.Objects.CollectionChanged -= Objects_CollectionChanged;

                foreach (IBaseObject obj in my.Objects)
                    obj.OnObjectNameChanged -= obj_OnObjectNameChanged;
            }
           return base.DetachProject();
        }

        public override bool AttachProject(IBaseProject project)
        {
            bool res = base.AttachProject(project);
            if (res)
            {
                // The project must be an ISym3Project, because the result of the as-cast is
                // dereferenced directly.
                IMyEquipmentTypeManager my = (project as ISym3Project).MyEquipmentTypes;

                my.Objects.CollectionChanged += Objects_CollectionChanged;

                foreach (IBaseObject obj in my.Objects)
                    obj.OnObjectNameChanged += new ObjectNameChangedEventHandler(obj_OnObjectNameChanged);
                SetCustomType();
            }
            // The popup receives the project even when attaching fails, so its owner list can
            // still be filled on its next Loaded event.
            viewAdd.BaseProject = project;
            return res;
        }

        private void Objects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var obj in e.NewItems)
                    ((IBaseObject)obj).OnObjectNameChanged += new ObjectNameChangedEventHandler(obj_OnObjectNameChanged);
            }
            // Removing through a new delegate instance works because delegates compare equal by
            // target and method; Reset and Replace actions change no subscriptions but still
            // rebuild the owner list below.
            if (e.Action == NotifyCollectionChangedAction.Remove)
                foreach (var obj in e.OldItems)
                    ((IBaseObject)obj).OnObjectNameChanged -= new ObjectNameChangedEventHandler(obj_OnObjectNameChanged);

            SetCustomType();
        }

        void obj_OnObjectNameChanged(object sender, string oldName)
        {
            SetCustomType();
        }

        private void SetCustomType()
        {
            // Only master equipment types become owners, each using its name as both key and
            // display text; the CustomTypes setter then merges this list with the built-in owners
            // and sorts it.
            IMyEquipmentTypeManager my = (BaseProject as ISym3Project).MyEquipmentTypes;
            List<KeyValuePair<string, string>> newSet = new List<KeyValuePair<string, string>>();
            foreach (ITypeMyEquipment obj in my.Objects)
            {
                if (obj.IsMaster)
                    newSet.Add(new KeyValuePair<string, string>(obj.Name, obj.Name));
            }
            viewAdd.CustomTypes = newSet;

        }

    }
}
