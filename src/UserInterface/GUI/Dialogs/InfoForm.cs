/*
 * Shows a read-only RTF text in a resizable window centered on the screen; setText loads the text,
 * whether before or after the window is shown.
 */
using System.Drawing;
using System.Windows.Forms;

namespace UserInterface.GUI.Dialogs
{
    /// <summary>
    /// A window showing an RTF text, such as the first page's help.
    /// </summary>
    public class InfoForm : Form
    {
        private RichTextBox richTextBox;

        public InfoForm()
        {
            this.richTextBox = new RichTextBox();
            this.richTextBox.Dock = DockStyle.Fill;
            this.richTextBox.ReadOnly = true;
            this.richTextBox.BackColor = SystemColors.Window;
            this.Controls.Add(this.richTextBox);
            this.Text = "Information";
            this.ClientSize = new Size(600, 450);
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        public void setText(string rtf)
        {
            // Assigning Rtf replaces all the content; text that is not valid RTF makes the setter
            // throw ArgumentException.
            this.richTextBox.Rtf = rtf;
        }
    }
}
