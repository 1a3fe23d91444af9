/*
 * Keeps a permissions list box and the first selected control's Permissions collection in step, in
 * both directions. When the edited source changes, the CollectionChanged subscription moves to the
 * new first control, and that control's permissions are copied into the list's selection. When the
 * user changes the selection, SavePermission writes it to every selected entity and records an
 * undo change for each one. Two flags stop each direction from echoing back: lockSelection while
 * loading and m_LockPermissionLoading while saving.
 */
using FENRATRA.Undo;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewControlPropertyDisplay.xaml
    /// </summary>
    public partial class ViewControlPropertyDisplay : UserControlBase
    {
        /// <summary>
        /// A fresh snapshot is taken for each entity in SavePermission and read by AfterOperation
        /// as the "before" value for undo. It stays null until the first save.
        /// </summary>
        ObservableCollection<IPermission> m_OldPermissions = null;   //holds old status of permissions to support undo
        /// <summary>
        /// True only while SavePermission clears and refills an entity's Permissions.
        /// CollectionChangedMethod then skips reloading, because a reload at that point would clear
        /// the list selection that SavePermission is still enumerating.
        /// </summary>
        bool m_LockPermissionLoading = false;
        /// <summary>
        /// The control whose Permissions currently carries CollectionChangedMethod, kept so the
        /// handler can be removed from exactly that collection when the source changes.
        /// </summary>
        FENRATRA.Talnedor.Controls.IControlPropertyDisplay m_SubscribedControl = null;
        public ViewControlPropertyDisplay(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelControlPropertyDisplay(editor);
            // Called before AllFonts is handed to the font combo box as its items.
            InitSystemFonts();
            comboFont.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Fills visible text from the language service by key. The border, shadow and font colour
        /// labels all share the same key.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            cbReadOnly.Content = LanguageService.Instance["StringReadOnly"];
            tbPermissions.Text = LanguageService.Instance["StringPermissions"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            expLayout.Header = LanguageService.Instance["StringLayout"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];
            expBackground.Header = LanguageService.Instance["StringBackground"];
            tbStartColor.Text = LanguageService.Instance["StringStartColor"];
            tbEndColor.Text = LanguageService.Instance["StringEndColor"];
            tbGradientMode.Text = LanguageService.Instance["StringGradientMode"];
            tooltip1.ToolTip = LanguageService.Instance["StringNogradientuseonlystartcolor"];
            tooltip2.ToolTip = LanguageService.Instance["StringVerticalgradient"];
            tooltip3.ToolTip = LanguageService.Instance["StringHorizontalgradient"];
            tooltip4.ToolTip = LanguageService.Instance["StringForwarddiagonalgradient"];
            tooltip5.ToolTip = LanguageService.Instance["StringBackwarddiagonalgradient"];
            tooltip6.ToolTip = LanguageService.Instance["StringRadialgradient"];
            tooltip7.ToolTip = LanguageService.Instance["StringRadialinversegradient"];
            tbImage.Text = LanguageService.Instance["StringImage"];
            tbImageLayout.Text = LanguageService.Instance["StringImageLayout"];
            expBorder.Header = LanguageService.Instance["StringBorder"];
            tbCornerRadius.Text = LanguageService.Instance["StringCornerRadius"];
            tbThickness.Text = LanguageService.Instance["StringThickness"];
            tbColor.Text = LanguageService.Instance["StringColor"];
            tbDashStyle.Text = LanguageService.Instance["StringDashStyle"];
            dashtooltip1.ToolTip = LanguageService.Instance["StringSpecifiesasolidline"];
            dashtooltip2.ToolTip = LanguageService.Instance["StringSpecifiesalineconsistingofdashes"];
            dashtooltip3.ToolTip = LanguageService.Instance["StringSpecifiesalineconsistingofdots"];
            dashtooltip4.ToolTip = LanguageService.Instance["Stringrepeatingpatternofdashdot"];
            dashtooltip5.ToolTip = LanguageService.Instance["Stringrepeatingpatternofdashdotdot"];
            expShadow.Header = LanguageService.Instance["StringShadow"];
            tbColor2.Text = LanguageService.Instance["StringColor"];
            tbDistance.Text = LanguageService.Instance["StringDistance"];
            expFont.Header = LanguageService.Instance["StringFont"];
            tbFamily.Text = LanguageService.Instance["StringFamily"];
            tbSize.Text = LanguageService.Instance["StringSize"];
            tbStyle.Text = LanguageService.Instance["StringStyle"];
            tbAlignment.Text = LanguageService.Instance["StringAlignment"];
            tbColor3.Text = LanguageService.Instance["StringColor"];
            expBinding.Header = LanguageService.Instance["StringBinding"];
            expanderEventLog.Header = LanguageService.Instance["StringCategoryEventLog"];
            cbLog.Content = LanguageService.Instance["StringLogEventOnValueChanged"];
        }

        /// <summary>
        /// Points the list at every permission of the project, which must be an ISym3Project or the
        /// cast throws. A null project leaves the current items in place before the base handles
        /// it.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            if (project != null)
            {
                listPermissions.ItemsSource = ((ISym3Project)project).Permissions.Objects;
            }
            return base.AttachProject(project);
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // The handler is detached from the previous source before being attached to the new
            // one, so each control holds at most one subscription.
            if (m_SubscribedControl != null)
            {
                m_SubscribedControl.Permissions.CollectionChanged -= CollectionChangedMethod;
                m_SubscribedControl = null;
            }
            // Subscribes only when a view model exists and the first selected object is a property
            // display. Otherwise LoadPermissions returns early, and the list selection is left as
            // it was.
            if (ViewModel != null && this.FirstControl != null)
            {
                this.FirstControl.Permissions.CollectionChanged += CollectionChangedMethod;
                m_SubscribedControl = this.FirstControl;
            }
            LoadPermissions();
        }

        /// <summary>
        /// Reloads the list selection when the subscribed control's permissions change from outside
        /// this panel's own save, for example through undo.
        /// </summary>
        void CollectionChangedMethod(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!m_LockPermissionLoading)
            {
                LoadPermissions();
            }
        }


        /// <summary>
        /// Returns null when the first selected object is of another kind. DataContext must be a
        /// ViewModelBaseEntity or the cast throws.
        /// </summary>
        private FENRATRA.Talnedor.Controls.IControlPropertyDisplay FirstControl
        {
            get
            {
                return ((FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity)DataContext).FirstObject as FENRATRA.Talnedor.Controls.IControlPropertyDisplay;
            }
        }

        /// <summary>
        /// Starts true, so selection events raised before the first LoadPermissions do not write to
        /// the model. LoadPermissions also sets it while rebuilding the selection, because its
        /// Clear alone would otherwise make SavePermission wipe every permission of the selected
        /// entities.
        /// </summary>
        private bool lockSelection = true;
        /// <summary>
        /// Attach to UI events for permission handling.
        /// </summary>
        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockSelection) return;
            SavePermission();
        }


        /// <summary>
        /// Attach to UI events for permission handling.
        /// </summary>
        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element to its ListBoxItem. A click
            // outside any item ends with null and does nothing.
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            while ((dep != null) &&
                   !(dep is ListBoxItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
            {
                return;
            }

            ListBoxItem item = (ListBoxItem)dep;
            // Clicking an already selected item deselects it, which raises SelectionChanged and so
            // saves. Marking the event handled stops further handling of this click.
            if (item.IsSelected)
            {
                item.IsSelected = !item.IsSelected;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirrors only the first selected control's permissions into the list's selection, even
        /// when several entities are selected.
        /// </summary>
        private void LoadPermissions()
        {
            if (this.FirstControl == null)
            {
                return;
            }

            lockSelection = true;
            listPermissions.SelectedItems.Clear();
            foreach (IPermission permission in this.FirstControl.Permissions)
            {
                listPermissions.SelectedItems.Add(permission);
            }
            lockSelection = false;
        }

        private void SavePermission()
        {
            if (this.ViewModel == null) return;
            if (this.FirstControl == null) return;
            // Every selected entity gets the same set. For example, entities holding {A} and {B}
            // with list selection A and C both end with {A, C}, each tracked separately. Each
            // entity must be a PropertyDisplayLogic or the foreach cast throws.
            foreach (FENRATRA.Talnedor.Controls.PropertyDisplayLogic propertyDisplay in ViewModel.SelectedEntities)
            {
                m_LockPermissionLoading = true;
                m_OldPermissions = new ObservableCollection<IPermission>();
                foreach (IPermission permission in propertyDisplay.Permissions)
                {
                    m_OldPermissions.Add(permission);
                }

                propertyDisplay.Permissions.Clear();
                foreach (IPermission selectedPermission in listPermissions.SelectedItems)
                {
                    propertyDisplay.Permissions.Add(selectedPermission);
                }
                m_LockPermissionLoading = false;

                this.AfterOperation("Updated Propery Display Permission", propertyDisplay);
            }
        }

        private void AfterOperation(string operationDescription, FENRATRA.Talnedor.Controls.PropertyDisplayLogic propertyDisplay)
        {
            // The early return happens only before any snapshot has ever been taken. The "after"
            // value is rebuilt from the same list selection that SavePermission just wrote.
            if (m_OldPermissions == null) return;

            ObservableCollection<IPermission> newPermissions = new ObservableCollection<IPermission>();
            foreach (IPermission permission in listPermissions.SelectedItems)
            {
                newPermissions.Add(permission);
            }
            // Because this runs inside SavePermission's loop, the commit below happens once per
            // entity, so each selected entity becomes its own undo step.
            propertyDisplay?.TrackUndoChange("Permissions", m_OldPermissions, newPermissions);

            //after we have executed all representable commands, commit the single commands as a macro to UndoManager
            UndoManager.Instance?.Commit(operationDescription);
        }
    }
}
