/*
 * Draws a comic-style speech balloon on a borderless, topmost form. Lavender is the form's
 * transparency key, so everything painted Lavender becomes see-through. Only the light-yellow
 * rounded box shows, with its text box and a tail pointing at (speakPointX, speakPointY). The
 * constructor sizes the form to fit the tail tip, locate places it on screen, and a click on the
 * form or the text closes it by disposing the form.
 */
using System.Drawing;
using System.Windows.Forms;
using SharedObjects;

namespace UserInterface.GUI.Popup
{
    public partial class SpeakBalloon : Form
    {
        /// <summary>
        /// Created once in each constructor and used by the Paint handler in place of the event's
        /// own Graphics.
        /// </summary>
        private Graphics g;
        /// <summary>
        /// Text area height in pixels. The text box is made 10 pixels taller than this, and the
        /// balloon's bottom edge sits at textHeight + 28.
        /// </summary>
        private int textHeight = 50;
        private int speakPointX = 165;
        private int speakPointY = 270;

        public SpeakBalloon()
        {
            InitializeComponent();
            //
            g = this.CreateGraphics();
            //
            this.richTextBox1.Height = textHeight + 10;
        }
        public SpeakBalloon(int textHeight, string rtfText, string text, int speakPointX, int speakPointY)
        {
            InitializeComponent();
            //
            this.textHeight = textHeight;
            // A negative X keeps the default tip at 165. A tip within 4 pixels of the right edge,
            // or beyond it, widens the form so it stays inside.
            if (speakPointX >= 0)
            {
                this.speakPointX = speakPointX;
                if (this.speakPointX > (this.Width - 4))
                {
                    this.Width = this.speakPointX + 4;
                }
            }
            // The tip must lie at least 60 pixels below the text area top, i.e. below the
            // balloon's bottom edge. For example, textHeight 50 with speakPointY 80 becomes 110,
            // giving a form 114 pixels high.
            if (speakPointY < (this.textHeight + 60))
            {
                speakPointY = this.textHeight + 60;
            }
            this.speakPointY = speakPointY;
            this.Height = speakPointY + 4;
            //
            this.richTextBox1.Height = this.textHeight + 10;
            // RTF content wins over plain text when both are given.
            if (rtfText != null)
            {
                this.richTextBox1.Rtf = rtfText;
            }
            else
            {
                this.richTextBox1.Text = text;
            }
            //
            g = this.CreateGraphics();
        }
        public void locate(Point origin, int xOffset, int yOffset)
        {
            int x = origin.X + xOffset;
            int y = origin.Y + yOffset;
            // Only Y is clamped, at the screen top. X may still be negative or off-screen.
            if (y < 0)
            {
                y = 0;
            }
            this.Location = new Point(x, y);
        }
        private void SpeakBallon_Paint(object sender, PaintEventArgs e)
        {
            // Repaints the Lavender background first so that areas outside the balloon stay
            // transparent.
            g.Clear(Color.Lavender);
            using (SolidBrush sb = new SolidBrush(Color.LightYellow))
            {
                // Two overlapping rectangles plus four 25-pixel quarter pies make a box with
                // rounded corners. The triangle forms the tail, with its base between x 185 and
                // 205 on the bottom edge.
                g.FillRectangle(sb, 3, 12, 225, textHeight+9);
                g.FillRectangle(sb, 12, 3, 209, textHeight+25);
                g.FillPie(sb, new Rectangle(3, 3, 25, 25), 180, 90);
                g.FillPie(sb, new Rectangle(203, 3, 25, 25), 270, 90);
                g.FillPie(sb, new Rectangle(203, textHeight + 3, 25, 25), 0, 90);
                g.FillPie(sb, new Rectangle(3, textHeight + 3, 25, 25), 90, 90);
                g.FillPolygon(sb, new PointF[] {
                    new PointF(185, textHeight+28),
                    new PointF(205, textHeight+28),
                    new PointF(speakPointX, speakPointY)});
            }
            using (Pen myPen = new Pen(Color.Black))
            {
                myPen.Width = 1;
                g.DrawArc(myPen, new Rectangle(3, 3, 25, 25), 180, 90);
                g.DrawArc(myPen, new Rectangle(203, 3, 25, 25), 270, 90);
                g.DrawArc(myPen, new Rectangle(203, textHeight + 3, 25, 25), 0, 90);
                g.DrawArc(myPen, new Rectangle(3, textHeight + 3, 25, 25), 90, 90);
                g.DrawLine(myPen, 12, 3, 217, 3);
                g.DrawLine(myPen, 228, 15, 228, textHeight+17);
                // The bottom outline stops at x 185 and resumes at 205, with the two tail sides in
                // between, so the outline runs unbroken around the tail.
                g.DrawLine(myPen, 12, textHeight + 28, 185, textHeight + 28);
                g.DrawLine(myPen, 185, textHeight + 28, speakPointX, speakPointY);
                g.DrawLine(myPen, speakPointX, speakPointY, 205, textHeight + 28);
                g.DrawLine(myPen, 205, textHeight + 28, 217, textHeight + 28);
                g.DrawLine(myPen, 3, 12, 3, textHeight+17);
            }
        }
        private void richTextBox1_MouseClick(object sender, MouseEventArgs e)
        {
            this.Dispose();
        }

        private void SpeakBalloon_MouseClick(object sender, MouseEventArgs e)
        {
            this.Dispose();
        }
    }
}
