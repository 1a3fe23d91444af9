using System.Windows.Controls;
using FENRATRA.Talnedor.TourControl;

namespace FENRATRA.Talnedor.TourVideoRecorder
{
    /// <summary>
    /// Picks the tour to record from the recording's tours.
    /// </summary>
    public partial class TourSelector : UserControl
    {
        public TourSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the named tour, or the first one when the name is not given or not found.
        /// </summary>
        public void Init(TourManager tourManager, string tourName)
        {
            cbSelectedTour.ItemsSource = tourManager.Tours;
            Tour tour = tourManager.FindTour(tourName);
            if (tour == null && tourManager.Tours.Count > 0)
            {
                tour = tourManager.Tours[0];
            }
            cbSelectedTour.SelectedItem = tour;
        }

        public Tour SelectedTour
        {
            get { return cbSelectedTour.SelectedItem as Tour; }
        }
    }
}
