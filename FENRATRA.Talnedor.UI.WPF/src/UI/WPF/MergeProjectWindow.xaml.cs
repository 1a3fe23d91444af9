/*
 * Compares or merges two project files and shows their conflicts. The static Show method does the
 * work in order. It creates each project by file extension and opens both files. The user may
 * cancel on load messages. Projects with different distance units are refused, and layers are
 * reindexed before ProjectCompareResult.DoCompare runs. The window lists ConflictItems through a
 * filtered default view, and a click toggles which side each row prefers. In merge mode, accepted
 * choices are copied back into the compare result before DoMerge, and the left project is saved as
 * the result file. Both projects are closed and the cursor is restored whatever path Show takes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FENRATRA.Talnedor.UI.WPF.Merge;
using FENRATRA.Talnedor.UI.WPF.Model;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for MergeProjectWindow.xaml
    /// </summary>
    public partial class MergeProjectWindow : Window
    {
        /// <summary>
        /// Row models built from the compare result. The window reads and toggles them, and
        /// UpdateProjectCompareResult writes them back.
        /// </summary>
        private ConflictItems _items;
        /// <summary>
        /// Default collection view over _items.Items. Its filter reads the two filter text boxes
        /// each time it is evaluated.
        /// </summary>
        private ICollectionView defaultView;
        private bool _isCompareMode;
        /// <summary>
        /// Path of the external comparison tool, taken once in the constructor and never null
        /// afterwards.
        /// </summary>
        private string _externalComparison;
        private ExternalComparison _externalComparisonProcess;

        /// <summary>
        /// Indexes into the GridView's columns in their XAML order. Reordering the columns in XAML
        /// requires changing these.
        /// </summary>
        private const int COLUMN_TYPE = 0;
        private const int COLUMN_NAME = 1;
        private const int COLUMN_PROP = 2;
        private const int COLUMN_LEFT = 3;
        private const int COLUMN_RIGHT = 4;

        public MergeProjectWindow(IProjectCompareResult projectCompareResult, Func<string> getExternalComparisonToolPath, bool compareMode = false, object owner = null)
        {
            InitializeComponent();
            WpfTools.SetWindowOwner(owner, this);
            _isCompareMode = compareMode;
            // Null becomes empty, then whitespace and surrounding quotes are trimmed. For example,
            // ` "C:\Tools\diff.exe" ` becomes C:\Tools\diff.exe.
            _externalComparison = (getExternalComparisonToolPath.Invoke() ?? "").Trim().Trim('"');
            lblLeft.Text = Path.GetFileName(projectCompareResult.LeftProject.FileName);
            lblRight.Text = Path.GetFileName(projectCompareResult.RightProject.FileName);
            lblLeft.ToolTip = projectCompareResult.LeftProject.FileName;
            lblRight.ToolTip = projectCompareResult.RightProject.FileName;

            // ConflictItems receives the inverse of compareMode as its second argument.
            _items = new ConflictItems(projectCompareResult, !compareMode);
            defaultView = CollectionViewSource.GetDefaultView(_items.Items);
            // The filter is evaluated when items are shown and again on each Refresh, so typing in
            // a filter box has no effect until the view is refreshed.
            defaultView.Filter = i => ShowMe((ConflictItem)i);
            lvCompare.ItemsSource = defaultView;

            // SetUI runs after SetUIText, so compare mode can replace the title and the merge
            // button caption set there.
            SetUIText();
            SetUI();
        }

        private void SetUIText()
        {
            Title = LanguageService.Instance.Get("StringMergeConflicts");
            bAllLeft.Content = "<-- " + LanguageService.Instance.Get("StringAllLeft");
            bAllLeft.ToolTip = LanguageService.Instance.Get("StringAllLeftTooltip");
            bAllRight.Content = LanguageService.Instance.Get("StringAllRight") + " -->";
            bAllRight.ToolTip = LanguageService.Instance.Get("StringAllRightTooltip");
            tbFilterName.ToolTip = LanguageService.Instance.Get("StringFilterName");
            tbFilterType.ToolTip = LanguageService.Instance.Get("StringFilterType");
            bCancel.Content = LanguageService.Instance.Get("StringCancel");
            bMerge.Content = LanguageService.Instance.Get("StringMerge");
            // Column headers are reached by position through the COLUMN_ constants.
            var view = lvCompare.View as GridView;
            view.Columns[COLUMN_TYPE].Header = LanguageService.Instance.Get("StringType2");
            view.Columns[COLUMN_NAME].Header = LanguageService.Instance.Get("StringName2");
            view.Columns[COLUMN_PROP].Header = LanguageService.Instance.Get("StringProperty2");
            view.Columns[COLUMN_LEFT].Header = LanguageService.Instance.Get("StringLeft");
            view.Columns[COLUMN_RIGHT].Header = LanguageService.Instance.Get("StringRight");
        }

        private void SetUI()
        { 
            SetColumnEvents();

            // In compare mode nothing can be changed. Cancel is hidden, the merge button becomes
            // OK, and the all-left and all-right buttons are disabled.
            if (_isCompareMode)
            {
                bCancel.Visibility = Visibility.Hidden;
                bMerge.Content = LanguageService.Instance.Get("StringOK");
                bAllLeft.IsEnabled = false;
                bAllRight.IsEnabled = false;
                Title = LanguageService.Instance.Get("StringCompareProjects");
            }
        }

        /// <summary>
        /// GridViewColumn raises PropertyChanged for ActualWidth. Resizing the type or name column
        /// by hand therefore re-spreads the side columns and realigns the filter boxes.
        /// </summary>
        private void SetColumnEvents()
        {
            ((INotifyPropertyChanged)((GridView)lvCompare.View).Columns[COLUMN_TYPE]).PropertyChanged += (object sender, PropertyChangedEventArgs e) => { if (e.PropertyName == "ActualWidth") ResizeColumns(); };
            ((INotifyPropertyChanged)((GridView)lvCompare.View).Columns[COLUMN_NAME]).PropertyChanged += (object sender, PropertyChangedEventArgs e) => { if (e.PropertyName == "ActualWidth") ResizeColumns(); };
        }

        #region Events

        private bool ShowMe(ConflictItem i)
        {
            // The type filter is a case-insensitive prefix match, so "sen" matches "Sensor" but
            // not "MySensor". An empty box lets everything through.
            if (!string.IsNullOrEmpty(tbFilterType.Text) && !i.ObjectType.StartsWith(tbFilterType.Text, StringComparison.InvariantCultureIgnoreCase)) return false;
            // The name filter is a lowercase substring match, so "sen" matches "MySensor".
            if (!string.IsNullOrEmpty(tbFilterName.Text) && !i.ObjectName.ToLower().Contains(tbFilterName.Text.ToLower())) return false;
            return true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends ShowDialog in Show, and false there leads to null and no
            // merge.
            DialogResult = false;
            Close();
        }

        private void BMerge_Click(object sender, RoutedEventArgs e)
        {
            // In compare mode this is the OK button. Show returns the result whatever the dialog
            // answer.
            DialogResult = true;
            Close();
        }

        private void BAllRight_Click(object sender, RoutedEventArgs e)
        {
            // Sets every item, including rows the filter currently hides.
            foreach (var item in _items.Items) item.PreferRightValue = true;
        }

        private void BAllLeft_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in _items.Items) item.PreferRightValue = false;
        }

        /// <summary>
        /// Clicking a row flips its side preference in merge mode. In compare mode the click is
        /// ignored.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_isCompareMode)
            {
                var item = sender as ListViewItem;
                ((ConflictItem)item.DataContext).PreferRightValue = !((ConflictItem)item.DataContext).PreferRightValue;
            }
        }

        /// <summary>
        /// Called by Show only after the user accepts the merge, so the chosen directions are in
        /// the result before DoMerge.
        /// </summary>
        public void UpdateProjectCompareResult(ref IProjectCompareResult projectCompareResult) =>
            _items.UpdateMergeDirection(ref projectCompareResult);

        private void LvCompare_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResizeColumns();
        }

        /// <summary>
        /// The space left after the three fixed columns, the scrollbar and 10 spare pixels is split
        /// equally between the left and right columns. For example, with a 900-wide list, a 17
        /// scrollbar and columns of 100+150+120, w = 900-17-370-10 = 503, so each side gets 251.5.
        /// </summary>
        private void ResizeColumns()
        {
            var view = lvCompare.View as GridView;
            var w = lvCompare.ActualWidth - SystemParameters.VerticalScrollBarWidth -
                (view.Columns[COLUMN_TYPE].ActualWidth + view.Columns[COLUMN_NAME].ActualWidth + view.Columns[COLUMN_PROP].ActualWidth) - 10;
            view.Columns[COLUMN_LEFT].Width = w * 0.5;
            view.Columns[COLUMN_RIGHT].Width = w * 0.5;
            // The filter boxes are kept as wide as the columns they filter.
            tbFilterType.Width = view.Columns[COLUMN_TYPE].ActualWidth;
            tbFilterName.Width = view.Columns[COLUMN_NAME].ActualWidth;
        }

        private void TbFilterType_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Re-runs ShowMe over all items so the new filter text takes effect.
            defaultView.Refresh();
        }

        #endregion

        /// <summary>
        /// Loads the project files, compares them and shows the MergeProjectWindow if needed and stores the merged project in fileResult. Will not ask for design pattern rearangement confirmation.
        /// </summary>
        /// <returns>Result if the project could be loaded</returns>
        public static IProjectCompareResult ShowMerge(string leftFile, string rightFile, Func<string> getExternalComparisonPath, string resultFile, object owner = null) =>
            Show(leftFile, rightFile, getExternalComparisonPath, resultFile, false, owner);

        /// <summary>
        /// Loads the project files, compares them and shows the MergeProjectWindow, but does not alter the current project.
        /// </summary>
        /// <returns>Result if the project could be loaded</returns>
        public static IProjectCompareResult ShowCompare(string leftFile, string rightFile, Func<string> getExternalComparisonPath, object owner = null) =>
            Show(leftFile, rightFile, getExternalComparisonPath, "", true, owner);

        /// <summary>
        /// Loads the project files, compares them and shows the MergeProjectWindow if needed.
        /// </summary>
        /// <returns>Result if the project could be loaded</returns>
        private static IProjectCompareResult Show(string fileA, string fileB, Func<string> getExternalComparisonPath, string fileResult, bool isCompare, object owner = null)
        {
            // One list collects messages from project creation and from opening both files.
            var errors = new List<string>();
            var leftProject = CreateProjectByExtensionType(fileA, ref errors);
            // Null here means the extension is not .s3i, .s3o or .s3d.
            if (leftProject == null) return null;
            var rightProject = CreateProjectByExtensionType(fileB, ref errors);
            if (rightProject == null) return null;
            // The current override cursor is saved so the finally block can restore it.
            var mouseCursor = Mouse.OverrideCursor;
            try
            {
                leftProject.Open(fileA, null, ref errors);
                rightProject.Open(fileB, null, ref errors);
                // Open reports load problems and notices alike, so the user decides whether to go on.
                if (errors.Count > 0 &&
                    MessageBox.Show("Opening the projects reported:" + Environment.NewLine + string.Join(Environment.NewLine, errors),
                                    "Open project",
                                    MessageBoxButton.OKCancel,
                                    MessageBoxImage.Warning) != MessageBoxResult.OK)
                {
                    return null;
                }
                // No implicit unit conversion is done while comparing/merging so far. Allow this only for the same units.
                if (leftProject.DistanceUnit != rightProject.DistanceUnit)
                {
                    MessageBox.Show("Projects with different distance units are not supported.",
                                    LanguageService.Instance.Get("StringNotSupported"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                    return null;
                }
                // adjust layer indicies, avoids displaying drawing orders conflicts that are actually just layer index differences
                Sym3Merge.ReindexLayers(leftProject, rightProject);

                // The two projects are compared only after the layers have been reindexed.
                IProjectCompareResult projectCompareResult = new ProjectCompareResult(leftProject, rightProject);
                projectCompareResult.DoCompare();
                errors = projectCompareResult.Errors;
                // Compare mode always shows the window. Merge mode shows it only when there are
                // conflicts, and otherwise merges without asking.
                if (isCompare || projectCompareResult.GetTotalConflicts() > 0)
                {
                    var mergeWindow = new MergeProjectWindow(projectCompareResult, getExternalComparisonPath, isCompare, owner);
                    // The override cursor is cleared so the dialog shows a normal pointer.
                    Mouse.OverrideCursor = null;
                    var mergeAccepted = mergeWindow.ShowDialog() ?? false;
                    // Compare mode returns here, so it never merges or saves.
                    if (isCompare) return projectCompareResult;
                    if (mergeAccepted)
                        mergeWindow.UpdateProjectCompareResult(ref projectCompareResult);
                    else
                        return null;
                }
                if (!isCompare)
                {
                    // The merge is written into the left project, which is what gets saved as
                    // fileResult.
                    projectCompareResult.DoMerge();
                    leftProject.SaveAs(fileResult);
                }
                return projectCompareResult;
            }
            finally
            {
                // Runs on every return and exception after the projects exist, so a returned
                // result refers to projects that are already closed.
                leftProject.Close();
                rightProject.Close();
                Mouse.OverrideCursor = mouseCursor;
            }
        }

        private void ListViewItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only simulation script rows get the comparison menu.
            var item = (sender as ListViewItem).DataContext as ConflictItem;
            if (item.IsSimulationScript)
            {
                var cm = MakeContextMenu(item);
                cm.IsOpen = true;
            }
            // Marked handled for every row, not just script rows.
            e.Handled = true; // prevent selecting the item on mouse up
        }

        /// <summary>
        /// A menu with one item, labelled from the tool path. The conflict is the item's
        /// DataContext, so the click handler knows which row to compare.
        /// </summary>
        private ContextMenu MakeContextMenu(ConflictItem conflict)
        {
            var menu = new ContextMenu();
            var menuComparisonTool = new MenuItem();
            menuComparisonTool.Header = MakeMenuLabel(_externalComparison);
            menuComparisonTool.Click += MenuItem_Click;
            menuComparisonTool.DataContext = conflict;
            menu.Items.Add(menuComparisonTool);
            return menu;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var ext = sender as MenuItem;
            // With no tool path the menu item shows the "no comparison tool" text and clicking it
            // does nothing.
            if (!_externalComparison.IsNullOrEmpty())
            {
                try
                {
                    _externalComparisonProcess = new ExternalComparison(
                        ext.DataContext as ConflictItem,
                        _externalComparison);
                    // Errors from creating or running the external comparison are shown to the
                    // user instead of propagating. Only the latest process object is kept.
                    _externalComparisonProcess.Run();
                }
                catch (Exception ex)
                {
                    TextManager.Current.ShowExceptionMessage(ex);
                }
            }
        }

        /// <summary>
        /// Maps the extension case-insensitively to a factory call. Any other or missing extension
        /// returns null.
        /// </summary>
        private static ISym3Project CreateProjectByExtensionType(string filename, ref List<string> errors)
        {
            ISym3Project result = null;
            try
            {
                string ext = Path.GetExtension(filename);
                // The units and modes are the factory's plainest; opening the file sets the project's units.
                if (ext.Equals(".s3i", StringComparison.InvariantCultureIgnoreCase))
                    result = Factory.CreateIntegratorProject(true, DistanceUnit.Metric, false);
                else if (ext.Equals(".s3o", StringComparison.InvariantCultureIgnoreCase))
                    result = Factory.CreateCompareProject(false, true, DistanceUnit.Metric, false);
                else if (ext.Equals(".s3d", StringComparison.InvariantCultureIgnoreCase))                
                    result = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
                return result;
            }
            catch (Exception ex)
            {
                // The message is added to errors and the exception is rethrown, so it leaves Show
                // without being caught there.
                errors.Add(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the file-name part, for example "diff.exe" from "C:\Tools\diff.exe". When Path
        /// rejects the string with ArgumentException, the whole string is returned.
        /// </summary>
        private static string GetFilename(string filename)
        {
            try
            {
                return Path.GetFileName(filename);
            }
            catch (ArgumentException)
            {
                // Not a file path. Error message not required.
            }
            return filename;
        }

        /// <summary>
        /// Builds either the localized "no tool" text or the "compare with" text followed by a
        /// space and the tool's file name.
        /// </summary>
        private static string MakeMenuLabel(string externalComparisonFilepath)
        {
            if (externalComparisonFilepath.IsNullOrEmpty()) 
                return LanguageService.Instance.Get("StringNoComparisonTool");
            else
                return LanguageService.Instance.Get("StringCompareWith") + 
                    " " + 
                    GetFilename(externalComparisonFilepath);
        }

    }
}
