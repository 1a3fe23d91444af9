/*
 * Property panel for numeric display controls: it fills localized captions, offers the system
 * fonts, lists the project's permissions, and keeps that list's selection matched to the
 * permissions of the first selected control. A user's selection change goes the other way through
 * SavePermission, which rewrites the permissions of each selected entity and records an undo step
 * for each one. Two flags stop the two directions from feeding each other: lockSelection mutes
 * selection events while LoadPermissions rebuilds the selection, and m_LockPermissionLoading mutes
 * collection events while SavePermission rewrites a collection. ViewModelControlNumericDisplay
 * holds the nullable dependency properties that are refreshed when the selection changes.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using FENRATRA.Talnedor.Controls;
    using FENRATRA.Talnedor.Interfaces;
    using FENRATRA.Undo;
    using FENRATRA.Talnedor.UI.WPF;
    using FENRATRA.Talnedor.Core;

    public partial class ViewControlNumericDisplay : UserControlBase
    {
        /// <summary>
        /// Snapshot of an entity's permissions, taken just before SavePermission clears them;
        /// AfterOperation hands it to the undo tracker as the previous state.
        /// </summary>
        private ObservableCollection<IPermission> m_OldPermissions;
        /// <summary>
        /// True only while SavePermission rewrites a permission collection, so
        /// CollectionChangedMethod does not reload the list selection from a half-rebuilt
        /// collection.
        /// </summary>
        private bool m_LockPermissionLoading;
        /// <summary>
        /// The control whose Permissions collection currently carries CollectionChangedMethod, kept
        /// so the handler is removed from that same control when the source changes.
        /// </summary>
        private FENRATRA.Talnedor.Controls.IControlNumericDisplay m_SubscribedControl;
        /// <summary>
        /// Starts true, so selection events raised before the first LoadPermissions are ignored and
        /// cannot overwrite permissions; it stays true if no numeric display is ever loaded.
        /// </summary>
        private bool lockSelection = true;

        public ViewControlNumericDisplay(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            // The view model built on the editor becomes the DataContext, which FirstControl reads
            // on every access.
            this.DataContext = new ViewModelControlNumericDisplay(editor);

            InitSystemFonts();

            // comboFont receives AllFonts only after InitSystemFonts has been called.
            comboFont.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Sets every caption, header and tooltip by key from LanguageService at call time; the
        /// constructor is the only caller here, so the texts follow the language active when the
        /// view is built.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            cbReadOnly.Content = LanguageService.Instance["StringReadOnly"];
            tbPermissions.Text = LanguageService.Instance["StringPermissions"];

            tbPrecision.Text = LanguageService.Instance["StringPrecision"];
            cbMinimum.Content = LanguageService.Instance["StringMinimum"];
            cbMaximum.Content = LanguageService.Instance["StringMaximum"];
            tbPrefix.Text = LanguageService.Instance["StringPrefix"];
            tbSuffix.Text = LanguageService.Instance["StringSuffix"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];

            expLayout.Header = LanguageService.Instance["StringLayout"];

            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];

            expBackground.Header = LanguageService.Instance["StringBackground"];
            tbStartColor.Text = LanguageService.Instance["StringStartColor"];
            tbEndColor.Text = LanguageService.Instance["StringEndColor"];
            tbGradientMode.Text = LanguageService.Instance["StringGradientMode"];
            // The seven tooltips label the gradient mode choices in order, the first meaning only
            // the start color is used.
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
        /// Points the permission list at the project's permission manager objects, so the list
        /// shows every permission in the project and its selection marks those granted to the
        /// control. A non-null project must be an ISym3Project whose Permissions is an
        /// IBaseManager, or the casts throw; a null project leaves the previous ItemsSource in
        /// place. The base result is returned either way.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            if (project != null)
            {
                listPermissions.ItemsSource = ((IBaseManager)((ISym3Project)project).Permissions).Objects;
            }

            return base.AttachProject(project);
        }

        /// <summary>
        /// Runs after the edited source changes: moves the collection-change subscription to the
        /// new first control, then reloads the list selection.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // The handler is detached from the previous source before being attached to the new
            // one, so each control holds at most one subscription.
            if (m_SubscribedControl != null)
            {
                m_SubscribedControl.Permissions.CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedMethod);
                m_SubscribedControl = null;
            }

            // No subscription is made without a view model or without a numeric display as first
            // object; LoadPermissions then returns at once.
            if (ViewModel != null && FirstControl != null)
            {
                FirstControl.Permissions.CollectionChanged += new NotifyCollectionChangedEventHandler(CollectionChangedMethod);
                m_SubscribedControl = FirstControl;
            }

            LoadPermissions();
        }

        /// <summary>
        /// Keeps the list selection matched when the first control's permissions change, except
        /// while SavePermission is rewriting them.
        /// </summary>
        private void CollectionChangedMethod(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!m_LockPermissionLoading)
            {
                LoadPermissions();
            }
        }

        /// <summary>
        /// The first selected object as a numeric display, or null when it is not an
        /// IControlNumericDisplay; each access re-reads DataContext, so the result follows the
        /// current selection.
        /// </summary>
        private FENRATRA.Talnedor.Controls.IControlNumericDisplay FirstControl
        {
            get
            {
                return ((ViewModelBaseEntity)this.DataContext).FirstObject as FENRATRA.Talnedor.Controls.IControlNumericDisplay;
            }
        }

        /// <summary>
        /// Each change made by the user writes the whole selection back to every selected entity;
        /// changes made by LoadPermissions are skipped through lockSelection.
        /// </summary>
        private void listPermissions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockSelection)
            {
                return;
            }

            SavePermission();
        }

        /// <summary>
        /// Clicking an item that is already selected deselects it, so one click revokes a
        /// permission; marking the event handled stops further routing of the click, and the
        /// resulting SelectionChanged saves the new selection.
        /// </summary>
        private void listPermissions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //get the clicked item container by going up the tree
            DependencyObject depObj = (DependencyObject)e.OriginalSource;
            // The original source can be an element inside the item, so the walk climbs the visual
            // tree until it reaches a ListBoxItem or runs out of parents.
            while (depObj != null && !(depObj is ListBoxItem))
            {
                depObj = VisualTreeHelper.GetParent(depObj);
            }

            if (depObj == null)
            { //if the click was not on an item container, then return
                return;
            }

            ListBoxItem container = (ListBoxItem)depObj;
            if (container.IsSelected)
            {
                container.IsSelected = !container.IsSelected;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirrors the first control's permissions into the list selection. Adding to SelectedItems
        /// raises SelectionChanged for each item, so lockSelection stays true for the whole
        /// rebuild; otherwise SavePermission would run on a partial selection, e.g. after adding A
        /// of A and B it would save only A and strip B.
        /// </summary>
        private void LoadPermissions()
        {
            if (FirstControl == null)
            {
                return;
            }

            lockSelection = true;

            listPermissions.SelectedItems.Clear();

            foreach (IPermission permission in FirstControl.Permissions)
            {
                listPermissions.SelectedItems.Add(permission);
            }

            lockSelection = false;
        }

        /// <summary>
        /// Replaces the permissions of every selected entity with the current list selection.
        /// Example: an entity holding A and B, with A and C selected, ends with A and C, and its
        /// undo step records old A, B and new A, C.
        /// </summary>
        private void SavePermission()
        {
            if (ViewModel == null)
            {
                return;
            }

            if (FirstControl == null)
            {
                return;
            }

            // Each selected entity must be a NumericDisplayLogic, since the foreach cast throws
            // otherwise.
            foreach (NumericDisplayLogic entity in ViewModel.SelectedEntities)
            {
                // Set before Clear so the Clear and Add events cannot trigger LoadPermissions,
                // which would modify SelectedItems while the loop below enumerates it.
                m_LockPermissionLoading = true;
                m_OldPermissions = new ObservableCollection<IPermission>();
                foreach (IPermission permission in entity.Permissions)
                {
                    m_OldPermissions.Add(permission);
                }

                entity.Permissions.Clear();

                foreach (IPermission permission in listPermissions.SelectedItems)
                {
                    entity.Permissions.Add(permission);
                }

                m_LockPermissionLoading = false;

                AfterOperation("Updated Numberc Box Permission", entity);
            }
        }

        /// <summary>
        /// Records one undo step for one entity: m_OldPermissions as the old value and a copy of
        /// the list selection as the new value, tracked under the Permissions name. Without a
        /// snapshot nothing is recorded.
        /// </summary>
        private void AfterOperation(string operationDescription, NumericDisplayLogic numericDisplay)
        {
            if (m_OldPermissions == null)
            {
                return;
            }

            // A separate copy is built rather than passing the live SelectedItems collection to
            // the undo tracker.
            ObservableCollection<IPermission> NewPermissions = new ObservableCollection<IPermission>();
            foreach (IPermission permission in listPermissions.SelectedItems)
            {
                NewPermissions.Add(permission);
            }

            numericDisplay?.TrackUndoChange("Permissions", m_OldPermissions, NewPermissions);

            // Commit runs once per entity, so saving with several entities selected yields one
            // undo step per entity.
            UndoManager.Instance?.Commit(operationDescription);
        }
    }

    /// <summary>
    /// Dependency properties for the numeric display panel, all nullable with a null default and
    /// all reporting changes through ViewModelBaseEntity.OnPropertyValueChanged.
    /// </summary>
    public class ViewModelControlNumericDisplay : ViewModelSingleStateControl
    {
        public ViewModelControlNumericDisplay(ISym3BaseEditor editor)
            : base(editor)
        {

        }

        /// <summary>
        /// After the base handling, each property is refreshed through SetValue; a property must be
        /// both registered below and listed here to follow the selection.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(IsReadOnlyProperty);
            SetValue(ValueProperty);
            SetValue(PrecisionProperty);
            SetValue(MinimumProperty);
            SetValue(MaximumProperty);
            SetValue(HasMinimumProperty);
            SetValue(HasMaximumProperty);
            SetValue(PrefixProperty);
            SetValue(SuffixProperty);
            SetValue(OnValueChangedEventLogEnabledProperty);
            SetValue(OnValueChangedEventLogTextProperty);
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        /// <summary>
        /// Value, Minimum and Maximum are double?, Precision is int? and the flags are bool?, so
        /// each can hold null besides its normal values.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty PrecisionProperty =
            DependencyProperty.Register("Precision", typeof(int?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty HasMinimumProperty =
            DependencyProperty.Register("HasMinimum", typeof(bool?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty HasMaximumProperty =
            DependencyProperty.Register("HasMaximum", typeof(bool?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty PrefixProperty =
            DependencyProperty.Register("Prefix", typeof(string), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty SuffixProperty =
            DependencyProperty.Register("Suffix", typeof(string), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty OnValueChangedEventLogEnabledProperty =
            DependencyProperty.Register("OnValueChangedEventLogEnabled", typeof(bool?), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

        public static readonly DependencyProperty OnValueChangedEventLogTextProperty =
            DependencyProperty.Register("OnValueChangedEventLogText", typeof(string), typeof(ViewModelControlNumericDisplay),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
    }
}
