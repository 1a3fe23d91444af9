/*
 * Builds rows in mainGrid for the editable user properties of the view model's first selected
 * object. Each row has a name TextBlock in column 1 and a value editor in column 2, chosen by
 * property type. A new DataContext, a selection change or a change to the first object's property
 * collection clears the grid and the counter nbRow, then rebuilds it. Editors show the value
 * combined across the selection by GetUserPropertyValue. Edits go through SetUserPropertyValue,
 * which records undo entries and then applies the value to every selected equipment or alarm
 * definition.
 */
using System.Collections.Specialized;
using System.Windows;
using System.ComponentModel;
using System;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF;


namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for PartUserProperties.xaml
    /// </summary>
    public partial class PartUserProperties : UserControlBase
	{
		/// <summary>
		/// The current DataContext, cast to ViewModelBaseEntity. It is kept so its selection event
		/// and entity handlers can be detached when the DataContext changes again.
		/// </summary>
		private ViewModelBaseEntity viewModel;

		private Style textBoxStyle;
		private Style textBlockStyle;
		private Style numericBoxBasicStyle;
		private Style checkBoxStyle;

		/// <summary>
		/// Grid row index for the next property added. It is reset to 0 on each rebuild and
		/// advanced only after both the name and the value cells are placed, so both share one row.
		/// </summary>
		private int nbRow = 0;

		/// <summary>
		/// The first selected object whose UserPropertyInstances collection is subscribed. It is
		/// kept so that subscription and the per-instance handlers can be removed on the next
		/// selection change.
		/// </summary>
		private IBaseObject previousFirstComponent = null;

		public PartUserProperties()
		{
			InitializeComponent();

			// The styles are fetched once here and then applied to every control created during
			// later rebuilds.
			textBoxStyle = (Style)resourceDefaultDictionary["styleTextBox"];
			textBlockStyle = (Style)resourceDefaultDictionary["styleTextBlock"];
			numericBoxBasicStyle = (Style)resourceDefaultDictionary["styleNumericBoxBasic"];
			checkBoxStyle = (Style)resourceDefaultDictionary["styleCheckBox"];

			DataContextChanged += new DependencyPropertyChangedEventHandler(PartUserProperties_DataContextChanged);
		}

		private void PartUserProperties_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Detaches from the old view model and its selected entities first, so the previous
			// DataContext no longer drives this control.
			if (viewModel != null)
			{
				viewModel.OnSelectionChanged -= viewModel_OnSelectionChanged;
				foreach (object o in viewModel.SelectedEntities)
				{
					((INotifyPropertyChanged)(IBaseObject)o).PropertyChanged -= component_PropertyChanged;
				}
			}

			viewModel = this.DataContext as ViewModelBaseEntity;
			// For a DataContext of another type this returns before PopulateUserProperties runs,
			// so the grid is not cleared here.
			if (viewModel == null)
			{
				return;
			}

			viewModel.OnSelectionChanged += new OnSelectionChangedHandler(viewModel_OnSelectionChanged);

			PopulateUserProperties();
		}

		/// <summary>
		/// Removes the handlers from the previously tracked first object and rebuilds the grid. It
		/// then subscribes to the new first object's collection, so that additions or removals also
		/// trigger a rebuild.
		/// </summary>
		private void viewModel_OnSelectionChanged()
		{
			// unbind previous first component if any...
			if (previousFirstComponent != null)
			{
				previousFirstComponent.UserPropertyInstances.CollectionChanged -= UserProperties_CollectionChanged;
				foreach (IUserPropertyInstance upi in previousFirstComponent.UserPropertyInstances)
				{
					(upi as INotifyPropertyChanged).PropertyChanged -= UserPropertiesChanged;
				}
			}

			PopulateUserProperties();

			// bind new previous first component if any...
			if (viewModel == null)
			{
				return;
			}

			IBaseObject f = viewModel.FirstObject as IBaseObject;
			if (f == null)
			{
				return;
			}

			previousFirstComponent = f;

			f.UserPropertyInstances.CollectionChanged += new NotifyCollectionChangedEventHandler(UserProperties_CollectionChanged);
		}

		private void UserProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			PopulateUserProperties();
		}

		/// <summary>
		/// Adds a row, and a PropertyChanged subscription, only for instances whose UserProperty
		/// exists, is editable and is not filtered by UserPropertyManager. Only the first object's
		/// list defines the rows, while values are merged across the whole selection.
		/// </summary>
		private void PopulateUserProperties()
		{
			if (viewModel == null)
			{
				return;
			}

			// Clearing happens before the null and empty checks, so an empty selection leaves an
			// empty grid.
			mainGrid.Children.Clear();
			mainGrid.RowDefinitions.Clear();
			nbRow = 0;

			if (viewModel.SelectedEntities == null)
			{
				return;
			}

			if (viewModel.SelectedEntities.Count == 0)
			{
				return;
			}

			IBaseObject io = viewModel.FirstObject as IBaseObject;
			if (io == null)
			{
				return;
			}

			foreach (IUserPropertyInstance upi in io.UserPropertyInstances)
			{
				if (upi.UserProperty != null
					&& upi.UserProperty.IsEditable
					&& !UserPropertyManager.IsFilteredFromManualEdit(upi.UserProperty))
				{
					AddUserProperty(upi);
					(upi as INotifyPropertyChanged).PropertyChanged += UserPropertiesChanged;
				}
			}

			// update of component possibility
			foreach (object o in viewModel.SelectedEntities)
			{
				((INotifyPropertyChanged)(IBaseObject)o).PropertyChanged += new PropertyChangedEventHandler(component_PropertyChanged);
			}
		}

		/// <summary>
		/// Updates the value editor whose Tag instance has the same Name as the sender, using the
		/// instance's own Value. The handler is detached during the write and reattached
		/// afterwards, and the loop stops at the first match.
		/// </summary>
		private void UserPropertiesChanged(object sender, PropertyChangedEventArgs e)
		{
			// retrieve changed property name...
			IUserPropertyInstance changedUpi = sender as IUserPropertyInstance;

			foreach (UIElement ue in mainGrid.Children)
			{
				// Name TextBlocks are not Controls, so only the value editors are checked.
				if (ue is Control)
				{
					IUserPropertyInstance upi = (ue as Control).Tag as IUserPropertyInstance;
					if (upi != null && upi.Name.Equals(changedUpi.Name))
					{
						(upi as INotifyPropertyChanged).PropertyChanged -= UserPropertiesChanged;

						switch (upi.UserProperty.PropertyType)
						{
							case UserPropertyType.String:
							case UserPropertyType.Integer:
							case UserPropertyType.Double:
								(ue as TextBox).Text = upi.Value?.ToString() ?? "";
								break;
							case UserPropertyType.Boolean:
								(ue as CheckBox).IsChecked = (bool)(upi.Value ?? false);
								break;
						}

						(upi as INotifyPropertyChanged).PropertyChanged += UserPropertiesChanged;

						return;
					}
				}
			}
		}

		private void component_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Adds a RowDefinition, then places the name and value at nbRow before incrementing it.
		/// For example, the third accepted property goes into row 2.
		/// </summary>
		private void AddUserProperty(IUserPropertyInstance upi)
		{
			if (upi == null)
			{
				return;
			}

			RowDefinition rd = new RowDefinition();
			mainGrid.RowDefinitions.Add(rd);

			// user property name
			AddUserPropertyName(ref upi);

			// user property value
			AddUserPropertyValue(ref upi);

			nbRow += 1;
		}

		private void AddUserPropertyName(ref IUserPropertyInstance upi)
		{
			TextBlock tb = new TextBlock();
			tb.Style = textBlockStyle;
			// The one-way binding to Name lets a rename show without a rebuild.
			var bnd = new System.Windows.Data.Binding("Name");
			bnd.Source = upi;
			bnd.Mode = System.Windows.Data.BindingMode.OneWay;
			tb.SetBinding(TextBlock.TextProperty, bnd);

			tb.SetValue(Grid.RowProperty, nbRow);
			tb.SetValue(Grid.ColumnProperty, 1);

			mainGrid.Children.Add(tb);
		}

		private void AddUserPropertyValue(ref IUserPropertyInstance upi)
		{
			if (upi == null)
			{
				return;
			}

			if (upi.UserProperty == null)
			{
				return;
			}

			// A type other than these four gets a name cell but no value editor.
			switch (upi.UserProperty.PropertyType)
			{
				case UserPropertyType.String:
					AddUserPropertyValueString(ref upi);
					break;
				case UserPropertyType.Integer:
					AddUserPropertyValueNumber(ref upi);  // same as Double
					break;
				case UserPropertyType.Double:
					AddUserPropertyValueNumber(ref upi);
					break;
				case UserPropertyType.Boolean:
					AddUserPropertyValueBoolean(ref upi);
					break;
			}
		}

		/// <summary>
		/// Commits on LostFocus and on Return, while Escape reloads the combined value and discards
		/// the typed text. Values are read by name across the whole selection, not from this
		/// instance alone.
		/// </summary>
		private void AddUserPropertyValueString(ref IUserPropertyInstance upi)
		{
			TextBox ctrl = new TextBox();
			ctrl.DataContext = upi;
			ctrl.Style = textBoxStyle;
			ctrl.Tag = upi;
			
			ctrl.LostFocus += delegate (object sender, RoutedEventArgs e)
			{
				SetUserPropertyValue((((TextBox)sender).DataContext as IUserPropertyInstance).Name,
					((TextBox)sender).Text);
			};

			ctrl.PreviewKeyDown += delegate (object sender, System.Windows.Input.KeyEventArgs e)
			{
				// if key is Escape, reset local value
				if (e.Key == System.Windows.Input.Key.Escape)
				{
					IUserPropertyInstance taggedUpi = ((TextBox)sender).Tag as IUserPropertyInstance;
					object value = GetUserPropertyValue(taggedUpi.Name);
					ctrl.Text = (string)value;
					return;
				}

				if (e.Key == System.Windows.Input.Key.Return)
				{
					SetUserPropertyValue((((TextBox)sender).DataContext as IUserPropertyInstance).Name,
						((TextBox)sender).Text);
				}
			};

			object val = GetUserPropertyValue(upi.Name);
			// When the selected objects disagree, the combined value is null and the box starts
			// with no text.
			ctrl.Text = (string)val;

			AddControl(ctrl);
		}

		/// <summary>
		/// Handles both Integer and Double. The parse type is chosen from PropertyType when each
		/// event fires.
		/// </summary>
		private void AddUserPropertyValueNumber(ref IUserPropertyInstance upi)
		{
			NumericBoxBasic ctrl = new NumericBoxBasic();
			ctrl.DataContext = upi;
			ctrl.Style = numericBoxBasicStyle;
			ctrl.Tag = upi;
			
			// Parsable text is committed as a double or an int. Otherwise the current combined
			// value is written back if it is non-null. For example, "abc" typed into a Double that
			// is 2.5 everywhere re-sets 2.5.
			ctrl.OnSourceUpdated += delegate (object sender, EventArgs e)
			{
				string upiName = ((IUserPropertyInstance)((NumericBoxBasic)sender).DataContext).UserProperty.Name;

				// depending upon the type, put in type variable...
				if (((IUserPropertyInstance)((NumericBoxBasic)sender).DataContext).UserProperty.PropertyType == UserPropertyType.Double)
				{
					double val;
					// double.TryParse without a culture argument uses the current culture's number
					// format.
					if (double.TryParse(ctrl.Text, out val))
					{
						SetUserPropertyValue(upiName, val);
					}
					else
					{
						object current = GetUserPropertyValue(upiName);
						if (current != null)
						{
							SetUserPropertyValue(upiName, current);
						}
					}
				}
				else  // it's an integer
				{
					int val;
					if (Int32.TryParse(ctrl.Text, out val))
					{
						SetUserPropertyValue(upiName, val);
					}
					else
					{
						object current = GetUserPropertyValue(upiName);
						if (current != null)
						{
							SetUserPropertyValue(upiName, current);
						}
					}
				}
			};

			ctrl.PreviewKeyDown += delegate (object sender, System.Windows.Input.KeyEventArgs e)
			{
				// if key is Escape, reset local value
				if (e.Key == System.Windows.Input.Key.Escape)
				{
					IUserPropertyInstance taggedUpi = ((TextBox)sender).Tag as IUserPropertyInstance;
					object currentValue = GetUserPropertyValue(taggedUpi.Name);
					ctrl.Text = currentValue?.ToString();
					return;
				}

				// Return commits only parsable text. Unlike OnSourceUpdated, an unparsable entry
				// is left as typed.
				if (e.Key == System.Windows.Input.Key.Return)
				{
					string upiName = ((IUserPropertyInstance)((NumericBoxBasic)sender).DataContext).UserProperty.Name;

					// depending upon the type, put in type variable...
					if (((IUserPropertyInstance)((NumericBoxBasic)sender).DataContext).UserProperty.PropertyType == UserPropertyType.Double)
					{
						double val;
						if (double.TryParse(ctrl.Text, out val))
						{
							SetUserPropertyValue(upiName, val);
						}
					}
					else  // it's an integer
					{
						int val;
						if (Int32.TryParse(ctrl.Text, out val))
						{
							SetUserPropertyValue(upiName, val);
						}
					}
				}
			};

			object value = GetUserPropertyValue(upi.Name);
			ctrl.Text = value?.ToString();

			AddControl(ctrl);
		}

		/// <summary>
		/// IsChecked is set before the Checked and Unchecked handlers are attached, so loading the
		/// value does not write it back. A null combined value, as with a mixed selection, shows
		/// the indeterminate state.
		/// </summary>
		private void AddUserPropertyValueBoolean(ref IUserPropertyInstance upi)
		{
			CheckBox ctrl = new CheckBox();
			ctrl.Tag = upi;
			ctrl.DataContext = upi;
			ctrl.Style = checkBoxStyle;
			
			object value = GetUserPropertyValue(upi.Name);
			ctrl.IsChecked = (bool?)value;

			ctrl.Checked += delegate (object sender, RoutedEventArgs e)
			{
				SetUserPropertyValue((((CheckBox)sender).DataContext as IUserPropertyInstance).Name, true);
			};

			ctrl.Unchecked += delegate (object sender, RoutedEventArgs e)
			{
				SetUserPropertyValue((((CheckBox)sender).DataContext as IUserPropertyInstance).Name, false);
			};

			AddControl(ctrl);
		}

		/// <summary>
		/// Starts from the first object's value and compares each later entry of SelectedEntities
		/// from index 1. Any non-null value that differs makes the result null, while null values
		/// and non-IBaseObject entries are skipped. For example, 3, null, 3 gives 3, and 3, 4 gives
		/// null.
		/// </summary>
		private object GetUserPropertyValue(string userPropertyName)
		{
			object retVal = ((IBaseObject)viewModel.FirstObject).GetUserPropertyValue(userPropertyName);

			for (int i = 1; i < viewModel.SelectedEntities.Count; i++)
			{
				IBaseObject io = viewModel.SelectedEntities[i] as IBaseObject;
				if (io != null)
				{
					object value = io.GetUserPropertyValue(userPropertyName);
					if (value != null && !value.Equals(retVal))
					{
						return null;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Wraps all changes in one undo operation. Each selected equipment or alarm definition
		/// records its own before and after edits under its Id, then the operation is committed
		/// with a "Set name to value" label. Only after the commit is the value applied to those
		/// objects, and other object types are left unchanged.
		/// </summary>
		private void SetUserPropertyValue(string userPropertyName, object value)
		{
			if (viewModel.SelectedEntities == null)
			{
				return;
			}

			FENRATRA.Undo.UndoManager.Instance?.NewOperation();

			foreach (IBaseObject io in viewModel.SelectedEntities)
			{
				if (io is IBaseEquipment ibe)
				{
					// The "before" value is each entity's own current value.
					IUndoableEdit before =
						ibe.MakeUndoableEdit(userPropertyName, io.GetUserPropertyValue(userPropertyName));
					IUndoableEdit modified = ibe.MakeUndoableEdit(userPropertyName, value);
					ApplyUserPropertyToUndoManager(userPropertyName, before, modified, ibe.Id);
				}
				else if (io is IAlarmDefinition iad)
				{
					IUndoableEdit before =
						iad.MakeUndoableEdit(userPropertyName, io.GetUserPropertyValue(userPropertyName));
					IUndoableEdit modified = iad.MakeUndoableEdit(userPropertyName, value);
					ApplyUserPropertyToUndoManager(userPropertyName, before, modified, iad.Id);
				}
			}

			FENRATRA.Undo.UndoManager.Instance?.Commit(string.Format("Set {0} to {1}", userPropertyName, value));

			foreach (IBaseObject io in viewModel.SelectedEntities)
			{
				if (io is IBaseEquipment || io is IAlarmDefinition)
				{
					io?.SetUserPropertyValue(userPropertyName, value);
				}
			}
		}

		/// <summary>
		/// Marks both edits as UserProperty edits. Recording is skipped only when both values are
		/// non-null and equal: 5 to 5 is not recorded, while null to 5 or 5 to 6 is.
		/// </summary>
		private static void ApplyUserPropertyToUndoManager(string userPropertyName, IUndoableEdit before,
			IUndoableEdit after,
			Guid id)
		{
			// record 'UserProperty' modification in undo/redo stack
			before.EditType = after.EditType = UndoableEditType.UserProperty;
			if (after.PropertyValue == null || before.PropertyValue == null ||
				!before.PropertyValue.Equals(after.PropertyValue))
			{
				FENRATRA.Undo.UndoManager.Instance?.ObjectEditBefore(id, userPropertyName, before);
				FENRATRA.Undo.UndoManager.Instance?.ObjectEditAfter(id, userPropertyName, after);
			}
		}

		/// <summary>
		/// Value editors go in column 2 of the current row, next to the name in column 1.
		/// </summary>
		private void AddControl(Control ctrl)
		{
			ctrl.SetValue(Grid.RowProperty, nbRow);
			ctrl.SetValue(Grid.ColumnProperty, 2);
			mainGrid.Children.Add(ctrl);
		}
	}
}
