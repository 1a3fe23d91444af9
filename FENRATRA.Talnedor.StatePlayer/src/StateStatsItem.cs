/*
 * Holds one row of the per-name statistics chart: a fixed label, a brush and the row's value as a
 * 0–1 fraction of the largest value. From the fraction and the container width it derives a bar
 * width in pixels. It follows the same width and notification rules as the sequence row, except
 * that the text is passed in ready-made.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace FENRATRA.Talnedor.StatePlayer
{
    public class StateStatsItem : IStateStatsBarDisplay, INotifyPropertyChanged
    {
        public StateStatsItem(string text, SolidColorBrush color, double containerWidth, double normWidth)
        {
            m_Text = text;
            m_Color = color;
            m_NormWidth = normWidth;
            m_ContainerWidth = containerWidth;
            m_BarWidth = GetBarWidth();
        }

        public string Text
        {
            get { return m_Text; }
        }

        public SolidColorBrush Color
        {
            get { return m_Color; }
        }

 
        /// <summary>
        /// Setting the width raises PropertyChanged, so a bound bar redraws after UpdateBarWidth.
        /// </summary>
        public double BarWidth
        {
            get { return m_BarWidth; }

            set 
            { 
                m_BarWidth = value;
                NotifyPropertyChanged("BarWidth"); 
            }
        }

        public void UpdateBarWidth(double newContainerWidth)
        {
            m_ContainerWidth = newContainerWidth;
            BarWidth = GetBarWidth();
        }

        #region Private

        /// <summary>
        /// The width is fraction × (container − 1), truncated and then held between 1 and container
        /// − 1. For example, 0.25 with a width of 201 gives 50, and 0 gives 1.
        /// </summary>
        private double GetBarWidth()
        {
            double normWidth = m_ContainerWidth - 1.0;   // (1.0 = width of right margin)
            double result = (int)Math.Truncate(m_NormWidth * normWidth);
            if (result < 1.0) result = 1.0;
            if (result > normWidth) result = normWidth;
            return result;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        /// <summary>
        /// All fields except m_BarWidth and m_ContainerWidth are fixed at construction.
        /// </summary>
        string m_Text;
        double m_NormWidth;
        double m_ContainerWidth;
        double m_BarWidth;
        SolidColorBrush m_Color;
    }
}
