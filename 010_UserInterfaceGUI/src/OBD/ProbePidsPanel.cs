using System;
using System.Windows.Forms;
using Protocol.OBD;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using static SharedObjects.Misc.XmlClass;

namespace UserInterface.GUI.OBD
{
    /// <summary>
    /// Developer view: asks the ECUs which PIDs of a mode they support (the bitmap PIDs 00, 20,
    /// 40, ...) and lists each supported PID with its name in the PID groups. While probing, the
    /// mode parser hands every reply to the panels instead of decoding it.
    /// </summary>
    public class ProbePidsPanel : AbstractUserControl, IDataPanel
    {
        private readonly IMessaging iMessaging;
        private readonly IDataSource iDataSource;
        private readonly ModeParser modeParser;
        private readonly ComboBox modeCB = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private byte probedMode;

        public ProbePidsPanel(ILogging iLogging, vehicle vehicle, IApplicationTree applicationTree, IMessaging iMessaging, IDataSource iDataSource, ModeParser modeParser)
            : base(iLogging, vehicle, applicationTree)
        {
            this.iMessaging = iMessaging;
            this.iDataSource = iDataSource;
            this.modeParser = modeParser;
            grid.Columns.Add("ecu", "ECU");
            grid.Columns.Add("mode", "Mode");
            grid.Columns.Add("pid", "PID");
            grid.Columns.Add("name", "Name");
            modeCB.Items.AddRange(new object[] { "01", "02", "06", "09" });
            modeCB.SelectedIndex = 0;
            Button probeButton = new Button { Text = "Probe", AutoSize = true };
            probeButton.Click += (s, e) => probe(Convert.ToByte((string)modeCB.SelectedItem, 16));
            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            top.Controls.Add(new Label { Text = "Mode", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            top.Controls.Add(modeCB);
            top.Controls.Add(probeButton);
            Controls.Add(grid);
            Controls.Add(top);
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void probe(byte mode)
        {
            grid.Rows.Clear();
            probedMode = mode;
            modeParser.probePids = true;
            request(0x00);
        }

        private void request(byte bitmapPid)
        {
            byte[] payload = probedMode == TxMsg.MODE_FREEZE_FRAME ? new byte[] { probedMode, bitmapPid, 0x00 } : new byte[] { probedMode, bitmapPid };
            iMessaging.queueMsg(null, new TxMsg(payload));
            iMessaging.sendMsg();
        }

        /// <summary>Takes the bitmap replies of the probed mode; others are left to the other panels.</summary>
        public bool parse(uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol)
        {
            int offset = probedMode == TxMsg.MODE_FREEZE_FRAME ? 3 : 2;
            if (!modeParser.probePids || mode != (uint)(probedMode | 0x40) || payload.Length < offset + 4 || payload[1] % 0x20 != 0)
                return false;
            popNext = true;
            byte bitmapPid = payload[1];
            uint bitmap = (uint)(payload[offset] << 24 | payload[offset + 1] << 16 | payload[offset + 2] << 8 | payload[offset + 3]);
            BeginInvoke(new Action(() => addRows(srcAddress, bitmapPid, bitmap)));
            if ((bitmap & 1) != 0 && bitmapPid < 0xE0)
                request((byte)(bitmapPid + 0x20));
            else
                modeParser.probePids = false;
            return true;
        }

        private void addRows(uint srcAddress, byte bitmapPid, uint bitmap)
        {
            for (int bit = 0; bit < 32; bit++)
            {
                if ((bitmap & (0x80000000u >> bit)) == 0)
                    continue;
                uint pid = (uint)(bitmapPid + bit + 1);
                grid.Rows.Add("0x" + srcAddress.ToString("X3"), "0x" + probedMode.ToString("X2"), "0x" + pid.ToString("X2"), pidName(pid));
            }
        }

        private string pidName(uint pid)
        {
            byte groupMode = probedMode == TxMsg.MODE_FREEZE_FRAME ? TxMsg.MODE_CURRENT : probedMode;
            foreach (pidgroup group in iDataSource.pidgroups)
            {
                if (group.mode_int != groupMode)
                    continue;
                foreach (pidgroup.pidlist item in group.pids)
                {
                    if (item.pid_int == pid)
                        return item.name;
                }
            }
            return "-";
        }
    }
}
