// Stand-in for Infragistics' XamChart (Infragistics.Windows.Chart): draws each series' points, given as
// ValueX/ValueY chart parameters, as a line or step line scaled to the control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.Chart
{
    public class XamChart : Control
    {
        public XamChart()
        {
            Series = new SeriesCollection();
            Series.CollectionChanged += (s, e) =>
            {
                foreach (Series series in Series) series.Chart = this;
                InvalidateVisual();
            };
        }

        public SeriesCollection Series { get; }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            var points = Series.SelectMany(s => s.DataPoints).Select(p => new Point(p.X, p.Y)).ToList();
            if (points.Count == 0 || ActualWidth <= 0 || ActualHeight <= 0) return;
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
            double minY = Math.Min(0, points.Min(p => p.Y)), maxY = points.Max(p => p.Y);
            Func<Point, Point> scale = p => new Point(
                maxX > minX ? (p.X - minX) / (maxX - minX) * ActualWidth : 0,
                ActualHeight - (maxY > minY ? (p.Y - minY) / (maxY - minY) * ActualHeight : 0));
            var pen = new Pen(Foreground ?? Brushes.Black, 1);
            foreach (var series in Series)
            {
                Point? previous = null;
                foreach (var point in series.DataPoints.Select(p => scale(new Point(p.X, p.Y))))
                {
                    if (previous.HasValue)
                    {
                        if (series.ChartType == ChartType.StepLine)
                        {
                            var corner = new Point(point.X, previous.Value.Y);
                            dc.DrawLine(pen, previous.Value, corner);
                            dc.DrawLine(pen, corner, point);
                        }
                        else
                        {
                            dc.DrawLine(pen, previous.Value, point);
                        }
                    }
                    previous = point;
                }
            }
        }
    }

    public class SeriesCollection : ObservableCollection<Series>
    {
    }

    public class Series
    {
        internal XamChart Chart;

        public Series()
        {
            DataPoints = new DataPointCollection();
            DataPoints.CollectionChanged += (s, e) => Chart?.InvalidateVisual();
        }

        public ChartType ChartType { get; set; } = ChartType.Line;

        public DataPointCollection DataPoints { get; }
    }

    public class DataPointCollection : ObservableCollection<DataPoint>
    {
    }

    public class DataPoint
    {
        public List<ChartParameter> ChartParameters { get; } = new List<ChartParameter>();

        internal double X { get { return ToDouble(ChartParameterType.ValueX); } }

        internal double Y { get { return ToDouble(ChartParameterType.ValueY); } }

        private double ToDouble(ChartParameterType type)
        {
            var value = ChartParameters.LastOrDefault(p => p.Type == type)?.Value;
            if (value is DateTime time) return time.Ticks;
            return value == null ? 0 : Convert.ToDouble(value);
        }
    }

    public class ChartParameter
    {
        public ChartParameterType Type { get; set; }

        public object Value { get; set; }
    }

    public enum ChartParameterType
    {
        ValueX,
        ValueY,
    }

    public enum ChartType
    {
        Line,
        StepLine,
    }
}
