/*
 * Shows the attached project's permissions in a list and lets the user add or delete them.
 * AttachProject binds the control's DataContext to the project's permission collection. The Add
 * button calls New on that collection. The Delete button hands the current selection to
 * Editor.ActionDelete, so OperatorProject and Editor must both be set for the buttons to act.
 * Labels and tooltips come from LanguageService when the control is built.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Operator.UI.WPF.Users;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Users
{
    /// <summary>
    /// Interaction logic for UserControlTabPermission.xaml
    /// </summary>
    public partial class UserControlTabPermission : UserControl
    {
        public UserControlTabPermission()
        {
            InitializeComponent();
            // The named elements that UpdateUIText sets exist only after InitializeComponent has
            // run.
            UpdateUIText();
        }
        private void UpdateUIText()
        {
            buttonAddPermission.ToolTip = LanguageService.Instance["StringCreateanewpermission"];
            buttonDeletePermission.ToolTip = LanguageService.Instance["StringDeleteselectedpermissions"];

            tbAdd.Text = LanguageService.Instance["StringAdd"];
            tbDelete.Text = LanguageService.Instance["StringDelete"];
            tbPermissions.Text = LanguageService.Instance["StringPermissions"] + ":";
        }
        #region Properties
        public ISym3OperatorEditor Editor { get; set; }
        #endregion
        #region Button events
        private void buttonAddPermission_Click(object sender, RoutedEventArgs e)
        {
            if (OperatorProject == null) return;
            OperatorProject.Permissions.New();
        }
        private void buttonDeletePermission_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelection();
        }
        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete stays disabled while nothing is selected.
            buttonDeletePermission.IsEnabled = (listPermissions.SelectedItems.Count > 0);
        }
        #endregion

        public ISym3Project OperatorProject { get; set; }

        public bool AttachProject(IBaseProject project)
        {
            // A project that is not an ISym3Project leaves OperatorProject null and the
            // DataContext unchanged, yet the method still returns true.
            OperatorProject = project as ISym3Project;
            if (OperatorProject != null)
                this.DataContext = OperatorProject.Permissions;
            return true;
        }
        public bool DetachProject()
        {
            // Only the project reference is cleared; the DataContext keeps pointing at the
            // previous permission collection.
            OperatorProject = null;
            return true;
        }
        public IBaseProject BaseProject
        {
            get { return OperatorProject; }
        }

        protected void DeleteSelection()
        {
            if (Editor == null) return;

            // The selection is copied into a separate list before it is passed to the editor. The
            // foreach casts each selected item to IBaseObject, so an item of another type throws
            // InvalidCastException.
            List<IBaseObject> list = new List<IBaseObject>();
            foreach (IBaseObject o in listPermissions.SelectedItems)
                list.Add(o);
            Editor.ActionDelete(list, null);
        }
    }
}
