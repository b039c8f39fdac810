using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using vehicle = SharedObjects.Misc.XmlClass.vehicle;

namespace DataMgmt
{
    /// <summary>
    /// Picks one vehicle of a list; vehicle is the picked one, or null.
    /// </summary>
    public class VehicleSelector : Form
    {
        private ListBox listBox;

        public vehicle vehicle { get; private set; }

        public VehicleSelector(IList<vehicle> vehicles)
        {
            Text = "Select vehicle";
            ClientSize = new Size(360, 260);
            StartPosition = FormStartPosition.CenterParent;
            listBox = new ListBox();
            listBox.Dock = DockStyle.Fill;
            listBox.DisplayMember = "name";
            foreach (vehicle v in vehicles)
                listBox.Items.Add(v);
            listBox.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(listBox);
            Controls.Add(ok);
            AcceptButton = ok;
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    vehicle = (vehicle)listBox.SelectedItem;
            };
        }
    }
}
