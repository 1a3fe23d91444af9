/*
 * A WPF user control that lists the undo and redo stacks of the UndoManager singleton, and turns a
 * click on a row into an undo or redo back to that operation through the attached editor.
 * AttachProject binds both lists and subscribes to their CollectionChanged events. Construction,
 * collection changes and clearing all call UpdateState, which picks one of four display states.
 * SetUIState then writes visibility and message values into the control's Resources. Any selection
 * is reset at once, so rows act only as click targets. The file also holds a converter that
 * collapses an element when its value parses to zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRATRA;
using FENRATRA.Undo;
using ListBox = System.Windows.Controls.ListBox;
using UserControl = System.Windows.Controls.UserControl;


namespace FENRATRA.Talnedor.UI.WPF
{
  public partial class UndoHistory : UserControl
  {
    /// <summary>
    /// Set only by AttachProject; while either is null, UpdateState reports NoProject.
    /// </summary>
    private IUndoStack _undoHistory;
    private IUndoStack _redoHistory;
    private IBaseProject _project;
    private Window _owner;
    private ISym3BaseEditor _sym3BaseEditor;
    private bool _featureEnabled;
    /// <summary>
    /// While false, undo-history changes do not scroll the panel to its end; the mouse handlers
    /// clear it only while the undo or redo call runs.
    /// </summary>
    private bool _autoScrollToEndEnabled = true;

    public UndoHistory()
    {
      InitializeComponent();
      this.lbRedoItems.SelectionChanged += SelectionChanged;
      this.lbUndoItems.SelectionChanged += SelectionChanged;
      // Key presses go to the editor's UndoKeyDownHandler; this does nothing until SetBaseEditor
      // supplies an editor.
      this.KeyDown += (sender, keyEventArgs) =>
      {
        _sym3BaseEditor?.UndoKeyDownHandler(sender, keyEventArgs);
      };
      _featureEnabled = true;
      // No stacks are attached yet, so this shows the NoProject message.
      UpdateState();
    }

    private void _undoHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (_autoScrollToEndEnabled)
      {
        // Only undo-history changes scroll; redo-history changes just refresh the state.
        UndoHistoryPanelScrollViewer.ScrollToEnd();
      }
      UpdateState();
    }

    private void SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Resetting to -1 raises one more SelectionChanged, and that call finds nothing left to
      // change, so the loop stops.
      ClearSelections();
      e.Handled = true;
    }

    public void SetOwner(Window owner)
    {
      _owner = owner;
    }

    public void SetBaseEditor(ISym3BaseEditor editor)
    {
      _sym3BaseEditor = editor;
    }

    public void AttachProject(IBaseProject project)
    {
      _project = project;
      // Both lists bind straight to the singleton's stacks, so editor undo and redo appear without
      // any copying.
      lbUndoItems.ItemsSource = _undoHistory = UndoManager.Instance.UndoHistory;
      lbRedoItems.ItemsSource = _redoHistory = UndoManager.Instance.RedoHistory;
      _undoHistory.CollectionChanged += this._undoHistory_CollectionChanged;
      _redoHistory.CollectionChanged += this._redoHistory_CollectionChanged;
      UpdateState();
    }

    void _redoHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      UpdateState();
    }

    /// <summary>
    /// Checks run in priority order: disabled, then no project, then empty. For example, with 0
    /// undo items and 2 redo items the state is Normal.
    /// </summary>
    private void UpdateState()
    {
      if (!_featureEnabled)
      {
        SetUIState(UndoHistoryState.FeatureDisabled);
        return;
      }

      if (_undoHistory is null || _redoHistory is null)
      {
        SetUIState(UndoHistoryState.NoProject);
        return;
      }

      if (_undoHistory.Count == 0 && _redoHistory.Count == 0)
      {
        SetUIState(UndoHistoryState.BuffersEmpty);
        return;
      }

      SetUIState(UndoHistoryState.Normal);
    }

    public void DetachProject()
    {
      // Empty lists blank both displays; the stack fields and their subscriptions are left as they
      // are.
      SetUIState(UndoHistoryState.NoProject);
      lbUndoItems.ItemsSource = new List<IUndoableOperation>();
      lbRedoItems.ItemsSource = new List<IUndoableOperation>();
    }

    private void ClearSelections()
    {
      lbRedoItems.SelectedIndex = lbUndoItems.SelectedIndex = -1;
    }

    /// <summary>
    /// A click outside any row yields null, so nothing is undone, but the selection is still
    /// cleared.
    /// </summary>
    private void UndoHistory_MouseDown(object sender, MouseButtonEventArgs e)
    {
      IUndoableOperation operation = GetOperationFromListBox(sender, e);

      _autoScrollToEndEnabled = false;
      if (operation != null)
      {
        _sym3BaseEditor?.ActionUndoTo(operation.Id);
      }
      _autoScrollToEndEnabled = true;
      ClearSelections();
    }

    private void RedoHistory_MouseDown(object sender, MouseButtonEventArgs e)
    {
      IUndoableOperation operation = GetOperationFromListBox(sender, e);

      _autoScrollToEndEnabled = false;
      if (operation != null)
      {
        _sym3BaseEditor?.ActionRedoTo(operation.Id);
      }
      _autoScrollToEndEnabled = true;
      ClearSelections();
    }

    private static IUndoableOperation GetOperationFromListBox(object sender, MouseButtonEventArgs e)
    {
      // ContainerFromElement walks up from the clicked element to the ListBoxItem that holds it in
      // the sender list. It returns null for a click on empty space.
      ListBoxItem row = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;
      if (row != null && row.Content != null)
      {
        return row.Content as IUndoableOperation;
      }
      return null;
    }

    private void ClearHistory(object sender, RoutedEventArgs e)
    {
      // The explicit UpdateState also covers the case with no stacks attached, when no
      // CollectionChanged handler fires.
      _undoHistory?.Clear();
      _redoHistory?.Clear();
      UpdateState();
    }

    /// <summary>
    /// NoProject is the only state that collapses the panel; Normal is the only state that shows
    /// the lists and blanks the message.
    /// </summary>
    private void SetUIState(UndoHistoryState newState)
    {
      switch (newState)
      {
        case UndoHistoryState.Normal:
          this.Resources["UndoHistoryVisibility"] = Visibility.Visible;
          this.Resources["MessageVisibility"] = Visibility.Collapsed;
          this.Resources["PanelVisibility"] = Visibility.Visible;
          this.Resources["UndoHistoryMessageText"] = "";
          break;
        case UndoHistoryState.NoProject:
          this.Resources["UndoHistoryVisibility"] = Visibility.Collapsed;
          this.Resources["MessageVisibility"] = Visibility.Visible;
          this.Resources["PanelVisibility"] = Visibility.Collapsed;
          this.Resources["UndoHistoryMessageText"] = LanguageService.Instance["StringUndoNoProject"];
          break;
        case UndoHistoryState.BuffersEmpty:
          this.Resources["UndoHistoryVisibility"] = Visibility.Collapsed;
          this.Resources["MessageVisibility"] = Visibility.Visible;
          this.Resources["PanelVisibility"] = Visibility.Visible;
          this.Resources["UndoHistoryMessageText"] = LanguageService.Instance["StringUndoNoHistory"];
          break;
        case UndoHistoryState.FeatureDisabled:
          this.Resources["UndoHistoryVisibility"] = Visibility.Collapsed;
          this.Resources["MessageVisibility"] = Visibility.Visible;
          this.Resources["PanelVisibility"] = Visibility.Visible;
          this.Resources["UndoHistoryMessageText"] = LanguageService.Instance["StringUndoFeatureDisabled"];
          break;
      }
    }
  }

  public class ZeroCollapsedNonZeroVisible : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType,object parameter, System.Globalization.CultureInfo culture)
    {
      // The value is parsed from ToString. Null, non-numeric or overflowing text makes TryParse
      // leave val at 0, so it collapses: 3 gives Visible, "abc" gives Collapsed.
      Visibility _vis = Visibility.Visible;

      int val = 0;
      Int32.TryParse(value?.ToString(), out val);

      if(val == 0) {
        _vis = Visibility.Collapsed;
      }

      return _vis; 
    }

    public object ConvertBack(object value, Type targetType,object parameter, System.Globalization.CultureInfo culture)
    {
      // Only one-way bindings are supported.
      throw new NotSupportedException();
    }
  }


}
