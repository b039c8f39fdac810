/*
 * Lists the given vehicles by their name property and, once a selection is taken, exposes the
 * chosen vehicle object itself.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SharedObjects.GUI;
using vehicle = SharedObjects.Misc.XmlClass.vehicle;

namespace DataMgmt
{
    /// <summary>
    /// Picks one vehicle of a list; vehicle is the picked one, or null.
    /// </summary>
    public class VehicleSelector : SelectorForm
    {
        private ListBox listBox;

        public vehicle vehicle { get; private set; }

        public VehicleSelector(IList<vehicle> vehicles)
        {
            listBox = new ListBox();
            listBox.DisplayMember = "name";
            foreach (vehicle v in vehicles)
                listBox.Items.Add(v);
            layout("Select vehicle", new Size(360, 260), listBox);
        }

        protected override void takeSelection()
        {
            // With no row selected, SelectedItem is null, so vehicle becomes null.
            vehicle = (vehicle)listBox.SelectedItem;
        }
    }
}
