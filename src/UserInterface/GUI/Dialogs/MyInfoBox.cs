/*
 * Each Show call fills in the caption, the title, the RTF text and the jump button's enabled
 * state. It then blocks in ShowDialog until a button or the title bar closes the box, and hands
 * that DialogResult back to the caller.
 */
using System.Drawing;
using System.Windows.Forms;

namespace UserInterface.GUI.Dialogs
{
    /// <summary>
    /// A modal box with an RTF text. "Go to adapter" (enabled when the caller can jump to the
    /// adapter's node) closes it with OK, Close with Cancel.
    /// </summary>
    public class MyInfoBox : Form
    {
        private Label titleLabel;
        private RichTextBox richTextBox;
        private Button jumpButton;
        private Button closeButton;

        public MyInfoBox()
        {
            this.titleLabel = new Label();
            this.titleLabel.Dock = DockStyle.Top;
            this.titleLabel.Height = 28;
            this.titleLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.richTextBox = new RichTextBox();
            this.richTextBox.Dock = DockStyle.Fill;
            this.richTextBox.ReadOnly = true;
            this.richTextBox.BackColor = SystemColors.Window;

            this.jumpButton = new Button();
            this.jumpButton.Text = "Go to adapter";
            this.jumpButton.Width = 110;
            this.jumpButton.DialogResult = DialogResult.OK;

            this.closeButton = new Button();
            this.closeButton.Text = "Close";
            this.closeButton.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            // Right to left puts the first button added, Close, at the right edge, with Go to
            // adapter to its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Controls.Add(this.closeButton);
            buttons.Controls.Add(this.jumpButton);

            // The Fill text box goes in first, so the title and the button bar, added later, claim
            // the top and bottom edges before it fills the rest.
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(buttons);
            this.AcceptButton = this.jumpButton;
            // Escape acts as Close and gives Cancel.
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(520, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
        }

        public DialogResult Show(string caption, string title, string rtf, bool enableJump)
        {
            this.Text = caption;
            this.titleLabel.Text = title;
            this.richTextBox.Rtf = rtf;
            this.jumpButton.Enabled = enableJump;
            // Closing from the title bar also returns Cancel.
            return this.ShowDialog();
        }
    }
}
