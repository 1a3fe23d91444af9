/*
 * Builds a bar-chart row for one entry of a state sequence. The constructor fixes the entry, the
 * brush and the entry's size as a 0–1 fraction of the largest size, then derives a pixel width
 * from the container width. Text renders the entry as one timestamped line. UpdateBarWidth
 * recomputes the width when the container resizes and raises PropertyChanged so bound bars redraw.
 */
using FENRATRA.Talnedor.Interop;
using System;
using System.Windows.Media;

namespace FENRATRA.Talnedor.StatePlayer
{
    public class StateSequenceItem : IStateStatsBarDisplay, System.ComponentModel.INotifyPropertyChanged
    {
        public StateSequenceItem(MItemStateStoreStateSequenceEntry entry, SolidColorBrush color, double containerWidth, double normWidth)
        {
            m_Entry = entry;
            m_Color = color;
            m_NormWidth = normWidth;
            m_ContainerWidth = containerWidth;
            m_BarWidth = GetBarWidth();
        }

        public string Text
        {
            get 
            {
                string stateValueText;
                // Entries with no data get no value part at all.
                if (m_Entry.dataSizeInBytes == 0)
                    stateValueText = "";
                else
                {
                    // Newlines are stripped so the row stays on one line, and only the first 80
                    // characters are kept, followed by "...".
                    string abbreviatedText = m_Entry.stateValue.Replace("\n", "");
                    if (abbreviatedText.Length > 80)
                        stateValueText = string.Format("(value: {0} ...)", abbreviatedText.Substring(0, 80));
                    else
                        stateValueText = string.Format("(value: {0})", abbreviatedText);
                }
                // m_Entry.time is read as a Windows file time and shown in local time; a size of 1
                // keeps the unit singular, e.g. "14:05:09.250: owner: name: 1 byte (value: x)".
                return string.Format("{0}: {1}: {2}: {3} byte{4} {5}", DateTime.FromFileTime(m_Entry.time).ToString("HH:mm:ss.fff"), m_Entry.stateOwnerName, m_Entry.stateValueName, m_Entry.dataSizeInBytes, m_Entry.dataSizeInBytes == 1 ? "" : "s", stateValueText); 
            }
        }

        public SolidColorBrush Color
        {
            get { return m_Color; }
        }


        public double BarWidth
        {
            get { return m_BarWidth; }

            set
            {
                m_BarWidth = value;
                // Raising the notification here lets a binding on BarWidth pick up widths set
                // later by UpdateBarWidth.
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
        /// Subtracts the one-unit right margin, scales by the fraction and drops the fractional
        /// part; e.g. container 300 and fraction 0.5 give 0.5 × 299 = 149.5, truncated to 149. A
        /// fraction of 0 is raised to 1 so every entry shows a sliver, and the upper clamp runs
        /// last, so it wins when the container is narrower than 2.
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

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region Private Member Variables

        MItemStateStoreStateSequenceEntry m_Entry;
        double m_NormWidth;
        double m_ContainerWidth;
        double m_BarWidth;
        SolidColorBrush m_Color;

        #endregion
    }
}
