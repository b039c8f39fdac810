/*
 * Draws a round gauge: a dial with a highlight, coloured zones, a tick scale with labels, an
 * optional caption, a boxed digital readout and a needle. OnPaint draws these in layers, and each
 * later layer lies over the earlier ones. drawZone, drawScale and the needle all get their angles
 * from angleOf, so a zone, a tick and the needle for the same value line up. Setting Value or
 * DigitalValue repaints the control; changes to the other properties show at its next repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using SharedObjects;

namespace AquaControls
{
    /// <summary>
    /// A round dial: a scale from MinValue to MaxValue over a 270 degree arc with NoOfDivisions
    /// labelled steps of NoOfSubDivisions each, coloured zones (a zone is drawn when its max is
    /// above its min), a needle at Value, DialText, and a digital readout of DigitalValue
    /// formatted by DigitMask (such as "000.00") under DigitalGaugeText.
    /// </summary>
    public class AquaGauge : UserControl
    {
        /// <summary>
        /// Angles follow GDI+: degrees clockwise from the positive x axis with y pointing down. So
        /// 135 is lower left, and the 270 degree sweep ends at 405 (lower right), leaving the open
        /// gap at the bottom.
        /// </summary>
        private const float START_ANGLE = 135F;
        private const float SWEEP_ANGLE = 270F;

        private float value;
        private float digitalValue;

        public AquaGauge()
        {
            // ResizeRedraw repaints on every resize, which the drawing needs because every length
            // comes from the control's current size; the buffering flags paint off screen so
            // redraws don't flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            DialColor = Color.Lavender;
            DigitColor = Color.Black;
            DigitMask = "000.00";
            NoOfDivisions = 10;
            NoOfSubDivisions = 3;
            MaxValue = 100F;
            Glossiness = 70F;
        }

        /// <summary>
        /// The designer treats 0 as the default, so it writes Value into the form's code only when
        /// it differs.
        /// </summary>
        [DefaultValue(0F)]
        public float Value
        {
            get { return value; }
            set { this.value = value; Invalidate(); }
        }

        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float RecommendedValueMin { get; set; }
        public float RecommendedValueMax { get; set; }
        public float Red1ValueMin { get; set; }
        public float Red1ValueMax { get; set; }
        public float Red2ValueMin { get; set; }
        public float Red2ValueMax { get; set; }
        public float YellowValueMin { get; set; }
        public float YellowValueMax { get; set; }
        public float BlueValueMin { get; set; }
        public float BlueValueMax { get; set; }
        public int NoOfDivisions { get; set; }
        public int NoOfSubDivisions { get; set; }
        public string DialText { get; set; }
        public Color DialColor { get; set; }
        /// <summary>Strength of the dial's highlight, 0 to 100.</summary>
        public float Glossiness { get; set; }

        public float DigitalValue
        {
            get { return digitalValue; }
            set { digitalValue = value; Invalidate(); }
        }

        public string DigitalGaugeText { get; set; }
        public string DigitMask { get; set; }
        public Color DigitColor { get; set; }

        /// <summary>
        /// Hidden from the designer's property grid; while it is null, a rejected digit mask is not
        /// logged.
        /// </summary>
        [Browsable(false)]
        public ILogging iLogging { get; set; }

        /// <summary>The needle's angle for a value; values outside the scale stop at its ends.</summary>
        private float angleOf(float v)
        {
            // The value's share of the range maps linearly onto the sweep: with 0 to 100, 50 gives
            // 135 + 0.5 * 270 = 270 (straight up), and 150 is clamped to 1 and gives 405. An empty
            // or inverted range puts everything at the start.
            float range = MaxValue - MinValue;
            if (range <= 0)
                return START_ANGLE;
            float f = Math.Max(0F, Math.Min(1F, (v - MinValue) / range));
            return START_ANGLE + f * SWEEP_ANGLE;
        }

        /// <summary>DigitalValue as DigitMask shows it; a mask .NET rejects shows the plain number.</summary>
        private string digitalText()
        {
            try
            {
                // Invariant culture keeps the dot as the decimal separator on any locale; 7.5 with
                // "000.00" shows "007.50", and a null or empty mask falls back to "0.##".
                return digitalValue.ToString(string.IsNullOrEmpty(DigitMask) ? "0.##" : DigitMask, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                if (iLogging != null)
                    iLogging.appendTextLn("Invalid digit mask '" + DigitMask + "'");
                return digitalValue.ToString(CultureInfo.InvariantCulture);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The dial is the largest square that fits, less a 2 px margin on each side so the 3
            // px rim isn't clipped; below 20 px nothing is drawn at all.
            float size = Math.Min(Width, Height) - 4;
            if (size < 20)
                return;
            RectangleF dial = new RectangleF(2, 2, size, size);
            PointF center = new PointF(dial.X + size / 2, dial.Y + size / 2);
            float radius = size / 2;

            using (SolidBrush b = new SolidBrush(DialColor))
                g.FillEllipse(b, dial);
            // Glossiness is clamped to 0..100 and scaled to an alpha of 0..255, e.g. 70 gives 178.
            // The highlight fades from that alpha to transparent over an ellipse across the dial's
            // upper half.
            int gloss = (int)(Math.Max(0F, Math.Min(100F, Glossiness)) * 2.55F);
            using (LinearGradientBrush lb = new LinearGradientBrush(dial, Color.FromArgb(gloss, Color.White), Color.FromArgb(0, Color.White), LinearGradientMode.Vertical))
                g.FillEllipse(lb, dial.X + size * 0.1F, dial.Y + size * 0.03F, size * 0.8F, size * 0.5F);
            using (Pen rim = new Pen(Color.DimGray, 3))
                g.DrawEllipse(rim, dial);

            // Zones share one radius, so where they overlap the later ones cover the earlier; the
            // red zones, drawn last, stay on top.
            float zoneRadius = radius * 0.8F;
            drawZone(g, center, zoneRadius, RecommendedValueMin, RecommendedValueMax, Color.LimeGreen);
            drawZone(g, center, zoneRadius, YellowValueMin, YellowValueMax, Color.Gold);
            drawZone(g, center, zoneRadius, BlueValueMin, BlueValueMax, Color.RoyalBlue);
            drawZone(g, center, zoneRadius, Red1ValueMin, Red1ValueMax, Color.Red);
            drawZone(g, center, zoneRadius, Red2ValueMin, Red2ValueMax, Color.Red);

            drawScale(g, center, radius);

            // Text scales with the dial but never drops below 6 points.
            using (Font f = new Font(FontFamily.GenericSansSerif, Math.Max(6F, size / 22F)))
            using (SolidBrush tb = new SolidBrush(Color.Black))
            {
                StringFormat sf = new StringFormat { Alignment = StringAlignment.Center };
                if (!string.IsNullOrEmpty(DialText))
                    g.DrawString(DialText, f, tb, center.X, center.Y - radius * 0.45F, sf);
                // The readout box is 0.7 radius wide, centred, and sits below the hub, so it stays
                // clear of the needle's pivot.
                RectangleF readout = new RectangleF(center.X - radius * 0.35F, center.Y + radius * 0.45F, radius * 0.7F, radius * 0.2F);
                g.FillRectangle(Brushes.White, readout);
                g.DrawRectangle(Pens.Gray, readout.X, readout.Y, readout.Width, readout.Height);
                using (SolidBrush db = new SolidBrush(DigitColor))
                    g.DrawString(digitalText(), f, db, center.X, readout.Y + readout.Height * 0.1F, sf);
                if (!string.IsNullOrEmpty(DigitalGaugeText))
                    g.DrawString(DigitalGaugeText, f, tb, center.X, readout.Bottom + 2, sf);
            }

            // Cosine and sine are used with y pointing down, the same convention DrawArc uses, so
            // the tip lands on the scale at 0.75 radius.
            double a = angleOf(value) * Math.PI / 180;
            PointF tip = new PointF(center.X + (float)Math.Cos(a) * radius * 0.75F, center.Y + (float)Math.Sin(a) * radius * 0.75F);
            using (Pen needle = new Pen(Color.Black, Math.Max(2F, size / 80F)))
            {
                needle.EndCap = LineCap.Round;
                g.DrawLine(needle, center, tip);
            }
            // The hub, size/15 across, is drawn last so it covers the needle's base.
            g.FillEllipse(Brushes.Black, center.X - size / 30, center.Y - size / 30, size / 15, size / 15);
        }

        private void drawZone(Graphics g, PointF center, float r, float min, float max, Color color)
        {
            // All zone bounds start at 0, so a zone that is never set has max equal to min and is
            // not drawn.
            if (max <= min)
                return;
            float from = angleOf(min);
            // Both ends go through angleOf, so a zone partly outside the scale is cut at the
            // scale's end: on 0..100, a zone of 80..120 starts at 351 and sweeps 54 degrees.
            float sweep = angleOf(max) - from;
            using (Pen p = new Pen(color, r * 0.08F))
                g.DrawArc(p, center.X - r, center.Y - r, 2 * r, 2 * r, from, sweep);
        }

        private void drawScale(Graphics g, PointF center, float radius)
        {
            // Counts below 1 are raised to 1, which avoids a zero divisor in the tick angle.
            int divisions = Math.Max(1, NoOfDivisions);
            int sub = Math.Max(1, NoOfSubDivisions);
            using (Font f = new Font(FontFamily.GenericSansSerif, Math.Max(6F, radius / 14F)))
            {
                StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                for (int i = 0; i <= divisions * sub; i++)
                {
                    bool major = i % sub == 0;
                    // There are divisions*sub+1 ticks. With the defaults of 10 and 3, that is 31
                    // ticks, and every third one is major.
                    double a = (START_ANGLE + SWEEP_ANGLE * i / (divisions * sub)) * Math.PI / 180;
                    float r0 = radius * (major ? 0.78F : 0.83F);
                    float r1 = radius * 0.9F;
                    g.DrawLine(major ? Pens.Black : Pens.DimGray,
                        center.X + (float)Math.Cos(a) * r0, center.Y + (float)Math.Sin(a) * r0,
                        center.X + (float)Math.Cos(a) * r1, center.Y + (float)Math.Sin(a) * r1);
                    if (major)
                    {
                        // Labels run linearly with the tick index: on 0..100 with 30 steps, tick 3
                        // reads 10, formatted with at most one decimal.
                        float label = MinValue + (MaxValue - MinValue) * i / (divisions * sub);
                        float rl = radius * 0.65F;
                        g.DrawString(label.ToString("0.#", CultureInfo.InvariantCulture), f, Brushes.Black,
                            center.X + (float)Math.Cos(a) * rl, center.Y + (float)Math.Sin(a) * rl, sf);
                    }
                }
            }
        }
    }
}
