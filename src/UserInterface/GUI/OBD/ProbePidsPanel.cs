using System;
using System.Collections.Generic;
using System.Threading;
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
    /// Developer view: asks the ECUs which PIDs of a mode they support and lists each supported
    /// PID with its name in the PID groups. Each answering ECU follows its own chain of bitmap
    /// PIDs (00, 20, 40, ...) while its bitmap's last bit is set; probing ends once no reply has
    /// come for QUIET_MS, that is when no ECU has a chain left. While probing, the mode parser
    /// hands every reply to the panels instead of decoding it.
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
        private const int QUIET_MS = 1000;
        /// <summary>The bitmap PID each answering ECU's chain asks for next, by its address; -1 once ended.</summary>
        private readonly Dictionary<uint, int> chains = new Dictionary<uint, int>();
        /// <summary>The highest bitmap PID asked for so far in this probe.</summary>
        private int requested;
        private readonly System.Threading.Timer quiet;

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
            quiet = new System.Threading.Timer(_ => modeParser.probePids = false);
        }

        private void probe(byte mode)
        {
            grid.Rows.Clear();
            probedMode = mode;
            lock (chains)
            {
                chains.Clear();
                requested = 0x00;
            }
            modeParser.probePids = true;
            quiet.Change(QUIET_MS, Timeout.Infinite);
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
            lock (chains)
            {
                // A reply outside this ECU's chain (a repeat, or one it didn't announce) is dropped.
                int next;
                if (chains.TryGetValue(srcAddress, out next) ? next != bitmapPid : bitmapPid != 0x00)
                    return true;
                quiet.Change(QUIET_MS, Timeout.Infinite);
                BeginInvoke(new Action(() => addRows(srcAddress, bitmapPid, bitmap)));
                chains[srcAddress] = (bitmap & 1) != 0 && bitmapPid < 0xE0 ? bitmapPid + 0x20 : -1;
                // The request reaches every ECU, so each bitmap PID is asked for once.
                if (chains[srcAddress] > requested)
                {
                    requested = chains[srcAddress];
                    request((byte)requested);
                }
            }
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
