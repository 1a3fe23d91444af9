/*
 * Shows a text label over a colored bar whose width is a fraction of the control's width. The bar
 * is resized on each size change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace FENRATRA.Talnedor.StatePlayer
{
    /// <summary>
    /// Interaction logic for StateStatsListItem.xaml
    /// </summary>
    public partial class StateStatsListItem : UserControl
    {
        /// <summary>
        /// Fraction of the available width the bar fills, normally between 0 and 1.
        /// </summary>
        private double m_NormValue;

        public StateStatsListItem()
        {
            InitializeComponent();
            // Without a value, the bar fills the full width.
            m_NormValue = 1.0d;
        }

        public StateStatsListItem(string valueText, double normValue, Brush brush)
        {
            InitializeComponent();
            m_NormValue = normValue;
            valueGrid.Background = brush;
            valueLabel.Content = valueText;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double w = ActualWidth - 1.0d; /* -1 to keep a small vertical line on the left */
            // Example: ActualWidth 201 and norm 0.5 give w 200 and t 100.
            double t = (int)Math.Truncate(m_NormValue * w);
            // Clamping keeps the bar between 1 and w, even for values outside 0 to 1.
            if (t < 1.0d)
            {
                t = 1.0d;
            }
            if (t > w)
            {
                t = w;
            }
            valueGrid.Width = t;
        }
    }
}
