/*
 * Manager list for the project's datalogs, shown in a searchable data grid. It handles add,
 * delete, delete-all, import and export, wrapping the changing actions in undo operations. Copy
 * writes the selected datalogs to the clipboard as one XML block. Cell editing switches the
 * editor-level copy and paste off. Attaching and detaching a project subscribes to and
 * unsubscribes from the datalog collection, which keeps the export button enabled only while
 * datalogs exist.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewDatalogManager : UserControlOperatorBaseManager
	{
		public ViewDatalogManager()
		{
			InitializeComponent();
			UpdateUIText();
			dataGrid.BeginningEdit += DataGrid_BeginningEdit;
			dataGrid.CellEditEnding += DataGrid_CellEditEnding;
		}

		/// <summary>
		/// Copy and paste are enabled again when any cell edit ends, whatever the column.
		/// </summary>
		private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			enableEditorCopyPaste = true;
		}

		private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			var grid = sender as DataGridManager;
			if (grid != null)
			{
				// The check compares exact types, so a subclass of these column types does not
				// switch off copy and paste.
				var type = grid.CurrentCell.Column.GetType();
				if ((type == typeof(DataGridTemplateColumn)) || (type == typeof(DataGridTextColumn)))
				{
					// While a text or template cell is being edited, enableEditorCopyPaste is
					// false, so the clipboard keys can reach the cell's editor.
					enableEditorCopyPaste = false;
				}
			}
		}

		private void UpdateUIText()
		{
			tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
			buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewdatalog"];
			buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselecteddatalogs"];
			buttonDeleteAll.ToolTip = LanguageService.Instance["StringDeletealldatalogs"];
			buttonImportCSV.ToolTip = LanguageService.Instance["StringImportdatalogs"] + "...";
			tbImport.Text = LanguageService.Instance["StringImport"] + "...";
			buttonExportCSV.ToolTip = LanguageService.Instance["StringExportdatalogs"];
			tbExport.Text = LanguageService.Instance["StringExport"] + "...";
			// The columns are looked up by display position, so headers 0 and 1 follow the visible
			// order.
			dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName2"];
			dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringExpression2"];
		}

		private void buttonAdd_Click(object sender, RoutedEventArgs e)
		{
			// Commit runs only when Manager.New returns an object. The undo label then carries
			// that datalog's name.
			UndoManager.Instance?.NewOperation();
			if (Manager == null)
				return;
			var obj = Manager.New();
			if (obj != null)
			{
				dataGrid.SelectedItem = obj;
				UndoManager.Instance?.Commit($"Add Datalog {obj.Name}");
			}
		}

		private void buttonDelete_Click(object sender, RoutedEventArgs e)
		{
			UndoManager.Instance?.NewOperation();
			DeleteSelection();
			UndoManager.Instance?.Commit("Delete Datalog");
		}

		private void buttonDeleteAll_Click(object sender, RoutedEventArgs e)
		{
			UndoManager.Instance?.NewOperation();
			if (OperatorEditor == null)
				return;
			OperatorEditor.ActionDeleteAllDatalogs();
			UndoManager.Instance?.Commit("Delete All Datalog");
		}

		private void buttonImportDatalogs_Click(object sender, RoutedEventArgs e)
		{
			UndoManager.Instance?.NewOperation();
			OperatorEditor.ActionImportDatalogs();
			UndoManager.Instance?.Commit("Import Datalog");
		}

		private void buttonExportDatalogs_Click(object sender, RoutedEventArgs e)
		{
			OperatorEditor.ActionExportDatalogs();
		}

		private void buttonExportDatalogsAlarms_Click(object sender, RoutedEventArgs e)
		{
			var manager = Manager;
		}

		/// <summary>
		/// SelectionChanged is a bubbling routed event, so selectors nested in the cells raise it
		/// too. Only the grid's own selection updates the delete button and the base state.
		/// </summary>
		protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.OriginalSource == dataGrid)
			{
				buttonDelete.IsEnabled = SelectedItems.Count > 0;
				base.ItemsSource_SelectionChanged(sender, e);
			}
		}

		public override bool HandleCopyKeyDown()
		{
			return CopyDatalogs();
		}

		/// <summary>
		/// The result is true only when at least one non-null datalog is selected. For two selected
		/// datalogs the text is "&lt;Import&gt;", a newline, both XML strings joined with no
		/// separator, then "&lt;/Import&gt;". When nothing is selected, the clipboard is left
		/// unchanged.
		/// </summary>
		private bool CopyDatalogs()
		{
			var objects = false;
			var stringBuilder = new StringBuilder();

			stringBuilder.AppendLine("<Import>");
			foreach (IDatalog item in dataGrid.SelectedItems)
			{
				if (item != null)
				{
					objects = true;
					stringBuilder.Append(item.ToXmlString());
				}
			}
			stringBuilder.AppendLine("</Import>");

			if (objects)
			{
				System.Windows.Forms.Clipboard.SetText(stringBuilder.ToString());
			}
			return objects;
		}

		private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
		{
			CopyDatalogs();
		}

		private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
		{
			if (Editor != null) Editor.PasteFromClipboard();
		}

		/// <summary>
		/// The result is null when no project is attached, and callers check for that.
		/// </summary>
		public override IBaseManagerCollection Manager
		{
			get
			{
				if (OperatorProject == null)
					return null;
				return OperatorProject.Datalogs;
			}
		}

		protected override ItemsControl ItemsControl
		{
			get
			{
				return dataGrid;
			}
		}

		protected override IComparer CreateComparer(DataGridColumn column)
		{
			return new DatalogComparer(column);
		}

		/// <summary>
		/// The base attach runs first, because Manager is resolved through the project it sets. The
		/// export button starts enabled only when datalogs already exist.
		/// </summary>
		public override bool AttachProject(IBaseProject project)
		{
			var result = base.AttachProject(project);
			if (Manager != null)
			{
				Manager.Objects.CollectionChanged += Objects_CollectionChanged;
				buttonExportCSV.IsEnabled = Manager.Objects.Count > 0;
			}
			return result;
		}

		/// <summary>
		/// The handler is removed before the base detach, while Manager still resolves to the same
		/// collection. The search text is cleared too.
		/// </summary>
		public override bool DetachProject()
		{
			if ((Manager != null) && (Manager.Objects != null))
			{
				Manager.Objects.CollectionChanged -= Objects_CollectionChanged;
			}
			tbSearch.SearchText = "";
			return base.DetachProject();
		}

		private void Objects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (Manager == null)
				return;
			if (Manager.Objects == null)
				return;
			// For example, deleting the last datalog brings Count to 0 and disables export.
			buttonExportCSV.IsEnabled = Manager.Objects.Count > 0;
		}
	}

	/// <summary>
	/// Sorts datalogs by the column's SortMemberPath, multiplying each comparison by the sort
	/// direction.
	/// </summary>
	public class DatalogComparer : IComparer
	{
		public delegate int ComparerDelegate(IDatalog arg1, IDatalog arg2);
		private ComparerDelegate comparer;

		public DatalogComparer(DataGridColumn column)
		{
			// Each new comparer flips the column's direction. Ascending becomes Descending, while
			// Descending or none becomes Ascending. So repeated sorts on a column alternate.
			column.SortDirection = (column.SortDirection == System.ComponentModel.ListSortDirection.Ascending) ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending;
			// dir is 1 for ascending and -1 for descending. For example, with Ids 3 and 5,
			// CompareTo gives -1, and descending turns that into 1, so 5 comes first.
			var dir = (column.SortDirection == System.ComponentModel.ListSortDirection.Ascending) ? 1 : -1;
			switch (column.SortMemberPath)
			{
				case "Id":
					comparer = new ComparerDelegate((a, b) => { return a.Id.CompareTo(b.Id) * dir; });
					break;
				case "Name":
					comparer = new ComparerDelegate((a, b) => { return a.Name.CompareTo(b.Name) * dir; });
					break;
				case "Expression":
					// When either Expression is null the pair counts as equal, so those rows are
					// not ordered by Expression.
					comparer = new ComparerDelegate((a, b) => { return (a.Expression != null && b.Expression != null) ? (a.Expression.CompareTo(b.Expression) * dir) : 0; });
					break;
				case "EquipmentProperty":
					comparer = new ComparerDelegate((a, b) => { return a.EquipmentProperty.CompareTo(b.EquipmentProperty) * dir; });
					break;
				default:
					// Columns not listed here compare every pair as equal.
					comparer = new ComparerDelegate((a, b) => { return 0; });
					break;
			}
		}

		int IComparer.Compare(object X, object Y)
		{
			// Both arguments are cast to IDatalog, so the grid items must implement it.
			return comparer.Invoke((IDatalog)X, (IDatalog)Y);
		}
	}
}
