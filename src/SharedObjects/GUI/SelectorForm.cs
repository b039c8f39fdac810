using System.Drawing;
using System.Windows.Forms;

namespace SharedObjects.GUI
{
    /// <summary>
    /// A dialog that picks one item of its list: OK, or a double click on the list, closes it
    /// with OK and takeSelection stores the pick.
    /// </summary>
    public abstract class SelectorForm : Form
    {
        /// <summary>Lays out the list above the OK button; called by the constructor of each selector.</summary>
        protected void layout(string title, Size size, Control list)
        {
            Text = title;
            ClientSize = size;
            StartPosition = FormStartPosition.CenterParent;
            list.Dock = DockStyle.Fill;
            list.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    takeSelection();
            };
        }

        protected abstract void takeSelection();
    }
}
