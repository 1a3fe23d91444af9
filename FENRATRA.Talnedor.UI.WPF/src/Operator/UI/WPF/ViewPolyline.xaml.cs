/*
 * Property panel for a polyline's coordinates: it shows the first selected object's point list in
 * a data grid and lets the user add, remove or edit points. Each change is reported by raising
 * OperationCompleteEvent with a "before" and an "after" undoable snapshot of Coordinates.
 * AfterSourceChange must run before any of this works, because it binds the grid and stores the
 * baseline snapshot in _undoOriginalChange. After each commit that snapshot is replaced by the new
 * one, so each event's "before" equals the previous event's "after".
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment.Polylines;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
  /// <summary>
  /// Interaction logic for ViewPolyline.xaml
  /// </summary>
  public partial class ViewPolyline : UserControlBase
  {
    #region Private properties

    /// <summary>
    /// Same instance as polyline.Coordinates, so adding to or removing from it changes the polyline
    /// itself; null until a polyline source has arrived.
    /// </summary>
    ObservableCollection<Talnedor.Equipment.IPolylinePoint> m_ItemSource;

    /// <summary>
    /// Keeping track of the original undoable edit, so that subsequent changes can be rolled a multi change event
    /// </summary>
    IUndoableEdit _undoOriginalChange;

    #endregion

    /// <summary>
    /// Labels are localized before the DataContext is set, and the view model gets the same editor
    /// passed in here.
    /// </summary>
    public ViewPolyline(ISym3BaseEditor editor)
    {
      InitializeComponent();
      UpdateUIText();

      DataContext = new ViewModelPolyline(editor);
    }

    #region Private methods

    /// <summary>
    /// Fills headers, labels and button tooltips from LanguageService by key; it is called only
    /// from the constructor.
    /// </summary>
    private void UpdateUIText()
    {
      expGeneral.Header = LanguageService.Instance["StringGeneral"];
      tbTemplate.Text = LanguageService.Instance["StringTemplate"];
      tbMenu.Text = LanguageService.Instance["StringMenu"];
      expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
      expUDP.Header = LanguageService.Instance["StringUserProperties"];
      expBinding.Header = LanguageService.Instance["StringBinding"];

      expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
      expanderVisual.Header = LanguageService.Instance["StringVisual"];

      expCoordinates.Header = LanguageService.Instance["StringCoordinates"];
      tbLineMode.Text = LanguageService.Instance["StringMode"];
      tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
      buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
      buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
    }

    protected override void AfterSourceChange()
    {
      base.AfterSourceChange();

      // Forwards the source change to the binding section before the coordinate grid is handled.
      partBinding.ForceAfterSourceChange();

      // Only the first selected object is used; if it is not a polyline, the grid and the snapshot
      // keep their values from the previous source.
      var polyline = FirstObject as Talnedor.Equipment.IPolyline;
      if (polyline == null)
      {
        return;
      }

      m_ItemSource = polyline.Coordinates;
      dataGrid.ItemsSource = m_ItemSource;
      // Baseline snapshot, taken after the grid is bound; the add, remove and cell-edit handlers
      // use it as the "before" value.
      _undoOriginalChange = polyline.MakeUndoableEdit("Coordinates", polyline.Coordinates);
    }

    private void buttonAdd_Click(object sender, RoutedEventArgs e)
    {
      var polyline = FirstObject as Talnedor.Equipment.IPolyline;
      if (polyline == null)
      {
        return;
      }
      if (m_ItemSource == null)
      {
        return;
      }
      // New points start at (0, 0, 0) and go at the end of the list.
      var newPoint = new Talnedor.Equipment.PolylinePoint(0, 0, 0);
      m_ItemSource.Add(newPoint);

      var newUndoEdit = polyline.MakeUndoableEdit("Coordinates", polyline.Coordinates);
      // An event is raised only when the PropertyValue of the new snapshot differs from the
      // baseline; otherwise nothing is raised and the baseline is kept.
      if (!_undoOriginalChange.PropertyValue.Equals(newUndoEdit.PropertyValue))
      {
        CommitCoordinateChange(polyline, _undoOriginalChange, newUndoEdit, "Added coordinate");
        // Advancing the baseline chains the changes: two adds give events with snapshots A→B and
        // then B→C.
        _undoOriginalChange = newUndoEdit;
      }
    }

    /// <summary>
    /// Wraps the before/after pair in an OperationCompleteEvent and raises it from this control as
    /// UserControlPropertiesHolder.OperationCompleteEvent, so handlers up the element tree receive
    /// it.
    /// </summary>
    private void CommitCoordinateChange(Talnedor.Equipment.IPolyline polyline, IUndoableEdit beforeEdit, IUndoableEdit afterEdit, string commitMessage)
    {
      var completeArgs = new OperationCompleteEvent("Coordinates", polyline, beforeEdit, afterEdit, commitMessage);
      RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, completeArgs));
    }

    private void Grid_OperationComplete(object sender, RoutedEventArgs e)
    {
      // Stops the grid's own event here, so that only the coordinate-level event raised below
      // travels on.
      e.Handled = true;

      var polyline = FirstObject as Talnedor.Equipment.IPolyline;
      if (polyline != null)
      {
        var args = e.OriginalSource as OperationCompleteEventArgsBound;
        var newUndoEdit = polyline.MakeUndoableEdit("Coordinates", polyline.Coordinates);
        // The edited field comes from the binding path and is empty if any link in the chain is
        // null; for example, path "X" with Before 1 and After 2 gives "Changed coordinate X from 1
        // to 2". Unlike add and remove, this handler commits without comparing the snapshots.
        var proName = args.Binding?.ParentBinding?.Path?.Path ?? "";
        CommitCoordinateChange(polyline, _undoOriginalChange, newUndoEdit, string.Format("Changed coordinate {0} from {1} to {2}", proName, args.Before, args.After));
        _undoOriginalChange = newUndoEdit;
      }
    }
    private void buttonRemove_Click(object sender, RoutedEventArgs e)
    {
      var polyline = FirstObject as Talnedor.Equipment.IPolyline;
      if (polyline == null)
      {
        return;
      }

      // The selection is copied first, because removing items from the bound collection would
      // change dataGrid.SelectedItems in the middle of the loop.
      var selectedItems = new System.Collections.Generic.List<object>();
      foreach (var item in dataGrid.SelectedItems)
      {
        selectedItems.Add(item);
      }
      
      // The foreach cast means any selected item that is not a PolylinePoint throws
      // InvalidCastException.
      foreach (Talnedor.Equipment.PolylinePoint item in selectedItems)
      {
        m_ItemSource.Remove(item);
      }
      var newUndoEdit = polyline.MakeUndoableEdit("Coordinates", polyline.Coordinates);
      // This is the same guard as in buttonAdd_Click: an event is raised only when the snapshot
      // changed.
      if (!_undoOriginalChange.PropertyValue.Equals(newUndoEdit.PropertyValue))
      {
        CommitCoordinateChange(polyline, _undoOriginalChange, newUndoEdit, "Removed coordinate");
        _undoOriginalChange = newUndoEdit;
      }
    }

    private void comboLineMode_SelectionChanged(object sender, RoutedEventArgs e)
    {
      // The quad panel starts hidden, and only index 0 shows it; every other index, including -1
      // for no selection, leaves it collapsed.
      modeQuad.Visibility = Visibility.Collapsed;
      var modeID = comboLineMode.SelectedIndex;
      switch (modeID)
      {
        case 0:
          modeQuad.Visibility = Visibility.Visible;
          break;
      }
    }
  }
  #endregion
}
