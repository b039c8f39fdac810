using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Gauges.TelltalePanel
{
    /// <summary>
    /// A telltale lamp: the icon's shape drawn in ForeColor (its primary colour) on BackColor
    /// (its secondary colour). A lamp whose flash colour differs from its primary colour, and is
    /// one of the palette's, alternates to the flash colour while its panel's flash phase is on.
    /// </summary>
    public class TellTale : Control
    {
        private Image icon;
        private Color primaryColor;
        private Color flashColor;
        private Color[] palette;

        public TellTale(Image icon, int size, Color primaryColor, Color secondaryColor, Color flashColor,
            Color[] palette, BorderStyle borderStyle)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.icon = icon;
            this.primaryColor = primaryColor;
            this.flashColor = flashColor;
            this.palette = palette;
            Size = new Size(size, size);
            ForeColor = primaryColor;
            BackColor = secondaryColor;
            if (borderStyle != BorderStyle.None)
            {
                Padding = new Padding(1);
            }
        }

        /// <summary>Called by the panel on each flash tick.</summary>
        public void flash(bool on)
        {
            ForeColor = (on && flashColor != primaryColor && System.Array.IndexOf(palette, flashColor) >= 0) ? flashColor : primaryColor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            if (icon == null)
                return;
            // Every pixel of the icon that is not transparent is painted in ForeColor.
            ColorMatrix toForeColor = new ColorMatrix(new float[][] {
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { ForeColor.R / 255F, ForeColor.G / 255F, ForeColor.B / 255F, 0, 1 } });
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(toForeColor);
                Rectangle r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
                e.Graphics.DrawImage(icon, r, 0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }
}
