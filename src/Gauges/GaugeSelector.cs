/*
 * Lists the gauge window's places as "Gauge 0" to "Gauge 7", or "Area N" for telltale areas, and
 * marks those that other items already use. The list index is the place number, so takeSelection
 * reads it back as selectedItem with no lookup.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SharedObjects.GUI;

namespace Gauges
{
    /// <summary>
    /// Picks one of the gauge window's eight places; places used by other items are marked.
    /// selectedItem is null until one is picked.
    /// </summary>
    public class GaugeSelector : SelectorForm
    {
        public const uint PLACES = 8;

        private ListBox listBox;

        public uint? selectedItem { get; private set; }

        public static IList<uint> allGauges()
        {
            List<uint> all = new List<uint>();
            for (uint i = 0; i < PLACES; i++)
                all.Add(i);
            return all;
        }

        public GaugeSelector(uint current, uint[] usedItems) : this("Select gauge", "Gauge ", current, usedItems)
        {
        }

        protected GaugeSelector(string title, string itemText, uint current, uint[] usedItems)
        {
            listBox = new ListBox();
            foreach (uint i in allGauges())
            {
                // The current place is never marked in use, even when listed in usedItems: with
                // current 2 and usedItems {2, 5}, only place 5 gets "(in use)".
                bool used = System.Array.IndexOf(usedItems, i) >= 0 && i != current;
                listBox.Items.Add(itemText + i + (used ? " (in use)" : string.Empty));
            }
            // A current of 8 or more preselects nothing.
            listBox.SelectedIndex = current < PLACES ? (int)current : -1;
            layout(title, new Size(240, 230), listBox);
        }

        protected override void takeSelection()
        {
            // With nothing picked, selectedItem keeps its earlier value, null on a new form.
            if (listBox.SelectedIndex >= 0)
                selectedItem = (uint)listBox.SelectedIndex;
        }
    }

    /// <summary>Picks one of the gauge window's eight telltale areas.</summary>
    public class TelltaleAreaSelector : GaugeSelector
    {
        public TelltaleAreaSelector(uint current, uint[] usedItems) : base("Select telltale area", "Area ", current, usedItems)
        {
        }
    }
}
