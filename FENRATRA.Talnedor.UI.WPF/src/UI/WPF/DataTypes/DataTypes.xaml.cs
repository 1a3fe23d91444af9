/*
 * Edits the field list of the user-defined type selected in the editor and records each change as
 * one undo step. Every button handler and cell edit wraps its change between BeforeOperation and
 * AfterOperation. BeforeOperation opens an undo operation and snapshots the fields into
 * m_OldFields. AfterOperation snapshots them again, hands both lists to TrackUndoChange and
 * commits. A cell edit splits this pair across two grid events, so the before snapshot taken in
 * PreparingCellForEdit is carried over to a deferred AfterOperation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.DataTypes
{
    /// <summary>
    /// Interaction logic for DataTypes.xaml
    /// </summary>
    public partial class DataTypes : UserControlBase
    {
		/// <summary>
		/// Editor is assigned before InitializeComponent, and the text is set only after it,
		/// because the named elements exist only once the XAML is loaded.
		/// </summary>
		public DataTypes(ISym3BaseEditor editor)
		{
			this.Editor = editor;
            this.InitializeComponent();

            this.UpdateUIText();

			this.DataContext = new ViewModelDataType(editor);
		}

        private void UpdateUIText()
        {
            this.expanderGeneral.Header = LanguageService.Instance["StringProperties"];

            this.tbAddButton.Text = LanguageService.Instance["StringAdd"];
            this.tbDeleteButton.Text = LanguageService.Instance["StringDelete"];
            // Headers are set by display index, so this depends on the columns still being in
            // their XAML order when the constructor runs.
            this.dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringPropertyName"];
            this.dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringType2"];
            this.dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringSize"];
            this.tbUpButton.Text = LanguageService.Instance["StringUp"];
            this.tbDownButton.Text = LanguageService.Instance["StringDown"];
        }

		private void UpButton_Click(object sender, RoutedEventArgs e)
		{
			this.BeforeOperation();
			// The grid's SelectedIndex is passed as it is, which is -1 when no row is selected.
			this.UserDefinedType.MoveUp(dataGrid.SelectedIndex);
			this.AfterOperation("Moved Up DataType field");
        }

		private void DownButton_Click(object sender, RoutedEventArgs e)
		{
			this.BeforeOperation();
			this.UserDefinedType.MoveDown(dataGrid.SelectedIndex);
			this.AfterOperation("Moved Down DataType field");
        }

		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			this.BeforeOperation();
			this.UserDefinedType.NewField();
			this.AfterOperation("Add New DataType field");
        }

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count > 0)
			{
				this.BeforeOperation();

				// The selection is copied first because removing fields from the bound collection
				// changes SelectedItems, which would disturb a foreach running over it.
				List<IUserDefinedTypeField> deletedFields = new List<IUserDefinedTypeField>();

				foreach (IUserDefinedTypeField field in dataGrid.SelectedItems)
				{
					deletedFields.Add(field);
				}

				foreach (IUserDefinedTypeField field in deletedFields)
				{
					this.UserDefinedType.RemoveField(field);
				}

				this.AfterOperation("Delete DataType field(s)");
			}
		}

        /// <summary>
        /// Opens the undo operation and takes the before snapshot as soon as a cell enters edit
        /// mode.
        /// </summary>
        private void DataGrid_PreparingCellForEdit(object sender, System.Windows.Controls.DataGridPreparingCellForEditEventArgs e)
        {
			this.BeforeOperation();
        }

        private void DataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
			// The binding writes the edited value after this event, so the after snapshot is deferred.
			// The before snapshot is kept for it, as editing the next cell takes a new one first.
			var oldFields = m_OldFields;
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() => this.AfterOperation("Edit Datatype Field", oldFields)));
        }


		/// <summary>
		/// Each field is copied by writing it to XML and reading it back inside a Field element, so
		/// later edits to the live fields do not change the snapshot.
		/// </summary>
		private void BeforeOperation()
		{
			FENRATRA.Undo.UndoManager.Instance?.NewOperation();

			m_OldFields = new ObservableCollection<IUserDefinedTypeField>();

			foreach (UserDefinedTypeField field in this.UserDefinedType.Fields)
			{
				UserDefinedTypeField fieldCopy = new UserDefinedTypeField();
				fieldCopy.FromXmlString("<Field>" + field.ToXmlString() + "</Field >");
				m_OldFields.Add(fieldCopy);
			}
		}

		/// <summary>
		/// Only the deferred cell-edit path passes oldFields; other callers fall back to
		/// m_OldFields. If no snapshot has been taken yet, nothing is tracked or committed.
		/// </summary>
		private void AfterOperation(string operationDescription, ObservableCollection<IUserDefinedTypeField> oldFields = null)
		{
			oldFields = oldFields ?? m_OldFields;
			if (oldFields == null)
				return;

			UserDefinedType userDefType = this.UserDefinedType as UserDefinedType;

			ObservableCollection<IUserDefinedTypeField> newFields = new ObservableCollection<IUserDefinedTypeField>();

			foreach (UserDefinedTypeField field in this.UserDefinedType.Fields)
			{
				UserDefinedTypeField fieldCopy = new UserDefinedTypeField();
				fieldCopy.FromXmlString("<Field>" + field.ToXmlString() + "</Field >");
				newFields.Add(fieldCopy);
			}

			// The change is tracked only when the type is the concrete UserDefinedType, but the
			// commit below runs in either case.
			userDefType?.TrackUndoChange("Fields", oldFields, newFields);

			FENRATRA.Undo.UndoManager.Instance?.Commit(operationDescription);
		}

		/// <summary>
		/// Resolves the type being edited as the first selected object of the view model set in the
		/// constructor.
		/// </summary>
		private IUserDefinedType UserDefinedType
		{
			get { return (this.DataContext as ViewModelDataType).FirstObject as IUserDefinedType; }
		}

		private ObservableCollection<IUserDefinedTypeField> m_OldFields;
	}

	public class ViewModelDataType : ViewModelBaseEntity
	{
		public ViewModelDataType(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		public static readonly DependencyProperty Fields = DependencyProperty.Register("Fields", typeof(ObservableCollection<IUserDefinedTypeField>), typeof(ViewModelDataType), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// After the base handling, refreshes Fields for the new selection; the initialized flag is
		/// set on the first call only.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			this.SetValue(Fields);

            if (!this.initialized)
            {
                this.InitDataTypes();
            }
		}

        private void InitDataTypes()
        {
            this.initialized = true;
        }

        private bool initialized = false;
        private NullString nullString = new NullString();
    }
    /// <summary>
    /// Appears as "(None)" wherever it is converted to text.
    /// </summary>
    internal class NullString
    {
        public override string ToString()
        {
            return "(None)";
        }
    }

}
