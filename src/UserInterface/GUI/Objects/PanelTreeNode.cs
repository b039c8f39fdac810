using System.Windows.Forms;

namespace UserInterface.GUI.Objects
{
    /// <summary>
    /// A node of the application tree that carries the control the main window shows while the
    /// node is selected; frameNumber tells a freeze-frame node's frame (-1 for none).
    /// </summary>
    public class PanelTreeNode : TreeNode
    {
        public Control userControl { get; private set; }
        public int frameNumber { get; private set; }

        public PanelTreeNode(string text, string imageKey, string selectedImageKey, Control userControl)
            : this(text, imageKey, selectedImageKey, userControl, -1)
        {
        }

        public PanelTreeNode(string text, string imageKey, string selectedImageKey, Control userControl, int frameNumber)
            : base(text)
        {
            this.ImageKey = imageKey;
            this.SelectedImageKey = selectedImageKey;
            this.userControl = userControl;
            this.frameNumber = frameNumber;
        }
    }
}
