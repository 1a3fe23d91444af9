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

        /// <summary>The axes; the primary X axis's label format writes the X values under the plot.</summary>
        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();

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
            var xAxis = Axes.FirstOrDefault(a => a.AxisType == AxisType.PrimaryX);
            if (xAxis?.Label?.Format != null)
            {
                var typeface = new Typeface(FontFamily ?? new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                bool times = Series.SelectMany(s => s.DataPoints).Any(d => d.IsTimeX);
                foreach (var value in new[] { minX, maxX })
                {
                    object shown = times ? (object)new DateTime((long)value) : value;
                    var text = new FormattedText(string.Format(xAxis.Label.Format, shown), System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight, typeface, 10, pen.Brush);
                    dc.DrawText(text, new Point(scale(new Point(value, minY)).X - (value == maxX ? text.Width : 0), ActualHeight - text.Height));
                }
            }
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

        internal bool IsTimeX { get { return ChartParameters.LastOrDefault(p => p.Type == ChartParameterType.ValueX)?.Value is DateTime; } }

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

    public class Axis
    {
        public AxisType AxisType { get; set; }

        public AxisLabel Label { get; } = new AxisLabel();

        /// <summary>The range follows the values plotted.</summary>
        public bool AutoRange { get; set; } = true;
    }

    public class AxisLabel
    {
        /// <summary>A composite format string for the values written along the axis.</summary>
        public string Format { get; set; }
    }

    public enum AxisType
    {
        PrimaryX,
        PrimaryY,
    }

    public enum ChartType
    {
        Line,
        StepLine,
    }
}
