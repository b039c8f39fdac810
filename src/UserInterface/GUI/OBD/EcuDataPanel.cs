using System.Windows.Forms;
using SharedObjects;
using SharedObjects.GUI;
using SharedObjects.Protocol.OBD;
using UserInterface.GUI.OBD.Data;

namespace UserInterface.GUI.OBD
{
    /// <summary>
    /// One ECU's values in a data view (a node under the view's node): a table with a row per
    /// value, updated as new readings arrive; Get Data asks the owning view for a new round.
    /// </summary>
    public class EcuDataPanel : AbstractUserControl
    {
        private readonly SimpleData simpleData;
        private readonly AbstractUserControl owner;

        public EcuDataPanel(ILogging iLogging, IApplicationTree applicationTree, string ecuName, AbstractUserControl owner)
            : base(iLogging, null, applicationTree)
        {
            this.owner = owner;
            simpleData = new SimpleData(iLogging, ecuName);
            simpleData.Dock = DockStyle.Fill;
            Button getData = new Button { Text = "Get Data", Dock = DockStyle.Bottom };
            getData.Click += (s, e) => owner.getDataEvent();
            Button save = new Button { Text = "Save...", Dock = DockStyle.Bottom };
            save.Click += (s, e) => saveData();
            Controls.Add(simpleData);
            Controls.Add(getData);
            Controls.Add(save);
            // Mono's InvokeRequired is false for a control without a handle, so it is made here, on the UI thread, while the view is hidden.
            System.IntPtr handle = Handle;
        }

        /// <summary>Shows a reading: its row's value is updated, or a row is added for it.</summary>
        public void add(IPresentationData presentationData)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new System.Action<IPresentationData>(add), presentationData);
                }
                catch (System.ObjectDisposedException)
                {
                }
                return;
            }
            foreach (DataGridViewRow row in simpleData.simpleDataDgv.Rows)
            {
                if ((string)row.Cells["description"].Value == presentationData.label)
                {
                    row.Cells["data"].Value = presentationData.valueStr;
                    return;
                }
            }
            simpleData.add(presentationData);
        }

        private void saveData()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV|*.csv", DefaultExt = ".csv" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    simpleData.saveData(dialog.FileName);
            }
        }
    }

    /// <summary>The empty page of an ECU node whose data sits in its frame nodes.</summary>
    public class EmptyControl : UserControl
    {
    }
}
