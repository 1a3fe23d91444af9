/*
 * Edits a menu resource. It shows the menu's items in a list, with buttons to add items and
 * separators, delete, and move an item up or down, plus per-item text, action, permissions and a
 * default-action flag. Every change runs between BeforeOperation and AfterOperation. These
 * snapshot the item list before and after the change by copying each item through XML, and record
 * both lists as one undoable "MenuItems" change. An item's action editor is a WPF control loaded
 * by reflection from an assembly named by the action. Three lock flags keep the view's own updates
 * to the action combo box and the permission list from being treated as user edits.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.ResourceManager;
using FENRATRA.UI;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewMenu.xaml
    /// </summary>
    public partial class ViewMenu : UserControlBase
    {
        public ViewMenu(ISym3BaseEditor editor)
        {
            this.Editor = editor;
            InitializeComponent();

            UpdateUIText();
            this.DataContext = new ViewModelMenu(editor);
            // At construction nothing is selected, so both move buttons end up disabled without
            // Current being read.
            UpdateButtonMoveUpDown();
        }

        private void UpdateUIText()
        {
            this.buttonAdd.ToolTip = LanguageService.Instance["StringAddanewmenuitem"];
            this.buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedmenuitem"];
            this.buttonAddSeparator.ToolTip = LanguageService.Instance["StringAddanewseparator"];

            this.buttonMoveUp.ToolTip = LanguageService.Instance["StringMoveupselectedmenuitem"];
            this.buttonMoveDown.ToolTip = LanguageService.Instance["StringMovedownselectedmenuitem"];

            this.tbPermissions.Text = LanguageService.Instance["StringPermissions"];
            this.tbText.Text = LanguageService.Instance["StringText"];
            this.tbAction.Text = LanguageService.Instance["StringAction"];
            this.expItems.Header = LanguageService.Instance["StringItems"];

            this.cbLog.Content = LanguageService.Instance["StringLogEventOnMenuItemClicked"];
            this.cbDefaultAction.Content = LanguageService.Instance["StringDefaultAction"];
        }

        #region Overload InitializeComponent
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Resets the remembered index to -1, meaning none, so listBox_SelectionChanged cannot
            // restore an index that belonged to the previous source.
            this.m_oldSelectedMenuItemIndex = -1;
            this.LoadPermissions();
        }
        #endregion

        #region Ultilities

        /// <summary>
        /// Reloads the permission selection when the selected item's permission collection changes.
        /// Without the lock, the Clear in SavePermission would reload the list from an empty
        /// collection and wipe the choice that is about to be copied.
        /// </summary>
        private void CollectionChangedMethod(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!m_LockPermissionLoading)
            {
                this.LoadPermissions();
            }
        }

        /// <summary>
        /// Null when the first selected object is missing or is not an IResourceMenu.
        /// </summary>
        private IResourceMenu Current //A menu or a menu item
        {
            get { return this.FirstObject as IResourceMenu; }
        }
        #endregion

        #region Control Event Handling
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.Current == null)
                return;
            BeforeOperation();
            // A new item starts with the text "Text".
            Current.NewItem().Text = "Text";
            AfterOperation("Add Menu Item");
        }

        private void buttonAddSeparator_Click(object sender, RoutedEventArgs e)
        {
            if (this.Current == null)
                return;
            BeforeOperation();
            Current.NewItem().IsSeparator = true;
            AfterOperation("Add Menu Separator");
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedMenuItem == null)
                return;
            BeforeOperation();

            Current.RemoveItem(this.SelectedMenuItem);
            AfterOperation("Delete Menu Item");
        }

        #endregion

        #region Handle Undo Operation
        /// <summary>
        /// The before-snapshot, filled by BeforeOperation and read by AfterOperation.
        /// AfterOperation records nothing while it is still null.
        /// </summary>
        private ObservableCollection<IResourceMenuItem> m_OldMenuItems;
        private string m_OldText;

        /// <summary>
        /// Records a change only if the text differs from the value captured when the box got
        /// focus. The snapshot taken at that moment serves as the before-state.
        /// </summary>
        private void LostFocus_Text(object sender, RoutedEventArgs e)
        {
            if ((sender as TextBox).Text != m_OldText)
            {
                AfterOperation("Menu Item text property updated");
            }
        }

        private void GotFocus_Text(object sender, RoutedEventArgs e)
        {
            // Capturing the text and snapshot on focus makes the whole typing session one undo
            // step.
            m_OldText = (sender as TextBox).Text;
            this.BeforeOperation();
        }


        /// <summary>
        /// Opens an undo operation and deep-copies each item of Current. It serializes each item to
        /// XML and loads that into a new ResourceMenuItem owned by Current and the editor's
        /// project. The copies keep later edits to the live items from changing the snapshot.
        /// Current must be non-null here.
        /// </summary>
        private void BeforeOperation()
        {
            UndoManager.Instance?.NewOperation();
            m_OldMenuItems = new ObservableCollection<IResourceMenuItem>();
            foreach (IResourceMenuItem item in this.Current.MenuItems)
            {
                ResourceMenuItem newItem = new ResourceMenuItem(this.Current, this.Editor.Project);
                newItem.FromXmlString(item.ToXmlString());
                m_OldMenuItems.Add(newItem);
            }
        }

        /// <summary>
        /// Copies the items again the same way and passes the old and new lists to TrackUndoChange
        /// under "MenuItems", then commits with the given description. If Current is not a
        /// ResourceMenu, no change is tracked, but the commit still runs.
        /// </summary>
        private void AfterOperation(string operationDescription)
        {
            if (m_OldMenuItems == null)
                return;
            ResourceMenu res = this.Current as ResourceMenu;
            ObservableCollection<IResourceMenuItem> newMenuItems = new ObservableCollection<IResourceMenuItem>();
            foreach (IResourceMenuItem item in this.Current.MenuItems)
            {
                ResourceMenuItem newItem = new ResourceMenuItem(this.Current, this.Editor.Project);
                newItem.FromXmlString(item.ToXmlString());
                newMenuItems.Add(newItem);
            }

            res?.TrackUndoChange("MenuItems", m_OldMenuItems, newMenuItems);
            UndoManager.Instance?.Commit(operationDescription);
        }

        #endregion

        #region MenuItem Action

        private IResourceMenuItem SelectedMenuItem
        {
            get { return listBox.SelectedItem as IResourceMenuItem; }
        }

        private void comboBoxAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set while UpdateAction selects the combo entry in code. This stops the display of an
            // item's existing action from replacing it with a new instance.
            if (this.lockcombo)
                return;
            SetAction(gridAction, comboBoxAction);
        }

        /// <summary>
        /// Creates a new action instance for the chosen definition, assigns it to the selected item
        /// as an undoable change, and then builds that action's editor control in the grid.
        /// </summary>
        private void SetAction(Grid grid, ComboBox combo)
        {
            if (this.SelectedMenuItem == null)
                return;

            if (this.BaseProject == null)
                return;

            BeforeOperation();
            IActionDefinition selectedActionDef = combo.SelectedItem as IActionDefinition;
            IBaseAction newActionInstance = (BaseProject as ISym3Project).ActionService.NewActionInstance(selectedActionDef);
            this.SelectedMenuItem.Action = newActionInstance;
            AfterOperation("Menu item action changed");
            CreateUI(grid, newActionInstance);
        }

        /// <summary>
        /// Shows the selected item's action. A missing action selects the first combo entry;
        /// otherwise the entry for the action's definition is selected.
        /// </summary>
        private void UpdateAction(Grid grid, ComboBox combo, IResourceMenuItem menuItem)
        {
            if (this.ViewModel == null)
                return;

            IBaseAction action = menuItem.Action;
            CreateUI(grid, action);

            lockcombo = true;
            if (action == null)
            {
                combo.SelectedIndex = 0;
            }
            else
            {
                combo.SelectedItem = action.ActionDefinition;
            }
            lockcombo = false;
        }

        private void CreateUI(Grid grid, IBaseAction action)
        {
            if (grid == null)
                return;
            // The grid is cleared first, so the previous action's control goes away even when no
            // new one can be built.
            grid.Children.Clear();

            if (action == null)
                return;

            if (action.UserInterfaceAssemblyName == null)
                return;
            if (action.UserInterfaceWPFControlName == null)
                return;

            // Only assemblies already loaded in the application domain are searched. If the named
            // assembly is not loaded, the grid stays empty.
            Assembly assembly = GetAssembly(action.UserInterfaceAssemblyName);
            if (assembly == null)
                return;
            // The cast throws if the named type is not a UserControl. CreateInstance returns null
            // if the type is missing, which leaves the grid empty.
            UserControl userControl = (UserControl)assembly.CreateInstance(action.UserInterfaceWPFControlName);
            if (userControl == null)
                return;
            userControl.DataContext = action;
            // The control gets the action as its DataContext and the current editor in Tag.
            // Controls that implement IActionCaller or IProjectable also receive the menu item or
            // the project.
            userControl.Tag = CurrentEditor;

            if (userControl is IActionCaller)
                (userControl as IActionCaller).Caller = this.SelectedMenuItem;

            if (userControl is IProjectable)
                (userControl as IProjectable).AttachProject(CurrentProject);

            grid.Children.Add(userControl);
        }

        /// <summary>
        /// Compares simple assembly names and returns the first match in load order, or null.
        /// </summary>
        private Assembly GetAssembly(string assemblyTypeName)
        {
            foreach (Assembly ass in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                if (ass.GetName().Name == assemblyTypeName)
                    return ass;
            }
            return null;
        }
        #endregion

        #region Permissions assignation

        /// <summary>
        /// Fills the action list, and the permission list when the project has permissions, only if
        /// a project is given. The permission controls and the event-log expander are shown only
        /// for SYM_SERVER projects and are collapsed when the project is null.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            if (project != null) //Default menu views don't have projects, this test is necessary
            {
                this.comboBoxAction.ItemsSource = (project as ISym3Project).ActionService.ActionDefinitions;
                if ((project as ISym3Project).Permissions != null)
                    this.listPermissions.ItemsSource = (project as ISym3Project).Permissions.Objects;
            }
            if (project != null && project.Product == Sym3SuiteProduct.SYM_SERVER)
            {
                this.tbPermissions.Visibility = Visibility.Visible;
                this.listPermissions.Visibility = Visibility.Visible;
                this.expanderEventLog.Visibility = Visibility.Visible;
            }
            else
            {
                this.tbPermissions.Visibility = Visibility.Collapsed;
                this.listPermissions.Visibility = Visibility.Collapsed;
                this.expanderEventLog.Visibility = Visibility.Collapsed;
            }

            return base.AttachProject(project);
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection becomes empty while an index is remembered, the selection is set
            // back to that index, which raises this handler again with that item.
            if (this.SelectedMenuItem == null && m_oldSelectedMenuItemIndex != -1)
            {
                this.listBox.SelectedIndex = m_oldSelectedMenuItemIndex;
            }

            UpdateControlButtons();

            // Separators and an empty selection have no editable properties, so the properties
            // panel is hidden.
            if (this.SelectedMenuItem == null || this.SelectedMenuItem.IsSeparator)
            {
                menuItemPropertiesBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                menuItemPropertiesBorder.Visibility = Visibility.Visible;
                UpdateAction(gridAction, comboBoxAction, this.SelectedMenuItem);

                if (ViewModel != null && SelectedMenuItem != null)
                    SelectedMenuItem.Permissions.CollectionChanged += CollectionChangedMethod;
                LoadPermissions();
            }
        }

        private void UpdateControlButtons()
        {
            if (this.SelectedMenuItem == null)
            {
                buttonDelete.IsEnabled = false;
            }
            else
            {
                buttonDelete.IsEnabled = true;
            }

            // Remembers the current index for the restore step in listBox_SelectionChanged.
            m_oldSelectedMenuItemIndex = this.listBox.SelectedIndex;
            UpdateButtonMoveUpDown();
            UpdateDefaultCheckbox();
        }

        private void buttonMoveDown_Click(object sender, RoutedEventArgs e)
        {
            BeforeOperation();
            MoveDown();
            AfterOperation("Menu Item Moved Down");
        }

        private void buttonMoveUp_Click(object sender, RoutedEventArgs e)
        {
            BeforeOperation();
            MoveUp();
            AfterOperation("Menu Item Moved UP");
        }

        /// <summary>
        /// Moves the single selected item one place up and keeps it selected. For example, with
        /// index 3 selected, the item is removed at 3, inserted at 2, and index 2 is selected.
        /// Nothing happens with zero or several selected items, at index 0, or at an index outside
        /// the menu's items.
        /// </summary>
        private void MoveUp()
        {
            int oldIndex = this.listBox.SelectedIndex;
            int newIndex = this.listBox.SelectedIndex - 1;
            if (this.listBox.SelectedItems.Count != 1)
                return;
            if (this.listBox.SelectedIndex == 0) //Can't move up index 0
                return;

            if (oldIndex >= Current.MenuItems.Count)
                return; //overflow for item at last index

            IResourceMenuItem item = Current.MenuItems[oldIndex];
            Current.MenuItems.RemoveAt(this.listBox.SelectedIndex);
            if (newIndex > oldIndex)
                newIndex--;
            Current.MenuItems.Insert(newIndex, item);
            this.listBox.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Moves the single selected item one place down and keeps it selected. For example, with
        /// index 1 of 4 selected, the item is removed at 1, inserted at 2, and index 2 is selected.
        /// </summary>
        private void MoveDown()
        {
            int oldIndex = this.listBox.SelectedIndex;
            int newIndex = this.listBox.SelectedIndex + 1;
            if (this.listBox.SelectedItems.Count != 1)
                return;

            if (oldIndex >= Current.MenuItems.Count)
                return; //overflow for item at last index

            IResourceMenuItem item = Current.MenuItems[oldIndex];
            Current.MenuItems.RemoveAt(this.listBox.SelectedIndex);
            Current.MenuItems.Insert(newIndex, item);
            this.listBox.SelectedIndex = newIndex;
        }

        private void UpdateButtonMoveUpDown()
        {
            // For example, with 5 items, index 4 enables only Up and index 0 enables only Down.
            // Both buttons are disabled unless exactly one item is selected.
            if (this.listBox.SelectedItems.Count == 1)
            {
                buttonMoveDown.IsEnabled = this.listBox.SelectedIndex < Current.MenuItems.Count - 1;
                buttonMoveUp.IsEnabled = this.listBox.SelectedIndex > 0 && this.listBox.SelectedIndex < Current.MenuItems.Count;
            }
            else
            {
                buttonMoveDown.IsEnabled = false;
                buttonMoveUp.IsEnabled = false;
            }
        }

        private void UpdateDefaultCheckbox()
        {
            // Views without a project are skipped. The checkbox applies only to the first
            // item, and only for OPERATOR and INDIVIDUAL products.
            if (this.CurrentProject != null && (this.CurrentProject.Product == Sym3SuiteProduct.OPERATOR || this.CurrentProject.Product == Sym3SuiteProduct.INDIVIDUAL))
            {
                if (this.listBox.SelectedIndex == 0)
                {
                    cbDefaultAction.Visibility = Visibility.Visible;
                    // IsChecked is null while the nullable IsDefaultAction binding is null,
                    // which is treated as unchecked.
                    if (cbDefaultAction.IsChecked == true)
                    {
                        lblDefaultAction.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    cbDefaultAction.Visibility = Visibility.Collapsed;
                    lblDefaultAction.Visibility = Visibility.Collapsed;
                    
                }
            }
        }
        #endregion

        #region Assigning permissions and defaultAction
        private bool m_LockPermissionLoading = false;
        private bool lockcombo = false;
        /// <summary>
        /// -1 means no index is remembered.
        /// </summary>
        private int m_oldSelectedMenuItemIndex = -1;

        /// <summary>
        /// Every user change to the permission selection is written to the item, except while
        /// LoadPermissions is filling the list.
        /// </summary>
        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lockSelection)
                return;
            this.SavePermission();
        }

        /// <summary>
        /// Starts true, so selection changes before the first LoadPermissions are not saved to any
        /// item.
        /// </summary>
        private bool lockSelection = true;
        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //http://stackoverflow.com/questions/5323328/selectionmode-multiple-listbox
            //Toggle selection Need to 3 steps to repro: Select one item using mouse down; keep holding mouse button down; move up / down (mouse would be outside ListBoxItem).
            //SelecitionChanged won't fire at the final mouse up because selection doesn't actually change.

            // walk up the tree until you find the ListBoxItem
            DependencyObject d = (DependencyObject)e.OriginalSource;
            while (d != null && !(d is ListBoxItem))
                d = System.Windows.Media.VisualTreeHelper.GetParent(d);
            if (d == null)
                return;  // not found

            // if selected, have to manually toggle it
            ListBoxItem l = (ListBoxItem)d;
            if (l.IsSelected)
            {
                // Deselecting raises SelectionChanged, so the removal is saved through
                // SavePermission like any other change.
                l.IsSelected = !l.IsSelected;
                e.Handled = true; // don't drop to base handlers (which would reset it to selected)
            }
        }

        /// <summary>
        /// Copies the selected item's permissions into the list's selection, under lockSelection so
        /// that these adds do not write back into the item.
        /// </summary>
        private void LoadPermissions()
        {
            if (this.SelectedMenuItem == null)
                return;
            lockSelection = true;
            this.listPermissions.SelectedItems.Clear();
            foreach (IPermission p in this.SelectedMenuItem.Permissions)
            {
                this.listPermissions.SelectedItems.Add(p);
            }
            lockSelection = false;
        }

        /// <summary>
        /// Replaces the item's permissions with the list's current selection, recorded as one
        /// undoable change.
        /// </summary>
        private void SavePermission()
        {
            if (this.SelectedMenuItem == null)
                return;
            BeforeOperation();

            this.m_LockPermissionLoading = true;
            this.SelectedMenuItem.Permissions.Clear();
            foreach (IPermission p in this.listPermissions.SelectedItems)
            {
                this.SelectedMenuItem.Permissions.Add(p);
            }
            this.m_LockPermissionLoading = false;
            AfterOperation("Update Menu Item Permission");
        }

        private void cbDefaultAction_Click(object sender, RoutedEventArgs e)
        {
            // The label follows the checkbox on each click.
            if (cbDefaultAction.IsChecked.Value)
            {
                lblDefaultAction.Visibility = Visibility.Visible;
                
            }
            else
            {
                lblDefaultAction.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }


    /// <summary>
    /// Exposes the selected menu's item list and its nullable default-action flag as bindable
    /// properties, and refreshes both whenever the selected objects change.
    /// </summary>
    public class ViewModelMenu : ViewModelBaseEntity
    {
        public ViewModelMenu(ISym3BaseEditor editor) : base(editor) { }

        #region # region Bindable Properties section

        public static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("MenuItems", typeof(ObservableCollection<IResourceMenuItem>), typeof(ViewModelMenu), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty IsDefaultActionProperty = DependencyProperty.Register("IsDefaultAction", typeof(bool?), typeof(ViewModelMenu), new UIPropertyMetadata(null,OnPropertyValueChanged));

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // Both properties are re-read through the base class after it has processed the new
            // selection.
            SetValue<ObservableCollection<IResourceMenuItem>>(ViewModelMenu.MenuItemsProperty);
            SetValue<bool?>(ViewModelMenu.IsDefaultActionProperty);
        }
        #endregion
    }


}
