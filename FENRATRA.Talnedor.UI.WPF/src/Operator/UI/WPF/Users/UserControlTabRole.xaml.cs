/*
 * A WPF user control that lists the roles of an attached project, shows details for the selected
 * role, and edits that role's permissions through a multi-select permission list. AttachProject
 * binds the control to the project's role collection and fills the permission list; the Add button
 * does nothing until a project is attached. Selecting a role copies its permissions into the
 * list's selection under the lockSelection flag. Changes the user then makes to the selection are
 * written back to the role. Deleting hands the selected roles to the Editor.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF.Users {
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.Collections.Generic;

    /// <summary>
    /// Interaction logic for UserControlTabRole.xaml
    /// </summary>
    public partial class UserControlTabRole : UserControl, INotifyPropertyChanged {
        /// <summary>
        /// True only while LoadPermissions rewrites the permission selection. Without it, the Clear
        /// and each Add there would fire SelectionChanged, and SavePermission would overwrite the
        /// role with an empty or partial set in the middle of loading.
        /// </summary>
        private bool lockSelection;
        public UserControlTabRole() {
            this.InitializeComponent();
            this.UpdateUIText();
        }
        // UI TEXT FOR MULTILANGUAGE SUPPORT
        private void UpdateUIText() {
            this.buttonAddRole.ToolTip = LanguageService.Instance["StringCreateanewrole"];
            this.buttonDeleteRole.ToolTip = LanguageService.Instance["StringDeleteselectedroles"];
            this.tbAdd.Text = LanguageService.Instance["StringAdd"];
            this.tbDelete.Text = LanguageService.Instance["StringDelete"];
            this.tbRoles.Text = LanguageService.Instance["StringRoles"] + ":";
            this.tbName.Text = LanguageService.Instance["StringName"];
            this.tbAutoLogoutPeriod.Text = LanguageService.Instance["StringAutoLogoutPeriodmin"];
            this.tbPermissions.Text = LanguageService.Instance["StringPermissions"];
        }
        // PROPERTIES
        // properties
        // ----------------------------------------------------------------------
        public ISym3OperatorEditor Editor {get; set;}
        // EVENTS
        // ----------------------------------------------------------------------
        private void buttonAddRole_Click(object sender, RoutedEventArgs e) {
            // With no attached project there is no role collection, so clicking Add is ignored.
            if (this.OperatorProject == null) {
                return;
            }
            this.OperatorProject.Roles.New();
        }
        // button delete role
        private void buttonDeleteRole_Click(object sender, RoutedEventArgs e) {
            this.DeleteSelection();
        }
        // list roles selection changed
        private void listRoles_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Hidden rather than Collapsed, so the detail panel keeps its layout space when no
            // role is selected.
            if (this.listRoles.SelectedItem != null) {
                this.currentRole.Visibility = Visibility.Visible;
            } else {
                this.currentRole.Visibility = Visibility.Hidden;
            }
            // Enabled for one or more selected roles, because DeleteSelection passes every
            // selected role and not just the current one.
            this.buttonDeleteRole.IsEnabled = this.listRoles.SelectedItems.Count > 0;
            // If the selection became empty, LoadPermissions returns early and the permission list
            // keeps showing the previous role's selection.
            this.LoadPermissions();
        }
        // ATTACH PROJECT
        // ----------------------------------------------------------------------
        public ISym3Project OperatorProject {get; set;}
        public bool AttachProject(IBaseProject project) {
            this.OperatorProject = project as ISym3Project;
            // A project that is not an ISym3Project leaves the bindings untouched, yet the method
            // still reports true.
            if (this.OperatorProject != null) {
                this.DataContext = this.OperatorProject.Roles;
                this.listPermissions.ItemsSource    = this.OperatorProject.Permissions.Objects;
            }
            return true;
        }
        public bool DetachProject() {
            // Only the reference is cleared; DataContext and the permission ItemsSource still
            // point at the old project's collections.
            this.OperatorProject = null;
            return true;
        }
        public IBaseProject BaseProject {
            get {
                return this.OperatorProject;
            }
        }
        // REMOVE OBJECT
        // ----------------------------------------------------------------------
        protected void DeleteSelection() {
            if (this.Editor == null) {
                return;
            }
            List<IBaseObject> promptList= new List<IBaseObject>();
            // The selected roles are copied into a separate list before the Editor is called, so
            // the Editor does not receive the live SelectedItems collection.
            foreach (IBaseObject io in this.listRoles.SelectedItems) {
                promptList.Add(io);
            }
            this.Editor.ActionDelete(promptList, null);
        }
        // INotifyPropertyChanged
        // ------------------------------------------------------------------

        public event PropertyChangedEventHandler PropertyChanged;
        // NotifyPropertyChanged
        private void NPC(string p) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        #region HANDLE PERMISSIONS
        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.lockSelection){
                return;
            }
            // Every user change to the selection saves the whole current selection, not just the
            // item that was toggled.
            this.SavePermission();
        }
        private IRole SelectedRole { get { return this.listRoles.SelectedItem as IRole; } }
        private void LoadPermissions() {
            if (this.SelectedRole == null) {
                return;
            }
            this.lockSelection = true;
            this.listPermissions.SelectedItems.Clear();
            foreach (IPermission p in this.SelectedRole.Permissions) {
                this.listPermissions.SelectedItems.Add(p);
            }
            this.lockSelection = false;
        }
        private void SavePermission() {
            if (this.SelectedRole == null) {
                return;
            }
            // The role's set is replaced wholesale. For example, if a role holds A and B and the
            // user deselects B, the selection is {A}, so the set is cleared and only A is added
            // back.
            this.SelectedRole.Permissions.Clear();
            foreach (IPermission p in this.listPermissions.SelectedItems) {
                this.SelectedRole.Permissions.Add(p);
            }
        }
        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // item
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            
            // iteratively traverse the visual tree upwards looking for the clicked ListBoxItem
            while ((dep != null) && !(dep is ListBoxItem)) {
                // Walks up from the element that was hit, such as a text block inside an item.
                // Clicks that hit no ListBoxItem, such as on empty space, climb to null and are
                // ignored.
                dep = VisualTreeHelper.GetParent(dep);
            }
            
            if (dep == null) {
                return;
            }
            ListBoxItem item = (ListBoxItem)dep;
            // if the item is already selected, unselect it. Otherwise, do nothing, and let the ListBox's default mouse selection logic take care of it.
            if (item.IsSelected) {
                // The item is already selected, so this deselects it. The resulting
                // SelectionChanged saves the role's reduced permission set.
                item.IsSelected = !item.IsSelected;
                e.Handled = true; // without this, the ListBox's default mouse selection logic doesn't allow us to unselect all items
            }
        }
        #endregion

    }

}
