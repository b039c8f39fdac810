/*
 * Contract letting callers switch tabs, clear a freeze frame, and reach a progress bar.
 */
using System.Windows.Forms;

namespace SharedObjects.Misc
{
    public interface IUiManipulation
    {
        void setTab(int tabNum);
        void clearFreezeFrame();
        ToolStripProgressBar getToolStripProgressBar();
    }
}
