using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Protocol.OBD;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.GUI.OBD;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using UserInterface.GUI.Objects;
using static SharedObjects.Misc.XmlClass;

namespace UserInterface.GUI.OBD
{
    /// <summary>
    /// The current data view (mode 01, and 22 and SSM readings): the PIDs each ECU supports to
    /// pick from, a one-shot request (Get Data) and a polling run (Start/Stop) through the
    /// DataRequester. Readings show per ECU in nodes below this one; while polling, PIDs that can
    /// be plotted are drawn per plot group (or alone) in plot nodes, and the run is logged to the
    /// value log (Logging menu) when Log is checked.
    /// </summary>
    public class CurrentDataPanel : AbstractUserControl, IDataPresentation, IProgressFeedback
    {
        private readonly IPreferences iPreferences;
        private readonly IMessaging iMessaging;
        private readonly IDataSource iDataSource;
        private readonly DataRequester dataRequester;
        private readonly string dataFileDir;
        private readonly byte mode;
        private readonly NumericUpDown intervalUD = new NumericUpDown { Minimum = 10, Maximum = 60000, Increment = 100, Width = 70 };
        private readonly CheckBox logCB = new CheckBox { Text = "Log", AutoSize = true };
        private readonly Label statusLabel = new Label { AutoSize = true };
        private readonly Button startButton = new Button { Text = "Start" };
        private readonly Button stopButton = new Button { Text = "Stop", Enabled = false };
        /// <summary>Plot view by its title; the plot a reading goes to, by mode and PID.</summary>
        private readonly Dictionary<string, PlotDataPanel> plots = new Dictionary<string, PlotDataPanel>();
        private readonly Dictionary<uint, PlotDataPanel> plotOf = new Dictionary<uint, PlotDataPanel>();

        public ObdDataPanel obdDataPanel { get; private set; }

        public CurrentDataPanel(ILogging iLogging, IPreferences iPreferences, IApplicationTree applicationTree, IMessaging iMessaging,
            IDataSource iDataSource, vehicle vehicle, DataRequester dataRequester, ModeParser modeParser, string dataFileDir)
            : this(iLogging, iPreferences, applicationTree, iMessaging, iDataSource, vehicle, dataRequester, dataFileDir, TxMsg.MODE_CURRENT)
        {
        }

        protected CurrentDataPanel(ILogging iLogging, IPreferences iPreferences, IApplicationTree applicationTree, IMessaging iMessaging,
            IDataSource iDataSource, vehicle vehicle, DataRequester dataRequester, string dataFileDir, byte mode)
            : base(iLogging, vehicle, applicationTree)
        {
            this.iPreferences = iPreferences;
            this.iMessaging = iMessaging;
            this.iDataSource = iDataSource;
            this.dataRequester = dataRequester;
            this.dataFileDir = dataFileDir;
            this.mode = mode;

            obdDataPanel = new ObdDataPanel();
            obdDataPanel.Dock = DockStyle.Fill;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Button supportedButton = new Button { Text = "Supported PIDs", AutoSize = true };
            supportedButton.Click += (s, e) => requestSupportedPids();
            Button getDataButton = new Button { Text = "Get Data", AutoSize = true };
            getDataButton.Click += (s, e) => getDataEvent();
            buttons.Controls.Add(supportedButton);
            buttons.Controls.Add(getDataButton);
            if (mode == TxMsg.MODE_CURRENT)
            {
                intervalUD.Value = dataRequester.pollInterval;
                startButton.Click += (s, e) => start();
                stopButton.Click += (s, e) => stop();
                buttons.Controls.Add(new Label { Text = "Interval (ms)", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
                buttons.Controls.Add(intervalUD);
                buttons.Controls.Add(logCB);
                buttons.Controls.Add(startButton);
                buttons.Controls.Add(stopButton);
            }
            buttons.Controls.Add(statusLabel);
            Controls.Add(obdDataPanel);
            Controls.Add(buttons);
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        /// <summary>Fills the PID list from the vehicle's groups and asks the ECUs which they support.</summary>
        public void init()
        {
            obdDataPanel.init(iLogging, iMessaging, applicationTree, mode, iDataSource, vehicle, dataFileDir);
            obdDataPanel.displayFields();
            requestSupportedPids();
        }

        public void close()
        {
            stop();
        }

        private void requestSupportedPids()
        {
            iMessaging.queueMsg(null, new TxMsg(mode == TxMsg.MODE_CURRENT ? TxMsg.GET_SUPPORTED_PIDS : TxMsg.GET_FREEZEFRAME_PIDS));
            iMessaging.sendMsg();
        }

        /// <summary>Builds the requests of the selected PIDs, for each selected ECU.</summary>
        private IList<IPidItemWrapper> prepareRequests()
        {
            IList<IPidItemWrapper> items = obdDataPanel.getSelectedItems();
            dataRequester.prepareRequestData();
            foreach (IPidItemWrapper item in items)
            {
                dataRequester.handlePid(item.addrList, (byte)item.actualMode, 0, item.pidMode, item.pidItem, item.pidItem.pid_int);
            }
            dataRequester.finishPrepareDataRequest();
            return items;
        }

        /// <summary>One round of the selected PIDs (Get Data, here and on an ECU's node).</summary>
        public override void getDataEvent()
        {
            prepareRequests();
            dataRequester.requestSelectedPids();
        }

        private void start()
        {
            dataRequester.preparePlotting(true, logCB.Checked);
            // The GPS thread runs while polling does; it is alive before the log header is written.
            if (!string.IsNullOrEmpty(iPreferences.gpsSerialPortName))
                dataRequester.startGpsThread();
            IList<IPidItemWrapper> items = prepareRequests();
            long t0 = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            plotOf.Clear();
            foreach (IPidItemWrapper item in items)
            {
                if (!item.pidItem.canPlot)
                    continue;
                bool grouped = item.plotGroup > 0;
                string title = grouped ? "Plot group " + item.plotGroup : item.pidItem.name;
                PlotDataPanel plot;
                if (!plots.TryGetValue(title, out plot))
                {
                    plot = new PlotDataPanel(iLogging, iPreferences, applicationTree, title, t0, (int)intervalUD.Value, grouped, (byte)item.actualMode, item.pidItem.pid_int);
                    plots.Add(title, plot);
                    PanelTreeNode node = new PanelTreeNode(title, "application_form_magnify.png", "application_form_magnify.png", plot);
                    plot.setOwningNode(node);
                    owningNode.Nodes.Add(node);
                }
                plot.restart(t0);
                plot.setViewButtonsVisible(false);
                plotOf[key((byte)item.actualMode, item.pidItem.pid_int)] = plot;
            }
            dataRequester.pollInterval = (int)intervalUD.Value;
            dataRequester.startPlotThread(this);
            startButton.Enabled = false;
            stopButton.Enabled = true;
        }

        private void stop()
        {
            dataRequester.stopPlotting();
            // The polled plots hold still now, so they offer Print, Save image and Save CSV.
            foreach (PlotDataPanel plot in plotOf.Values)
                plot.setViewButtonsVisible(true);
            startButton.Enabled = true;
            stopButton.Enabled = false;
        }

        private static uint key(byte mode, uint pid)
        {
            return (uint)(mode & 0xBF) << 24 | (pid & 0xFFFFFF);
        }

        /// <summary>A reading of this view's modes: shown on its ECU's node, plotted and logged while polling.</summary>
        public void simpleDataAdd(IPresentationData presentationData)
        {
            byte requestMode = (byte)(presentationData.mode & 0xBF);
            if (requestMode != mode && !(mode == TxMsg.MODE_CURRENT && (requestMode == 0x22 || requestMode == 0xA0 || requestMode == 0xA8)))
                return;
            EcuDataPanel panel = getDataPanelByAddress(presentationData.sourceAddress, -1);
            if (panel != null)
                panel.add(presentationData);
            if (!dataRequester.plotting)
                return;
            PlotDataPanel plot;
            if (plotOf.TryGetValue(key(presentationData.mode, presentationData.pid), out plot))
                plot.simpleDataAdd(presentationData);
            if (dataRequester.logging && presentationData.pidItem != null)
            {
                uint? destination = DataRequester.getDestinationAddress(iMessaging.protocolHandler, presentationData.sourceAddress);
                uint[] logKey = { destination ?? 0, requestMode, presentationData.pid, (uint)presentationData.pidItem.sensors.IndexOf(presentationData.sensor) };
                dataRequester.iDataLog.logData(logKey, presentationData.value);
            }
        }

        public void add(uint sourceAddress, byte mode, Control control)
        {
        }

        public void tickProgress(uint count)
        {
            if (IsDisposed)
                return;
            try
            {
                BeginInvoke(new Action(() => statusLabel.Text = "Round " + count));
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    /// <summary>
    /// The freeze frame view (mode 02): the PIDs stored with the frame to pick from, and Get Data
    /// reading frame 0; readings show per ECU in nodes below this one.
    /// </summary>
    public class FfDataPanel : CurrentDataPanel
    {
        public FfDataPanel(ILogging iLogging, IApplicationTree applicationTree, IMessaging iMessaging, IDataSource iDataSource,
            vehicle vehicle, DataRequester dataRequester, string dataFileDir)
            : base(iLogging, null, applicationTree, iMessaging, iDataSource, vehicle, dataRequester, dataFileDir, TxMsg.MODE_FREEZE_FRAME)
        {
        }
    }
}
