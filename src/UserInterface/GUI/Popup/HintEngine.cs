using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SharedObjects.GUI.Popup;

namespace UserInterface.GUI.Popup
{
    /// <summary>
    /// Shows a panel's hint in a SpeakBalloon while hints are active (advanced mode off). A
    /// panel's hint is the RTF file Texts\Hint_&lt;panel class&gt;.rtf of the data folder; a
    /// panel without one gets no balloon. One balloon is shown at a time.
    /// </summary>
    public class HintEngine : IHintActivator
    {
        private const int TEXT_HEIGHT = 90;

        private string dataFileDir;
        private bool active = true;
        private SpeakBalloon balloon;

        public HintEngine(string dataFileDir)
        {
            this.dataFileDir = dataFileDir;
        }

        public void activate(bool active)
        {
            this.active = active;
            if (!active)
            {
                closeBalloon();
            }
        }

        public void showHints(UserControl userControl)
        {
            closeBalloon();
            string fileName = dataFileDir + @"Texts\Hint_" + userControl.GetType().Name + ".rtf";
            if (!active || !File.Exists(fileName))
            {
                return;
            }
            string rtf = File.ReadAllText(fileName);
            balloon = new SpeakBalloon(TEXT_HEIGHT, rtf, null, -1, TEXT_HEIGHT + 60);
            balloon.StartPosition = FormStartPosition.Manual;
            // The balloon's point rests on the panel's top left corner.
            balloon.locate(userControl.PointToScreen(Point.Empty), 24 - 165, 24 - balloon.Height);
            balloon.Show(userControl.FindForm());
        }

        private void closeBalloon()
        {
            if (balloon != null && !balloon.IsDisposed)
            {
                balloon.Dispose();
            }
            balloon = null;
        }
    }
}
