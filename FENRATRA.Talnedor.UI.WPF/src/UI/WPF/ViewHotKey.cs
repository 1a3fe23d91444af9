/*
 * Edits a hot key: its key, permissions, event-log flag and its ActionDown action. The action
 * combo lists the project's action definitions; choosing one creates a new action instance, stores
 * it in the view model and loads that action's own WPF control, found by assembly and type name,
 * into gridActionDown. The permission list mirrors the hot key's Permissions collection in both
 * directions, with lockSelection and m_LockPermissionLoading keeping each direction from
 * triggering the other. Each permission edit is recorded as an undo change and committed.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Input;
    using Interfaces;
    using FENRATRA.Talnedor.Operator.UI.WPF;

    public partial class ViewHotKey : UserControlBase
    {
        /// <summary>
        /// Snapshot of Permissions taken by SavePermission before it rewrites the collection;
        /// AfterOperation uses it as the old value for undo and does nothing while it is null.
        /// </summary>
        private ObservableCollection<IPermission> m_OldPermissions;
        /// <summary>
        /// True only while SavePermission clears and refills Permissions, so
        /// CollectionChangedMethod does not reload the list from a half-rebuilt collection.
        /// </summary>
        private bool m_LockPermissionLoading;

        /// <summary>
        /// Starts true, so list selection changes before the first LoadPermissions are not saved;
        /// LoadPermissions also raises it while it rebuilds the selection.
        /// </summary>
        private bool lockSelection = true;
        /// <summary>
        /// Raised by UpdateAction while it sets the combo from code, so the selection handler does
        /// not create a fresh action and replace the stored one.
        /// </summary>
        private bool lockcombo = false;

        /// <summary>
        /// Null when nothing is selected or the first object is not an IHotKey; the permission
        /// methods check for this before touching Permissions.
        /// </summary>
        IHotKey First
        {
            get
            {
                return this.ViewModel.FirstObject as IHotKey;
            }
        }

        public ViewHotKey(ISym3BaseEditor editor)
        {
            this.InitializeComponent();
            this.UpdateUIText();
            this.DataContext = new ViewModelHotKey(editor);
        }

        private void UpdateUIText()
        {
            this.expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];

            this.tbKey.Text = FENRATRA.LanguageService.Instance["StringKey"];
            this.tbPermissions.Text = FENRATRA.LanguageService.Instance["StringPermissions"];
            this.tbAction.Text = FENRATRA.LanguageService.Instance["StringAction"];

            this.expanderEventLog.Header = FENRATRA.LanguageService.Instance["StringCategoryEventLog"];
            this.cbLog.Content = FENRATRA.LanguageService.Instance["StringLogEventOnKeyPressed"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            if (this.ViewModel != null && (this.First != null))
            {
                // Subscribes to the current hot key's Permissions so that changes made elsewhere
                // reselect the list; this subscription is made on every source change.
                this.First.Permissions.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CollectionChangedMethod);
            }

            // The action control and combo are rebuilt from the view model before the permission
            // list, and only for ActionDown.
            this.UpdateAction(this.gridActionDown, this.comboBoxAction1, ViewModelHotKey.ActionDownProperty);
            this.LoadPermissions();
        }

        private void CollectionChangedMethod(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (m_LockPermissionLoading == false)
            {
                this.LoadPermissions();
            }
        }

        public override bool AttachProject(FENRATRA.IBaseProject project)
        {
            if (project != null)
            {
                // Both casts assume an ISym3Project; any other non-null project throws
                // InvalidCastException before the base class attaches it.
                this.comboBoxAction1.ItemsSource = ((ISym3Project)project).ActionService.ActionDefinitions;
                this.listPermissions.ItemsSource = ((ISym3Project)project).Permissions.Objects;
            }

            return base.AttachProject(project);
        }

        private void CreateUI(Grid grid, IBaseAction action)
        {
            if (grid == null)
            {
                return;
            }

            // The grid is emptied before any check below, so a null action, a missing name or an
            // unloaded assembly all leave it blank.
            grid.Children.Clear();

            if (action == null)
            {
                return;
            }

            if (action.UserInterfaceAssemblyName == null)
            {
                return;
            }

            if (action.UserInterfaceWPFControlName == null)
            {
                return;
            }

            System.Reflection.Assembly assembly = GetAssembly(action.UserInterfaceAssemblyName);

            if (assembly == null)
            {
                return;
            }

            // Throws if the type is not a UserControl; an unknown type name gives null from
            // CreateInstance, which leaves the grid empty.
            UserControl userControl = (UserControl)assembly.CreateInstance(action.UserInterfaceWPFControlName);
            if (userControl == null)
            {
                return;
            }

            // The control binds to the action itself and carries the current editor in Tag; it is
            // added to the grid only after its caller and project are set.
            userControl.DataContext = action;
            userControl.Tag = this.CurrentEditor;

            if (userControl is IActionCaller)
            {
                ((IActionCaller)userControl).Caller = this.First;
            }

            if (userControl is FENRATRA.IProjectable)
            {
                ((FENRATRA.IProjectable)userControl).AttachProject(this.CurrentProject);
            }

            grid.Children.Add(userControl);
        }

        private System.Reflection.Assembly GetAssembly(string assemblyTypeName)
        {
            // Compares the simple assembly name, without extension, exactly against the assemblies
            // already loaded in the current AppDomain; nothing is loaded here, so an assembly that
            // is not yet loaded gives null.
            System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (System.Reflection.Assembly assembly in assemblies)
            {
                if (assembly.GetName().Name == assemblyTypeName)
                {
                    return assembly;
                }
            }

            return null;
        }

        private void comboBoxAction1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lockcombo)
            {
                return;
            }

            this.SetAction(this.gridActionDown, this.comboBoxAction1, ViewModelHotKey.ActionDownProperty);
        }

        private void comboBoxAction2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lockcombo)
            {
                return;
            }
        }

        private void SetAction(Grid grid, ComboBox combo, DependencyProperty dp)
        {
            if (this.ViewModel == null)
            {
                return;
            }

            if (this.BaseProject == null)
            {
                return;
            }

            // A selection that is not an IActionDefinition gives null here, which is passed to
            // NewActionInstance as it is.
            IActionDefinition child = combo.SelectedItem as IActionDefinition;
            IBaseAction action = ((ISym3Project)this.BaseProject).ActionService.NewActionInstance(child);
            // A new instance is stored on every selection, replacing whatever action the view
            // model held before.
            this.ViewModel.SetValue(dp, action);
            this.CreateUI(grid, action);
        }

        private void UpdateAction(Grid grid, ComboBox combo, DependencyProperty dp)
        {
            if (this.ViewModel == null)
            {
                return;
            }

            IBaseAction action = this.ViewModel.GetValue(dp) as IBaseAction;
            this.CreateUI(grid, action);

            // The lock covers only the combo assignment; with a null action the combo falls back
            // to its first entry.
            this.lockcombo = true;
            if (action == null)
            {
                combo.SelectedIndex = 0;
            }
            else
            {
                combo.SelectedItem = action.ActionDefinition;
            }
            this.lockcombo = false;
        }

        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockSelection == true)
            {
                return;
            }

            this.SavePermission();
        }

        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // get the visual item the user selected
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree from the clicked element to its ListBoxItem; a click
            // outside any item ends at null.
            while (originalSource != null && !(originalSource is ListBoxItem))
                originalSource = VisualTreeHelper.GetParent(originalSource);

            // if there's no item, stop
            if (originalSource == null)
            {
                return;
            }

            // Toggle selected state programmatically
            ListBoxItem item = (ListBoxItem)originalSource;

            // Deselecting here raises SelectionChanged, so while lockSelection is false the change
            // is saved through SavePermission.
            if (item.IsSelected == true)
            {
                item.IsSelected = !item.IsSelected;
                e.Handled = true;
            }
        }

        private void LoadPermissions()
        {
            if (this.ViewModel == null)
            {
                return;
            }

            if (First == null)
            {
                return;
            }

            lockSelection = true;
            // Rebuilds the selection from Permissions: with Permissions holding A and C, exactly A
            // and C end up selected and every other entry is cleared.
            this.listPermissions.SelectedItems.Clear();
            foreach (IPermission item in First.Permissions)
            {
                this.listPermissions.SelectedItems.Add(item);
            }
            lockSelection = false;
        }

        private void SavePermission()
        {
            if (this.ViewModel == null)
            {
                return;
            }

            if (First == null)
            {
                return;
            }

            m_LockPermissionLoading = true;
            // The old contents are copied before Clear because the undo record needs them and the
            // collection is emptied next.
            m_OldPermissions = new ObservableCollection<IPermission>();

            foreach (IPermission item in First.Permissions)
            {
                m_OldPermissions.Add(item);
            }

            // Each Clear and Add raises CollectionChanged, which m_LockPermissionLoading turns
            // into a no-op here.
            First.Permissions.Clear();
            foreach (IPermission item in this.listPermissions.SelectedItems)
            {
                First.Permissions.Add(item);
            }
            m_LockPermissionLoading = false;

            this.AfterOperation("Updated Hotkey Permission");
        }

        private void AfterOperation(string operationDescription)
        {
            if (m_OldPermissions == null)
            {
                return;
            }

            // If First is not the concrete HotKey, no undo change is tracked, yet Commit below
            // still runs with the description.
            HotKey hotKey = this.First as HotKey;

            ObservableCollection<IPermission> newPermissions = new ObservableCollection<IPermission>();
            // The new values are read from the list selection, which SavePermission has just
            // copied into Permissions.
            foreach (IPermission item in this.listPermissions.SelectedItems)
            {
                newPermissions.Add(item);
            }

            hotKey?.TrackUndoChange("Permissions", m_OldPermissions, newPermissions);

            FENRATRA.Undo.UndoManager.Instance?.Commit(operationDescription);
        }
    }
}
