/*
 * Provides the property panel for control buttons: it localizes its labels, binds a
 * ViewModelControlButton, and mirrors the edited button's actions and permissions into the panel's
 * controls and back again. When the source changes, AfterSourceChange rebuilds the two action
 * panels, moves the permission-change subscription to the first selected button and reloads the
 * permission list. Picking an action in a combo creates a new action instance, stores it in the
 * view model and builds its editor control, which is loaded by name from an assembly already in
 * the AppDomain. Selecting permissions rewrites the permission collection of every selected button
 * and commits one undo step per button.
 */
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing.Text;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewControlButton : UserControlBase
    {
        /// <summary>
        /// Starts true, so the list's SelectionChanged is not saved until LoadPermissions has
        /// filled the list and cleared this flag.
        /// </summary>
        private bool lockSelection = true;
        /// <summary>
        /// Copy of a button's permissions taken just before SavePermission replaces them;
        /// AfterOperation passes it as the old value for undo.
        /// </summary>
        private ObservableCollection<IPermission> m_OldPermissions = null;
        /// <summary>
        /// Set while SavePermission rewrites a permission collection, so that the change events
        /// this control causes do not reload the list.
        /// </summary>
        private bool m_LockPermissionLoading = false;
        /// <summary>
        /// The button whose Permissions collection currently has CollectionChangedMethod attached,
        /// kept so the handler can be removed from that same button later.
        /// </summary>
        private IControlButton m_SubscribedButton = null;

        /// <summary>
        /// The editor goes only to the new view model. UpdateUIText runs after InitializeComponent
        /// because it writes to the named XAML elements.
        /// </summary>
        public ViewControlButton(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelControlButton(editor);
            // Runs before the font combos are bound, so both combos get AllFonts as it stands
            // after this call.
            InitSystemFonts();
            comboFontActive.ItemsSource = AllFonts;
            comboFontInactive.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Fills headers, labels and tooltips from LanguageService by resource key.
        /// </summary>
        void UpdateUIText()
        {
            // General
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            cbIsVisible.Content = LanguageService.Instance["StringIsVisible"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbPermissions.Text = LanguageService.Instance["StringPermissions"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];

            // Layout
            expLayout.Header = LanguageService.Instance["StringLayout"];

            // Visual
            expVisual.Header = LanguageService.Instance["StringVisual"];
            tbActive.Text = LanguageService.Instance["StringActive"];
            tbInactive.Text = LanguageService.Instance["StringInactive"];

            // General 2
            expGeneral2.Header = LanguageService.Instance["StringGeneral"];
            tbText.Text = LanguageService.Instance["StringText"];

            // Background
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
            tooltip11.ToolTip = LanguageService.Instance["StringNogradientuseonlystartcolor"];
            tooltip12.ToolTip = LanguageService.Instance["StringVerticalgradient"];
            tooltip13.ToolTip = LanguageService.Instance["StringHorizontalgradient"];
            tooltip14.ToolTip = LanguageService.Instance["StringForwarddiagonalgradient"];
            tooltip15.ToolTip = LanguageService.Instance["StringBackwarddiagonalgradient"];
            tooltip16.ToolTip = LanguageService.Instance["StringRadialgradient"];
            tooltip17.ToolTip = LanguageService.Instance["StringRadialinversegradient"];

            // Image
            tbImage.Text = LanguageService.Instance["StringImage"];
            tbImageLayout.Text = LanguageService.Instance["StringImageLayout"];

            // Border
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
            dashtooltip11.ToolTip = LanguageService.Instance["StringStringSpecifiesasolidline"];
            dashtooltip12.ToolTip = LanguageService.Instance["StringStringSpecifiesalineconsistingofdashes"];
            dashtooltip13.ToolTip = LanguageService.Instance["StringStringSpecifiesalineconsistingofdots"];
            dashtooltip14.ToolTip = LanguageService.Instance["Stringrepeatingpatternofdashdot"];
            dashtooltip15.ToolTip = LanguageService.Instance["Stringrepeatingpatternofdashdotdot"];

            // Shadow
            expShadow.Header = LanguageService.Instance["StringShadow"];
            tbColor2.Text = LanguageService.Instance["StringColor"];
            tbDistance.Text = LanguageService.Instance["StringDistance"];

            // Font
            expFont.Header = LanguageService.Instance["StringFont"];
            tbFamily.Text = LanguageService.Instance["StringFamily"];
            tbSize.Text = LanguageService.Instance["StringSize"];
            tbStyle.Text = LanguageService.Instance["StringStyle"];
            tbAlignment.Text = LanguageService.Instance["StringAlignment"];
            tbColor3.Text = LanguageService.Instance["StringColor"];

            // Actions
            expActions.Header = LanguageService.Instance["StringActions"];
            tbOnActive.Text = LanguageService.Instance["StringOnActive"];
            tbOnInactive.Text = LanguageService.Instance["StringOnInactive"];

            // Binding
            expBinding.Header = LanguageService.Instance["StringBinding"];

            // Log
            expanderEventLog.Header = LanguageService.Instance["StringCategoryEventLog"];
            cbLog.Content = LanguageService.Instance["StringLogEventOnButtonClicked"];
        }

        /// <summary>
        /// A non-null project is cast directly to ISym3Project, so a project of another type throws
        /// here. A null project skips the bindings and still reaches the base call.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            if (project != null)
            {
                ISym3Project p = (ISym3Project)project;
                // Both action combos share the same list of action definitions, so they offer the
                // same choices.
                comboBoxAction1.ItemsSource = p.ActionService.ActionDefinitions;
                comboBoxAction2.ItemsSource = p.ActionService.ActionDefinitions;
                listPermissions.ItemsSource = p.Permissions.Objects;
            }

            return base.AttachProject(project);
        }

        /// <summary>
        /// Null when the DataContext is not a ViewModelControlButton; the helpers below return
        /// early in that case.
        /// </summary>
        protected ViewModelControlButton ViewModelButton
        {
            get { return this.DataContext as ViewModelControlButton; }
        }
        
        //--------------- OVERRIDES ---------------

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Rebuilds both action panels from the actions stored in the view model before the
            // permission subscription is moved.
            UpdateAction(gridActionOnActive, comboBoxAction1, ViewModelControlButton.OnActiveActionProperty);
            UpdateAction(gridActionOnInactive, comboBoxAction2, ViewModelControlButton.OnInactiveActionProperty);

            // The handler is detached from the previous source before being attached to the new
            // one, so each button holds at most one subscription.
            if (m_SubscribedButton != null)
            {
                m_SubscribedButton.Permissions.CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedMethod);
                m_SubscribedButton = null;
            }

            // First reads ViewModel.FirstObject. Only the first selected button is watched, so
            // changes to other selected buttons do not reload the list.
            if (ViewModel != null && First != null)
            {
                First.Permissions.CollectionChanged += new NotifyCollectionChangedEventHandler(CollectionChangedMethod);
                m_SubscribedButton = First;
            }

            // Runs even when no button is subscribed; LoadPermissions then returns early without
            // touching the list.
            LoadPermissions();
        }

        private void CollectionChangedMethod(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Skipped while SavePermission is writing, because reloading then would reset the very
            // selection being copied.
            if (!m_LockPermissionLoading)
            {
                LoadPermissions();
            }
        }

        /// <summary>
        /// Clears the grid first, so every early return leaves it empty and no control from a
        /// previous action stays visible.
        /// </summary>
        private void CreateUI(Grid grid, IBaseAction action)
        {
            if (grid == null)
            {
                return;
            }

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

            // Looks only among assemblies already loaded; an assembly that is not loaded yet
            // leaves the grid empty.
            Assembly assembly = GetAssembly(action.UserInterfaceAssemblyName);

            if (assembly == null)
            {
                return;
            }

            // CreateInstance returns null when the type is not found in the assembly, and a type
            // that is not a UserControl also yields null here; both leave the grid empty.
            UserControl control = assembly.CreateInstance(action.UserInterfaceWPFControlName) as UserControl;
            if (control == null)
            {
                return;
            }
            // The created control edits the action through its DataContext and gets the current
            // editor through Tag.
            control.DataContext = action;
            control.Tag = CurrentEditor;

            if (control is IActionCaller actionCaller)
            {
                // Gives the action's control the first selected object as its caller.
                actionCaller.Caller = ViewModelButton.FirstObject;
            }

            if (control is IProjectable projectable)
            {
                projectable.AttachProject(CurrentProject);
            }

            grid.Children.Add(control);
        }

        /// <summary>
        /// Matches the simple assembly name exactly, including case, and returns the first match in
        /// load order, or null.
        /// </summary>
        private Assembly GetAssembly(string assemblyTypeName)
        {
            AppDomain domain = AppDomain.CurrentDomain;
            Assembly[] assemblies = domain.GetAssemblies();

            foreach (Assembly a in assemblies)
            {
                if (a.GetName().Name == assemblyTypeName)
                {
                    return a;
                }
            }

            return null;
        }

        /// <summary>
        /// Set only while UpdateAction selects a combo entry in code, so that this selection does
        /// not reach SetAction.
        /// </summary>
        bool lockcombo = false;

        private void comboBoxAction1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockcombo)
                return;

            // Without the lockcombo guard, showing a stored action would create a fresh instance
            // and overwrite the action being shown.
            SetAction(gridActionOnActive, comboBoxAction1, ViewModelControlButton.OnActiveActionProperty);
        }

        private void comboBoxAction2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockcombo)
                return;

            SetAction(gridActionOnInactive, comboBoxAction2, ViewModelControlButton.OnInactiveActionProperty);
        }

        /// <summary>
        /// Each call creates a new action instance from the chosen definition, so settings made on
        /// the previous action do not carry over.
        /// </summary>
        private void SetAction(Grid grid, ComboBox combo, DependencyProperty dp)
        {
            if (ViewModelButton == null)
                return;

            if (BaseProject == null)
                return;

            IActionDefinition action = combo.SelectedItem as IActionDefinition;
            IBaseAction instance = ((ISym3Project)BaseProject).ActionService.NewActionInstance(action);

            // The instance is stored before its UI is built, so the control in the grid edits the
            // same object the view model holds.
            ViewModelButton.SetValue(dp, instance);
            CreateUI(grid, instance);
        }

        /// <summary>
        /// Builds the panel for the stored action and moves the combo to match it without
        /// triggering SetAction.
        /// </summary>
        private void UpdateAction(Grid grid, ComboBox combo, DependencyProperty dp)
        {
            if (ViewModelButton == null)
                return;

            IBaseAction action = ViewModelButton.GetValue(dp) as IBaseAction;
            CreateUI(grid, action);

            lockcombo = true;


            // With no stored action the combo shows index 0, but nothing is written to the view
            // model; for example, a button with no OnInactive action keeps null.
            if (action == null)
                combo.SelectedIndex = 0;
            else
                combo.SelectedItem = action.ActionDefinition;

            lockcombo = false;
        }

        /// <summary>
        /// Null when the first selected object is not an IControlButton.
        /// </summary>
        private IControlButton First
        {
            get { return ViewModel.FirstObject as IControlButton; }
        }
       
        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the selection changes that LoadPermissions makes itself, so loading never
            // writes back to the buttons.
            if (lockSelection) return;
            SavePermission();
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to its ListBoxItem. A click outside
        /// any item finds none and does nothing.
        /// </summary>
        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject d = (DependencyObject)e.OriginalSource;
            while (d != null && !(d is ListBoxItem))
            {
                d = VisualTreeHelper.GetParent(d);
            }
            if (d == null) return;
            ListBoxItem item = (ListBoxItem)d;
            // A selected item under the pointer at mouse-up is deselected. The event is marked
            // handled so the ListBox does not process it further; the deselection still raises
            // SelectionChanged and so saves.
            if (item.IsSelected)
            {
                item.IsSelected = !item.IsSelected;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows the permissions of the first selected button as the list's selection, inside
        /// lockSelection so nothing is saved back.
        /// </summary>
        private void LoadPermissions()
        {
            if (ViewModelButton == null)
                return;

            if (First == null)
                return;

            lockSelection = true;
            listPermissions.SelectedItems.Clear();

            foreach (IPermission p in First.Permissions)
            {
                listPermissions.SelectedItems.Add(p);
            }

            lockSelection = false;
        }

        private void SavePermission()
        {
            if (ViewModel == null)
                return;

            if (First == null)
                return;

            // The foreach casts each selected entity to ButtonLogic, so an entity of another type
            // throws. Every selected button gets the same permission set from the list.
            foreach (ButtonLogic serialized in ViewModel.SelectedEntities)
            {
                // Clear raises a change event. Without this lock, LoadPermissions would empty the
                // list's selection, and the loop below would then add nothing.
                m_LockPermissionLoading = true;
                m_OldPermissions = new ObservableCollection<IPermission>();

                foreach (IPermission permission in serialized.Permissions)
                {
                    m_OldPermissions.Add(permission);
                }

                serialized.Permissions.Clear();

                foreach (IPermission p in listPermissions.SelectedItems)
                {
                    serialized.Permissions.Add(p);
                }

                m_LockPermissionLoading = false;

                // Runs once per button, so selecting three buttons gives three separate undo
                // commits.
                AfterOperation("Updated Button Permission", serialized);
            }
        }

        /// <summary>
        /// Returns early unless SavePermission has taken a snapshot in m_OldPermissions.
        /// </summary>
        private void AfterOperation(string operationDescription, ButtonLogic button)
        {
            if (m_OldPermissions == null)
                return;

            // The new value is a separate copy of the current list selection, so later clicks in
            // the list do not change what undo has recorded.
            ObservableCollection<IPermission> newValue = new ObservableCollection<IPermission>();

            foreach (IPermission p in listPermissions.SelectedItems)
            {
                newValue.Add(p);
            }

            button?.TrackUndoChange("Permissions", m_OldPermissions, newValue);
            // Commits only when an UndoManager instance exists; the change is still recorded on
            // the button either way.
            Undo.UndoManager.Instance?.Commit(operationDescription);
        }
    }
}
