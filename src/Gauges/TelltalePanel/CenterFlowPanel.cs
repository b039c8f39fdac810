using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace Gauges.TelltalePanel
{
    /// <summary>
    /// A panel of telltales laid out from the middle outwards by CenterLayout.
    /// </summary>
    public class CenterFlowPanel : Panel
    {
        private readonly CenterLayout layoutEngine = new CenterLayout();

        public PaletteCreator paletteCreator { get; set; }

        public override LayoutEngine LayoutEngine
        {
            get { return layoutEngine; }
        }

        /// <summary>Switches the flash phase of every telltale in the panel.</summary>
        public void toggleIconFlash(bool on)
        {
            foreach (Control c in Controls)
            {
                TellTale tellTale = c as TellTale;
                if (tellTale != null)
                {
                    tellTale.flash(on);
                    tellTale.Invalidate();
                }
            }
        }
    }
}
