/*
 * Offers each palette colour as a flat button; the button of the starting colour gets the Popup
 * style. A click stores that colour and closes the dialog with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gauges.TelltalePanel
{
    /// <summary>
    /// Picks a colour from the palette: one button a colour. Color is the picked colour, else
    /// the one it opened with.
    /// </summary>
    public class ColorSelector : Form
    {
        public Color Color { get; private set; }

        public ColorSelector(Color current, PaletteCreator palette)
        {
            Color = current;
            Text = "Select colour";
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Fill;
            foreach (Color color in palette.paletteFlashOn)
            {
                Button b = new Button();
                b.Size = new Size(40, 40);
                b.BackColor = color;
                b.Name = color.Name;
                b.FlatStyle = color == current ? FlatStyle.Popup : FlatStyle.Flat;
                // A separate variable for each button, so each handler keeps its own colour.
                Color picked = color;
                b.Click += (s, e) =>
                {
                    Color = picked;
                    DialogResult = DialogResult.OK;
                };
                buttons.Controls.Add(b);
            }
            Controls.Add(buttons);
            // Each button takes 46 px (40 plus 3 px margin on each side), four to a row, with rows
            // rounded up; 16 colours give 4 rows, 192 x 192.
            ClientSize = new Size(4 * 46 + 8, ((palette.paletteFlashOn.Length + 3) / 4) * 46 + 8);
        }
    }
}
