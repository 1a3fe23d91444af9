/*
 * WPF controls that add undo recording, input filtering and list filtering on top of stock and
 * Infragistics editors. The colour picker snapshots the bound colour of each edited object when
 * its drop-down opens. When it closes or loses focus, each changed colour is recorded as one undo
 * operation. The data grid does the same for a cell edit, deferring the read of the new value.
 * Text and numeric boxes limit typed and pasted characters and push or roll back values on focus
 * changes and arrow keys. A filterable list view keeps a lowercased filter and applies a subclass
 * callback to its items' default view once the dispatcher is idle.
 */
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.UI;
using FENRATRA.Undo;
using Infragistics.Controls.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    /// <summary>
    /// Colour picker whose edits become undo steps. The fields below are filled when the drop-down
    /// opens and read on close or focus loss, so the open handler needs to run first to set
    /// _baseObjects.
    /// </summary>
    public class XamColorPickerUndoEx : XamColorPickerEx
    {
        private IUndoManager _undoManager;
        /// <summary>
        /// Colour of each edited object keyed by its Id, taken at drop-down open and updated as
        /// changes are recorded; objects sharing an Id share one entry.
        /// </summary>
        private Dictionary<Guid, System.Drawing.Color> _originalColors;
        /// <summary>
        /// Binding path of SelectedColor, used both as the property name read through reflection
        /// and in the undo label; null when unbound or empty.
        /// </summary>
        private string _colorPropertyName;
        private List<BaseObject> _baseObjects;
        public XamColorPickerUndoEx()
        {
            this.DropDownOpened += XamColorPickerEx_DropDownOpened;
            this.LostFocus += XamColorPickerEx_LostFocus;
            this.DropDownClosed += XamColorPickerEx_DropDownClosed;
        }

        /// <summary>
        /// Closing the drop-down runs the same recording as losing focus. Recorded colours replace
        /// the snapshot, so whichever of the two runs second finds no difference for the same
        /// change.
        /// </summary>
        private void XamColorPickerEx_DropDownClosed(object sender, EventArgs e)
        {
            XamColorPickerEx_LostFocus(sender, e);
        }

        private void XamColorPickerEx_DropDownOpened(object sender, EventArgs e)
        {
            var binding = BindingOperations.GetBinding(this, XamColorPicker.SelectedColorProperty);
            // A binding with no path, or an empty one, leaves no property name, and then no
            // snapshot is taken below.
            _colorPropertyName = binding?.Path?.Path;
            if (_colorPropertyName == "")
            {
                _colorPropertyName = null;
            }

            _baseObjects = GetBaseObjects();
            if (_baseObjects.Count > 0)
            {
                _undoManager = Undo.UndoManager.Instance;

                // Store the start values so we can tell if the value changes
                _originalColors = new Dictionary<Guid, System.Drawing.Color>();
                // Both an undo manager and a property name are needed; without them the dictionary
                // stays empty, and the focus-loss handler checks the same two values and does
                // nothing.
                if (_undoManager != null && _colorPropertyName != null)
                {
                    // We don't want to be notified of changes to the selection so disable the undo
                    _undoManager.Enabled = false;

                    foreach (var bo in _baseObjects)
                    {
                        // The bound property has to hold a System.Drawing.Color, since the boxed
                        // value is cast directly.
                        _originalColors[bo.Id] = (System.Drawing.Color)new ReflectionSupport(bo).GetPropertyValue(_colorPropertyName);
                    }
                }
            }
        }

        private void XamColorPickerEx_LostFocus(object sender, EventArgs e)
        {
            // Runs only when the open handler found objects, a bound property and an undo manager,
            // and turns undo back on before opening the operation.
            if (_undoManager != null && _colorPropertyName != null && _baseObjects.Count > 0)
            {
                _undoManager.Enabled = true;

                _undoManager.NewOperation();

                // Check for a changed value
                foreach (var bo in _baseObjects)
                {
                        var currentColor = (System.Drawing.Color)new ReflectionSupport(bo).GetPropertyValue(_colorPropertyName);
                        // For example, snapshot Red and current Blue: Red to Blue is tracked and
                        // the snapshot becomes Blue, so a later call with Blue still current
                        // tracks nothing.
                        if (currentColor != _originalColors[bo.Id])
                        {
                            bo.TrackUndoChange(_colorPropertyName, _originalColors[bo.Id], currentColor);
                            _originalColors[bo.Id] = currentColor;
                        }
                }

                // The step is labelled with the first object's name even when several were edited,
                // and is committed whether or not any colour changed.
                _undoManager.Commit("Set " + _baseObjects[0].Name + "." + _colorPropertyName);
            }
        }

        /// <summary>
        /// Returns the DataContext itself when it implements IBaseObject, otherwise every selected
        /// entity of a ViewModelBaseEntity that is a BaseObject; any other DataContext gives an
        /// empty list, which turns recording off.
        /// </summary>
        private List<BaseObject> GetBaseObjects()
        {
            var result = new List<BaseObject>();
            if (DataContext is IBaseObject)
            {
                result.Add(DataContext as BaseObject);
            }
            else if (DataContext is ViewModelBaseEntity)
            {
                var viewModel = DataContext as ViewModelBaseEntity;
                if (viewModel != null)
                {
                    foreach (var bo in viewModel.SelectedEntities)
                    {
                        var bo2 = bo as BaseObject;
                        if (bo2 != null)
                        {
                            result.Add(bo2);
                        }
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Colour picker whose drop-down closes when focus leaves it, once StaysOpen is cleared after
    /// loading, and which exposes no automation peer.
    /// </summary>
    public class XamColorPickerEx : XamColorPicker
    {
        public XamColorPickerEx()
        {
            this.Loaded += XamColorPickerEx_Loaded;
        }

        private void XamColorPickerEx_Loaded(object sender, RoutedEventArgs e)
        {
            // Got to actually set this after the control has been loaded as otherwise it just resets it to true
            this.DropDownPopup.StaysOpen = false;
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            // The horrible XamColorPicker code seems to crash if you open the drop down too quickly after enabling it
            // This seems to have fixed the problem
            return null;
        }
    }

    /// <summary>
    /// Text box for grid cells that selects all text on focus and, as keyboard focus leaves, pushes
    /// the text to its binding.
    /// </summary>
    public class TextBoxGridEx : TextBox
    {
        public TextBoxGridEx()
        {
            GotFocus += new RoutedEventHandler(AwesomeTextBox_GotFocus);
            PreviewLostKeyboardFocus += TextBoxEx_PreviewLostKeyboardFocus;
        }

        private void TextBoxEx_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateSource();
        }

        /// <summary>
        /// Re-reads the source into Text, discarding what was typed; does nothing without a Text
        /// binding.
        /// </summary>
        protected void Revert()
        {
            if (GetBindingExpression(TextProperty) != null)
            {
                this.GetBindingExpression(TextProperty).UpdateTarget();
            }
        }

        protected void UpdateSource()
        {
            if (GetBindingExpression(TextProperty) != null)
            {
                this.GetBindingExpression(TextProperty).UpdateSource();
            }
            // If the push leaves a validation error, for example text the binding cannot convert,
            // the last source value is restored instead of leaving the invalid text.
            if (Validation.GetHasError(this))
            {
                Revert();
            }
        }

        private void AwesomeTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
        }
    }

    /// <summary>
    /// Data grid with fixed defaults (extended selection, 20-pixel rows, manual columns, no adding
    /// or deleting rows) that records each committed cell edit as an undo step and raises a
    /// bubbling Sorted event.
    /// </summary>
    public class DataGridManager : DataGrid
    {
        /// <summary>
        /// Value of the cell's bound property captured when editing starts; each new edit
        /// overwrites it.
        /// </summary>
        private object m_OldValue;

        public static readonly RoutedEvent SortedEvent = EventManager.RegisterRoutedEvent("Sorted",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataGridManager));
        public event RoutedEventHandler Sorted
        {
            add { AddHandler(SortedEvent, value); }
            remove { RemoveHandler(SortedEvent, value); }
        }

        public DataGridManager()
        {
            SelectionMode = DataGridSelectionMode.Extended;
            RowHeight = 20;
            RowHeaderWidth = 0;
            HeadersVisibility = DataGridHeadersVisibility.All;
            AutoGenerateColumns = false;
            CanUserReorderColumns = true;
            CanUserResizeColumns = true;
            CanUserResizeRows = false;
            CanUserDeleteRows = false;
            CanUserSortColumns = true;
            CanUserAddRows = false;
            FontSize = 11;
            this.MouseLeftButtonUp += DataGridManager_MouseLeftButtonUp;
            this.PreparingCellForEdit += DataGridManager_PreparingCellForEdit;
            this.CellEditEnding += DataGridManager_CellEditEnding;
        }

        private void DataGridManager_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Reads the property named by the column's SortMemberPath, so a column's
            // SortMemberPath has to name a property of the row item for the right old value to be
            // captured.
            m_OldValue = ReflectionSupport.GetPropertyValue(e.Row.DataContext, e.Column.SortMemberPath);
        }

        private void DataGridManager_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                return;
            }
            var bo = e.Row.DataContext as BaseObject;
            if (bo != null)
            {
                var oldValue = m_OldValue;
                var path = e.Column.SortMemberPath;
                // CellEditEnding fires before the edit reaches the bound object, so the read is
                // deferred to Background priority. The old value and path are copied to locals
                // first because m_OldValue can be overwritten by another edit before the action
                // runs.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // Each edit becomes its own step labelled "Edited <name>.<path>"; without an
                    // UndoManager instance the operation calls are skipped but TrackUndoChange
                    // still runs.
                    UndoManager.Instance?.NewOperation();
                    var newValue = ReflectionSupport.GetPropertyValue(bo, path);
                    bo.TrackUndoChange(path, oldValue, newValue);
                    UndoManager.Instance?.Commit("Edited " + bo.Name + "." + path);
                }));
            }
        }

        //Deselecting item in DataGridView
        private void DataGridManager_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click that lands outside any row, such as on empty grid space, clears the
            // selection; clicks inside a row are left to the grid.
            var clickedOn = (DependencyObject)e.OriginalSource;
            var row = UIHelpers.TryFindParent<DataGridRow>(clickedOn);
            if (row == null)
            {
                SelectedItem = null;
            }
        }

        private void RaiseSortedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(DataGridManager.SortedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Sorted is raised after the base sorting has run.
        /// </summary>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            base.OnSorting(eventArgs);
            RaiseSortedEvent();
        }
    }

    /// <summary>
    /// Case-insensitive substring filter: Parse stores the text lowercased in the current culture
    /// and trimmed, and Matches lowercases each candidate the same way before searching.
    /// </summary>
    public class Filter
    {
        private string filterText;

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(filterText); }
        }

        /// <summary>
        /// Before any Parse, filterText is null and nothing matches. After Parse("  Red ") the
        /// filter is "red", so Matches("DarkRed") is true and Matches(null) is false.
        /// </summary>
        public bool Matches(string text)
        {
            if (filterText == null || text == null)
            {
                return false;
            }

            return text.ToLower(System.Globalization.CultureInfo.CurrentCulture).Contains(filterText);
        }
        public void Parse(string text)
        {
            filterText = "";
            // Null or empty input stores "", which IsEmpty treats as no filter.
            filterText = string.IsNullOrEmpty(text) ? "" : text.ToLower(System.Globalization.CultureInfo.CurrentCulture).Trim();
        }
    }

    public class FilterSortListView : SortListView
    {
        private Filter filter = new Filter();

        protected Filter Filter
        {
            get { return filter; }
        }

        /// <summary>
        /// Stores the new filter at once but applies it only at ApplicationIdle priority, after
        /// pending input and rendering work.
        /// </summary>
        public void FilterList(string text)
        {
            filter.Parse(text);
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new FilterDelegate(FilterWorker));
        }

        private void FilterWorker()
        {
            // An empty filter removes the view's filter so every item shows; otherwise each item
            // of the ItemsSource default view goes through FilterCallback.
            CollectionViewSource.GetDefaultView(this.ItemsSource).Filter = filter.IsEmpty ? null : FilterCallback;
        }

        /// <summary>
        /// The base version rejects every item, so a non-empty filter hides everything unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual bool FilterCallback(object item)
        {
            return false;
        }

        private delegate void FilterDelegate();
    }

    /// <summary>
    /// Text box taking numeric characters only, stepping its value with the arrow keys and
    /// reporting an edit as old and new numbers.
    /// </summary>
    public class NumericBoxBasic : TextBoxEx
    {
        public NumericBoxBasic()
        {

            this.PreviewTextInput += new TextCompositionEventHandler(NumericBoxBasic_PreviewTextInput);
            DataObject.AddPastingHandler(this, TextBoxPastingEventHandler);
        }
        /// <summary>
        /// NumericTextBox PreviewTextInput event handler
        /// allow only numeric text input
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Text composition event arguments</param>
        private void NumericBoxBasic_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Every typed character has to be a digit, '.', '-', 'e' or 'E'. Only characters are
            // checked, so text such as "1-e" can still be typed.
            e.Handled = !e.Text.All(cc => Char.IsNumber(cc) || cc == '.' || cc == '-' || cc == '-' || cc == 'e' || cc == 'E');
            base.OnPreviewTextInput(e);
        }

        private void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            string s = e.DataObject.GetData(typeof(string)) as string;

            try
            {
                double d = Convert.ToDouble(s);
            }
            catch
            {
                e.CancelCommand();
                e.Handled = true;
                return;
            }

            return;
        }
        protected override void AwesomeTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            base.AwesomeTextBox_PreviewKeyDown(sender, e);
            // Up adds 1 and Down subtracts 1; with Shift as the only modifier the step is 0.1, so
            // Shift+Up on "2" gives "2.1".
            if (e.Key == Key.Up)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    IncreaseValue(0.1);
                else
                    IncreaseValue(1);
            }
            else if (e.Key == Key.Down)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    DecreaseValue(0.1);
                else
                    DecreaseValue(1);
            }
        }

        /// <summary>
        /// Reports only when Text differs from OriginalText; text that fails to parse counts as 0,
        /// so "abc" to "5" is reported as 0 to 5.
        /// </summary>
        protected override void RaiseChangedEvent()
        {
            if (OriginalText != Text)
            {
                double oldValue = 0.0;
                double newValue = 0.0;

                double.TryParse(OriginalText, out oldValue);
                double.TryParse(Text, out newValue);

                OperationCompleteEventArgsBound eventArgs = new OperationCompleteEventArgsBound(this.GetBindingExpression(TextProperty), oldValue, newValue);

                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventArgs));
            }
        }

        /// <summary>
        /// Empty text is left alone and unparsable text is ignored. Otherwise the result, e.g.
        /// "2.5" plus 1 giving "3.5", is written back and passed to UpdateSource.
        /// </summary>
        public void IncreaseValue(double inc)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            try
            {
                var value = double.Parse(Text);
                value += inc;
                Text = value.ToString();
                UpdateSource();
            }
            catch (Exception ex)
            { }
        }

        public void DecreaseValue(double inc)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            try
            {
                var value = double.Parse(Text);
                value -= inc;
                Text = value.ToString();
                UpdateSource();
            }
            catch (Exception ex)
            { }
        }
    }

    [TemplatePart(Name = "PART_NumericTextBox", Type = typeof(TextBox))]
    public partial class NumericBoxSimple : UserControl
    {
        #region properties

        /// <summary>
        /// Last accepted value, kept in step with Value by OnValueChanged and shown again by
        /// Rollback.
        /// </summary>
        private double value = 0;
        /// <summary>
        /// These fields follow their properties only once those are set, so until then maximum
        /// holds 1000 while Maximum reads double.MaxValue; the range checks below use the
        /// properties.
        /// </summary>
        private double minimum;
        private double maximum = 1000;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
      "Value", typeof(double), typeof(NumericBoxSimple),
      new PropertyMetadata(0.0, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Every change to Value updates the field, rewrites the text box and raises ValueChanged
        /// with the old and new numbers.
        /// </summary>
        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            NumericBoxSimple ctrl = (NumericBoxSimple)sender;
            ctrl.value = (double)args.NewValue;
            ctrl.PART_NumericTextBox.Text = ctrl.value.ToString();
            ctrl.OnValueChanged((double)args.OldValue, (double)args.NewValue);
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Minimum value
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
          "Minimum", typeof(double), typeof(NumericBoxSimple),
          new PropertyMetadata(Double.MinValue, new PropertyChangedCallback(OnMinimumChanged)));

        private static void OnMinimumChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            NumericBoxSimple ctrl = (NumericBoxSimple)sender;
            ctrl.minimum = (double)args.NewValue;
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Maximum value
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
          "Maximum", typeof(double), typeof(NumericBoxSimple), new PropertyMetadata(double.MaxValue, new PropertyChangedCallback(OnMaximumChanged)));

        private static void OnMaximumChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            NumericBoxSimple ctrl = (NumericBoxSimple)sender;
            ctrl.maximum = (double)args.NewValue;
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Value Changed
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
        "ValueChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<double>),
        typeof(NumericBoxSimple));

        public event RoutedPropertyChangedEventHandler<double> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        private void OnValueChanged(double oldValue, double newValue)
        {
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = NumericBoxSimple.ValueChangedEvent;
            RaiseEvent(args);
        }

        #endregion properties

        public NumericBoxSimple()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rejects any character other than a digit, '.' or '-'.
        /// </summary>
        private void PART_NumericTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Raise if text input is not numeric
            e.Handled = !(e.Text.All(cc => Char.IsNumber(cc) || cc == '.' || cc == '-'));
            base.OnPreviewTextInput(e);
        }

        private void PART_NumericTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow up increase value 1 number
            if (e.Key == Key.Up)
                IncreaseValue(1);
            // Arrow down decrease value 1 number
            else if (e.Key == Key.Down)
                DecreaseValue(1);
            // Enter key apply value
            else if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Enter applies the text, then moves focus on to the next control.
                ApplyValue();
                PART_NumericTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

        }

        private void PART_NumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Lost focus apply value
            ApplyValue();
        }

        /// <summary>
        /// Increase value
        /// </summary>
        /// <param name="inc"></param>
        private void IncreaseValue(double inc)
        {
            // Each assignment to Value raises ValueChanged, so stepping past a bound fires twice:
            // with Maximum 10 and Value 10, Up gives 10 to 11, then 11 to 10. Inside the range,
            // e.g. 9 to 10, Rollback rewrites the text with the new value.
            try
            {
                Value += inc;
                if (Value < Minimum || Value > Maximum)
                    Value -= inc;
                else//Roll back last change
                    Rollback();
            }
            catch
            {
                Rollback();
            }
        }
        /// <summary>
        /// Decrease value
        /// </summary>
        /// <param name="inc"></param>
        private void DecreaseValue(double inc)
        {
            try
            {
                Value -= inc;
                if (Value < Minimum || Value > Maximum)
                    Value += inc;
                else//Roll back last change
                    Rollback();
            }
            catch
            {
                Rollback();
            }
        }
        /// <summary>
        /// Apply value
        /// </summary>
        private void ApplyValue()
        {
            // Text outside Minimum..Maximum, e.g. "12" with Maximum 10, or text that is not a
            // number, is replaced by the last accepted value; otherwise Value takes it.
            try
            {
                double val = Double.Parse(PART_NumericTextBox.Text);
                if (val < Minimum || val > Maximum)
                    Rollback();
                else
                    Value = val;
            }
            catch (FormatException)
            {
                Rollback();
            }
        }
        /// <summary>
        /// Rollback
        /// </summary>
        private void Rollback()
        {
            // Uses the field, which OnValueChanged keeps equal to Value after each change.
            PART_NumericTextBox.Text = value.ToString();
        }

    }
}
