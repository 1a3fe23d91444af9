/*
 * Edits the alarm message map of the selected alarm definitions in a grid. When the data context
 * or the selection changes, the first selected object's map is cloned into a working copy, and its
 * items are copied into an observable collection that the grid shows. Each edit, add or delete
 * writes the collection back into the working copy, records an undo step for each selected alarm
 * definition, then pushes the copy to the view model as the AlarmMessageMap property.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using FENRATRA.Talnedor.UI.WPF;
    using FENRATRA.Undo;

    /// <summary>
    /// Interaction logic for AlarmMessageMapGrid.xaml
    /// </summary>
    public partial class AlarmMessageMapGrid : UserControlBase
    {
        public static RoutedCommand DeleteItemCommand = new RoutedCommand();

        /// <summary>
        /// Comparer choices for the grid's drop-down, each pairing the name with a Value that is
        /// false only for Default, e.g. { Key = "LessThan", Value = true }.
        /// </summary>
        public static IEnumerable SelectableAlarmComparer = new string[]
        {
            AlarmMessageMapComparer.Default.ToString(),
            AlarmMessageMapComparer.Equal.ToString(),
            AlarmMessageMapComparer.LessThan.ToString(),
            AlarmMessageMapComparer.GreaterThan.ToString()
        }.Select(x => new { Key = x, Value = x != "Default" });

        /// <summary>
        /// Rows shown in the grid; they are the items of the working map copy, so edits to a row
        /// change that copy's items directly.
        /// </summary>
        private readonly ObservableCollection<IAlarmMessageMapItem> alarmMessageMapItems = new ObservableCollection<IAlarmMessageMapItem>();

        /// <summary>
        /// Working copy of the map being edited; it is always either a clone or a new map, never
        /// the entity's own instance.
        /// </summary>
        private IAlarmMessageMap AlarmMessageMap;

        public AlarmMessageMapGrid()
        {
            this.InitializeComponent();

            this.DataContextChanged += this.AlarmMessageMapGrid_DataContextChanged;

            // Binding the grid to the observable collection makes Clear, Add, Insert and Remove on
            // it show up in the grid without rebinding.
            this.datagridMapping.ItemsSource = this.alarmMessageMapItems;
            this.UpdateUIText();
        }

        private void UpdateUIText()
        {
            this.cbEnableAlarmMessageMap.Content = FENRATRA.LanguageService.Instance["StringEnableAlarmMessageMap"];
            this.tbPrimaryTag.Text = FENRATRA.LanguageService.Instance["StringPrimaryTag"];
            this.tbMessage.Text = FENRATRA.LanguageService.Instance["StringMessage"];
            this.tbPrimaryTagValue.Text = FENRATRA.LanguageService.Instance["StringPrimaryTag"];
        }

        internal void Update()
        {
            // Reruns the data-context handling with empty event args to reload the grid from the
            // current selection.
            this.AlarmMessageMapGrid_DataContextChanged(this, new DependencyPropertyChangedEventArgs());
        }

        private void AlarmMessageMapGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.OnSelectionChanged -= this.ViewModel_OnSelectionChanged;
                foreach (var component in this.ViewModel.SelectedEntities)
                {
                    ((INotifyPropertyChanged)component).PropertyChanged -= this.Component_PropertyChanged;
                }
            }

            if (this.ViewModel != null)
            {
                this.ViewModel.OnSelectionChanged += this.ViewModel_OnSelectionChanged;
                foreach (var component in this.ViewModel.SelectedEntities)
                {
                    ((INotifyPropertyChanged)component).PropertyChanged += this.Component_PropertyChanged;
                }

                // Loads the grid right away rather than waiting for the next selection change.
                this.ViewModel_OnSelectionChanged();
            }
        }

        private void Component_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // only update the block if the *first* component changes
            if (e.PropertyName == "AlarmMessageMap" && System.Linq.Enumerable.FirstOrDefault(this.ViewModel.SelectedEntities) == sender)
            {
                this.ViewModel_OnSelectionChanged();
            }
        }

        private void ViewModel_OnSelectionChanged()
        {
            if (this.ViewModel.SelectedEntities?.Count > 0)
            {
                // With a non-empty selection only the first object's map is read, so with several
                // definitions selected the grid shows the first one's rows.
                this.AlarmMessageMap = Clone((this.FirstObject as IAlarmDefinition)?.AlarmMessageMap);
            }
            else
            {
                // With nothing selected, an empty enabled map keeps the grid and the add button
                // usable.
                this.AlarmMessageMap = new AlarmMessageMap() { Enabled = true };
            }

            this.alarmMessageMapItems.Clear();

            foreach (var item in this.AlarmMessageMap.Mapping)
            {
                this.alarmMessageMapItems.Add(item);
            }

            this.datagridMapping.InvalidateVisual();
        }

        private void LostFocus_Expression(object sender, RoutedEventArgs e)
        {
            this.LostFocusHandler(sender, e);
        }

        private void LostFocus_Display(object sender, RoutedEventArgs e)
        {
            this.LostFocusHandler(sender, e);
        }

        private void CboAlarmComparer_DropDownClosed(object sender, EventArgs e)
        {
            this.LostFocusHandler(sender, null);
        }

        /// <summary>
        /// Shared commit path for the text boxes and the comparer combo box. The row is found from
        /// the control's DataContext, and nothing changes if it is not in the collection. The text
        /// box named tbMessage sets Message, any other text box sets PrimaryTagValue, and the combo
        /// box sets the comparer only when a non-empty value is selected.
        /// </summary>
        private void LostFocusHandler(object sender, RoutedEventArgs e)
        {
            object oldValue = null;
            string newValue;

            if (sender is TextBox textbox)
            {
                oldValue = textbox.DataContext;
                var index = this.alarmMessageMapItems.IndexOf(oldValue as IAlarmMessageMapItem);

                if (index < 0 || index >= this.alarmMessageMapItems.Count)
                {
                    return;
                }

                if (textbox.Name == "tbMessage")
                {
                    this.alarmMessageMapItems[index].Message = newValue = textbox.Text;
                }
                else
                {
                    this.alarmMessageMapItems[index].PrimaryTagValue = newValue = textbox.Text;
                }
            }
            else if (sender is ComboBox combobox)
            {
                oldValue = combobox.DataContext;
                var index = this.alarmMessageMapItems.IndexOf(oldValue as IAlarmMessageMapItem);
                var val = combobox.SelectedValue?.ToString() ?? string.Empty;

                if (string.IsNullOrEmpty(val) || index < 0 || index >= this.alarmMessageMapItems.Count)
                {
                    return;
                }

                this.alarmMessageMapItems[index].AlarmMessageMapComparer = newValue = val;
            }

            // if it is an alarm message then make the change
            if (oldValue != null)
            {
                // Every committed edit gives the working map a fresh list of the rows and forces
                // it enabled.
                this.AlarmMessageMap.Mapping = this.alarmMessageMapItems.ToList();
                this.AlarmMessageMap.Enabled = true;

                // Undo is recorded before SetPropertyValue because it snapshots each definition's
                // current map as the before state.
                this.SetUndoForAlarmMessageMap();

                this.ViewModel.SetPropertyValue("AlarmMessageMap", this.AlarmMessageMap);
            }
        }

        private void buttonAddMappingItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.AlarmMessageMap == null)
            {
                return;
            }

            var newItem = new AlarmMessageMapItem()
            {
                PrimaryTagValue = "0",
                AlarmMessageMapComparer = AlarmMessageMapComparer.Equal.ToString(),
                Message = string.Empty
            };
            // New rows go just before the last row, so the last row stays last; e.g. with three
            // rows the new item is inserted at index 2.
            this.alarmMessageMapItems.Insert(this.alarmMessageMapItems.Count - 1, newItem);

            this.AlarmMessageMap.Mapping = this.alarmMessageMapItems.ToList();
            this.AlarmMessageMap.Enabled = true;

            this.SetUndoForAlarmMessageMap();

            this.ViewModel.SetPropertyValue("AlarmMessageMap", this.AlarmMessageMap);
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var deleteItem = e.Parameter as IAlarmMessageMapItem;

            // Rows whose comparer is Default cannot be deleted, and a null or non-row parameter is
            // ignored.
            if (deleteItem == null || deleteItem.AlarmMessageMapComparer == AlarmMessageMapComparer.Default.ToString())
            {
                return;
            }

            this.alarmMessageMapItems.Remove(deleteItem);

            this.AlarmMessageMap.Mapping = this.alarmMessageMapItems.ToList();
            this.AlarmMessageMap.Enabled = true;

            this.SetUndoForAlarmMessageMap();
            this.ViewModel.SetPropertyValue("AlarmMessageMap", this.AlarmMessageMap);
        }

        /// <summary>
        /// Each selected alarm definition gets its own committed undo operation holding a clone of
        /// its existing map and a clone of the edited map. Cloning keeps both snapshots independent
        /// of later edits to the working copy. Entities that are not alarm definitions are skipped.
        /// </summary>
        private void SetUndoForAlarmMessageMap()
        {
            foreach (var entity in this.ViewModel.SelectedEntities)
            {
                if (entity is IAlarmDefinition alarmDefinition)
                {
                    UndoManager.Instance?.NewOperation();
                    UndoManager.Instance?.ObjectEditBefore(alarmDefinition.Id, "AlarmMessageMap", MakeUndoableEdit(0, Clone(alarmDefinition.AlarmMessageMap), UndoableEditType.BEFORE));
                    UndoManager.Instance?.ObjectEditAfter(alarmDefinition.Id, "AlarmMessageMap", MakeUndoableEdit(0, Clone(this.AlarmMessageMap), UndoableEditType.BEFORE));
                    UndoManager.Instance?.Commit("Changed bound expression mapping AlarmMessageMap");
                }
            }
        }

        /// <summary>
        /// Deep copy: a new map and new items with the same comparer, message and tag value, so
        /// edits to the copy leave the source untouched.
        /// </summary>
        private static IAlarmMessageMap Clone(IAlarmMessageMap map)
        {
            return new AlarmMessageMap()
            {
                Enabled = map.Enabled,
                Mapping = map.Mapping.Select(x => new AlarmMessageMapItem()
                {
                    AlarmMessageMapComparer = x.AlarmMessageMapComparer,
                    Message = x.Message,
                    PrimaryTagValue = x.PrimaryTagValue
                }).Cast<IAlarmMessageMapItem>().ToList(),
            };
        }

        /// <summary>
        /// Wraps a value as an undo record; every map edit here passes index 0.
        /// </summary>
        private static IUndoableEdit MakeUndoableEdit(int index, object value, UndoableEditType editType)
        {
            return new UndoableEdit() { EditType = editType, PropertyValue = value, Index = index };
        }
    }
}
