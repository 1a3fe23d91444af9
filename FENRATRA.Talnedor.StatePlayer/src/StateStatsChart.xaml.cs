/*
 * Shows state-store statistics in listBox1 as text-and-bar rows, in one of three modes chosen by
 * cbShowType. Two modes show the value count or the data size per value name, taken from a
 * SortedDictionary; the third shows the raw update sequence. UpdateStats stores both data sets and
 * redraws. Switching the combo box redraws from the stored data, and resizing the list only
 * rescales the existing bars. The refresh button calls out through OnStatsRefreshRequested. In
 * sequence mode, a double-click wraps the clicked value in an XML root element and opens it from a
 * temp file.
 */
using FENRATRA.Talnedor.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRATRA.Talnedor.StatePlayer
{
    public partial class StateStatsChart : UserControl
    {
        #region public delegates

        public delegate void OnStatsRefreshRequestedDelegate();

        /// <summary>
        /// Invoked by the refresh button; while it is unassigned, clicking does nothing.
        /// </summary>
        public OnStatsRefreshRequestedDelegate OnStatsRefreshRequested;

        #endregion

        #region public enums

        // in each case the enum value must correspond to the index in cbShowType
        public enum ValueStatsType { NumberOfValues, DataSizeInBytes }

        /// <summary>
        /// The values mirror cbShowType indices, so index 2 selects the sequence view in the
        /// double-click and tooltip handlers.
        /// </summary>
        private enum ShowSelection { ShowValueCount, ShowDataSize, ShowValueSequence }

        #endregion

        public StateStatsChart()
        {
            InitializeComponent();
        }

        private void btnRefreshStats_Click(object sender, RoutedEventArgs e)
        {
            if (OnStatsRefreshRequested != null)
                OnStatsRefreshRequested();
        }

        /// <summary>
        /// Adds 255 × inAmount to each colour channel, caps it at 255 and keeps alpha. For
        /// CornflowerBlue (100,149,237) with 0.1 this gives 125.5→125, 174.5→174 and 262.5→255 once
        /// the byte cast truncates.
        /// </summary>
        public static Color Lighten(Color inColor, Double inAmount)
        {
            return Color.FromArgb(inColor.A, (Byte)Math.Min(255, inColor.R + 255 * inAmount),
                          (Byte)Math.Min(255, inColor.G + 255 * inAmount),
                          (Byte)Math.Min(255, inColor.B + 255 * inAmount));
        }

        private double GetApproxListBoxClientAreaWidth()
        {
            // Takes a fixed 40 off the rendered width; every bar width is scaled from this figure.
            return listBox1.ActualWidth - 40;
        }

        private void DrawStats()
        {
            // Indices 0 and 1 pick the per-name views, and any other index falls through to the
            // sequence view.
            if (cbShowType.SelectedIndex == 0)
                DrawStats(m_CurrentStats, ValueStatsType.NumberOfValues);
            else if (cbShowType.SelectedIndex == 1)
                DrawStats(m_CurrentStats, ValueStatsType.DataSizeInBytes);
            else {
                // The sequence view can hold many rows, so the wait cursor is shown while they are
                // built.
                Mouse.OverrideCursor = Cursors.Wait;
                DrawStats(m_CurrentStateSequence);
                Mouse.OverrideCursor = null;
            }
        }

        public void UpdateStats(DateTime rangeStart, DateTime rangeEnd, SortedDictionary<string, MItemStateStoreValueStats> stats, List<MItemStateStoreStateSequenceEntry> stateSequence)
        {
            m_CurrentStats = stats;
            m_CurrentStateSequence = stateSequence;
            DrawStats();

            // The end is shown one second earlier, so a range from 10:00:00 to 11:00:00 reads "to
            // 10:59:59".
            labelTimeRange.Content = string.Format("{0:d MMM yyyy HH:mm:ss} to {1:d MMM yyyy HH:mm:ss}", rangeStart, rangeEnd.AddSeconds(-1));
            TimeSpan promptRange = rangeEnd - rangeStart;
            string rangeDescription;
            // Leads with the largest whole unit that is at least 1. For example, 90 seconds gives
            // TotalMinutes 1.5, which prints "1 minute 30 seconds", and 26 hours prints "1 day 2
            // hours 0 minutes 0 seconds".
            if (promptRange.TotalDays >= 1)
                rangeDescription = string.Format("{0} day{4} {1} hour{5} {2} minute{6} {3} second{7}", (int)promptRange.TotalDays,
                    promptRange.Hours, promptRange.Minutes, promptRange.Seconds, 
                    promptRange.TotalDays >= 2 ? "s" : "",
                    promptRange.Hours != 1 ? "s" : "", promptRange.Minutes != 1 ? "s" : "", promptRange.Seconds != 1 ? "s" : "");
            else if (promptRange.TotalHours >= 1)
                rangeDescription = string.Format("{0} hour{3} {1} minute{4} {2} second{5}", (int)promptRange.TotalHours, 
                    promptRange.Minutes, promptRange.Seconds,
                    promptRange.TotalHours >= 2 ? "s" : "",
                    promptRange.Minutes != 1 ? "s" : "", 
                    promptRange.Seconds != 1 ? "s" : "");
            else if (promptRange.TotalMinutes >= 1)
                rangeDescription = string.Format("{0} minute{2} {1} second{3}", (int)promptRange.TotalMinutes, 
                    promptRange.Seconds, 
                    promptRange.TotalMinutes >= 2 ? "s" : "", 
                    promptRange.Seconds != 1 ? "s" : "");
            else
                rangeDescription = string.Format("{0} second{1}", promptRange.Seconds, promptRange.Seconds != 1 ? "s" : "");
            labelTimeRangeDuration.Content = rangeDescription;
        }


        /// <summary>
        /// Draw stats based on given state sequence
        /// </summary>
        /// <param name="stats"></param>
        public void DrawStats(List<MItemStateStoreStateSequenceEntry> stats)
        {
            // Returns early if the named list element has not been created yet.
            if (listBox1 == null)
                return;

            // ItemsSource must be detached first, because WPF rejects Items.Clear while an
            // ItemsSource is in use.
            listBox1.ItemsSource = null;
            listBox1.Items.Clear();
            // On null or empty input the list stays empty, and lblTitle keeps its previous text.
            if (stats == null || stats.Count == 0)
                return;

            double listBoxWidth = GetApproxListBoxClientAreaWidth();

            // Get largest data size and totals
            List<StateSequenceItem> items = new List<StateSequenceItem>();
            // The first pass collects the total size, the largest single size and the count of
            // entries that carry data, which the header and the bar scaling both need.
            long totalSize = 0;
            uint maxDataSizeInBytes = 0;
            uint nonZeroCount = 0;
            foreach (MItemStateStoreStateSequenceEntry entry in stats)
            {
                uint dataSize = entry.dataSizeInBytes;
                if (dataSize > 0)
                    nonZeroCount++;
                if (dataSize > maxDataSizeInBytes)
                    maxDataSizeInBytes = dataSize;
                totalSize += dataSize;
            }
            uint maxSize = maxDataSizeInBytes;

            // Draw bars
            foreach (MItemStateStoreStateSequenceEntry entryI in stats)
            {
                uint dataSize = entryI.dataSizeInBytes;
                // Each bar is scaled to the largest entry, e.g. 100 bytes against a largest of 400
                // gives 0.25.
                if (dataSize > maxSize) dataSize = maxSize;
                double normWidth = (double)dataSize / (double)maxSize;
                // Rows are created in the same order as the sequence, one per entry, which the
                // double-click handler relies on to map SelectedIndex back to
                // m_CurrentStateSequence.
                StateSequenceItem item = new StateSequenceItem(entryI, System.Windows.Media.Brushes.LightCoral, listBoxWidth, normWidth);
                items.Add(item);
            }

            // The header then reports, e.g., "12 updates, 3400 bytes in 9 values", where "values"
            // counts only entries with a non-zero size.
            listBox1.DataContext = items;
            listBox1.ItemsSource = items;

            // Update header
            lblTitle.Content = string.Format("{0} updates, {1} bytes in {2} values", stats.Count, totalSize, nonZeroCount);
        }

        /// <summary>
        /// Do the actual drawing of the stats display
        /// </summary>
        /// <param name="stats"></param>
        /// <param name="statsType"></param>
        public void DrawStats(SortedDictionary<string, MItemStateStoreValueStats> stats, ValueStatsType statsType)
        {
            if (listBox1 == null)
                return;

            // Same reset as the sequence view, so switching modes never mixes rows.
            listBox1.ItemsSource = null;
            listBox1.Items.Clear();
            if (stats == null || stats.Count == 0)
                return;

            double listBoxWidth = GetApproxListBoxClientAreaWidth();

            List<StateStatsItem> items = new List<StateStatsItem>();
            // Count bars use a slightly lightened CornflowerBlue and size bars use LightCoral, so
            // the two modes are easy to tell apart.
            SolidColorBrush barBrush = new SolidColorBrush(statsType == ValueStatsType.NumberOfValues ? Lighten(Colors.CornflowerBlue, 0.1) : Colors.LightCoral);

            // Get largest number of values and data size
            long totalSize = 0;
            long totalNumberOfValues = 0;
            uint maxNumberOfValues = 0;
            uint maxDataSizeInBytes = 0;
            foreach (KeyValuePair<string, MItemStateStoreValueStats> kvp in stats)
            {
                if (kvp.Value.numberOfValues > maxNumberOfValues)
                    maxNumberOfValues = kvp.Value.numberOfValues;
                if (kvp.Value.dataSizeInBytes > maxDataSizeInBytes)
                    maxDataSizeInBytes = kvp.Value.dataSizeInBytes;
                totalNumberOfValues += kvp.Value.numberOfValues;
                totalSize += kvp.Value.dataSizeInBytes;
            }
            // Both maxima are gathered in one pass, and only the one matching statsType scales the
            // bars.
            uint maxSize = (statsType == ValueStatsType.NumberOfValues) ? maxNumberOfValues : maxDataSizeInBytes;

            foreach (KeyValuePair<string, MItemStateStoreValueStats> kvp in stats)
            {
                // The row label shows the unclamped figure, e.g. "Position: 42".
                uint size = (statsType == ValueStatsType.NumberOfValues) ? kvp.Value.numberOfValues : kvp.Value.dataSizeInBytes;
                uint dataSize = size;
                string bText = kvp.Key + ": " + size;
                if (dataSize > maxSize) dataSize = maxSize;
                double normWidth = (double)dataSize / (double)maxSize;
                StateStatsItem item = new StateStatsItem(bText, barBrush, listBoxWidth, normWidth);
                items.Add(item);
            }

            listBox1.DataContext = items;
            listBox1.ItemsSource = items;

            // Update header
            if (statsType == ValueStatsType.NumberOfValues)
                lblTitle.Content = string.Format("{0} values in {1} value types", totalNumberOfValues, stats.Count);
            else
                lblTitle.Content = string.Format("{0} bytes in {1} value types", totalSize, stats.Count);
        }

        /// <summary>
        /// Redraws from the stored data, so changing mode needs no new query.
        /// </summary>
        private void cbShowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DrawStats();
        }

        /// <summary>
        /// Rows are kept rather than rebuilt: each one recomputes its own width and notifies its
        /// binding.
        /// </summary>
        private void listBox1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (listBox1 == null)
                return;

            double listBoxWidth = GetApproxListBoxClientAreaWidth();
            // Every row added by either draw method implements IStateStatsBarDisplay.
            foreach (Object obj in listBox1.Items)
                (obj as IStateStatsBarDisplay).UpdateBarWidth(listBoxWidth);
        }

        /// <summary>
        /// Only the sequence view has raw values to open.
        /// </summary>
        private void listBox1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // only handle if we are showing the value sequence view
            if (cbShowType.SelectedIndex != (int)ShowSelection.ShowValueSequence)
                return;

            // Get index of double clicked item
            int selected_index = listBox1.SelectedIndex;
            // SelectedIndex maps directly into m_CurrentStateSequence because rows are built one
            // per entry in order.
            if (selected_index < 0 || selected_index >= m_CurrentStateSequence.Count)
                return;

            // must have double clicked on an item
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree to a ListBoxItem, so a double-click on empty list space or
            // the scrollbar is ignored; a source that is not a Visual skips the walk.
            if (dep is System.Windows.Media.Visual)
                while (dep != null && !(dep is ListBoxItem))
                    dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
            if (dep == null)
                return;

            MItemStateStoreStateSequenceEntry selectedItem = m_CurrentStateSequence[selected_index];
            int colPos = selectedItem.stateValueName.IndexOf(':');
            // Returns when the value name has no colon, or starts with one while having more
            // characters after it.
            if (colPos <= 0 && colPos < selectedItem.stateValueName.Length - 1)
                return;

            try
            {
                // The text after the first colon becomes the root element, e.g. name
                // "cfg:Settings" with value "<a/>" yields "<Settings><a/></Settings>".
                string rootElementName = selectedItem.stateValueName.Substring(colPos + 1);
                string toParseString = string.Format("<{0}>{1}</{0}>", rootElementName, selectedItem.stateValue);
                string tempPath = Path.GetTempFileName();
                // The ".xml" suffix makes the shell open the file with whatever handles XML; the
                // file created by GetTempFileName itself is left unused.
                tempPath += ".xml";
                File.WriteAllText(tempPath, toParseString);

                ProcessStartInfo psi = new ProcessStartInfo(tempPath) { UseShellExecute = true };
                Process.Start(psi);
            }
            catch (Exception ex) { 
                // Any failure in building, writing or launching the file is reported in a message
                // box instead of propagating.
                MessageBox.Show(ex.ToString(), "XML Parsing error", MessageBoxButton.OK, MessageBoxImage.Error); 
            }
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Suppress tooltips unless we are in value sequence mode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Marking the event handled cancels the tooltip, so tooltips appear only in the value
            // sequence view.
            e.Handled = !(cbShowType.SelectedIndex == (int)ShowSelection.ShowValueSequence);
        }

        #region Private Member Variables

        /// <summary>
        /// Set only by UpdateStats; both are read by every redraw, and the sequence is also read by
        /// the double-click handler.
        /// </summary>
        private SortedDictionary<string, MItemStateStoreValueStats> m_CurrentStats;
        private List<MItemStateStoreStateSequenceEntry> m_CurrentStateSequence;

        #endregion
    }
}
