// Stand-in for the System.Windows.Forms.DataVisualization charting members PlotDataPanel uses:
// Mono ships only an incomplete stub of that assembly (Series.Points and Chart.Legends are null)
// and no package serves a working one. A plain chart that draws each enabled series as lines
// over its primary or secondary Y axis, with the titles above and a legend of the series names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Adding a series to the chart's SeriesCollection gives that series a point collection tied to
    /// the chart. Each added series or point invalidates the chart, and OnPaint then draws all
    /// enabled series again, scaled to the axes of the first chart area.
    /// </summary>
    public enum SeriesChartType { Line }
    public enum MarkerStyle { None, Square }
    public enum AxisType { Primary, Secondary }
    public enum ChartDashStyle { NotSet, Solid }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Control owner;

        internal DataPointCollection(Control owner)
        {
            this.owner = owner;
        }

        public int AddXY(double x, double y)
        {
            Add(new DataPoint { XValue = x, YValues = new[] { y } });
            owner.Invalidate();
            return Count - 1;
        }
    }

    public class Series
    {
        public Series()
        {
            Enabled = true;
        }

        public string Name { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public SeriesChartType ChartType { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public AxisType YAxisType { get; set; }
        public bool Enabled { get; set; }
        public DataPointCollection Points { get; internal set; }
    }

    public class Axis
    {
        public Axis()
        {
            Minimum = double.NaN;
            Maximum = double.NaN;
        }

        /// <summary>NaN: taken from the data.</summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; }
    }

    /// <summary>The selection cursor's settings; this chart keeps them without a cursor.</summary>
    public class Cursor
    {
        public double Interval { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
    }

    public class ChartArea : IDisposable
    {
        public ChartArea()
        {
            CursorX = new Cursor();
            AxisX = new Axis();
            AxisY = new Axis();
            AxisY2 = new Axis();
        }

        public string Name { get; set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Axis AxisY2 { get; private set; }
        public Cursor CursorX { get; private set; }

        public void Dispose() { }
    }

    public class Legend : IDisposable
    {
        public string Name { get; set; }

        public void Dispose() { }
    }

    public class Title
    {
        public string Text { get; set; }
    }

    public class TitleCollection : Collection<Title>
    {
        public Title Add(string text)
        {
            Title title = new Title { Text = text };
            Add(title);
            return title;
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Control owner;

        internal SeriesCollection(Control owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// A duplicate name is rejected with ArgumentException, as in the library.
        /// </summary>
        protected override void InsertItem(int index, Series item)
        {
            if (this.Any(s => s.Name == item.Name))
                throw new ArgumentException("A series named '" + item.Name + "' is already in the chart.");
            item.Points = new DataPointCollection(owner);
            base.InsertItem(index, item);
            owner.Invalidate();
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        private static readonly Color[] PALETTE = {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal, Color.Brown, Color.Magenta };

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            Titles = new TitleCollection();
            ChartAreas = new List<ChartArea>();
            Series = new SeriesCollection(this);
            Legends = new List<Legend>();
        }

        public TitleCollection Titles { get; private set; }
        public List<ChartArea> ChartAreas { get; private set; }
        public SeriesCollection Series { get; private set; }
        public List<Legend> Legends { get; private set; }
        public Color BorderlineColor { get; set; }
        public ChartDashStyle BorderlineDashStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        private static void range(IEnumerable<double> values, Axis axis, out double min, out double max)
        {
            List<double> list = values.ToList();
            min = !double.IsNaN(axis.Minimum) ? axis.Minimum : (list.Count > 0 ? list.Min() : 0);
            max = !double.IsNaN(axis.Maximum) ? axis.Maximum : (list.Count > 0 ? list.Max() : 1);
            if (max <= min)
                max = min + 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (BorderlineDashStyle == ChartDashStyle.Solid)
                using (Pen border = new Pen(BorderlineColor))
                    g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            int top = 4;
            foreach (Title title in Titles)
            {
                g.DrawString(title.Text, Font, Brushes.Black, 6, top);
                top += Font.Height + 2;
            }
            List<Series> shown = Series.Where(s => s.Enabled).ToList();
            int legendWidth = shown.Count > 0 && Legends.Count > 0 ? Math.Min(Width / 3, 220) : 0;
            Rectangle plot = new Rectangle(50, top + 6, Math.Max(10, Width - 100 - legendWidth), Math.Max(10, Height - top - 36));
            g.DrawRectangle(Pens.Gray, plot);
            if (ChartAreas.Count == 0 || shown.Count == 0)
                return;
            // Only the first chart area's axes are used, and every shown series goes into this one
            // plot. The library instead places each series in the area named by its ChartArea;
            // here Series.ChartArea and Series.Legend are ignored.
            ChartArea area = ChartAreas[0];
            double xMin, xMax, y1Min, y1Max, y2Min, y2Max;
            range(shown.SelectMany(s => s.Points).Select(p => p.XValue), area.AxisX, out xMin, out xMax);
            range(shown.Where(s => s.YAxisType == AxisType.Primary).SelectMany(s => s.Points).Select(p => p.YValues[0]), area.AxisY, out y1Min, out y1Max);
            range(shown.Where(s => s.YAxisType == AxisType.Secondary).SelectMany(s => s.Points).Select(p => p.YValues[0]), area.AxisY2, out y2Min, out y2Max);
            g.DrawString(y1Max.ToString("G4", CultureInfo.CurrentCulture), Font, Brushes.Black, 2, plot.Top);
            g.DrawString(y1Min.ToString("G4", CultureInfo.CurrentCulture), Font, Brushes.Black, 2, plot.Bottom - Font.Height);
            g.DrawString(xMin.ToString("0.#", CultureInfo.CurrentCulture), Font, Brushes.Black, plot.Left, plot.Bottom + 2);
            g.DrawString(xMax.ToString("0.#", CultureInfo.CurrentCulture) + " s", Font, Brushes.Black, plot.Right - 40, plot.Bottom + 2);
            if (shown.Any(s => s.YAxisType == AxisType.Secondary))
            {
                g.DrawString(y2Max.ToString("G4", CultureInfo.CurrentCulture), Font, Brushes.Black, plot.Right + 2, plot.Top);
                g.DrawString(y2Min.ToString("G4", CultureInfo.CurrentCulture), Font, Brushes.Black, plot.Right + 2, plot.Bottom - Font.Height);
            }
            int colorIndex = 0;
            int legendTop = plot.Top;
            foreach (Series series in shown)
            {
                Color color = PALETTE[colorIndex++ % PALETTE.Length];
                bool secondary = series.YAxisType == AxisType.Secondary;
                double yMin = secondary ? y2Min : y1Min, yMax = secondary ? y2Max : y1Max;
                PointF[] points = series.Points.Select(p => new PointF(
                    plot.Left + (float)((p.XValue - xMin) / (xMax - xMin) * plot.Width),
                    plot.Bottom - (float)((p.YValues[0] - yMin) / (yMax - yMin) * plot.Height))).ToArray();
                using (Pen pen = new Pen(color, 2))
                {
                    if (points.Length > 1)
                        g.DrawLines(pen, points);
                    if (series.MarkerStyle == MarkerStyle.Square)
                        foreach (PointF p in points)
                            g.FillRectangle(pen.Brush, p.X - 2, p.Y - 2, 4, 4);
                }
                if (legendWidth > 0)
                {
                    using (SolidBrush brush = new SolidBrush(color))
                        g.FillRectangle(brush, plot.Right + 44, legendTop + 3, 10, 10);
                    g.DrawString(series.Name, Font, Brushes.Black, new RectangleF(plot.Right + 58, legendTop, legendWidth - 14, Font.Height * 2));
                    legendTop += Font.Height * 2;
                }
            }
        }
    }
}
