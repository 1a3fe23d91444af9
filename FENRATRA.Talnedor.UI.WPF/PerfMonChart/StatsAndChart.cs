using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Processors.PerfMonChart
{
    /// <summary>
    /// The performance statistics the simulation reports while it runs, one line per sample fed,
    /// newest first, each with the time it came in.
    /// </summary>
    public class StatsAndChart : UserControl
    {
        private readonly ObservableCollection<string> samples = new ObservableCollection<string>();

        public StatsAndChart()
        {
            Content = new ListBox { ItemsSource = samples };
        }

        /// <summary>Adds a sample: the statistics text the simulation returned.</summary>
        public void FeedStats(string stats)
        {
            if (stats == null) throw new ArgumentNullException(nameof(stats));
            samples.Insert(0, DateTime.Now.ToString("HH:mm:ss") + "  " + stats);
        }

        /// <summary>Forgets the samples fed so far.</summary>
        public void ClearStats()
        {
            samples.Clear();
        }
    }
}
