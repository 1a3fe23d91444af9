/*
 * A WPF user control that lists a project's device I/O entries in a data grid. From the grid the
 * user can add, delete, import, export, validate, copy and paste entries, and during a simulation
 * the grid can show live values. AttachProject binds the grid to the project's device I/O list and
 * hooks collection changes, which refresh the item count and the export button. It also hooks
 * simulation changes, which lock or unlock columns and buttons. Rows realized by the grid are
 * tracked so live-value subscriptions follow what is on screen. Cell edits are recorded for undo
 * by capturing the old value before editing and the new value after the binding commits.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows.Data;
using System.Text;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;

using FENRATRA;
using FENRATRA.SAF;
using FENRATRA.Undo;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.UI.Forms;

#endregion using

namespace FENRATRA.Talnedor.UI.WPF.PLCIOs
{
  public partial class PLCInputOutputManager : UserControl, IProjectable, INotifyPropertyChanged
	{
    #region Private fields

    /// <summary>
    /// Null until AttachProject and again after DetachProject; most handlers return early when it
    /// is null.
    /// </summary>
    private ISym3Project project;
    /// <summary>
    /// Cached default view of the grid's items source; DetachProject clears it so the next access
    /// rebuilds it.
    /// </summary>
    private ListCollectionView collectionView;
    /// <summary>
    /// Reused on every sort to time the custom sort, with the result written to the console.
    /// </summary>
    private Stopwatch stopwatch;
    private ISym3BaseEditor editor;
    /// <summary>
    /// Captured from the equipment-name column after InitializeComponent and restored on columns
    /// when they leave read-only mode.
    /// </summary>
    private Style styleCell = null;
    /// <summary>
    /// Transparent background with grey italic text, applied to columns locked while the simulation
    /// runs.
    /// </summary>
    private Style styleCellReadOnly = null;

    /// <summary>
    /// When true, dataGrid_Sorting replaces the grid's built-in sort with PLCIOsSort.
    /// </summary>
    private bool useCustomSort = true;

    /// <summary>
    /// Value of the property being edited, read when the cell was prepared; DataGrid_CellEditEnding
    /// pairs it with the new value to build the undo entry.
    /// </summary>
    private object m_OldValue = null;

    /// <summary>
    /// Device I/Os whose rows are currently realized by the grid; these are the entries that get
    /// subscribed or unsubscribed for live values.
    /// </summary>
    private List<DeviceIO> m_DeviceIOsInView = new List<DeviceIO>();

    /// <summary>
    /// Mirrors the show-live-values toggle so rows loaded later and simulation start can subscribe
    /// without reading the button.
    /// </summary>
    private bool m_ShowLiveValuesOn = false;

    /// <summary>
    /// Matched case-insensitively as a substring of each entry's name; an empty filter lets every
    /// named entry through.
    /// </summary>
    protected string filterText = "";

    /// <summary>
    /// Remembers what the last Ctrl+C in this control produced, so Ctrl+V knows whether to paste
    /// objects or leave the cell text to the grid.
    /// </summary>
    private ClipboardContentType clipboardContentType;

    /// <summary>
    /// False from the start of an edit in a text or template column until that edit ends, so Ctrl+C
    /// and Ctrl+V act on cell text instead of whole entries.
    /// </summary>
    private bool enableDeviceIOCopyPaste = true;

    /// <summary>
    /// Kept in a field so DetachProject can remove the same delegate that AttachProject added.
    /// </summary>
    private PropertyChangedEventHandler projectPropertyChanged;

    #endregion Private fields

    public PLCInputOutputManager( ISym3BaseEditor editor )
    {
      styleCellReadOnly = new Style(typeof(DataGridCell));
      styleCellReadOnly.Setters.Add(new Setter(Control.BackgroundProperty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent)));
      styleCellReadOnly.Setters.Add(new Setter(Control.ForegroundProperty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 100, 100, 100))));
      styleCellReadOnly.Setters.Add(new Setter(Control.FontStyleProperty, System.Windows.FontStyles.Italic));
      this.editor = editor;
      InitializeComponent();
      // Read here because the columns only exist after InitializeComponent has run.
      styleCell = columnEquipmentName.CellStyle;
      UpdateUIText();
      this.UseLayoutRounding = true;
      this.Focusable = true;
      this.PreviewKeyDown += UC_PreviewKeyDown;
      dataGrid.CellEditEnding += DataGrid_CellEditEnding;
      dataGrid.BeginningEdit += DataGrid_BeginningEdit;
    }

    private void UpdateUIText()
    {
      buttonAdd.ToolTip = LanguageService.Instance["StringAddIOTooltip"];
      buttonDelete.ToolTip = LanguageService.Instance["StringDeleteIOTooltip"];
      buttonImport.ToolTip = LanguageService.Instance["StringImportIOTooltip"];
      buttonExport.ToolTip = LanguageService.Instance["StringExportIOTooltip"];
      buttonValidate.ToolTip = LanguageService.Instance["StringValidateIOTooltip"];
      // Index i is applied to the column at display index i, so this order must match the grid's
      // column display order, fifteen entries in all.
      string[] headerKeys = { "", "StringEquipmentName", "StringEquipmentType", "StringStartBit", "StringSize", "StringElementSize",
                            "StringScriptHandler", "StringIdentifierProperty", "StringType2", "StringDevice", "StringMessageType",
                            "StringInvertedLogic", "StringComment", "StringCurrentValue", "StringOverride" };
      for (int i = 0; i < headerKeys.Length; ++i)
      {
        dataGrid.ColumnFromDisplayIndex(i).Header = LanguageService.Instance[headerKeys[i]];
      }
    }

    /// <summary>
    /// PLCs
    /// </summary>
    public static readonly DependencyProperty PLCsProperty =
      DependencyProperty.Register("Devices", typeof(ObservableCollection<IBaseObject>),
      typeof(PLCInputOutputManager), new UIPropertyMetadata(new ObservableCollection<IBaseObject>()));

    /// <summary>
    /// Set by AttachProject to the project's device objects.
    /// </summary>
    public ObservableCollection<IBaseObject> PLCs
    {
      get { return (ObservableCollection<IBaseObject>)GetValue(PLCsProperty); }
      set { SetValue(PLCsProperty, value); }
    }

    #region IProjectable members

    /// <summary>
    /// Returns false only for a null project; otherwise it binds the grid and hooks the collection,
    /// property and simulation events that DetachProject later removes.
    /// </summary>
    public bool AttachProject( IBaseProject project )
    {
      if (project == null)
        return false;

      this.project = project as ISym3Project;
      this.DataContext = this.project.DeviceIOs;
      this.project.DeviceIOs.Objects.CollectionChanged += Objects_CollectionChanged;
      // Called once by hand with an Add action so the export button and the item count reflect the
      // list as it is at attach time.
      Objects_CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this.project.DeviceIOs.Objects));
      this.PLCs = this.project.Devices.Objects;
      // Only a SimulationIsRunning change triggers the column and button update; other project
      // property changes are ignored.
      projectPropertyChanged = ( s, e ) =>
      {
        if (e.PropertyName == nameof(ISym3Project.SimulationIsRunning))
        {
          SimulationStateChanged();
        }
      };
      ((INotifyPropertyChanged)project).PropertyChanged += projectPropertyChanged;
      if (this.project != null)
      {
        this.project.OnSimulationStateChanging += OnProjectSimulationRunningChanging;
      }

      return true;
    }

    /// <summary>
    /// Export is enabled only while the list has at least one entry, and ObjectsCount is
    /// re-announced so its text refreshes.
    /// </summary>
    private void Objects_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      buttonExport.IsEnabled = project.DeviceIOs.Count > 0;
      NotifyPropertyChanged(nameof(ObjectsCount));
    }

    /// <summary>
    /// Raised before the simulation state changes; while the state is still Inactive and live
    /// values are on, the rows in view are subscribed so values flow once the run begins.
    /// </summary>
    public void OnProjectSimulationRunningChanging( ISym3Project project, CancelEventArgs args )
    {
      if (project == null)
      {
        return;
      }
      if (project.SimulationState == SimulationRunningState.Inactive)
      {
        if (m_ShowLiveValuesOn)
        {
          SubscribeDeviceIOsInView();
        }
      }
    }

    /// <summary>
    /// Removes the three handlers added in AttachProject and drops the cached view, so a later
    /// attach builds a fresh view over the new list.
    /// </summary>
    public bool DetachProject()
    {
      project.OnSimulationStateChanging -= OnProjectSimulationRunningChanging;
      project.DeviceIOs.Objects.CollectionChanged -= Objects_CollectionChanged;
      ((INotifyPropertyChanged)project).PropertyChanged -= projectPropertyChanged;
      collectionView = null;
      project = null;
      this.DataContext = null;

      return true;
    }

    public IBaseProject BaseProject
    {
      get { return (IBaseProject)project; }
    }

    #endregion IProjectable members

    private void buttonAdd_Click( object sender, RoutedEventArgs e )
    {
      UndoManager.Instance?.NewOperation();
      if (project == null)
        return;
      if (project.DeviceIOs == null)
        return;
      // Adding to the project's list raises CollectionChanged, which updates the count and the
      // export button.
      project.DeviceIOs.New();
      UndoManager.Instance?.Commit("Add DeviceIO");
    }

    private void buttonDelete_Click( object sender, RoutedEventArgs e )
    {
      UndoManager.Instance?.NewOperation();
      if (project == null)
        return;
      if (project.DeviceIOs == null)
        return;

      // The selection is copied first because deleting entries changes the collection that
      // SelectedItems reflects.
      List<IBaseObject> items = new List<IBaseObject>();
      foreach (IBaseObject item in dataGrid.SelectedItems)
      {
        items.Add(item);
      }
      editor.ActionDeleteDeviceIOs(items);


      UndoManager.Instance?.Commit("Delete DeviceIO");
    }

    private void buttonDeleteAll_Click( object sender, RoutedEventArgs e )
    {
      UndoManager.Instance?.NewOperation();
      if (editor == null)
        return;
      editor.ActionDeleteAllDeviceIOs();
      UndoManager.Instance?.Commit("Delete All DeviceIOs");
    }

    private void buttonImport_Click( object sender, RoutedEventArgs e )
    {
      Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
      dlg.DefaultExt = ".csv";
      dlg.Title = "Import";
      dlg.Filter = "CSV documents (.csv)|*.csv|TSV documents (.tsv)|*.tsv|All Files|*.*";
      // The undo operation is opened only after the user confirms a file, and committed only when
      // the import reports Success.
      if (dlg.ShowDialog() == true)
      {
        UndoManager.Instance?.NewOperation();
        string filename = dlg.FileName;
        if (editor.ActionDeviceIOConfigurationImport(filename) == ExecuteActionResult.Success)
        {
          UndoManager.Instance?.Commit("Import DeviceIOs");
        }
      }
    }

    private void buttonExport_Click( object sender, RoutedEventArgs e )
    {
      Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
      dlg.DefaultExt = ".csv";
      dlg.Title = "Export";
      dlg.Filter = "CSV documents (.csv)|*.csv|TSV documents (.tsv)|*.tsv|All Files|*.*";
      if (dlg.ShowDialog() == true)
      {
        List<string> errors = new List<string>();
        List<string> warnings = new List<string>();

        // Only errors lead to a Yes/No prompt; warnings alone let the export go ahead.
        editor.Project.DeviceIOs.ValidateConfig(out errors, out warnings);
        if (errors.Count > 0)
        {
          MessageBoxResult res = MessageBox.Show(LanguageService.Instance["StringExportDeviceIOsWarning"], LanguageService.Instance["StringWarnings"], MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
          if (res == MessageBoxResult.No)
          {
            return;
          }
        }

        string filename = dlg.FileName;
        editor.ActionDeviceIOConfigurationExport(filename);
      }
    }

    private void buttonShowLiveValues_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        // The flag is always updated, but subscriptions change right away only while a simulation
        // runs; otherwise LoadingRow and the simulation-changing handler act on the flag later.
        if (buttonShowLiveValues.IsChecked.HasValue && buttonShowLiveValues.IsChecked == true)
        {
          m_ShowLiveValuesOn = true;
          if (project != null && project.SimulationIsRunning)
          {
            SubscribeDeviceIOsInView();
          }
        }
        else
        {
          m_ShowLiveValuesOn = false;
          if (project != null && project.SimulationIsRunning)
          {
            UnsubscribeDeviceIOsInView();
          }
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
    }

    private void SubscribeDeviceIOsInView()
    {
      if (project == null)
        return;
      foreach (DeviceIO io in m_DeviceIOsInView)
      {
        project.DeviceIOs.SubscribeDeviceIOByID(io.Id.ToString());
      }
    }

    private void UnsubscribeDeviceIOsInView()
    {
      if (project == null)
        return;
      foreach (DeviceIO io in m_DeviceIOsInView)
      {
        project.DeviceIOs.UnsubscribeDeviceIOByID(io.Id.ToString());
      }
    }

    private void buttonValidate_Click( object sender, RoutedEventArgs e )
    {
      List<string> errors = null;
      List<string> warnings = null;


      editor.ActionValidateDeviceIOConfig(out errors, out warnings);
      // Null lists are treated as empty, so the success message appears only when both are missing
      // or empty.
      if ((errors != null && errors.Count > 0) || (warnings != null && warnings.Count > 0))
      {
        DisplayErrors(errors ?? new List<string>(), warnings ?? new List<string>());
      }
      else
      {
        MessageBox.Show("Device I/O Validation Success", "Validation", MessageBoxButton.OK, MessageBoxImage.Information);
      }
    }

    private void DisplayErrors( List<string> errors, List<string> warnings )
    {
      if (errors.Count == 0 && warnings.Count == 0 )
        return;
      FormErrorAndWarningList f = new FormErrorAndWarningList();
      f.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      f.Text = "Validation Result";
      f.SetErrorList(errors, warnings);
      f.ShowDialog();
    }

    private void dataGrid_Sorting( object sender, DataGridSortingEventArgs e )
    {
      if (stopwatch == null)
      {
        stopwatch = new Stopwatch();
      }
      else
      {
        stopwatch.Reset();
      }
      stopwatch.Start();

      if (useCustomSort)
      {
        // Marking the event handled stops the grid's own sort, so only PLCIOsSort orders the rows.
        e.Handled = true;
        PerformCustomSort(e.Column);
        stopwatch.Stop();
        Console.WriteLine("Custom Sort: " + stopwatch.ElapsedMilliseconds.ToString() + " msec");
      }
    }


    private void ItemsSource_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      buttonDelete.IsEnabled = this.dataGrid.SelectedItems.Count > 0;
    }

    /// <summary>
    /// Opens the selected entry's equipment properties and selects it; with locateIn3D the
    /// equipment is also passed, as a one-element list, to the locate action.
    /// </summary>
    private void ShowEquipmentProperties( bool locateIn3D )
    {
      var selectedEntry = dataGrid.SelectedItem as IDeviceIO;
      if (selectedEntry != null && selectedEntry.Equipment != null)
      {
        editor.ActionEditProperties(selectedEntry.Equipment);
        editor.Project.Equipment.Select(selectedEntry.Equipment);

        if (locateIn3D)
        {
          List<IBaseObject> baseObjectList = new List<IBaseObject>();
          baseObjectList.Add(selectedEntry.Equipment);
          editor.ActionLocateEquipment(ref baseObjectList);
        }
      }
    }

    private void DataGrid_BeginningEdit( object sender, DataGridBeginningEditEventArgs e )
    {
      DataGrid grid = sender as DataGrid;
      if (grid != null)
      {
        // Only these exact column types disable entry copy-paste; other column kinds, such as
        // check boxes, leave it enabled.
        Type type = grid.CurrentCell.Column.GetType();
        if (type == typeof(DataGridTemplateColumn) || type == typeof(DataGridTextColumn))
        {
          enableDeviceIOCopyPaste = false;
        }
      }
    }

    private void UC_PreviewKeyDown( object sender, KeyEventArgs e )
    {
      // Matches Control alone, so Ctrl+Shift or Ctrl+Alt combinations fall through to the grid.
      if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
      {
        switch (e.Key)
        {
          // Cut and Ctrl+W are left unhandled here.
          case Key.X:
          case Key.W:
            break;
          case Key.C:
            if (enableDeviceIOCopyPaste)
            {
              clipboardContentType = ClipboardContentType.ObjectData;
              CopyDeviceIOs();
            }
            else
            {
              clipboardContentType = ClipboardContentType.CellData;
            }
            // Handled only for an entry copy; while a text cell is being edited the grid performs
            // its own text copy.
            e.Handled = enableDeviceIOCopyPaste;
            break;
          case Key.V:
            e.Handled = false;
            // Pasting entries requires that the last Ctrl+C here was an entry copy; in that case
            // the key is swallowed even while editing, so no paste happens then.
            if (clipboardContentType == ClipboardContentType.ObjectData)
            {
              e.Handled = true;
              if (enableDeviceIOCopyPaste)
              {
                editor?.PasteFromClipboard();
              }
            }
            break;
          case Key.Z:
            editor?.ActionUndo();
            e.Handled = true;
            break;
          case Key.Y:
            editor?.ActionRedo();
            e.Handled = true;
            break;
        }
      }
    }

    private void DataGrid_PreparingCellForEdit( object sender, DataGridPreparingCellForEditEventArgs e )
    {
      // The property is looked up through the column's SortMemberPath, so each editable column's
      // SortMemberPath must name the bound property.
      m_OldValue = ReflectionSupport.GetPropertyValue(e.Row.DataContext, e.Column.SortMemberPath);
    }

    private void DataGrid_CellEditEnding( object sender, DataGridCellEditEndingEventArgs e )
    {
      // Copied into a local so a later cell preparation that overwrites m_OldValue cannot change
      // what this edit records.
      object oldValue = m_OldValue;
      // Deferred because the binding has not yet written the new value to the entry when
      // CellEditEnding fires; reading it on a later dispatcher pass gets the committed value.
      Dispatcher.BeginInvoke(new Action(() =>
      {
        UndoManager.Instance?.NewOperation();
        object newValue = ReflectionSupport.GetPropertyValue(e.Row.DataContext, e.Column.SortMemberPath);
        BaseObject tag = e.Row.DataContext as BaseObject;
        tag?.TrackUndoChange(e.Column.SortMemberPath, oldValue, newValue);
        UndoManager.Instance?.Commit("Set Tag " + tag?.Name + ", Property " + e.Column.SortMemberPath);
      }));
      enableDeviceIOCopyPaste = true;
    }

    /// <summary>
    /// Builds an Import element holding each selected entry's XML and puts it on the clipboard only
    /// if at least one entry was found; the return value tells whether it did.
    /// </summary>
    private bool CopyDeviceIOs()
    {
      bool copied = false;
      StringBuilder copyBuilder = new StringBuilder();
      copyBuilder.AppendLine("<Import>");
      foreach (IDeviceIO io in dataGrid.SelectedItems)
      {
        if (io != null)
        {
          copied = true;
          copyBuilder.Append(io.ToXmlString());
        }
      }
      copyBuilder.AppendLine("</Import>");
      if (copied)
      {
        System.Windows.Forms.Clipboard.SetText(copyBuilder.ToString());
      }
      return copied;
    }


    private void PerformCustomSort( DataGridColumn column )
    {
        // Any direction other than Ascending, including none, becomes Ascending, and Ascending
        // becomes Descending, so repeated clicks alternate.
        column.SortDirection = column.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending;
        CollectionView.CustomSort = new PLCIOsSort(column.SortDirection.Value, column);
    }

    /// <summary>
    /// Built on first use from the grid's items source and reused until DetachProject clears it.
    /// </summary>
    private ListCollectionView CollectionView
    {
      get {
        if (collectionView == null)
        {
          collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.ItemsControl.ItemsSource);

        }
        return collectionView;
      }
    }

    /// <summary>
    /// Setting the text reassigns the view's filter, which re-evaluates every item, then
    /// re-announces the count.
    /// </summary>
    public string FilterText
    {
      get => filterText;
      set
      {
        filterText = value;
        Filter();
        NotifyPropertyChanged(nameof(ObjectsCount));
      }
    }

    public void Filter()
    {
      CollectionView.Filter = this.Filtering;
    }

    /// <summary>
    /// Non-IBaseObject items are excluded; for example a filter of "conv" matches a name
    /// "Conveyor1" because both sides are lower-cased.
    /// </summary>
    protected bool Filtering( object obj )
    {
     if (obj == null)
        return false;
      IBaseObject tag = obj as IBaseObject;
      if (tag == null)
        return false;
      return (tag.Name.ToLower().Contains(FilterText.ToLower()));
    }

    /// <summary>
    /// Unlike CollectionView, this fetches the default view on every call and returns null when
    /// there is no items control.
    /// </summary>
    protected ListCollectionView GetListCollectionView()
    {
      if (ItemsControl == null)
        return null;

      return (ListCollectionView)CollectionViewSource.GetDefaultView(ItemsControl.ItemsSource);
    }

    /// <summary>
    /// The grid by default; derived controls can override which items control the filter and count
    /// work on.
    /// </summary>
    protected virtual ItemsControl ItemsControl
    {
      get { return this.dataGrid; }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected void NotifyPropertyChanged( String info )
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }

    /// <summary>
    /// With a filter, 3 of 10 visible gives "3/10 items", 1 gives "1/10 item"; without one, 0 gives
    /// "No items", 1 gives "1 item" and 5 gives "5 items".
    /// </summary>
    public  virtual string ObjectsCount
    {
      get
      {
        if (CollectionView == null)
          return "";
        string count = "No items";
        if (!string.IsNullOrEmpty(filterText))
        {
          if (CollectionView.Count == 1)
          {
            count = "1/" + project.DeviceIOs.Count + " item";
          }
          else
          {
            count = CollectionView.Count + "/" + project.DeviceIOs.Count + " items";
          }
        }
        else
        {
          if (CollectionView.Count == 1)
          {
            count = "1 item";
          }
          else if (CollectionView.Count > 1)
          {
            count = CollectionView.Count + " items";
          }
        }
        return count;
      }
    }

    /// <summary>
    /// Commits any pending edit when the current cell moves, which raises CellEditEnding and so
    /// records the undo entry.
    /// </summary>
    private void dataGrid_CurrentCellChanged( object sender, EventArgs e )
    {
      DataGrid dg = sender as DataGrid;
      if (dg != null)
      {
        dg.CommitEdit();
      }
    }

    /// <summary>
    /// Rows are recycled as the grid scrolls, so the list is checked before adding to avoid
    /// duplicates.
    /// </summary>
    private void dataGrid_LoadingRow( object sender, DataGridRowEventArgs e )
    {
      DeviceIO io = e.Row.Item as DeviceIO;
      if (io == null)
        return;
      if (!m_DeviceIOsInView.Contains(io))
      {
        m_DeviceIOsInView.Add(io);
      }
      if (m_ShowLiveValuesOn && project.SimulationIsRunning)
      {
        project.DeviceIOs.SubscribeDeviceIOByID(io.Id.ToString());
      }
    }

    /// <summary>
    /// Unsubscribes whatever the live-values toggle says and drops the entry from the in-view list.
    /// </summary>
    private void dataGrid_UnloadingRow( object sender, DataGridRowEventArgs e )
    {
      if (project == null)
        return;
      DeviceIO io = e.Row.Item as DeviceIO;
      if (io == null)
        return;
      project.DeviceIOs.UnsubscribeDeviceIOByID(io.Id.ToString());
      m_DeviceIOsInView.Remove(io);
    }

    /// <summary>
    /// When a toggle button in the grid is switched off, the override value of the grid's current
    /// item is cleared.
    /// </summary>
    private void dataGrid_TargetUpdated( object sender, DataTransferEventArgs e )
    {
      DataGrid grid = sender as DataGrid;
      if (grid == null)
        return;
      ToggleButton toggle = e.OriginalSource as ToggleButton;
      if (toggle != null)
      {
        if (toggle.IsChecked.HasValue)
        {
          if (toggle.IsChecked == false)
          {
            DeviceIO io = grid.CurrentItem as DeviceIO;
            if (io != null)
            {
                io.OverrideValue = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Locks the configuration columns and disables the buttons while running; the current-value
    /// and override columns are not touched and stay editable.
    /// </summary>
    private void SimulationStateChanged()
    {
        SetColumnReadOnly(columnEquipmentName, project.SimulationIsRunning);
        SetColumnReadOnly(columnEquipmentType, project.SimulationIsRunning);
        SetColumnReadOnly(columnStartBit, project.SimulationIsRunning);
        SetColumnReadOnly(columnSize, project.SimulationIsRunning);
        SetColumnReadOnly(columnElementSize, project.SimulationIsRunning);
        SetColumnReadOnly(columnScriptHandler, project.SimulationIsRunning);
        SetColumnReadOnly(columnIdentifier, project.SimulationIsRunning);
        SetColumnReadOnly(columnDeviceIOType, project.SimulationIsRunning);
        SetColumnReadOnly(columnPLCDeviceName, project.SimulationIsRunning);
        SetColumnReadOnly(columnMessageType, project.SimulationIsRunning);
        SetColumnReadOnly(columnInvertedLogic, project.SimulationIsRunning);
        SetColumnReadOnly(columnComment, project.SimulationIsRunning);

        buttonAdd.IsEnabled = !project.SimulationIsRunning;
        buttonDelete.IsEnabled = !project.SimulationIsRunning;
        buttonImport.IsEnabled = !project.SimulationIsRunning;
        buttonExport.IsEnabled = !project.SimulationIsRunning;
        buttonValidate.IsEnabled = !project.SimulationIsRunning;
    }

    /// <summary>
    /// Swaps between the read-only style and the style captured at construction.
    /// </summary>
    private void SetColumnReadOnly( DataGridColumn column, bool readOnly )
    {
      column.IsReadOnly = readOnly;
      if (readOnly)
      {
        column.CellStyle = styleCellReadOnly;
      }
      else
      {
        column.CellStyle = styleCell;
      }
    }

    #region Context menu
    private void MenuItemLocateEquipment_Click( object sender, RoutedEventArgs e )
    {
      // Shows the selected entry's equipment properties and also locates it in 3D.
      ShowEquipmentProperties(true);
    }

    private void MenuItemCopy_Click( object sender, RoutedEventArgs e )
    {
      // Same entry copy as Ctrl+C, but without changing the remembered clipboard content type.
      CopyDeviceIOs();
    }

    private void MenuItemPaste_Click( object sender, RoutedEventArgs e )
    {
      // Pastes without the Ctrl+V check on what the last copy was.
      editor?.PasteFromClipboard();
    }
    #endregion
  }
}
