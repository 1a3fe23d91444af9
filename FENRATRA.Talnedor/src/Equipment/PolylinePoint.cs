/*
 * Holds one 3D polyline vertex. It stores each coordinate in metres and converts through
 * Sym3DistanceUnit every time a value is read or written. Switching the current unit therefore
 * changes the numbers X, Y and Z return without touching what is stored.
 */
using FENRATRA;
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    public class PolylinePoint : IPolylinePoint, INotifyPropertyChanged
    {
        /// <summary>
        /// Always in metres, whatever unit the caller uses; the constructor and the setters convert
        /// incoming values before storing them.
        /// </summary>
        private double m_XInMetrics;
        private double m_YInMetrics;
        private double m_ZInMetrics;

        public PolylinePoint(double xInCurrentUnit, double yInCurrentUnit, double zInCurrentUnit)
        {
            m_XInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(xInCurrentUnit);
            m_YInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(yInCurrentUnit);
            m_ZInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(zInCurrentUnit);
        }

        /// <summary>
        /// The getter converts on each read, so two reads can differ if the current unit changes
        /// between them.
        /// </summary>
        public double X
        {
            get
            {
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_XInMetrics);
            }
            set
            {
                m_XInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                NotifyPropertyChanged("X");
            }
        }

        /// <summary>
        /// 在当前用户选择的单位中的坐标y值。
        /// </summary>
        public double Y
        {
            get
            {
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_YInMetrics);
            }
            set
            {
                m_YInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                NotifyPropertyChanged("Y");
            }
        }
        /// <summary>
        /// Handled the same way as X and Y: the value is kept in metres, and "Z" is raised after
        /// each assignment.
        /// </summary>
        public double Z
        {
            get
            {
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_ZInMetrics);
            }
            set
            {
                m_ZInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                NotifyPropertyChanged("Z");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
