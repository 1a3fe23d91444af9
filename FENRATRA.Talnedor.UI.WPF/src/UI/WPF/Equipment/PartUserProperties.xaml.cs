/*
 * Builds an editor for the user-defined properties of the first selected object, with one expander
 * per property group and, in each row, a name label beside an editor chosen by the property's
 * type. PopulateUserProperties tears down and rebuilds every row whenever the data context, the
 * selection or the first object's property collection changes, and when the project leaves the
 * Simulating state. Editors show a value merged across the selection. Text, numeric and check box
 * edits go through SetUserPropertyValue, which records an undo step and then writes the value to
 * every selected equipment. Each editor keeps its property instance in Tag, so change
 * notifications can find and refresh it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PartUserProperties : UserControlBase
    {
        /// <summary>
        /// The current data context, or null when it is not a ViewModelBaseEntity; every rebuild
        /// and read returns early on null.
        /// </summary>
        private ViewModelBaseEntity viewModel;
        /// <summary>
        /// Maps a group name to the grid inside its expander, so properties of the same group share
        /// one expander; emptied on every rebuild.
        /// </summary>
        private Dictionary<String, Grid> m_listSubGrid = new Dictionary<string, Grid>();
        /// <summary>
        /// The four styles are read once in the constructor and reused for each generated control;
        /// a missing resource leaves the style null.
        /// </summary>
        private Style textBoxStyle;
        private Style textBlockStyle;
        private Style numericBoxBasicStyle;
        private Style checkBoxStyle;
        /// <summary>
        /// Static, so it is shared by all instances: only the first instance to handle a selection
        /// change subscribes to the simulation state event.
        /// </summary>
        private static Boolean _OnSimulationStateChangedAssigned;
        /// <summary>
        /// Marks the one instance that actually made that subscription, so only it removes the
        /// handler and resets the shared flag in Cleanup.
        /// </summary>
        private Boolean _simulationStateHandlerAttachedHere;
        /// <summary>
        /// The object whose collection and instance events were last subscribed, kept so they can
        /// be detached on the next selection change.
        /// </summary>
        private IBaseObject previousFirstComponent;

        public PartUserProperties()
        {
            InitializeComponent();
            textBoxStyle = resourceDefaultDictionary["styleTextBox"] as Style;
            textBlockStyle = resourceDefaultDictionary["styleTextBlock"] as Style;
            numericBoxBasicStyle = resourceDefaultDictionary["styleNumericBoxBasic"] as Style;
            checkBoxStyle = resourceDefaultDictionary["styleCheckBox"] as Style;

            DataContextChanged += PartUserProperties_DataContextChanged;
        }

        /// <summary>
        /// The finalizer may run off the UI thread, so Cleanup runs directly only when this thread
        /// owns the dispatcher and is queued to the dispatcher otherwise.
        /// </summary>
        ~PartUserProperties()
        {
            if (CheckAccess())
            {
                Cleanup();
                return;
            }
            Dispatcher.BeginInvoke((Action) (() =>
            {
                Cleanup();
            }), DispatcherPriority.Inactive, new object[] {});
        }

        private void Cleanup()
        {
            // Both flags must hold, so an instance that never subscribed cannot remove another
            // instance's handler or clear the shared flag.
            if (_OnSimulationStateChangedAssigned && _simulationStateHandlerAttachedHere)
            {
                CurrentProject.OnSimulationStateChanged -= CurrentProject_OnSimulationStateChanged;
                _OnSimulationStateChangedAssigned = false;
                _simulationStateHandlerAttachedHere = false;
            }
        }

        private void CurrentProject_OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
        {
            // Runs on any transition into a state other than Simulating, where the properties may
            // have changed and the rows must be rebuilt.
            if (project.SimulationState != SimulationRunningState.Simulating)
            {
                if (viewModel == null)
                {
                    return;
                }

                EquipmentBase equipmentBase = viewModel.FirstObject as EquipmentBase;
                if (equipmentBase != null)
                {
                    // Update subscription is renewed only for a single selection; the rows are
                    // rebuilt in either case.
                    if (!viewModel.Project.Equipment.IsMultiSelection)
                    {
                        equipmentBase.SubscribeUserPropertyUpdate();
                    }
                }
                PopulateUserProperties();
            }
        }

        private void PartUserProperties_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detach from the old view model first so a replaced context no longer triggers
            // rebuilds of this control.
            if (viewModel != null)
            {
                viewModel.OnSelectionChanged -= viewModel_OnSelectionChanged;
            }

            viewModel = DataContext as ViewModelBaseEntity;
            // A context of another type leaves viewModel null, so later handlers and rebuilds do
            // nothing until a suitable context arrives.
            if (viewModel == null)
            {
                return;
            }
            PopulateUserProperties();          
            viewModel.OnSelectionChanged += viewModel_OnSelectionChanged;
        }

        void viewModel_OnSelectionChanged()
        {
            // Detaching from the old first object's collection and its instances keeps edits to a
            // deselected object from refreshing these rows.
            if (previousFirstComponent != null)
            {
                previousFirstComponent.UserPropertyInstances.CollectionChanged -= UserProperties_CollectionChanged;
                foreach (IUserPropertyInstance upi in previousFirstComponent.UserPropertyInstances)
                {
                    (upi as INotifyPropertyChanged).PropertyChanged -= UserPropertiesChanged;
                }
            }


            // The rebuild runs before the new first object is subscribed; it also re-attaches
            // PropertyChanged on each new instance.
            PopulateUserProperties();
            if (viewModel == null)
            {
                return;
            }

            IBaseObject firstComponent = viewModel.FirstObject as IBaseObject;
            if (firstComponent == null)
            {
                return;
            }
            // When the selection has no IBaseObject first, the returns above leave the previous
            // reference unchanged.
            previousFirstComponent = firstComponent;



            firstComponent.UserPropertyInstances.CollectionChanged += UserProperties_CollectionChanged;


            // Done here rather than in the constructor, so the subscription happens only once a
            // selection exists.
            if (!_OnSimulationStateChangedAssigned)
            {
                CurrentProject.OnSimulationStateChanged += CurrentProject_OnSimulationStateChanged;
                _OnSimulationStateChangedAssigned = true;
                _simulationStateHandlerAttachedHere = true;
            }
        }

        /// <summary>
        /// Any add, remove or reset in the first object's property list rebuilds every row rather
        /// than patching single rows.
        /// </summary>
        private void UserProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulateUserProperties();
        }

        private void PopulateUserProperties()
        {
            if (viewModel == null)
            {
                return;
            }
            // Called before the teardown below, so focus leaves the old editors while their
            // handlers are still attached.
            Keyboard.ClearFocus();

            // Detaching each editor's handlers before the controls are cleared keeps the discarded
            // controls from calling back into this control.
            foreach (Object obj in stack.Children)
            {
                if (obj is Expander)
                {
                    Grid g = (obj as Expander).Content as Grid;
                    foreach (Object go in g.Children)
                    {
                        if (go is CheckBox)
                        {
                            (go as CheckBox).Click -= CheckBox_Click;
                        } else if (go is NumericBoxBasic)
                        {
                            (go as NumericBoxBasic).OnSourceUpdated -= NumericBoxBasic_OnSourceUpdated;
                            (go as NumericBoxBasic).PreviewKeyDown -= NumericBoxBasic_PreviewKeyDown;
                        } else if (go is TextBox)
                        {
                            (go as TextBox).LostFocus -= TextBox_LostFocus;
                            (go as TextBox).PreviewKeyDown -= TextBox_PreviewKeyDown;

                        }
                    }
                }
            }
            stack.Children.Clear();
            // Cleared together with the panel so GetOrCreateGroupGrid creates fresh expanders for
            // the new rows.
            m_listSubGrid.Clear();

            if (viewModel.SelectedEntities == null)
            {
                return;
            }
            if (viewModel.SelectedEntities.Count == 0)
            {
                return;
            }

            // Only the first object's property definitions decide which rows appear; values are
            // still merged across the whole selection.
            var firstComponent = viewModel.FirstObject as IBaseObject;
            if (firstComponent == null)
            {
                return;
            }
            foreach (IUserPropertyInstance upi in firstComponent.UserPropertyInstances)
            {
                Grid g = GetGroupGrid(upi);
                // Instances without a definition get no grid and are skipped, so they have no row.
                if (g != null)
                {
                    AddUserProperty(g, upi);
                    INotifyPropertyChanged notifier = upi as INotifyPropertyChanged;
                    if (notifier != null)
                    {
                        // Removing before adding stops the handler from being attached twice when
                        // the same instance survives several rebuilds.
                        notifier.PropertyChanged -= UserPropertiesChanged;
                        notifier.PropertyChanged += UserPropertiesChanged;
                    }
                }
            }
        }

        private Grid GetGroupGrid(IUserPropertyInstance upi)
        {
            if (upi == null)
            {
                return null;
            }

            if (upi.UserProperty == null)
            {
                return null;
            }

            return GetOrCreateGroupGrid(upi.UserProperty.Group);
        }

        private Grid GetOrCreateGroupGrid(string groupName)
        {
            // Expanders are created lazily and appended in the order their group is first met
            // among the properties.
            if (m_listSubGrid.ContainsKey(groupName))
            {
                return m_listSubGrid[groupName];
            }

            Expander expander = new Expander();
            // An empty group name is shown under the "(Default)" header.
            string text = "(Default)";
            if (!string.IsNullOrEmpty(groupName))
            {
                text = groupName;
            }
            expander.Header = text;

            expander.Style = resourceDefaultDictionary["styleExpanderSub"] as Style;
            expander.IsExpanded = true;

            Grid subGrid = new Grid();
            // Columns are a fixed 20-pixel indent, an auto-sized name column (the 50 is ignored
            // for Auto) and a star column that takes the rest for the editor.
            subGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20) });
            subGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Auto) });
            subGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Star) });
            // This initial row stays empty, because AddUserProperty always appends a new row
            // before placing controls.
            subGrid.RowDefinitions.Add(new RowDefinition());
            expander.Content = subGrid;
            stack.Children.Add(expander);
            m_listSubGrid.Add(groupName, subGrid);
            return subGrid;
        }

        private void UserPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            // Finds the editor for the changed instance by matching the Name of the instance
            // stored in each control's Tag with the sender's Name.
            IUserPropertyInstance upi = sender as IUserPropertyInstance;
            foreach (Object go in stack.Children)
            {
                Grid g = (go as Expander).Content as Grid;
                if (g == null)
                {
                    continue;
                }

                foreach (Object ctrl in g.Children)
                {
                    if (ctrl is Control)
                    {
                        IUserPropertyInstance ctrlUpi = (ctrl as Control).Tag as IUserPropertyInstance;
                        if (ctrlUpi != null)
                        {
                            // Only the first matching editor is refreshed, after which the method
                            // returns.
                            if (ctrlUpi.Name.Equals(upi.Name))
                            {
                                (ctrlUpi as INotifyPropertyChanged).PropertyChanged -= UserPropertiesChanged;
                                // The handler is removed while the control is written and added
                                // back afterwards, so no nested notification for this instance
                                // runs meanwhile.
                                switch (ctrlUpi.UserProperty.PropertyType)
                                {
                                    case UserPropertyType.Integer:
                                    case UserPropertyType.Double:
                                    case UserPropertyType.String:
                                        (ctrl as TextBox).Text = ctrlUpi.Value != null ? ctrlUpi.Value.ToString() : "";
                                        break;
                                    case UserPropertyType.Boolean:
                                        (ctrl as CheckBox).IsChecked = (bool)(ctrlUpi.Value ?? false);
                                        break;
                                }
                                (ctrlUpi as INotifyPropertyChanged).PropertyChanged += UserPropertiesChanged;
                                return;
                            }
                        }
                    }
                }
            }
        }
       
        private void AddUserProperty(Grid grid, IUserPropertyInstance upi)
        {
            if (upi == null)
            {
                return;
            }
            
            // Create New Row
            RowDefinition newRow = new RowDefinition();
            grid.RowDefinitions.Add(newRow);
            // Index of the row just added: for the first property in a group the grid holds two
            // rows, so it goes in row 1.
            int rowCount = grid.RowDefinitions.Count - 1;

            AddUserPropertyName(grid, rowCount, ref upi);

            // Create new Control Depending on Type.
            AddUserPropertyValue(grid, rowCount, ref upi);
        }

        private void AddUserPropertyName(Grid grid, int rowCount, ref IUserPropertyInstance upi)
        {
            TextBlock tbName = new TextBlock()
            {
                Style = textBlockStyle
            };

            // A one-way binding keeps the label in step with later changes to the instance's Name.
            tbName.SetBinding(TextBlock.TextProperty, new Binding("Name") { Source = upi, Mode = BindingMode.OneWay });

            tbName.SetValue(Grid.RowProperty, rowCount);
            tbName.SetValue(Grid.ColumnProperty, 1);

            grid.Children.Add(tbName);            
        }
      
        private void AddUserPropertyValue(Grid grid, int rowCount, ref IUserPropertyInstance upi)
        {
            if (upi == null)
            {
                return;
            }

            if (upi.UserProperty == null)
            {
                return;
            }

            // Double and Integer share one numeric editor; any other type gets a name label but no
            // editor.
            switch (upi.UserProperty.PropertyType)
            {
                case UserPropertyType.String:
                    AddUserPropertyValueString(grid, rowCount, ref upi);
                    break;
                case UserPropertyType.Double:
                    AddUserPropertyValueNumber(grid, rowCount, ref upi);
                    break;
                case UserPropertyType.Integer:
                    AddUserPropertyValueNumber(grid, rowCount, ref upi);
                    break;
                case UserPropertyType.Boolean:
                    AddUserPropertyValueBoolean(grid, rowCount, ref upi);
                    break;
            }
        }

        private void AddUserPropertyValueString(Grid grid, int rowCount, ref IUserPropertyInstance upi)
        {
            // Tag is read by UserPropertiesChanged and Escape handling; DataContext supplies the
            // name when the text is written back.
            TextBox txtProp = new TextBox
            {
                DataContext = upi,
                Style = textBoxStyle,
                Tag = upi
            };
            txtProp.LostFocus += TextBox_LostFocus;
            txtProp.PreviewKeyDown += TextBox_PreviewKeyDown;

            object value = GetUserPropertyValue(upi.Name);
            // Convert.ToString turns a null merged value, which happens when selected objects
            // differ, into empty text.
            txtProp.Text = Convert.ToString(value);

            AddControl(grid, rowCount, txtProp);           
        }

        /// <summary>
        /// Every loss of focus writes the text, as a string, to all selected equipment.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            SetUserPropertyValue((((TextBox) sender).DataContext as IUserPropertyInstance).Name, (((TextBox) sender).Text));
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtbSender = (TextBox) sender;
            // Escape discards the typed text and shows the merged value again.
            if (e.Key == Key.Escape)
            {
                IUserPropertyInstance upi = (sender as TextBox).Tag as IUserPropertyInstance;
                object value = GetUserPropertyValue(upi.Name);
                txtbSender.Text = (String) value;
            }
            else if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                SetUserPropertyValue((((TextBox) sender).DataContext as IUserPropertyInstance).Name, (((TextBox) sender).Text));
            }
        }

        private void AddUserPropertyValueNumber(Grid grid, int rowCount, ref IUserPropertyInstance upi)
        {
            NumericBoxBasic numBoxProp = new NumericBoxBasic
            {
                DataContext = upi,
                Style = numericBoxBasicStyle,
                Tag = upi
            };
            numBoxProp.OnSourceUpdated += NumericBoxBasic_OnSourceUpdated;
            numBoxProp.PreviewKeyDown += NumericBoxBasic_PreviewKeyDown;

            object value = GetUserPropertyValue(upi.Name);
            if (value == null)
            {
                numBoxProp.Text = null;
            }
            else
            {
                numBoxProp.Text = value.ToString();
            }
            
            AddControl(grid, rowCount, numBoxProp);
        }

        private void NumericBoxBasic_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            NumericBoxBasic numBoxSender = (NumericBoxBasic)sender;
            if (e.Key == Key.Escape)
            {
                IUserPropertyInstance upi = (sender as TextBox).Tag as IUserPropertyInstance;
                object value = GetUserPropertyValue(upi.Name);
                numBoxSender.Text = value?.ToString();
            }
            else if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // The text is parsed by the definition's type and written under the definition's
                // Name; with the current culture, "3.5" on an Integer fails int.TryParse and
                // nothing is written.
                if ((((NumericBoxBasic) sender).DataContext as IUserPropertyInstance).UserProperty.PropertyType == UserPropertyType.Double)
                {
                    double val;
                    if (double.TryParse((((NumericBoxBasic) sender).Text), out val))
                    {
                        SetUserPropertyValue((((NumericBoxBasic) sender).DataContext as IUserPropertyInstance).UserProperty.Name, val);
                    }
                }
                else
                {
                    int val;
                    if (int.TryParse((((NumericBoxBasic) sender).Text), out val))
                    {
                        SetUserPropertyValue((((NumericBoxBasic) sender).DataContext as IUserPropertyInstance).UserProperty.Name, val);
                    }

                }
            }
        }

        /// <summary>
        /// The same parse-and-write as the Enter key, run when the numeric box raises
        /// OnSourceUpdated; unparsable text is ignored.
        /// </summary>
        private void NumericBoxBasic_OnSourceUpdated(object sender, EventArgs e)
        {
            if ((((NumericBoxBasic) sender).DataContext as IUserPropertyInstance).UserProperty.PropertyType == UserPropertyType.Double)
            {
                double val;
                if (double.TryParse((((NumericBoxBasic) sender).Text), out val))
                {
                    SetUserPropertyValue((((NumericBoxBasic) sender).DataContext as IUserPropertyInstance).UserProperty.Name, val);
                }
            }
            else
            {
                int val;
                if (int.TryParse((((NumericBoxBasic) sender).Text), out val))
                {
                    SetUserPropertyValue((((NumericBoxBasic) sender).DataContext as IUserPropertyInstance).UserProperty.Name, val);
                }
            }
        }

        private void AddUserPropertyValueBoolean(Grid grid, int rowCount, ref IUserPropertyInstance upi)
        {
            CheckBox chkProp = new CheckBox
            {
                Tag = upi,
                DataContext = upi,
                Style = checkBoxStyle
            };
            chkProp.Click += CheckBox_Click;

            object value = GetUserPropertyValue(upi.Name);
            // The value goes through its string form, so true, "Yes" or 1 check the box, while
            // null (mixed selection) and anything unrecognized leave it unchecked.
            chkProp.IsChecked = value != null && ToBoolean(value.ToString());

            AddControl(grid, rowCount, chkProp);
        }

        /// <summary>
        /// Comparison is case-insensitive through ToLower; only "true", "yes" and "1" give true,
        /// and every other string gives false.
        /// </summary>
        public bool ToBoolean(string value)
        {
            switch (value.ToLower())
            {
                case "true":
                    return true;
                case "yes":
                    return true;
                case "1":
                    return true;
                case "0":
                    return false;
                case "false":
                    return false;
                case "no":
                    return false;
                default:
                    return false;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkbSender = sender as CheckBox;
            if (chkbSender == null)
            {
                return;
            } 
            // The nullable IsChecked is written as is to every selected equipment.
            SetUserPropertyValue((chkbSender.DataContext as IUserPropertyInstance).Name, chkbSender.IsChecked);
        }

        /// <summary>
        /// Returns the first object's value when each later selected entity has either no value or
        /// an equal one, and null otherwise; for example 5, 5, null gives 5, while 5, 6 gives null.
        /// </summary>
        private Object GetUserPropertyValue(string userPropertyName)
        {
            if (viewModel == null)
            {
                return null;
            }

            Object value = ((IBaseObject)viewModel.FirstObject).GetUserPropertyValue(userPropertyName);

            // Starts at index 1, skipping the first entry and comparing the rest against the value
            // of FirstObject.
            for (int i = 1; i < viewModel.SelectedEntities.Count; i++)
            {
                var entity = viewModel.SelectedEntities[i] as IBaseObject;
                if (entity != null)
                {
                    Object val = entity.GetUserPropertyValue(userPropertyName);
                    // A null value on another entity does not count as a conflict.
                    if (val != null)
                    {
                        if (!val.Equals(value))
                        {
                            return null;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Records an undo step for every selected equipment, then writes the value to each;
        /// non-equipment entries are skipped in both passes.
        /// </summary>
        private void SetUserPropertyValue(string userPropertyName, object value)
        {
            if (viewModel.SelectedEntities == null)
            {
                return;
            }

            // Opens the operation that the per-object edits below join and that Commit closes.
            UndoManager.Instance?.NewOperation();
            foreach (var objectEntity in viewModel.SelectedEntities)
            {
                IBaseEquipment equipment = objectEntity as IBaseEquipment;
                if (equipment != null)
                {
                    // The "before" value is each item's own value.
                    var beforeEdit = equipment.MakeUndoableEdit(userPropertyName, equipment.GetUserPropertyValue(userPropertyName));
                    var afterEdit = equipment.MakeUndoableEdit(userPropertyName, value);
                    beforeEdit.EditType = afterEdit.EditType = UndoableEditType.UserProperty;
                    // The edit is skipped only when both values are non-null and equal; a pair
                    // involving null is always recorded.
                    if (afterEdit.PropertyValue != null && beforeEdit.PropertyValue != null &&
                        beforeEdit.PropertyValue.Equals(afterEdit.PropertyValue))
                    {
                        // Same prop value... Do not set a new prop value.
                    }
                    else
                    {
                        UndoManager.Instance?.ObjectEditBefore(equipment.Id, userPropertyName, beforeEdit);
                        UndoManager.Instance?.ObjectEditAfter(equipment.Id, userPropertyName, afterEdit);
                    }
                }
            }
            // Commits with a description made of the property name and value, for example "Set
            // Length 5", even when no object recorded an edit.
            UndoManager.Instance?.Commit(string.Format("Set {0} {1}", userPropertyName, value));


            // Values are applied only after the undo operation has been committed.
            foreach (Object objectEntity in viewModel.SelectedEntities)
            {
                (objectEntity as IBaseEquipment)?.SetUserPropertyValue(userPropertyName, value);
            }
        }

        /// <summary>
        /// Editors go in column 2, the star column, beside the name label in column 1 of the same
        /// row.
        /// </summary>
        private void AddControl(Grid grid, int rowCount, Control ctrl)
        {
            ctrl.SetValue(Grid.RowProperty, rowCount);
            ctrl.SetValue(Grid.ColumnProperty, 2);
            grid.Children.Add(ctrl);
        }
    }
}
