// Stand-in for the framework's chart (System.Windows.Forms.DataVisualization.Charting).
// Mono's copy of that assembly is a shell, so this plain renderer holds only the members the
// program calls: it paints the plot area, grid, custom labels, titles and series, and hit-tests
// data points with the same mapping.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>How a series is drawn.</summary>
    public enum SeriesChartType { Point, FastPoint, Line, FastLine }

    /// <summary>Marker drawn at each point.</summary>
    public enum MarkerStyle { None, Circle }

    /// <summary>Mark beside a custom label.</summary>
    public enum LabelMarkStyle { None }

    /// <summary>What a hit test found.</summary>
    public enum ChartElementType { Nothing, DataPoint }

    /// <summary>The chart areas of a chart.</summary>
    public class ChartAreaCollection : List<ChartArea> { }

    /// <summary>The series of a chart.</summary>
    public class SeriesCollection : List<Series> { }

    /// <summary>The custom labels of an axis.</summary>
    public class CustomLabelsCollection : List<CustomLabel> { }

    /// <summary>The points of a series.</summary>
    public class DataPointCollection : List<DataPoint>
    {
        /// <summary>Adds a point.</summary>
        public void AddXY(double x, double y)
        {
            Add(new DataPoint { XValue = x, YValues = new[] { y } });
        }
    }

    /// <summary>One data point.</summary>
    public class DataPoint
    {
        /// <summary>X value.</summary>
        public double XValue { get; set; }

        /// <summary>Y values (the first is plotted).</summary>
        public double[] YValues { get; set; }
    }

    /// <summary>Grid lines of an axis.</summary>
    public class Grid
    {
        /// <summary>Distance between lines; NaN for none.</summary>
        public double Interval { get; set; } = double.NaN;
    }

    /// <summary>A text label on an axis, centred between two positions.</summary>
    public class CustomLabel
    {
        /// <summary>Text.</summary>
        public string Text { get; set; } = "";

        /// <summary>Start position.</summary>
        public double FromPosition { get; set; }

        /// <summary>End position.</summary>
        public double ToPosition { get; set; }

        /// <summary>Row of labels.</summary>
        public int RowIndex { get; set; }

        /// <summary>Mark style.</summary>
        public LabelMarkStyle LabelMark { get; set; }
    }

    /// <summary>One axis.</summary>
    public class Axis
    {
        /// <summary>Lowest shown value; NaN for the data's.</summary>
        public double Minimum { get; set; } = double.NaN;

        /// <summary>Highest shown value; NaN for the data's.</summary>
        public double Maximum { get; set; } = double.NaN;

        /// <summary>Where the other axis crosses.</summary>
        public double Crossing { get; set; } = double.NaN;

        /// <summary>Title.</summary>
        public string Title { get; set; } = "";

        /// <summary>Major grid.</summary>
        public Grid MajorGrid { get; } = new Grid();

        /// <summary>Minor grid.</summary>
        public Grid MinorGrid { get; } = new Grid();

        /// <summary>Custom labels.</summary>
        public CustomLabelsCollection CustomLabels { get; } = new CustomLabelsCollection();
    }

    /// <summary>A plot area with its two axes.</summary>
    public class ChartArea
    {
        /// <summary>X axis.</summary>
        public Axis AxisX { get; } = new Axis();

        /// <summary>Y axis.</summary>
        public Axis AxisY { get; } = new Axis();
    }

    /// <summary>One series of points.</summary>
    public class Series
    {
        /// <summary>Makes a named series.</summary>
        public Series(string name)
        {
            Name = name;
        }

        /// <summary>Name.</summary>
        public string Name { get; set; }

        /// <summary>Points.</summary>
        public DataPointCollection Points { get; } = new DataPointCollection();

        /// <summary>Colour.</summary>
        public Color Color { get; set; } = Color.Black;

        /// <summary>Drawing type.</summary>
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Point;

        /// <summary>Line width.</summary>
        public int BorderWidth { get; set; } = 1;

        /// <summary>Marker style.</summary>
        public MarkerStyle MarkerStyle { get; set; }

        /// <summary>Marker size.</summary>
        public int MarkerSize { get; set; } = 5;
    }

    /// <summary>Result of a hit test.</summary>
    public class HitTestResult
    {
        /// <summary>What was hit.</summary>
        public ChartElementType ChartElementType { get; set; }

        /// <summary>The series hit.</summary>
        public Series Series { get; set; }

        /// <summary>The point index hit.</summary>
        public int PointIndex { get; set; } = -1;
    }

    /// <summary>The chart control.</summary>
    public class Chart : Control
    {
        private const int MARGIN_LEFT = 80, MARGIN_RIGHT = 20, MARGIN_TOP = 15, MARGIN_BOTTOM = 50, HIT_PIXELS = 5;

        /// <summary>Makes the chart.</summary>
        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        /// <summary>Chart areas (the first is drawn).</summary>
        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();

        /// <summary>Series.</summary>
        public SeriesCollection Series { get; } = new SeriesCollection();

        /// <summary>The plot area in pixels.</summary>
        private Rectangle PlotRect
        {
            get { return new Rectangle(MARGIN_LEFT, MARGIN_TOP, Math.Max(1, Width - MARGIN_LEFT - MARGIN_RIGHT), Math.Max(1, Height - MARGIN_TOP - MARGIN_BOTTOM)); }
        }

        /// <summary>The shown range of an axis: its limits, or the data's where a limit is NaN.</summary>
        private void GetRange(Axis axis, bool bX, out double min, out double max)
        {
            min = axis.Minimum;
            max = axis.Maximum;
            double dMin = double.PositiveInfinity, dMax = double.NegativeInfinity;
            foreach (Series s in Series)
            {
                foreach (DataPoint p in s.Points)
                {
                    double v = bX ? p.XValue : p.YValues[0];
                    if (double.IsNaN(v) || double.IsInfinity(v)) continue;
                    dMin = Math.Min(dMin, v);
                    dMax = Math.Max(dMax, v);
                }
            }
            if (double.IsNaN(min)) min = double.IsInfinity(dMin) ? 0 : dMin;
            if (double.IsNaN(max)) max = double.IsInfinity(dMax) ? 1 : dMax;
            if (!(max > min)) max = min + 1;
        }

        /// <summary>Maps data values to pixels; null where a value is not finite.</summary>
        private Func<double, double, PointF?> GetMapping()
        {
            Rectangle rc = PlotRect;
            double xMin, xMax, yMin, yMax;
            GetRange(ChartAreas[0].AxisX, true, out xMin, out xMax);
            GetRange(ChartAreas[0].AxisY, false, out yMin, out yMax);
            return (x, y) =>
            {
                double px = rc.Left + (x - xMin) / (xMax - xMin) * rc.Width;
                double py = rc.Bottom - (y - yMin) / (yMax - yMin) * rc.Height;
                if (double.IsNaN(px) || double.IsInfinity(px) || double.IsNaN(py) || double.IsInfinity(py)) return null;
                return new PointF((float)Math.Max(-1e6, Math.Min(1e6, px)), (float)Math.Max(-1e6, Math.Min(1e6, py)));
            };
        }

        /// <summary>The nearest data point within a few pixels of (x, y).</summary>
        public HitTestResult HitTest(int x, int y, bool ignoreTransparent)
        {
            HitTestResult res = new HitTestResult { ChartElementType = ChartElementType.Nothing };
            if (ChartAreas.Count == 0 || !PlotRect.Contains(x, y)) return res;
            var map = GetMapping();
            double dBest = HIT_PIXELS;
            foreach (Series s in Series)
            {
                for (int i = 0; i < s.Points.Count; i++)
                {
                    PointF? pt = map(s.Points[i].XValue, s.Points[i].YValues[0]);
                    if (pt == null) continue;
                    double d = Math.Sqrt(Math.Pow(pt.Value.X - x, 2) + Math.Pow(pt.Value.Y - y, 2));
                    if (d <= dBest)
                    {
                        dBest = d;
                        res = new HitTestResult { ChartElementType = ChartElementType.DataPoint, Series = s, PointIndex = i };
                    }
                }
            }
            return res;
        }

        /// <summary>Paints the chart.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (ChartAreas.Count == 0) return;

            ChartArea area = ChartAreas[0];
            Rectangle rc = PlotRect;
            var map = GetMapping();
            double xMin, xMax, yMin, yMax;
            GetRange(area.AxisX, true, out xMin, out xMax);
            GetRange(area.AxisY, false, out yMin, out yMax);
            // Labels at the very ends are kept though the limits may have lost digits as floats
            double xEps = (xMax - xMin) * 1e-6, yEps = (yMax - yMin) * 1e-6;

            using (Pen penGrid = new Pen(Color.Gainsboro))
            using (StringFormat sfCenter = new StringFormat { Alignment = StringAlignment.Center })
            using (StringFormat sfRight = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            {
                // Grid lines at the major interval
                DrawGrid(area.AxisX.MajorGrid.Interval, xMin, xMax, v => map(v, yMin).Value.X, (p) => g.DrawLine(penGrid, p, rc.Top, p, rc.Bottom));
                DrawGrid(area.AxisY.MajorGrid.Interval, yMin, yMax, v => map(xMin, v).Value.Y, (p) => g.DrawLine(penGrid, rc.Left, p, rc.Right, p));
                g.DrawRectangle(Pens.Black, rc);

                // Custom labels, centred between their positions
                foreach (CustomLabel lbl in area.AxisX.CustomLabels)
                {
                    double pos = (lbl.FromPosition + lbl.ToPosition) / 2;
                    if (pos >= xMin - xEps && pos <= xMax + xEps) g.DrawString(lbl.Text, Font, Brushes.Black, map(pos, yMin).Value.X, rc.Bottom + 3, sfCenter);
                }
                foreach (CustomLabel lbl in area.AxisY.CustomLabels)
                {
                    double pos = (lbl.FromPosition + lbl.ToPosition) / 2;
                    if (pos >= yMin - yEps && pos <= yMax + yEps) g.DrawString(lbl.Text, Font, Brushes.Black, rc.Left - 3, map(xMin, pos).Value.Y, sfRight);
                }

                // Titles
                g.DrawString(area.AxisX.Title, Font, Brushes.Black, rc.Left + rc.Width / 2f, rc.Bottom + 25, sfCenter);
                GraphicsState state = g.Save();
                g.TranslateTransform(5, rc.Top + rc.Height / 2f);
                g.RotateTransform(-90);
                g.DrawString(area.AxisY.Title, Font, Brushes.Black, 0, 0, sfCenter);
                g.Restore(state);
            }

            // Series, clipped to the plot area
            g.SetClip(rc);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Series s in Series)
            {
                using (Pen pen = new Pen(s.Color, s.BorderWidth))
                using (SolidBrush br = new SolidBrush(s.Color))
                {
                    bool bLine = s.ChartType == SeriesChartType.Line || s.ChartType == SeriesChartType.FastLine;
                    PointF? prev = null;
                    foreach (DataPoint p in s.Points)
                    {
                        PointF? pt = map(p.XValue, p.YValues[0]);
                        if (pt != null)
                        {
                            if (bLine && prev != null) g.DrawLine(pen, prev.Value, pt.Value);
                            if (!bLine) g.FillEllipse(br, pt.Value.X - 1.5f, pt.Value.Y - 1.5f, 3, 3);
                            if (s.MarkerStyle == MarkerStyle.Circle)
                            {
                                float r = s.MarkerSize / 2f;
                                g.FillEllipse(br, pt.Value.X - r, pt.Value.Y - r, s.MarkerSize, s.MarkerSize);
                            }
                        }
                        prev = pt;
                    }
                }
            }
            g.ResetClip();
        }

        /// <summary>Calls draw for each multiple of the interval within the range.</summary>
        private static void DrawGrid(double interval, double min, double max, Func<double, float> toPixel, Action<float> draw)
        {
            if (double.IsNaN(interval) || double.IsInfinity(interval) || interval <= 0 || (max - min) / interval > 1000) return;
            for (double v = Math.Ceiling(min / interval) * interval; v <= max; v += interval)
            {
                draw(toPixel(v));
            }
        }
    }
}
