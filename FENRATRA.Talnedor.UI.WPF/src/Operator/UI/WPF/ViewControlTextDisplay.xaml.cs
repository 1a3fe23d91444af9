/*
 * Backs a WPF property panel for editing text display controls. It fills the panel's labels with
 * localized strings, keeps a permission list box in step with the first selected control, and
 * manages the ordering of that control's text-to-value mapping list. When the edited source
 * changes, AfterSourceChange moves a collection-changed subscription onto the new first control
 * and reloads the permission selection. When the user changes the list selection, the selection is
 * written back to every selected entity, with an undo step for each. Two flags stop these paths
 * from re-entering each other: a selection change raised while loading does not save, and a
 * collection change raised while saving does not reload.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewControlTextDisplay.xaml
    /// </summary>
    public partial class ViewControlTextDisplay : UserControlBase
    {
        #region "Members"

        /// <summary>
        /// Copy of one control's permissions taken just before SavePermission rewrites them;
        /// AfterOperation uses it as the "before" value of the undo entry.
        /// </summary>
        private ObservableCollection<IPermission> m_OldPermissions = null;

        /// <summary>
        /// True while SavePermission clears and refills a control's Permissions, so
        /// CollectionChangedMethod does not reload the list box partway through.
        /// </summary>
        private bool m_LockPermissionLoading = false;
        /// <summary>
        /// The control whose Permissions.CollectionChanged currently holds CollectionChangedMethod,
        /// kept so the handler can be removed when the source changes.
        /// </summary>
        private IControlTextDisplay m_SubscribedControl = null;
        /// <summary>
        /// Starts true, so selection changes raised before the first LoadPermissions never reach
        /// SavePermission.
        /// </summary>
        private bool lockSelection = true;
        #endregion "Members"
        #region "Constructors"

        /// <summary>
        /// The steps run in this order: named elements exist only after InitializeComponent, so
        /// their text is set next; then the view model becomes the DataContext; then the font combo
        /// box is filled from the system font list.
        /// </summary>
        public ViewControlTextDisplay(ISym3BaseEditor editor)
            : base()
        {
            this.InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelControlTextDisplay(editor);
            InitSystemFonts();
            comboFont.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Pulls each caption and tooltip from the LanguageService singleton by resource key; the
        /// same "StringColor" key labels three separate colour fields.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            cbReadOnly.Content = LanguageService.Instance["StringReadOnly"];
            tbPermissions.Text = LanguageService.Instance["StringPermissions"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];

            expMapping.Header = LanguageService.Instance["StringMapping"];

            // Mapping grid columns are addressed by display position: 0 is the text column and 1
            // the value column.
            datagridMapping.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringText"];
            datagridMapping.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringValue2"];
            buttonAddMapItem.ToolTip = LanguageService.Instance["StringAddanewmappingitem"];
            buttonMoveUp.ToolTip = LanguageService.Instance["StringMoveupselecteditem"];
            buttonMoveDown.ToolTip = LanguageService.Instance["StringMovedownselecteditem"];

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

        #endregion "Constructors"

        #region "FrameworkElement overrides"

        #endregion "FrameworkElement overrides"

        #region "Public Methods"

        /// <summary>
        /// The list box shows every permission in the project, and its selection marks which of
        /// them the control holds; a non-null project must be an ISym3Project, or the cast throws.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            if (project != null)
            {
                listPermissions.ItemsSource = ((ISym3Project)project).Permissions.Objects;
            }

            UpdateButtonMoveUpDown();

            return base.AttachProject(project);
        }

        #endregion "Public Methods"

        #region "Protected Methods"

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // The handler is detached from the previous source before being attached to the new
            // one, so each control holds at most one subscription.
            if (m_SubscribedControl != null)
            {
                m_SubscribedControl.Permissions.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CollectionChangedMethod);
                m_SubscribedControl = null;
            }

            // A subscription is made only when a view model exists and its first object is a text
            // display control; otherwise no control is subscribed.
            if (ViewModel != null && FirstControl != null)
            {
                FirstControl.Permissions.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CollectionChangedMethod);
                m_SubscribedControl = FirstControl;
            }
            // Called even when no control was subscribed; LoadPermissions then returns early.
            LoadPermissions();
        }

        /// <summary>
        /// Reloads the selection when the subscribed control's permissions change from elsewhere,
        /// but not during SavePermission's own clear-and-refill.
        /// </summary>
        private void CollectionChangedMethod(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!m_LockPermissionLoading)
                LoadPermissions();
        }

        #endregion "Protected Methods"

        #region "Private Methods"

        /// <summary>
        /// Casts the DataContext to ViewModelBaseEntity, and gives null when its first object is
        /// not a text display control.
        /// </summary>
        private IControlTextDisplay FirstControl
        {
            get
            {
                return ((ViewModelBaseEntity)this.DataContext).FirstObject as IControlTextDisplay;
            }
        }
        /// <summary>
        /// Skipped while LoadPermissions is syncing the list; otherwise every user selection change
        /// is saved at once.
        /// </summary>
        private void listPermissions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (lockSelection)
                return;

            SavePermission();
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to the enclosing ListBoxItem, and
        /// returns if the click was not inside an item.
        /// </summary>
        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject parent = ((DependencyObject)e.OriginalSource);
            while (parent != null && !(parent is ListBoxItem))
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            if (parent == null)
                return;

            ListBoxItem item = (ListBoxItem)parent;
            // A selected item that is clicked is deselected, and the event is marked handled so
            // the list box does not process it further.
            if (item.IsSelected)
            {
                item.IsSelected = !item.IsSelected;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rebuilds the list selection from the first control's Permissions, with SelectionChanged
        /// saving suppressed; clearing the selection without this flag would save an empty
        /// permission set.
        /// </summary>
        private void LoadPermissions()
        {
            if (FirstControl == null)
                return;

            lockSelection = true;
            listPermissions.SelectedItems.Clear();
            foreach (var p in FirstControl.Permissions)
            {
                listPermissions.SelectedItems.Add(p);
            }

            lockSelection = false;
        }

        /// <summary>
        /// Copies the list selection into the Permissions of every selected entity and records one
        /// undo entry for each of them.
        /// </summary>
        private void SavePermission()
        {
            if (ViewModel == null)
                return;

            if (FirstControl == null)
                return;

            foreach (TextDisplayLogic control in ViewModel.SelectedEntities)
            {
                // Clearing the collection raises CollectionChanged on the subscribed control;
                // without this flag, LoadPermissions would run and reset the list selection before
                // it is copied.
                m_LockPermissionLoading = true;
                m_OldPermissions = new ObservableCollection<IPermission>();
                foreach (var p in control.Permissions)
                {
                    m_OldPermissions.Add(p);
                }

                control.Permissions.Clear();
                foreach (IPermission p in listPermissions.SelectedItems)
                {
                    control.Permissions.Add(p);
                }
                m_LockPermissionLoading = false;
                AfterOperation("Updated Text Display Permission", control);
            }
        }

        /// <summary>
        /// The undo entry pairs the snapshot in m_OldPermissions with a fresh copy of the list
        /// selection as the new value, then commits it under the given description.
        /// </summary>
        private void AfterOperation(string operationDescription, TextDisplayLogic textDisplay)
        {
            if (m_OldPermissions == null)
            {
                return;
            }
            ObservableCollection<IPermission> newPermissions = new ObservableCollection<IPermission>();
            foreach (var p in listPermissions.SelectedItems)
            {
                newPermissions.Add((IPermission)p);
            }

            textDisplay?.TrackUndoChange("Permissions", m_OldPermissions, newPermissions);
            Undo.UndoManager.Instance?.Commit(operationDescription);
        }
        /// <summary>
        /// Example: with row 3 selected, the item is removed at 3, inserted at 2, and row 2 is
        /// selected.
        /// </summary>
        private void MoveUp()
        {
            int indexOld = datagridMapping.SelectedIndex;
            int indexNew = datagridMapping.SelectedIndex - 1;

            // Does the user have selected one item only?
            if (datagridMapping.SelectedItems.Count != 1)
                return;

            // Is the selected index the first item?
            if (datagridMapping.SelectedIndex == 0)
                return;

            // Is the selected index beyond the mapping list?
            if (indexOld >= FirstControl.Mapping.Count)
                return;

            // Get the object based on the selected index
            ITextDisplayMappingItem mappedData = FirstControl.Mapping[indexOld];

            // Remove the object from the list based on the selected index
            FirstControl.Mapping.RemoveAt(datagridMapping.SelectedIndex);

            // Adjust the new insert position as required
            if (indexNew > indexOld)
                indexNew--;

            // Add the item back into the list
            FirstControl.Mapping.Insert(indexNew, mappedData);

            // Keep the same item selected after moving it.
            datagridMapping.SelectedIndex = indexNew;
        }

        /// <summary>
        /// Example: with row 1 selected, the item is removed at 1, reinserted at 2, and row 2 is
        /// selected.
        /// </summary>
        private void MoveDown()
        {
            int indexOld = datagridMapping.SelectedIndex;
            int indexNew = datagridMapping.SelectedIndex + 1;

            // Does the user have selected one item only?
            if (datagridMapping.SelectedItems.Count != 1)
                return;

            // Is the selected index beyond the mapping list?
            if (indexOld >= FirstControl.Mapping.Count)
                return;

            // Get the object based on the selected index
            ITextDisplayMappingItem mappedData = FirstControl.Mapping[indexOld];

            // Remove the object from the list based on the selected index
            FirstControl.Mapping.RemoveAt(datagridMapping.SelectedIndex);

            // Add the item back into the list
            FirstControl.Mapping.Insert(indexNew, mappedData);

            // Keep the same item selected after moving it.
            datagridMapping.SelectedIndex = indexNew;
        }

        /// <summary>
        /// Example with four mapping items and row 3 selected: Move Down is disabled (3 &lt; 3 is
        /// false) and Move Up is enabled; both are disabled unless exactly one row is selected.
        /// </summary>
        private void UpdateButtonMoveUpDown()
        {
            if (datagridMapping.SelectedItems.Count == 1)
            {
                buttonMoveDown.IsEnabled = datagridMapping.SelectedIndex < FirstControl.Mapping.Count - 1;
                buttonMoveUp.IsEnabled = datagridMapping.SelectedIndex > 0 && datagridMapping.SelectedIndex < FirstControl.Mapping.Count;
            }
            else
            {
                buttonMoveDown.IsEnabled = false;
                buttonMoveUp.IsEnabled = false;
            }
        }
        #endregion "Private Methods"

        private void datagridMapping_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateButtonMoveUpDown();
        }

        private void buttonMoveUp_Click(object sender, RoutedEventArgs e)
        {
            MoveUp();
        }

        private void buttonMoveDown_Click(object sender, RoutedEventArgs e)
        {
            MoveDown();
        }

        /// <summary>
        /// Names the new item from the count before adding; with two items it adds "Text 3" with an
        /// empty value, then selects the last row.
        /// </summary>
        private void buttonAddMappingItem_Click(object sender, RoutedEventArgs e)
        {
            if (FirstControl == null)
                return;
            int idx = FirstControl.Mapping.Count + 1;
            string txt = "Text " + idx;
            FirstControl.AddMapping(txt, "");
            datagridMapping.SelectedIndex = FirstControl.Mapping.Count - 1;
        }

        /// <summary>
        /// Here this only refreshes the enabled state of the move buttons.
        /// </summary>
        private void buttonRemoveMappingItem_Click(object sender, RoutedEventArgs e)
        {
            UpdateButtonMoveUpDown();
        }
    }
}
