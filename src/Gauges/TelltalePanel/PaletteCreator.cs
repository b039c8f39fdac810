using System.Collections.Generic;
using System.Drawing;

namespace Gauges.TelltalePanel
{
    /// <summary>
    /// The colours a telltale may take. Each is a named (known) colour, since a telltale item
    /// stores its colours by Color.Name and reads them back with Color.FromName.
    /// </summary>
    public class PaletteCreator
    {
        /// <summary>
        /// The palette offered for a telltale's primary, secondary and flash colours; a flashing
        /// telltale alternates between its primary colour and its flash colour from it.
        /// </summary>
        public Color[] paletteFlashOn { get; private set; }

        public PaletteCreator()
        {
            List<Color> colors = new List<Color>();
            foreach (KnownColor known in new KnownColor[] {
                KnownColor.Black, KnownColor.DimGray, KnownColor.Gray, KnownColor.White,
                KnownColor.Red, KnownColor.DarkRed, KnownColor.Orange, KnownColor.Yellow,
                KnownColor.Gold, KnownColor.Lime, KnownColor.Green, KnownColor.Cyan,
                KnownColor.DeepSkyBlue, KnownColor.Blue, KnownColor.Magenta, KnownColor.Purple })
            {
                colors.Add(Color.FromKnownColor(known));
            }
            paletteFlashOn = colors.ToArray();
        }
    }
}
