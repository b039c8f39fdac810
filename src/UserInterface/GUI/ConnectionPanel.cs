/*
 * Runs one protocol connection through a pass-through interface from a WinForms panel: it collects
 * the speed, flags, addresses and ECUs, opens the link, builds the messaging pipeline and adds
 * data views under its tree node. performConnect runs on the UI thread, re-invoking itself when
 * called from a worker. It locks the settings and calls connect, which opens the link, creates the
 * MessageHandler and a protocol handler chosen by protocol id, and starts initialization.
 * performConnect then builds the MessagingEngine, the PID, mode and SSM parsers, the data
 * requester and the filter handler, and starts the engine thread. The protocol handler reports
 * readiness through enableButtons, which unlocks the feature buttons and wakes threads blocked in
 * waitForInit on a shared monitor. disconnect, the Disconnect button and close tear this down, and
 * close also asks the owner to close the tab.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using SharedObjects.Api;
using SharedObjects.Protocol;
using static SharedObjects.Misc.XmlClass;
using CanApp.CAN;
using UserInterface.GUI.Objects;
using SharedObjects.GUI;
using Protocol;
using Protocol.OBD;
using Gauges;
using UserInterface.GUI.OBD;
using SharedObjects.DataMgmt;
using SharedObjects;
using SharedObjects.Misc;
using UserInterface.GUI.Special;
using SharedObjects.GUI.Popup;

namespace UserInterface.GUI
{
    /// <summary>
    /// Connection setup panel for one protocol. It implements IEnableButtons so that protocol
    /// handlers can report when initialization has finished.
    /// </summary>
    public class ConnectionPanel : OBD.AbstractUserControl, IEnableButtons
    {
        /// <summary>
        /// Negative ids mark the serial adapters; connect starts the message handler thread only
        /// for positive ids.
        /// </summary>
        private const int prELM_USB = -2;
        private const int prLORBETOR = -1;
        /// <summary>
        /// Positive ids are passed unchanged to Gl_PassThruConnect in connect. They also pick the
        /// protocol handler there and decide in enableButtons which feature buttons are turned on.
        /// </summary>
        private const int prJ1850VPW = 1;
        private const int prJ1850PWM = 2;
        private const int prISO9141 = 3;
        private const int prISO14230 = 4;
        private const int prCAN = 5;
        private const int prISO15765 = 6;

        /// <summary>
        /// Compared only against the first entry of protocol.families in loadSpeedComboBox. A
        /// family value not listed here matches no case, so no speed is valid and both speed lists
        /// stay empty.
        /// </summary>
        private const int familyISO15765 = -1;
        private const int familyJ1850 = 1;
        private const int familyISO9141 = 2;
        private const int familyCAN = 3;

        /// <summary>
        /// Raw CAN channel numbers offered are 0..maxCanChannels-1.
        /// </summary>
        private const int maxCanChannels = 64;
        /// <summary>
        /// Passed as the second argument to iLogging.appendText, and only for the PassThruConnect
        /// and PassThruDisconnect log lines.
        /// </summary>
        private const int guiLogTarget = 2;

        private IPreferences iPreferences;
        /// <summary>
        /// Assigned by connect from the protocol id, and null for raw CAN and for unknown ids.
        /// disconnect stops it but keeps the reference until a later successful connect replaces
        /// it.
        /// </summary>
        public IProtocolHandler protocolHandler { get; private set; }
        private IProtocolCallback iProtocolCallback;
        private IPassThruConnection passThruConnection;
        private Protocols protocol;
        private SortedDictionary<string, string> obdcodes;
        private MessageHandler messageHandler;
        /// <summary>
        /// Starts from vehicle.checksum and then follows checksumCB. connect passes its current
        /// value to the protocol handler.
        /// </summary>
        public bool checksum { get; private set; }
        /// <summary>
        /// Parsed from the sourceAddressCB text. It feeds every new AddressBuilder and, while
        /// connected, the messaging engine.
        /// </summary>
        private uint sourceAddress;
        /// <summary>
        /// Parsed from the destinationAddressCB text and copied into the messaging engine when one
        /// exists. A failed parse while typing leaves it at 0.
        /// </summary>
        private uint destinationAddress;
        /// <summary>
        /// Chosen in speedCB; connect receives its bps value as the link speed.
        /// </summary>
        public commspeed speed { get; private set; }
        /// <summary>
        /// True only from enableButtons until the next disconnect, so it tracks finished
        /// initialization, not merely an open link.
        /// </summary>
        public bool isConnected { get; private set; }
        /// <summary>
        /// Monitor shared by waitForInit, which waits on it, and enableButtons, which pulses it.
        /// </summary>
        private object quickStartSyncObject = new object();
        private DataListForm dataListForm;
        /// <summary>
        /// Taken from the wrapper in the constructor, then recomputed by addressBitsChange from the
        /// address width text. connect passes it to the ISO 15765 handler.
        /// </summary>
        private bool is29bit = false;
        private VolvoForm volvoForm;
        private SsmParser ssmParser;
        private GaugeManager gaugeManager;
        private PidParser pidParser;
        private ModeParser modeParser;
        private FileStream rawLogStream;
        /// <summary>
        /// Created by the first successful connect or by the Gauges button. It is kept across
        /// disconnect and dropped only by the Disconnect button, after that button removes its
        /// filters.
        /// </summary>
        private FilterHandler filterHandler;
        private SerialPortHandler serialPortHandler;
        public bool isSerial { get { return serialPortHandler != null; } }
        private IMiscFunc iMiscFunc;
        /// <summary>
        /// Tree nodes added under owningNode for the data views. A null node means the view is not
        /// in the tree, so startObdUi may create it.
        /// </summary>
        private PanelTreeNode obdNode = null;
        private PanelTreeNode ffNode = null;
        private PanelTreeNode dtcNode = null;
        private PanelTreeNode probeNode = null;
        private PanelTreeNode dtcIso14229Node = null;
        private PanelTreeNode ssmNode = null;
        private IDataSource iDataSource;
        private DataRequester dataRequester;
        /// <summary>
        /// Cleared at the start of each performConnect and set by enableButtons while holding
        /// quickStartSyncObject.
        /// </summary>
        private bool quickInitSuccess = false;
        private ProtocolItemWrapper currentProtocolItemWrapper;
        /// <summary>
        /// Hex text that takes priority over the vehicle tester address when the initial source
        /// address is chosen.
        /// </summary>
        private string detectedSrcAddress;
        private AddressBuilder addressBuilder;
        private IHintActivator hintActivator;
        private MessagingEngine messagingEngine;
        private IRequestMatcher iRequestMatcher;
        private string dataFileDir { get; set; }
        /// <summary>
        /// Last overrun count recorded for the indicator; -1 until a count has been recorded.
        /// </summary>
        private int oldOverruns = -1;
        /// <summary>
        /// Kept apart from ssmNode. startObdUi creates the SSM view only while this is null, and
        /// the Disconnect button clears it.
        /// </summary>
        private SsmDataPanel ssmDataPanel;

        /// <summary>
        /// Designer container that owns toolTip1 and timer1; Dispose disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox messageOptionsGB;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox speedCB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button disconnectBT;
        private System.Windows.Forms.Button connectBT;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button rawCanButton;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// The four custom sub-controls below are created by InitializeComponent and need their
        /// init calls in the primary constructor before use.
        /// </summary>
        private ConfigParams configParams;
        private ConnectionFlags connectionFlags;
        private Ecus ecus;
        private MessageFlags messageFlags;
        private System.Windows.Forms.Button closeTabButton;
        private System.Windows.Forms.Button enableVolvoCANButton;
        private System.Windows.Forms.Button gaugesButton;
        private System.Windows.Forms.ComboBox sourceAddressCB;
        private System.Windows.Forms.CheckBox checksumCB;
        private System.Windows.Forms.NumericUpDown timeoutUD;
        private System.Windows.Forms.ComboBox addressBitsCB;
        private System.Windows.Forms.TabControl connectionTabControl;
        private System.Windows.Forms.TabPage connectionEcusTab;
        private System.Windows.Forms.TabPage connectionFlagsTab;
        private System.Windows.Forms.TabPage connectionParametersTab;
        private System.Windows.Forms.TextBox titleTextbox;
        private System.Windows.Forms.Button obdButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox destinationAddressCB;
        private System.Windows.Forms.TabPage connectionProgressTab;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.TabPage rawCanTab;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox channelNumberCB;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox canSpeedCB;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox protocolNameTB;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button probePidsButton;
        private System.Windows.Forms.TextBox overrunsTextBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Timer timer1;

        #region constructors

        /// <summary>
        /// Designer only
        /// </summary>
        public ConnectionPanel()
        {
            // Designer use only: none of the services are set, so the connection methods cannot
            // run on this instance.
            InitializeComponent();
        }

        /// <summary>
        /// Primary constructor.
        /// </summary>
        public ConnectionPanel(ILogging iLogging,
                                vehicle vehicle,
                                IApplicationTree applicationTree,
                                IMiscFunc iMiscFunc,
                                IPreferences iPreferences,
                                IDataSource iDataSource,
                                IProtocolCallback iProtocolCallback,
                                IPassThruConnection passThruConnection,
                                ProtocolItemWrapper currentProtocolItemWrapper,
                                SortedDictionary<string, string> obdcodes,
                                SerialPortHandler serialPortHandler,
                                string detectedSrcAddress,
                                IHintActivator hintActivator,
                                string dataFileDir)
            : base(iLogging, vehicle, applicationTree)
        {
            // Services and the wrapper are stored before InitializeComponent, because later steps
            // in this constructor read them.
            this.iMiscFunc = iMiscFunc;
            this.iPreferences = iPreferences;
            this.iDataSource = iDataSource;
            this.iProtocolCallback = iProtocolCallback;
            this.passThruConnection = passThruConnection;
            this.currentProtocolItemWrapper = currentProtocolItemWrapper;
            // The wrapper is dereferenced here, so it must not be null. Its protocol supplies the
            // id, families, name and address data list that the rest of the panel reads.
            this.protocol = currentProtocolItemWrapper.protocol;
            this.obdcodes = obdcodes;
            this.serialPortHandler = serialPortHandler;
            this.detectedSrcAddress = detectedSrcAddress;
            this.hintActivator = hintActivator;
            this.dataFileDir = dataFileDir;

            // A single matcher is shared by the MessagingEngine and the ModeParser that
            // performConnect builds on each connect.
            iRequestMatcher = new RequestMatcher(iLogging);

            checksum = vehicle.checksum;
            // A 29-bit address width comes only from the wrapper's address data; anything else
            // means 11-bit.
            is29bit = currentProtocolItemWrapper != null
                        && currentProtocolItemWrapper.addressData != null
                        && currentProtocolItemWrapper.addressData.bits == 29;

            // No filters exist until the first successful connect or a Gauges click creates the
            // handler.
            filterHandler = null;

            // Connect flags default to 0 when the wrapper has no address data.
            uint connFlags = (uint)(currentProtocolItemWrapper != null
                                    && currentProtocolItemWrapper.addressData != null
                                      ? currentProtocolItemWrapper.addressData.connFlags
                                      : 0);

            // Creates the controls and wires their events; every control access below depends on
            // it.
            InitializeComponent();
            // Developer mode shows the Probe PIDs button, but it stays disabled until
            // enableButtons runs.
            probePidsButton.Visible = iPreferences.developerMode;

            // When this differs from the designer default, setting Checked raises CheckedChanged,
            // which writes the same value back into checksum.
            checksumCB.Checked = checksum;
            // Needs protocol and the wrapper stored above. It also sets speed through the speedCB
            // selection handler.
            loadSpeedComboBox();

            // Each sub-control receives the services it reads from. connectionFlags starts from
            // the wrapper's connect flags computed above.
            configParams.init(iLogging, iPreferences, iDataSource, passThruConnection, protocol);
            connectionFlags.init(passThruConnection, vehicle, connFlags);
            ecus.init(vehicle);
            messageFlags.init(passThruConnection, vehicle, is29bit);
            // Must run before the AddressBuilder below, which takes sourceAddress as set here.
            // messageFlags.init above has already read is29bit, before any TextChanged side effect
            // from this call can reset it.
            setSourceAddressCB();
            addressBuilder = new AddressBuilder(this.currentProtocolItemWrapper, vehicle, sourceAddress);

            // ECU selection stays open until connect disables it.
            ecus.Enabled = true;
            configParams.refreshActiveConfigParams(true);

            setToolTips();

            // The title shows the configured protocol name, separate from the detected name that
            // setProtocolInfo writes later.
            titleTextbox.Text = protocol.name;
            // Selects the address width and calls addressBitsChange, which restores is29bit and
            // repopulates the destination list from the addressBuilder built above.
            updateAddressBitsList();

            // Raw CAN keeps only the flags and Raw CAN tabs and offers channels 0..63.
            if (protocol.id == prCAN)
            {
                // Only the Connection tab, which holds the flags and message options, and the Raw
                // CAN tab remain.
                connectionTabControl.Controls.Remove(connectionEcusTab);
                connectionTabControl.Controls.Remove(connectionParametersTab);
                connectionTabControl.Controls.Remove(connectionProgressTab);

                // Example: maxCanChannels of 64 yields the items "0" through "63".
                for (int i = 0; i < maxCanChannels; i++)
                {
                    channelNumberCB.Items.Add(i.ToString());
                }
                // channelNumberCB is a DropDownList, so setting Text selects the item "0".
                channelNumberCB.Text = "0";
            }
            else
            {
                connectionTabControl.Controls.Remove(rawCanTab);
                // Serial adapters show only the progress tab; pass-through connections hide it.
                if (this.serialPortHandler != null)
                {
                    // The Connection tab with its message options is removed as well, so serial
                    // adapters offer no address, speed or checksum editing here.
                    connectionTabControl.Controls.Remove(connectionEcusTab);
                    connectionTabControl.Controls.Remove(connectionFlagsTab);
                    connectionTabControl.Controls.Remove(connectionParametersTab);
                }
                else
                {
                    connectionTabControl.Controls.Remove(connectionProgressTab);
                }
            }

            // Appends the builder's destination addresses to the current list and sets the default
            // destination text.
            populateDestAddressCb();

            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum
            // (100..30000). A preference outside that range keeps the designer default of 1000.
            if (iPreferences.defaultTimeout >= timeoutUD.Minimum
                && iPreferences.defaultTimeout <= timeoutUD.Maximum)
            {
                timeoutUD.Value = iPreferences.defaultTimeout;
            }

            // Cleared so that only a name reported through setProtocolInfo appears.
            protocolNameTB.Text = String.Empty;

            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;

            connectBT.Focus();

            toolTip1.SetToolTip(overrunsTextBox, "Attempts to queue a command to the vehicle that's already in queue.\r\nThis means that the request was discarded with no side effect.");
        }
        #endregion constructors

        /// <summary>
        /// Shows the protocol name reported during initialization in the Progress tab. Calls from
        /// other threads are first moved onto the UI thread.
        /// </summary>
        public void setProtocolInfo(string protocolName)
        {
            if (InvokeRequired)
            {
                try
                {
                    // Invoke blocks the worker until the UI thread has run the re-entered call.
                    Invoke(new setProtocolInfoFunc(setProtocolInfo), new object[] { protocolName });
                }
                catch(System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                    // A disposed panel, for example after its tab was closed, silently drops the
                    // update.
                    ;
                }
            }
            else
            {
                protocolNameTB.Text = protocolName;
            }
        }

        public void close()
        {
            // Full shutdown for the Close button: it removes the data views, stops the threads and
            // the link, then hands the tab back to the owner. Unlike the Disconnect button, it
            // keeps ssmDataPanel and filterHandler.
            protocolNameTB.Text = String.Empty;
            if (ssmNode != null)
            {
                // Views are removed before the link is torn down, so they do not remain in the
                // tree.
                owningNode.Nodes.Remove(ssmNode);
                ssmNode = null;
            }

            if (dtcIso14229Node != null)
            {
                owningNode.Nodes.Remove(dtcIso14229Node);
                dtcIso14229Node = null;
            }

            if (dtcNode != null)
            {
                owningNode.Nodes.Remove(dtcNode);
                dtcNode = null;
            }

            if (probeNode != null)
            {
                owningNode.Nodes.Remove(probeNode);
                probeNode = null;
            }

            if (ffNode != null)
            {
                owningNode.Nodes.Remove(ffNode);
                ffNode = null;
            }

            // The Current Data view is closed, but its node is not removed here.
            if (obdNode != null && obdNode.userControl is CurrentDataPanel)
            {
                CurrentDataPanel panel = (CurrentDataPanel)obdNode.userControl;
                panel.close();
            }

            if (messageHandler != null)
            {
                // The message handler thread is told to stop before disconnect closes the
                // pass-through link.
                messageHandler.stopThread();
            }

            if (rawLogStream != null)
            {
                // Errors while closing the log are ignored so that shutdown continues.
                try { rawLogStream.Close(); } catch { }
            }

            disconnect();

            // The owner is told to close the tab last, after the link is down.
            iProtocolCallback.closeTab(this, protocol, owningNode);
        }

        /// <summary>
        /// Reports a failed handshake and tears the link down. It does not touch
        /// quickStartSyncObject, so a thread in waitForInit stays blocked until its 30000 ms
        /// timeout and then gets false.
        /// </summary>
        public void initFail()
        {
            MessageBox.Show("Initialization failed handshake with device.", "Failure.", MessageBoxButtons.OK, MessageBoxIcon.Error);
            if (messageHandler != null)
            {
                messageHandler.stopThread();
            }
            // Filters and data view nodes are left in place; disconnect resets only the connection
            // state, the buttons and the windows it closes.
            disconnect();
        }

        /// <summary>
        /// Fills speedCB and canSpeedCB with the same accepted speeds in the same order, so one
        /// index selects the same speed in both.
        /// </summary>
        public void loadSpeedComboBox()
        {
            speedCB.Items.Clear();
            canSpeedCB.Items.Clear();
            // -1 means nothing to select. It stays -1 when no accepted speed matches the wrapper
            // speed or is flagged as default.
            int index = -1;
            int i = 0;
            foreach (commspeed commspeed in iDataSource.commspeeds)
            {
                // load supported commspeeds for selected protocol
                bool isValid = false;
                bool isDefault = false;

                // Only the first protocol family decides which speeds are offered. The CAN family
                // uses the ISO15765 speed flags.
                switch (protocol.families[0])
                {
                    case familyISO15765:
                        isValid = commspeed.validISO15765;
                        isDefault = commspeed.defaultISO15765;
                        break;
                    case familyJ1850:
                        isValid = commspeed.validJ1850;
                        isDefault = commspeed.defaultJ1850;
                        break;
                    case familyISO9141:
                        isValid = commspeed.validISO9141;
                        isDefault = commspeed.defaultISO9141;
                        break;
                    case familyCAN:
                        isValid = commspeed.validISO15765;
                        isDefault = commspeed.defaultISO15765;
                        break;
                }

                // i counts only accepted speeds, so index matches the combo box position, not the
                // position in iDataSource.commspeeds.
                if (isValid)
                {
                    speedCB.Items.Add(commspeed);
                    canSpeedCB.Items.Add(commspeed);

                    // When the wrapper names a speed, it is matched by bps and speed is not
                    // assigned here. The speed is set when SelectedIndex is assigned below,
                    // through speedCB_SelectedIndexChanged. If no speed matches, nothing is
                    // selected.
                    if (currentProtocolItemWrapper != null && currentProtocolItemWrapper.commspeed != null)
                    {
                        if (currentProtocolItemWrapper.commspeed.bps == commspeed.bps) index = i;
                    }
                    else
                    {
                        // Without a wrapper speed, the last default entry wins if several are
                        // flagged as default.
                        if (isDefault)
                        {
                            speed = commspeed;
                            index = i;
                        }
                    }
                    i++;
                }
            }

            // Example: speeds A (invalid), then B and C (valid, C default), with no wrapper speed,
            // give items B and C and an index of 1. canSpeedCB has no SelectedIndexChanged
            // handler, so only the speedCB selection updates speed.
            if (index >= 0)
            {
                speedCB.SelectedIndex = index;
                canSpeedCB.SelectedIndex = index;
            }
        }
        /// <summary>
        /// Blocks the calling thread until enableButtons signals the end of protocol
        /// initialization, or until 30000 ms pass. enableButtons runs its body on the UI thread, so
        /// this must be called from a worker thread or the pulse cannot arrive before the timeout.
        /// If initialization already succeeded, it returns at once without waiting. After a timeout
        /// it returns false, because quickInitSuccess is still false.
        /// </summary>
        public bool waitForInit()
        {
            iLogging.appendText("Waiting for initialization to finish.\r\n");

            if (!quickInitSuccess)
            {
                lock (quickStartSyncObject)
                {
                    // Monitor.Wait releases the lock while blocked and takes it back before
                    // returning, so enableButtons can acquire the same lock to pulse.
                    if (!Monitor.Wait(quickStartSyncObject, 30000))
                    {
                        iLogging.appendText("quickStartSyncObject timeout.\r\n");
                    }
                }
            }

            // Logged even after a timeout; the return value tells the two outcomes apart.
            iLogging.appendText("Initialization finished, success=" + quickInitSuccess + ".\r\n");
            return quickInitSuccess;
        }

        public void enableButtons()
        {
            // Calls from protocol handler threads are re-run on the UI thread, where the buttons,
            // tree icons and cursor may be changed.
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new enableButtonsFunc(enableButtons), new object[] { });
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                    // A disposed panel skips the whole update, so waitForInit is not pulsed and
                    // runs into its timeout.
                    ;
                }
            }
            else
            {
                // This is the only place that enables Disconnect, so that button becomes usable
                // only after initialization has been reported.
                disconnectBT.Enabled = true;
                // The tree icon switches to the connected image; disconnect switches it back to
                // the edit image.
                owningNode.SelectedImageKey = "cog_go.png";
                owningNode.ImageKey = "cog_go.png";

                // Every known protocol except raw CAN enables OBD, Probe PIDs and Gauges. Raw CAN
                // enables only Raw CAN, and unknown ids enable none of them. Example: ISO 9141
                // with a vehicle capability named "VC1" also enables the Volvo CAN button, which
                // the designer keeps hidden.
                switch (protocol.id)
                {
                    case prLORBETOR:
                    case prELM_USB:
                        obdButton.Enabled = true;
                        probePidsButton.Enabled = true;
                        gaugesButton.Enabled = true;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = false;
                        break;
                    case prJ1850PWM:
                        obdButton.Enabled = true;
                        probePidsButton.Enabled = true;
                        gaugesButton.Enabled = true;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = false;
                        break;
                    case prJ1850VPW:
                        obdButton.Enabled = true;
                        probePidsButton.Enabled = true;
                        gaugesButton.Enabled = true;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = false;
                        break;
                    case prISO9141:
                        obdButton.Enabled = true;
                        probePidsButton.Enabled = true;
                        gaugesButton.Enabled = true;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = hasCapability("VC1");
                        break;
                    case prISO14230:
                        obdButton.Enabled = true;
                        probePidsButton.Enabled = true;
                        gaugesButton.Enabled = true;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = false;
                        break;
                    case prCAN:
                        obdButton.Enabled = false;
                        probePidsButton.Enabled = false;
                        gaugesButton.Enabled = false;
                        rawCanButton.Enabled = true;
                        enableVolvoCANButton.Enabled = false;
                        break;
                    case prISO15765:
                        obdButton.Enabled = true;
                        probePidsButton.Enabled = true;
                        gaugesButton.Enabled = true;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = false;
                        break;
                    default:
                        obdButton.Enabled = false;
                        probePidsButton.Enabled = false;
                        gaugesButton.Enabled = false;
                        rawCanButton.Enabled = false;
                        enableVolvoCANButton.Enabled = false;
                        break;
                }

                // The flag is set and PulseAll is called under the same lock that waitForInit
                // waits on. This wakes every thread blocked in waitForInit; a waiter that arrives
                // later sees the flag and skips the wait.
                lock (quickStartSyncObject)
                {
                    quickInitSuccess  =true;
                    Monitor.PulseAll(quickStartSyncObject);
                }
                // This is set after the waiters are released, so a thread returning from
                // waitForInit can briefly still see isConnected as false.
                isConnected = true;
                // showHints is called with this panel here, after initialization, and again at the
                // end of disconnect.
                hintActivator.showHints(this);

                Focus();
                // Restores the normal cursor after performConnect set WaitCursor.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// ProgressBar keeps its default range of 0..100, and its Value setter throws
        /// ArgumentOutOfRangeException outside that range. Callers must therefore pass 0 &lt;= step
        /// &lt;= total with total above zero.
        /// </summary>
        public void updateProgress(int step, int total)
        {
            // Calls from other threads are re-run on the UI thread with the same step and total.
            if (progressBar1.InvokeRequired)
            {
                try
                {
                    Invoke(new updateProgressFunc(
                               updateProgress),
                               new object[] { step, total });
                }
                catch(System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                    ;
                }
            }
            else
            {
                // Scales to a percentage. Example: step 3 of total 12 gives 25.
                progressBar1.Value = (int)(100.0 * step / total);
            }
        }

        /// <summary>
        /// Can be called from the UI thread or from a worker. It returns true once the link is open
        /// and the engine thread runs. Protocol initialization may still be running at that point,
        /// and a worker that needs it finished calls waitForInit next.
        /// </summary>
        public bool performConnect()
        {
            bool success = false;

            if (InvokeRequired)
            {
                try
                {
                    // Marshals to the UI thread and passes the connect result back to the worker
                    // caller.
                    success = (bool)Invoke(new performConnectFunc(performConnect), new object[] { });
                }
                catch (ThreadAbortException) { throw; }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                    // A disposed panel cannot connect, so success stays false.
                    ;
                }
            }
            else
            {
                try
                {
                    // enableButtons or one of the failure paths below restores the normal cursor.
                    Cursor = Cursors.WaitCursor;

                    // Settings are locked for the duration of the connection; disconnect unlocks
                    // them again.
                    connectBT.Enabled = false;
                    connectionFlags.Enabled = false;
                    checksumCB.Enabled = false;
                    // Address width is disabled here, and the failure branch below does not
                    // re-enable it.
                    addressBitsCB.Enabled = false;
                    speedCB.Enabled = false;
                    ecus.Enabled = false;
                    configParams.ReadOnly = true;

                    // Reset before each attempt so that waitForInit blocks on this connection and
                    // not on an earlier successful one.
                    quickInitSuccess = false;

                    // connect opens the link with the selected speed's bps and the flags from the
                    // Connection tab, then starts protocol initialization.
                    if (connect(speed.bps, connectionFlags.flags))
                    {
                        // Built only after connect, because connect assigns protocolHandler.
                        messagingEngine = new MessagingEngine(iLogging, iPreferences, protocolHandler, iRequestMatcher, messageFlags.flags, sourceAddress, destinationAddress);

                        // pidParser, modeParser, dataRequester and ssmParser are rebuilt on every
                        // successful connect. All of them except ssmParser take this engine
                        // directly.
                        pidParser = new PidParser(iLogging, messagingEngine);

                        modeParser = new ModeParser(iLogging, iDataSource, protocolHandler, pidParser, messagingEngine, iRequestMatcher);
                        dataRequester = new DataRequester(iLogging, iPreferences, messagingEngine, modeParser, iDataSource, protocolHandler);
                        ssmParser = new SsmParser(iLogging, iDataSource);
                        // The SSM parser is registered so that the mode parser forwards replies to
                        // it.
                        modeParser.registerPanel(ssmParser);

                        // Chooses which ECUs the filter handler is built for, using the fallback
                        // order in getActiveEcus.
                        vehicle.ecuData[] ecuDataArray = getActiveEcus();

                        // An existing filter handler is kept across reconnects; only the
                        // Disconnect button clears it.
                        if (filterHandler == null)
                        {
                            filterHandler = new FilterHandler(iLogging, passThruConnection, protocolHandler, ecuDataArray, messageFlags.flags, currentProtocolItemWrapper);
                        }

                        // The engine thread starts last, after every parser and filter it feeds
                        // exists.
                        messagingEngine.startThread();

                        success = true;
                    }
                    else
                    {
                        // Failure restores the controls locked above, except address width. The
                        // MessageBox from connect has already reported the cause.
                        Cursor = Cursors.Default;
                        connectBT.Enabled = true;
                        connectionFlags.Enabled = true;
                        checksumCB.Enabled = true;
                        speedCB.Enabled = true;
                        ecus.Enabled = true;
                        configParams.ReadOnly = false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, whether from connect or from building the pipeline, is shown
                    // with its stack trace. disconnect then closes the link and unlocks the
                    // settings, and success stays false.
                    Cursor = Cursors.Default;
                    MessageBox.Show(e.Message + "\r\n\r\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    disconnect();
                }
            }
            return success;
        }


        /// <summary>
        /// Opens the OBD views for a live connection. It needs modeParser, ssmParser and
        /// messagingEngine from performConnect, and obdButton is enabled only by enableButtons.
        /// </summary>
        public void startObdUi()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new startObdUiFunc(startObdUi), new object[] { });
                }
                catch (ThreadAbortException) { throw; }
                catch (System.Reflection.TargetParameterCountException e)
	            {
                    MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
	            }
                catch (ObjectDisposedException)
                {
                    ;
                }
            }
            else
            {
                // Each view is created once per connection; later clicks reuse the existing nodes
                // and reselect Current Data.
                if (obdNode == null)
                {
                    // The Current Data view receives this connection's engine, requester and mode
                    // parser. A node that already exists keeps the references it was built with.
                    CurrentDataPanel currentDataPanel = new CurrentDataPanel(
                                                                iLogging,
                                                                iPreferences, 
                                                                applicationTree, 
                                                                messagingEngine, 
                                                                iDataSource, 
                                                                vehicle, 
                                                                dataRequester, 
                                                                modeParser, 
                                                                dataFileDir);

                    obdNode = new PanelTreeNode("Current Data", "car.png", "car.png", currentDataPanel);
                    currentDataPanel.setOwningNode(obdNode);
                    owningNode.Nodes.Add(obdNode);
                    // The view's data panel receives PID values, and the view itself is added as a
                    // presentation. ssmParser then feeds the same view.
                    modeParser.pidParser.addPidReceiver(currentDataPanel.obdDataPanel);
                    modeParser.pidParser.addDataPresentation(currentDataPanel);
                    ssmParser.addDataPresentation(currentDataPanel);
                    // init runs only after the view is registered with both parsers.
                    currentDataPanel.init();
                }

                if (ffNode == null)
                {
                    FfDataPanel ffDataPanel = new FfDataPanel(iLogging, applicationTree, messagingEngine, iDataSource, vehicle, dataRequester, dataFileDir);
                    ffNode = new PanelTreeNode("Freeze Frame", "car_yellow.png", "car_yellow.png", ffDataPanel);
                    ffDataPanel.setOwningNode(ffNode);
                    owningNode.Nodes.Add(ffNode);
                    modeParser.pidParser.addPidReceiver(ffDataPanel.obdDataPanel);
                    modeParser.pidParser.addDataPresentation(ffDataPanel);
                    ffDataPanel.init();
                }

                if (dtcNode == null)
                {
                    // The DTC view receives the protocol and the obdcodes table passed to the
                    // constructor.
                    ObdIso14229DtcPanel obdDtcPanel = new ObdIso14229DtcPanel(iLogging, iPreferences, applicationTree, messagingEngine, protocol, obdcodes);
                    dtcNode = new PanelTreeNode("DTC", "car_red.png", "car_red.png", obdDtcPanel);
                    obdDtcPanel.setOwningNode(dtcNode);
                    owningNode.Nodes.Add(dtcNode);
                    // Registered with the mode parser in the same way as the SSM parser and the
                    // probe views.
                    modeParser.registerPanel(obdDtcPanel);
                }

                bool isSsmProtocol = false;

                // The SSM view is added only when the vehicle lists a capability named exactly
                // "SSM".
                foreach (vehicle.capability c in vehicle.capabilities)
                {
                    if (c.name == "SSM")
                    {
                        isSsmProtocol = true;
                        break;
                    }
                }

                if (isSsmProtocol)
                {
                    if (ssmDataPanel == null)
                    {
                        ssmDataPanel = new SsmDataPanel(iLogging, iDataSource, messagingEngine, vehicle, applicationTree);
                        ssmParser.addSsmPanel(ssmDataPanel);
                        ssmNode = new PanelTreeNode("SSM", "SubaruIcon.png", "SubaruIcon.png", ssmDataPanel);
                        ssmDataPanel.setOwningNode(ssmNode);
                        owningNode.Nodes.Add(ssmNode);
                    }
                }

                // The Current Data node is selected whether it was just created or already
                // existed.
                owningNode.Expand();
                applicationTree.selectNode(obdNode);
            }
        }

        /// <summary>
        /// Called by timer1 on the UI thread. It shows the messaging engine's overrun count in
        /// overrunsTextBox.
        /// </summary>
        private void updateOverrunIndicator()
        {
            if (messagingEngine != null)
            {
                // The indicator is refreshed only when the count has changed. oldOverruns starts
                // at -1 so the first comparison differs from any count of zero or more.
                if (messagingEngine.overruns != oldOverruns)
                {
                    if (InvokeRequired)
                    {
                        try
                        {
                            Invoke(new updateOverrunIndicatorFunc(updateOverrunIndicator), new object[] { });
                        }
                        catch (System.Reflection.TargetParameterCountException e)
                        {
                            MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        catch (ObjectDisposedException)
                        {
                            ;
                        }
                        oldOverruns = messagingEngine.overruns;
                    }
                    else
                    {
                        overrunsTextBox.Text = messagingEngine.overruns.ToString();
                    }
                }
            }
        }


        #region Button handlers and  GUI stuff

        private void connectBT_Click(object sender, EventArgs e)
        {
            // The result is ignored here; failures are already shown by connect or by the
            // exception handler in performConnect.
            performConnect();
        }

        /// <summary>
        /// In this panel it is used only to decide whether the Volvo CAN button is enabled in
        /// enableButtons.
        /// </summary>
        private bool hasCapability(string capability)
        {
            bool hasCapability = false;

            // Case-sensitive ordinal comparison; the first match ends the search.
            foreach (vehicle.capability c in vehicle.capabilities)
            {
                if (c.name.Equals(capability))
                {
                    hasCapability = true;
                    break;
                }
            }

            return hasCapability;
        }

        /// <summary>
        /// Opens the pass-through link and starts the protocol. It returns true as soon as
        /// PassThruConnect succeeds and the handler is created; initialization results arrive later
        /// through this panel as IEnableButtons.
        /// </summary>
        private bool connect(uint speed, uint connFlags)
        {
            bool success = false;
            // Integer division truncates. Example: 10400 bps is logged as "10 kbps".
            iLogging.appendText("Speed=" + (speed / 1000) + " kbps\r\n");
            // The format pads with spaces, not zeros, to width 8. Example: 0x800 is logged as "0x
            // 800".
            string cf = String.Format("{0,8:X}", connFlags);
            iLogging.appendText("Connect Flags: 0x"
                                + cf
                                + "\r\n");

            PassThruConstants.resultCode code;
            string errText;

            iLogging.appendText("Connect with PassThruConnect(" + protocol.id + ", 0x" + cf + ", " + speed + ").\r\n", guiLogTarget);

            // The protocol id goes to the adapter as is, including the negative serial ids.
            code = passThruConnection.Gl_PassThruConnect(protocol.id, connFlags, speed);
            // errTestConnection turns the result code into success or failure and gives error
            // text. On failure no MessageHandler or protocol handler is created and success stays
            // false.
            if (!iLogging.errTestConnection(passThruConnection, code, out errText))
            {
                iLogging.appendText("Connect res=" + code + ",  errtxt=" + errText + "\r\n");
                MessageBox.Show("Connect Failed!\r\n" + errText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                iLogging.appendText("Connect OK!\r\n");

                // Configuration parameters are applied to the link for every protocol except raw
                // CAN; the displayed values are refreshed for all protocols.
                if (protocol.id != prCAN)
                {
                    configParams.applyConfigParameters();
                }
                configParams.refreshActiveConfigParams(false);
                // ECU selection stays locked while connected; disconnect unlocks it.
                ecus.Enabled = false;

                // The NumericUpDown value (100..30000, step 100) is truncated to int for the
                // message handler.
                decimal val = timeoutUD.Value;
                int iTimeout = (int)val;

                // Created for every protocol, including the serial adapters, whose handler thread
                // is not started below.
                messageHandler = new MessageHandler(iLogging, iTimeout, passThruConnection, protocol);
                // This 100 ms pause runs on the calling thread, which is the UI thread when
                // connect is reached through performConnect.
                Thread.Sleep(100);

                switch (protocol.id)
                {
                    // The other handlers receive this panel as IEnableButtons, along with the
                    // checksum and source address as they are at this moment. Later changes to
                    // those fields do not reach an existing handler.
                    case prELM_USB:
                        protocolHandler = new Protocol_Serial_AT_ELM(iLogging, protocol, messageHandler, sourceAddress, checksum, this.serialPortHandler, this);
                        break;
                    case prLORBETOR:
                        protocolHandler = new Protocol_Serial_AT_LORBETOR(iLogging, protocol, messageHandler, sourceAddress, checksum, this.serialPortHandler, this);
                        break;
                    case prJ1850PWM:
                    case prJ1850VPW:
                        protocolHandler = new Protocol_J1850(iLogging, protocol, messageHandler, sourceAddress, checksum, this);
                        break;
                    case prISO9141:
                    case prISO14230:
                        protocolHandler = new Protocol_ISO14230(iLogging, protocol, messageHandler, sourceAddress, checksum, this);
                        break;
                    case prCAN:
                        // Raw CAN has no protocol handler to report readiness. Buttons are enabled
                        // directly, which also releases waitForInit.
                        protocolHandler = null;
                        enableButtons();
                        break;
                    case prISO15765:
                        protocolHandler = new Protocol_ISO15765(iLogging, protocol, messageHandler, sourceAddress, checksum, is29bit, this);
                        break;
                    // An unknown id gets no handler, and nothing in this method calls
                    // enableButtons. The feature buttons therefore stay disabled and waitForInit
                    // times out.
                    default:
                        protocolHandler = null;
                        break;
                }

                // Only positive protocol ids start the message handler thread. The serial adapter
                // ids (ELM_USB -2, LORBETOR -1) never start it here.
                if (protocol.id > 0)
                {
                    // Started before protocolHandler.init runs below.
                    messageHandler.startThread();
                }

                if (protocolHandler != null)
                {
                    // Starts protocol initialization; completion is reported back through this
                    // panel as IEnableButtons.
                    protocolHandler.init(0);
                }

                iLogging.appendText("Initialization finished.\r\n");
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Lists every address width the protocol offers, selects the current one and applies it
        /// through addressBitsChange.
        /// </summary>
        private void updateAddressBitsList()
        {
            addressBitsCB.Items.Clear();

            int index = 0;

            if (protocol.addressDataList != null)
            {
                foreach (Protocols.AddressData addressData in protocol.addressDataList)
                {
                    try
                    {
                        addressBitsCB.Items.Add(addressData.bits.ToString());

                        // With a wrapper width, the same text is set on every pass. Without one,
                        // entry 0 is chosen for non-29-bit and entry 1 for 29-bit, which relies on
                        // the list order.
                        if (currentProtocolItemWrapper != null && currentProtocolItemWrapper.addressData != null)
                        {
                            // addressBitsCB is a DropDownList, so this Text assignment selects the
                            // matching item once that item has been added. Example: widths 11 and
                            // 29 with a wrapper width of 29 select nothing on the first pass and
                            // "29" on the second.
                            addressBitsCB.Text = currentProtocolItemWrapper.addressData.bits.ToString();
                        }
                        else
                        {
                            if (index == 0 && is29bit == false)
                            {
                                addressBitsCB.SelectedIndex = index;
                            }

                            if (index == 1 && is29bit == true)
                            {
                                addressBitsCB.SelectedIndex = index;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure for one entry is logged, and the loop continues with the next
                        // width.
                        iLogging.appendText(e.Message + "\r\n");
                    }

                    index++;
                }

            // Runs only inside the null check, so a protocol without address data skips it and
            // keeps is29bit from the constructor.
            addressBitsChange(addressBitsCB);
            // The width follows the protocol item and cannot be changed in this panel.
            addressBitsCB.Enabled = false;

            }
        }

        /// <summary>
        /// Shared teardown used after failures, by the Disconnect button and by close. It stops the
        /// engine and the protocol, resets buttons and settings, closes the gauge and data list
        /// windows, and closes the pass-through link.
        /// </summary>
        private void disconnect()
        {
            // Cleared first so that callers checking isConnected stop using the session while it
            // is being torn down.
            isConnected = false;
            if (messagingEngine != null)
            {
                // The engine is stopped before the protocol handler and the mode parser, then
                // dropped, so the next connect builds a new one.
                messagingEngine.stopThread();
                messagingEngine = null;
            }
            if (protocolHandler != null)
            {
                protocolHandler.stopProtocol();
            }
            if (modeParser != null)
            {
                modeParser.close();
            }
            owningNode.SelectedImageKey = "cog_edit.png";
            owningNode.ImageKey = "cog_edit.png";

            // ssmParser and dataRequester are not cleared here; performConnect replaces them on
            // the next connect.
            pidParser = null;
            modeParser = null;
            connectBT.Enabled = true;
            disconnectBT.Enabled = false;
            // These buttons stay disabled until enableButtons runs after the next initialization.
            obdButton.Enabled = false;
            probePidsButton.Enabled = false;
            rawCanButton.Enabled = false; // FUNCTIONS ENABLED BY CONNECTION
            enableVolvoCANButton.Enabled = false;
            connectionFlags.Enabled = true;
            sourceAddressCB.Enabled = true;
            destinationAddressCB.Enabled = true;
            checksumCB.Enabled = true;
            // Address width stays disabled after disconnect, as it does at construction.
            addressBitsCB.Enabled = false;
            speedCB.Enabled = true;
            ecus.Enabled = true;
            messageFlags.Enabled = true;
            configParams.ReadOnly = false;


            if (gaugeManager != null)
            {
                // Open gauge and data list windows are closed and dropped, because they were built
                // with this connection's engine or handlers.
                gaugeManager.Close();
                gaugeManager = null;
            }

            if (dataListForm != null)
            {
                dataListForm.Close();
                dataListForm = null;
            }


            // The pass-through disconnect runs whenever a connection object exists, even if
            // connect never succeeded.
            if (passThruConnection != null)
            {
                PassThruConstants.resultCode code;
                string errText;

                iLogging.appendText("Disconnect with PassThruDisconnect().\r\n", guiLogTarget);

                code = passThruConnection.Gl_PassThruDisconnect();
                if (!iLogging.errTestConnection(passThruConnection, code, out errText))
                {
                    iLogging.appendText("Disconnect res=" + code + ",  errtxt=" + errText + "\r\n");
                    MessageBox.Show("Disconnect Failed!\r\n" + errText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    iLogging.appendText("Disconnect OK!\r\n");
                }
            }
            hintActivator.showHints(this);
            Focus();
        }

        private void setSourceAddressCB()
        {
            // Priority order: detected address, then the vehicle's tester address, then item 0 ("
            // N/A ") with address 0.
            if (!String.IsNullOrEmpty(detectedSrcAddress))
            {
                sourceAddress = Utils.hexParse(detectedSrcAddress);
                // Assigning Text raises TextChanged, so updateSourceAddress also runs here. That
                // rebuilds addressBuilder and calls addressBitsChange while addressBitsCB may
                // still be empty. Text that starts with a space, such as " N/A ", is skipped by
                // updateSourceAddress.
                sourceAddressCB.Text = detectedSrcAddress;
            }
            else
            {
                if (String.IsNullOrEmpty(vehicle.testeraddress))
                {
                    sourceAddress = 0;
                    sourceAddressCB.Text = (string)sourceAddressCB.Items[0];
                }
                else
                {
                    sourceAddress = Utils.hexParse(vehicle.testeraddress);
                    sourceAddressCB.Text = vehicle.testeraddress;
                }
            }

            // At construction the engine does not exist yet, and performConnect passes
            // sourceAddress to the MessagingEngine constructor instead.
            if (messagingEngine != null)
            {
                messagingEngine.sourceAddress = sourceAddress;
            }
        }

        /// <summary>
        /// Selection, typing and leaving the box all go through updateSourceAddress, so each
        /// accepted value rebuilds addressBuilder.
        /// </summary>
        private void sourceAddressCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateSourceAddress(sender, e);
        }

        private void sourceAddressCB_TextChanged(object sender, EventArgs e)
        {
            updateSourceAddress(sender, e);
        }

        private void sourceAddressCB_Validating(object sender, CancelEventArgs e)
        {
            updateSourceAddress(sender, e);
        }

        private void updateSourceAddress(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text;
            // Blank text, and text starting with a space such as " N/A ", is ignored and the
            // previous source address is kept.
            if (text.Trim().Length > 0 && !text.StartsWith(" "))
            {
                try
                {
                    sourceAddress = Utils.hexParse(text);
                    if (messagingEngine != null)
                    {
                        messagingEngine.sourceAddress = sourceAddress;
                    }
                    // The builder depends on the source address, so it is rebuilt here and the
                    // destination list is refreshed for the current address width.
                    addressBuilder = new AddressBuilder(currentProtocolItemWrapper, vehicle, sourceAddress);
                    // When the width matches a protocol entry, this clears and refills the
                    // destination list and resets its text to the builder default. That replaces
                    // any destination typed earlier.
                    addressBitsChange(addressBitsCB);
                }
                catch
                {
                    // Only the Validating event reports a parse error and cancels leaving the box.
                    // Invalid text during typing, through TextChanged or SelectedIndexChanged, is
                    // ignored silently.
                    if (e is System.ComponentModel.CancelEventArgs)
                    {
                        MessageBox.Show("Invalid address given, format shall be 0xNN or empty.", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        System.ComponentModel.CancelEventArgs ce = (System.ComponentModel.CancelEventArgs)e;
                        ce.Cancel = true;
                    }
                }
            }
        }

        private void destinationAddressCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateDestAddress(sender);
        }

        /// <summary>
        /// Shared by selection and typing. It never shows an error and leaves that to the
        /// Validating handler.
        /// </summary>
        private void updateDestAddress(object sender)
        {
            ComboBox comboBox = (ComboBox)sender;

            // Reset first, so a parse failure leaves this field at 0 while the messaging engine
            // keeps its last value.
            destinationAddress = 0;
            try
            {
                destinationAddress = Utils.hexParse(comboBox.Text);
                if (messagingEngine != null) 
                {
                    messagingEngine.destinationAddress = destinationAddress;
                }
            }
            catch
            { ; }

        }

        private void destinationAddressCB_TextChanged(object sender, EventArgs e)
        {
            updateDestAddress(sender);
        }

        private void destinationAddressCB_Validating(object sender, CancelEventArgs e)
        {
            // TextChanged has already run updateDestAddress for the same text. This step only adds
            // the error message and keeps focus in the box.
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text;
            // A blank destination is accepted without an error; only non-blank text that fails to
            // parse cancels validation.
            if (text.Trim().Length > 0 && !text.StartsWith(" "))
            {
                try
                {
                    destinationAddress = Utils.hexParse(text);
                    if (messagingEngine != null) 
                    {
                        messagingEngine.destinationAddress = destinationAddress;
                    }
                }
                catch
                {
                    MessageBox.Show("Invalid address given, format shall be 0xNN or empty.", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Setting Cancel keeps focus in the box until the text parses or is cleared.
                    e.Cancel = true;
                }
            }
        }

        private void checksumCB_CheckedChanged(object sender, EventArgs e)
        {
            // Read when connect builds the protocol handler; the box is disabled while connected.
            CheckBox CB = (CheckBox)sender;
            checksum = CB.Checked;
        }

        private void speedCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox CB = (ComboBox)sender;
            // The selected index matches the position in speedCB.Items, which loadSpeedComboBox
            // filled.
            int index = CB.SelectedIndex;
            // Takes effect at the next connect.
            speed = (commspeed)speedCB.Items[index];
        }

        /// <summary>
        /// Ends the connection but keeps the tab. Every data view node is removed, and the SSM view
        /// and the filter handler are dropped so that the next connect recreates them; disconnect
        /// then runs.
        /// </summary>
        private void disconnectBT_Click(object sender, EventArgs e)
        {
            if (ssmNode != null)
            {
                owningNode.Nodes.Remove(ssmNode);
                ssmNode = null;
            }
            ssmDataPanel = null;

            if (dtcIso14229Node != null)
            {
                owningNode.Nodes.Remove(dtcIso14229Node);
                dtcIso14229Node = null;
            }

            if (dtcNode != null)
            {
                owningNode.Nodes.Remove(dtcNode);
                dtcNode = null;
            }

            if (probeNode != null)
            {
                owningNode.Nodes.Remove(probeNode);
                probeNode = null;
            }

            if (ffNode != null)
            {
                owningNode.Nodes.Remove(ffNode);
                ffNode = null;
            }

            if (obdNode != null)
            {
                if (obdNode.userControl is CurrentDataPanel)
                {
                    CurrentDataPanel panel = (CurrentDataPanel)obdNode.userControl;
                    panel.close();
                }

                owningNode.Nodes.Remove(obdNode);
                obdNode = null;
            }

            // Filters are removed and the handler is dropped so that the next connect builds new
            // filters from the ECU selection at that time.
            if (filterHandler != null)
            {
                filterHandler.removeAllFilters();
                filterHandler = null;
            }

            // Requires an earlier connect. The Disconnect button is enabled only by enableButtons,
            // after connect has created messageHandler.
            messageHandler.stopThread();

            ecus.Enabled = true;
            // ECUs are re-enabled and the configuration display is refreshed before the shared
            // teardown, which enables the ECUs again.
            configParams.refreshActiveConfigParams(true);
            disconnect();
        }

        private void rawCanButton_Click(object sender, EventArgs e)
        {
            // A form that can no longer take focus, for example after it was closed, is replaced
            // with a new one; otherwise the existing one is brought forward.
            if (dataListForm == null || !dataListForm.CanFocus)
            {
                // The form takes the current filter and message handlers. An existing form that
                // can still take focus keeps the handlers it was built with, even after a
                // reconnect.
                dataListForm = new DataListForm(iLogging, iMiscFunc, filterHandler, messageHandler);
            }
            dataListForm.Show();
            dataListForm.Focus();
        }

        #endregion gui stuff

        /// <summary>
        /// Example: with two of five ECUs selected, those two are used; with none selected, all
        /// five are used. An empty list uses addressBuilder.ecus, which follows the latest source
        /// address.
        /// </summary>
        private vehicle.ecuData[] getActiveEcus()
        {
            vehicle.ecuData[] ecuDataArray;
            // Falls back from the selected ECUs to all listed ECUs, and then to the ECUs derived
            // by addressBuilder when the list is empty.
            if (ecus.selectedEcus.Length > 0)
            {
                ecuDataArray = ecus.selectedEcus;
            }
            else
            {
                ecuDataArray = ecus.allEcus;
            }

            if (ecuDataArray.Length == 0)
            {
                ecuDataArray = addressBuilder.ecus.ToArray();
            }

            return ecuDataArray;
        }

        private void addressBitsCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Reacts only when the user has focus on the box. Programmatic changes in
            // updateAddressBitsList do not re-enter here, and that method calls addressBitsChange
            // itself.
            if (comboBox.Focused)
            {
                addressBitsChange(comboBox);
            }
        }

        private void addressBitsChange(ComboBox cb)
        {
            int addressBits = 0;
            try
            {
                // An empty or non-numeric box makes Convert.ToInt32 throw. The catch then leaves
                // addressBits at 0, so is29bit becomes false and the source address box is
                // enabled. Example: "29" gives is29bit true; "11" disables the source address box.
                addressBits = Convert.ToInt32(cb.Text);
                // Set here and again after the catch, so is29bit is correct even if the loop below
                // throws, for example on a null addressDataList.
                is29bit = (addressBits == 29);

                // The destination list is cleared and rebuilt only when the chosen width matches
                // an entry in the protocol's address data list.
                foreach (Protocols.AddressData addressData in protocol.addressDataList)
                {
                    if (addressData.bits == addressBits)
                    {
                        destinationAddressCB.Items.Clear();
                        populateDestAddressCb();
                    }
                }
            }
            catch{;}

            is29bit = (addressBits == 29);
            // 11-bit addressing has no tester address, so the source address box is disabled for
            // it.
            sourceAddressCB.Enabled = (addressBits != 11);
        }

        private void closeTabButton_Click(object sender, EventArgs e)
        {
            // Cancel is the default button, so pressing Enter keeps the panel open.
            if (System.Windows.Forms.MessageBox.Show("Do you want to close this panel?", "Confirm",
                                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                close();
            }
        }

        private void enableVolvoCAN_Click(object sender, EventArgs e)
        {
            if (volvoForm == null || !volvoForm.CanFocus)
            {
                // While it can still take focus, the form keeps the handlers and message flags of
                // the connection it was built with.
                volvoForm = new VolvoForm(iLogging, passThruConnection, protocolHandler, messageHandler, messageFlags.flags);
            }
            volvoForm.Show();
            volvoForm.Focus();
        }


        private void gaugesButton_Click(object sender, EventArgs e)
        {
            // Builds filters from the active ECUs if none exist, for example after the Disconnect
            // button cleared them.
            if (filterHandler == null)
            {
                vehicle.ecuData[] ecuDataArray = getActiveEcus();
                filterHandler = new FilterHandler(iLogging, passThruConnection, protocolHandler, ecuDataArray, messageFlags.flags, currentProtocolItemWrapper);
            }

            // An existing manager that can still take focus is reused with the engine and parsers
            // it was built with.
            if (gaugeManager == null || !gaugeManager.CanFocus)
            {
                gaugeManager = new GaugeManager(iLogging, 
                                                iDataSource,
                                                messagingEngine, 
                                                modeParser,
                                                ssmParser, 
                                                this.dataFileDir);
            }
            gaugeManager.Show();
            gaugeManager.Focus();
        }

        private void setToolTips()
        {
            toolTip1.SetToolTip(checksumCB, "Calculate and add checksum on packets to be sent.\r\nThis is for data sent via serial protocols, for data via CAN this is ignored.");
        }

        private void obdButton_Click(object sender, EventArgs e)
        {
            startObdUi();
        }

        private void populateDestAddressCb()
        {
            if ((addressBuilder != null)
                && (addressBuilder.destinationAddresses != null))
            {
                destinationAddressCB.Items.AddRange(addressBuilder.destinationAddresses.ToArray());
            }

            // The builder default is preferred; otherwise the first item is used, and only if it
            // is a string.
            if (addressBuilder != null
                && addressBuilder.defaultValue != null)
            {
                // destinationAddressCB accepts typed text, so setting Text raises TextChanged, and
                // updateDestAddress parses the default into destinationAddress.
                destinationAddressCB.Text = addressBuilder.defaultValue;
            }
            else
            {
                if (destinationAddressCB.Items.Count > 0 && destinationAddressCB.Items[0] is String)
                {
                    destinationAddressCB.Text = (string)destinationAddressCB.Items[0];
                }
            }
        }

        /// <summary>
        /// Handler of the Probe PIDs button. It needs modeParser and messagingEngine from a live
        /// connection, and the button is enabled only by enableButtons.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ProbePidsPanel probePidsPanel = new ProbePidsPanel(
                                                               iLogging, 
                                                               vehicle, 
                                                               applicationTree, 
                                                               messagingEngine, 
                                                               iDataSource,
                                                               modeParser);

            // A new probe view is added on every click and registered with the mode parser.
            probeNode = new PanelTreeNode("Browse Pids", "eye.png", "eye.png", probePidsPanel);
            probePidsPanel.setOwningNode(probeNode);
            owningNode.Nodes.Add(probeNode);
            probeNode.Expand();
            applicationTree.selectNode(probeNode);

            // Registration happens after the view is in the tree and selected.
            modeParser.registerPanel(probePidsPanel);
        }

        /// <summary>
        /// Fires every 4000 ms on the UI thread (timer1 is enabled in the designer).
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            updateOverrunIndicator();
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposing components also disposes timer1, which stops the overrun refresh.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the Connection tab holds connectionFlags and the Message Options group,
        /// the feature buttons start disabled, and timer1 starts enabled with a 4000 ms interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.messageOptionsGB = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.destinationAddressCB = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.speedCB = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.addressBitsCB = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.timeoutUD = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.sourceAddressCB = new System.Windows.Forms.ComboBox();
            this.checksumCB = new System.Windows.Forms.CheckBox();
            this.connectionTabControl = new System.Windows.Forms.TabControl();
            this.connectionFlagsTab = new System.Windows.Forms.TabPage();
            this.connectionFlags = new ConnectionFlags();
            this.connectionParametersTab = new System.Windows.Forms.TabPage();
            this.configParams = new ConfigParams();
            this.connectionEcusTab = new System.Windows.Forms.TabPage();
            this.ecus = new Ecus();
            this.messageFlags = new MessageFlags();
            this.connectionProgressTab = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.protocolNameTB = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.rawCanTab = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.canSpeedCB = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.channelNumberCB = new System.Windows.Forms.ComboBox();
            this.titleTextbox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.probePidsButton = new System.Windows.Forms.Button();
            this.obdButton = new System.Windows.Forms.Button();
            this.disconnectBT = new System.Windows.Forms.Button();
            this.connectBT = new System.Windows.Forms.Button();
            this.gaugesButton = new System.Windows.Forms.Button();
            this.enableVolvoCANButton = new System.Windows.Forms.Button();
            this.closeTabButton = new System.Windows.Forms.Button();
            this.rawCanButton = new System.Windows.Forms.Button();
            this.overrunsTextBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.messageOptionsGB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutUD)).BeginInit();
            this.connectionTabControl.SuspendLayout();
            this.connectionFlagsTab.SuspendLayout();
            this.connectionParametersTab.SuspendLayout();
            this.connectionEcusTab.SuspendLayout();
            this.connectionProgressTab.SuspendLayout();
            this.rawCanTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // messageOptionsGB
            // 
            this.messageOptionsGB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.messageOptionsGB.Controls.Add(this.label3);
            this.messageOptionsGB.Controls.Add(this.destinationAddressCB);
            this.messageOptionsGB.Controls.Add(this.label2);
            this.messageOptionsGB.Controls.Add(this.speedCB);
            this.messageOptionsGB.Controls.Add(this.label1);
            this.messageOptionsGB.Controls.Add(this.addressBitsCB);
            this.messageOptionsGB.Controls.Add(this.label11);
            this.messageOptionsGB.Controls.Add(this.timeoutUD);
            this.messageOptionsGB.Controls.Add(this.label8);
            this.messageOptionsGB.Controls.Add(this.sourceAddressCB);
            this.messageOptionsGB.Controls.Add(this.checksumCB);
            this.messageOptionsGB.Location = new System.Drawing.Point(266, 6);
            this.messageOptionsGB.Name = "messageOptionsGB";
            this.messageOptionsGB.Size = new System.Drawing.Size(229, 311);
            this.messageOptionsGB.TabIndex = 60;
            this.messageOptionsGB.TabStop = false;
            this.messageOptionsGB.Text = "Message Options";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 13);
            this.label3.TabIndex = 66;
            this.label3.Text = "Destination Address";
            // 
            // destinationAddressCB
            // 
            this.destinationAddressCB.FormattingEnabled = true;
            this.destinationAddressCB.Location = new System.Drawing.Point(6, 112);
            this.destinationAddressCB.Name = "destinationAddressCB";
            this.destinationAddressCB.Size = new System.Drawing.Size(146, 21);
            this.destinationAddressCB.TabIndex = 65;
            this.destinationAddressCB.SelectedIndexChanged += new System.EventHandler(this.destinationAddressCB_SelectedIndexChanged);
            this.destinationAddressCB.TextChanged += new System.EventHandler(this.destinationAddressCB_TextChanged);
            this.destinationAddressCB.Validating += new System.ComponentModel.CancelEventHandler(this.destinationAddressCB_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 198);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 62;
            this.label2.Text = "J2534 Speed (kbps)";
            // 
            // speedCB
            // 
            this.speedCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.speedCB.FormattingEnabled = true;
            this.speedCB.Location = new System.Drawing.Point(6, 214);
            this.speedCB.Name = "speedCB";
            this.speedCB.Size = new System.Drawing.Size(108, 21);
            this.speedCB.TabIndex = 61;
            this.speedCB.SelectedIndexChanged += new System.EventHandler(this.speedCB_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 63;
            this.label1.Text = "Address Bits";
            // 
            // addressBitsCB
            // 
            this.addressBitsCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.addressBitsCB.Enabled = false;
            this.addressBitsCB.FormattingEnabled = true;
            this.addressBitsCB.Location = new System.Drawing.Point(6, 32);
            this.addressBitsCB.Name = "addressBitsCB";
            this.addressBitsCB.Size = new System.Drawing.Size(89, 21);
            this.addressBitsCB.TabIndex = 62;
            this.addressBitsCB.SelectedIndexChanged += new System.EventHandler(this.addressBitsCB_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 159);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(45, 13);
            this.label11.TabIndex = 61;
            this.label11.Text = "Timeout";
            // 
            // timeoutUD
            // 
            this.timeoutUD.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.timeoutUD.Location = new System.Drawing.Point(6, 175);
            this.timeoutUD.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
            this.timeoutUD.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.timeoutUD.Name = "timeoutUD";
            this.timeoutUD.Size = new System.Drawing.Size(75, 20);
            this.timeoutUD.TabIndex = 60;
            this.timeoutUD.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(121, 13);
            this.label8.TabIndex = 54;
            this.label8.Text = "Source (Tester) Address";
            // 
            // sourceAddressCB
            // 
            this.sourceAddressCB.FormattingEnabled = true;
            this.sourceAddressCB.Items.AddRange(new object[] {
            " N/A ",
            "0xF0",
            "0xF1",
            "0xF2",
            "0xF3",
            "0xF4",
            "0xF5",
            "0xF6",
            "0xF7",
            "0xF8",
            "0xF9",
            "0xFA",
            "0xFB",
            "0xFC",
            "0xFD",
            "0xFE",
            "0xFF"});
            this.sourceAddressCB.Location = new System.Drawing.Point(6, 72);
            this.sourceAddressCB.Name = "sourceAddressCB";
            this.sourceAddressCB.Size = new System.Drawing.Size(146, 21);
            this.sourceAddressCB.TabIndex = 53;
            this.sourceAddressCB.SelectedIndexChanged += new System.EventHandler(this.sourceAddressCB_SelectedIndexChanged);
            this.sourceAddressCB.TextChanged += new System.EventHandler(this.sourceAddressCB_TextChanged);
            this.sourceAddressCB.Validating += new System.ComponentModel.CancelEventHandler(this.sourceAddressCB_Validating);
            // 
            // checksumCB
            // 
            this.checksumCB.AutoSize = true;
            this.checksumCB.Location = new System.Drawing.Point(6, 139);
            this.checksumCB.Name = "checksumCB";
            this.checksumCB.Size = new System.Drawing.Size(98, 17);
            this.checksumCB.TabIndex = 52;
            this.checksumCB.Text = "Add Checksum";
            this.checksumCB.UseVisualStyleBackColor = true;
            this.checksumCB.CheckedChanged += new System.EventHandler(this.checksumCB_CheckedChanged);
            // 
            // connectionTabControl
            // 
            this.connectionTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.connectionTabControl.Controls.Add(this.connectionFlagsTab);
            this.connectionTabControl.Controls.Add(this.connectionParametersTab);
            this.connectionTabControl.Controls.Add(this.connectionEcusTab);
            this.connectionTabControl.Controls.Add(this.connectionProgressTab);
            this.connectionTabControl.Controls.Add(this.rawCanTab);
            this.connectionTabControl.Location = new System.Drawing.Point(3, 48);
            this.connectionTabControl.Name = "connectionTabControl";
            this.connectionTabControl.SelectedIndex = 0;
            this.connectionTabControl.Size = new System.Drawing.Size(509, 349);
            this.connectionTabControl.TabIndex = 72;
            // 
            // connectionFlagsTab
            // 
            this.connectionFlagsTab.Controls.Add(this.connectionFlags);
            this.connectionFlagsTab.Controls.Add(this.messageOptionsGB);
            this.connectionFlagsTab.Location = new System.Drawing.Point(4, 22);
            this.connectionFlagsTab.Name = "connectionFlagsTab";
            this.connectionFlagsTab.Padding = new System.Windows.Forms.Padding(3);
            this.connectionFlagsTab.Size = new System.Drawing.Size(501, 323);
            this.connectionFlagsTab.TabIndex = 0;
            this.connectionFlagsTab.Text = "Connection";
            this.connectionFlagsTab.UseVisualStyleBackColor = true;
            // 
            // connectionFlags
            // 
            this.connectionFlags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.connectionFlags.Location = new System.Drawing.Point(6, 6);
            this.connectionFlags.Name = "connectionFlags";
            this.connectionFlags.Size = new System.Drawing.Size(254, 311);
            this.connectionFlags.TabIndex = 65;
            // 
            // connectionParametersTab
            // 
            this.connectionParametersTab.Controls.Add(this.configParams);
            this.connectionParametersTab.Location = new System.Drawing.Point(4, 22);
            this.connectionParametersTab.Name = "connectionParametersTab";
            this.connectionParametersTab.Padding = new System.Windows.Forms.Padding(3);
            this.connectionParametersTab.Size = new System.Drawing.Size(501, 323);
            this.connectionParametersTab.TabIndex = 2;
            this.connectionParametersTab.Text = "Connection Parameters";
            this.connectionParametersTab.UseVisualStyleBackColor = true;
            // 
            // configParams
            // 
            this.configParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.configParams.Location = new System.Drawing.Point(6, 6);
            this.configParams.Name = "configParams";
            this.configParams.ReadOnly = false;
            this.configParams.Size = new System.Drawing.Size(330, 319);
            this.configParams.TabIndex = 64;
            // 
            // connectionEcusTab
            // 
            this.connectionEcusTab.Controls.Add(this.ecus);
            this.connectionEcusTab.Controls.Add(this.messageFlags);
            this.connectionEcusTab.Location = new System.Drawing.Point(4, 22);
            this.connectionEcusTab.Name = "connectionEcusTab";
            this.connectionEcusTab.Padding = new System.Windows.Forms.Padding(3);
            this.connectionEcusTab.Size = new System.Drawing.Size(501, 323);
            this.connectionEcusTab.TabIndex = 1;
            this.connectionEcusTab.Text = "Ecus & Flags";
            this.connectionEcusTab.UseVisualStyleBackColor = true;
            // 
            // ecus
            // 
            this.ecus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ecus.Location = new System.Drawing.Point(6, 6);
            this.ecus.Name = "ecus";
            this.ecus.Size = new System.Drawing.Size(191, 319);
            this.ecus.TabIndex = 66;
            // 
            // messageFlags
            // 
            this.messageFlags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.messageFlags.Location = new System.Drawing.Point(203, 6);
            this.messageFlags.Name = "messageFlags";
            this.messageFlags.Size = new System.Drawing.Size(201, 319);
            this.messageFlags.TabIndex = 61;
            // 
            // connectionProgressTab
            // 
            this.connectionProgressTab.Controls.Add(this.label7);
            this.connectionProgressTab.Controls.Add(this.protocolNameTB);
            this.connectionProgressTab.Controls.Add(this.label4);
            this.connectionProgressTab.Controls.Add(this.progressBar1);
            this.connectionProgressTab.Location = new System.Drawing.Point(4, 22);
            this.connectionProgressTab.Name = "connectionProgressTab";
            this.connectionProgressTab.Padding = new System.Windows.Forms.Padding(3);
            this.connectionProgressTab.Size = new System.Drawing.Size(501, 323);
            this.connectionProgressTab.TabIndex = 3;
            this.connectionProgressTab.Text = "Progress";
            this.connectionProgressTab.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 45);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(93, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Detected Protocol";
            // 
            // protocolNameTB
            // 
            this.protocolNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.protocolNameTB.Location = new System.Drawing.Point(6, 61);
            this.protocolNameTB.Name = "protocolNameTB";
            this.protocolNameTB.ReadOnly = true;
            this.protocolNameTB.Size = new System.Drawing.Size(489, 20);
            this.protocolNameTB.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Initialization";
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(6, 19);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(489, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // rawCanTab
            // 
            this.rawCanTab.Controls.Add(this.label6);
            this.rawCanTab.Controls.Add(this.canSpeedCB);
            this.rawCanTab.Controls.Add(this.label5);
            this.rawCanTab.Controls.Add(this.channelNumberCB);
            this.rawCanTab.Location = new System.Drawing.Point(4, 22);
            this.rawCanTab.Name = "rawCanTab";
            this.rawCanTab.Padding = new System.Windows.Forms.Padding(3);
            this.rawCanTab.Size = new System.Drawing.Size(501, 323);
            this.rawCanTab.TabIndex = 4;
            this.rawCanTab.Text = "Raw CAN";
            this.rawCanTab.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 44);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(95, 13);
            this.label6.TabIndex = 66;
            this.label6.Text = "CAN Speed (kbps)";
            // 
            // canSpeedCB
            // 
            this.canSpeedCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.canSpeedCB.FormattingEnabled = true;
            this.canSpeedCB.Location = new System.Drawing.Point(6, 60);
            this.canSpeedCB.Name = "canSpeedCB";
            this.canSpeedCB.Size = new System.Drawing.Size(108, 21);
            this.canSpeedCB.TabIndex = 65;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(86, 13);
            this.label5.TabIndex = 64;
            this.label5.Text = "Channel Number";
            // 
            // channelNumberCB
            // 
            this.channelNumberCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channelNumberCB.FormattingEnabled = true;
            this.channelNumberCB.Location = new System.Drawing.Point(6, 19);
            this.channelNumberCB.Name = "channelNumberCB";
            this.channelNumberCB.Size = new System.Drawing.Size(89, 21);
            this.channelNumberCB.TabIndex = 63;
            // 
            // titleTextbox
            // 
            this.titleTextbox.Location = new System.Drawing.Point(3, 22);
            this.titleTextbox.Name = "titleTextbox";
            this.titleTextbox.ReadOnly = true;
            this.titleTextbox.Size = new System.Drawing.Size(509, 20);
            this.titleTextbox.TabIndex = 73;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(3, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(66, 16);
            this.label9.TabIndex = 75;
            this.label9.Text = "Protocol";
            // 
            // probePidsButton
            // 
            this.probePidsButton.Enabled = false;
            this.probePidsButton.Image = global::UserInterface.Properties.Resources.eye;
            this.probePidsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.probePidsButton.Location = new System.Drawing.Point(518, 203);
            this.probePidsButton.Name = "probePidsButton";
            this.probePidsButton.Size = new System.Drawing.Size(152, 23);
            this.probePidsButton.TabIndex = 76;
            this.probePidsButton.Text = "Probe PIDs";
            this.probePidsButton.UseVisualStyleBackColor = true;
            this.probePidsButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // obdButton
            // 
            this.obdButton.Enabled = false;
            this.obdButton.Image = global::UserInterface.Properties.Resources.car;
            this.obdButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.obdButton.Location = new System.Drawing.Point(518, 145);
            this.obdButton.Name = "obdButton";
            this.obdButton.Size = new System.Drawing.Size(152, 23);
            this.obdButton.TabIndex = 74;
            this.obdButton.Text = "OBD-II";
            this.obdButton.UseVisualStyleBackColor = true;
            this.obdButton.Click += new System.EventHandler(this.obdButton_Click);
            // 
            // disconnectBT
            // 
            this.disconnectBT.Enabled = false;
            this.disconnectBT.Image = global::UserInterface.Properties.Resources.application_delete;
            this.disconnectBT.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.disconnectBT.Location = new System.Drawing.Point(518, 87);
            this.disconnectBT.Name = "disconnectBT";
            this.disconnectBT.Size = new System.Drawing.Size(152, 23);
            this.disconnectBT.TabIndex = 63;
            this.disconnectBT.Text = "Disconnect";
            this.disconnectBT.UseVisualStyleBackColor = true;
            this.disconnectBT.Click += new System.EventHandler(this.disconnectBT_Click);
            // 
            // connectBT
            // 
            this.connectBT.Image = global::UserInterface.Properties.Resources.application_go;
            this.connectBT.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.connectBT.Location = new System.Drawing.Point(518, 58);
            this.connectBT.Name = "connectBT";
            this.connectBT.Size = new System.Drawing.Size(152, 23);
            this.connectBT.TabIndex = 62;
            this.connectBT.Text = "Connect";
            this.connectBT.UseVisualStyleBackColor = true;
            this.connectBT.Click += new System.EventHandler(this.connectBT_Click);
            // 
            // gaugesButton
            // 
            this.gaugesButton.Enabled = false;
            this.gaugesButton.Image = global::UserInterface.Properties.Resources.cd;
            this.gaugesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.gaugesButton.Location = new System.Drawing.Point(518, 174);
            this.gaugesButton.Name = "gaugesButton";
            this.gaugesButton.Size = new System.Drawing.Size(152, 23);
            this.gaugesButton.TabIndex = 68;
            this.gaugesButton.Text = "Gauges";
            this.gaugesButton.UseVisualStyleBackColor = true;
            this.gaugesButton.Click += new System.EventHandler(this.gaugesButton_Click);
            // 
            // enableVolvoCANButton
            // 
            this.enableVolvoCANButton.Enabled = false;
            this.enableVolvoCANButton.Image = global::UserInterface.Properties.Resources.attach;
            this.enableVolvoCANButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.enableVolvoCANButton.Location = new System.Drawing.Point(518, 253);
            this.enableVolvoCANButton.Name = "enableVolvoCANButton";
            this.enableVolvoCANButton.Size = new System.Drawing.Size(152, 23);
            this.enableVolvoCANButton.TabIndex = 67;
            this.enableVolvoCANButton.Text = "Enable Volvo CAN";
            this.enableVolvoCANButton.UseVisualStyleBackColor = true;
            this.enableVolvoCANButton.Visible = false;
            this.enableVolvoCANButton.Click += new System.EventHandler(this.enableVolvoCAN_Click);
            // 
            // closeTabButton
            // 
            this.closeTabButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.closeTabButton.Image = global::UserInterface.Properties.Resources.cog_delete;
            this.closeTabButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.closeTabButton.Location = new System.Drawing.Point(518, 3);
            this.closeTabButton.Name = "closeTabButton";
            this.closeTabButton.Size = new System.Drawing.Size(152, 23);
            this.closeTabButton.TabIndex = 66;
            this.closeTabButton.Text = "Close";
            this.closeTabButton.UseVisualStyleBackColor = false;
            this.closeTabButton.Click += new System.EventHandler(this.closeTabButton_Click);
            // 
            // rawCanButton
            // 
            this.rawCanButton.Enabled = false;
            this.rawCanButton.Image = global::UserInterface.Properties.Resources.tag_orange;
            this.rawCanButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rawCanButton.Location = new System.Drawing.Point(518, 116);
            this.rawCanButton.Name = "rawCanButton";
            this.rawCanButton.Size = new System.Drawing.Size(152, 23);
            this.rawCanButton.TabIndex = 64;
            this.rawCanButton.Text = "Raw CAN";
            this.rawCanButton.UseVisualStyleBackColor = true;
            this.rawCanButton.Click += new System.EventHandler(this.rawCanButton_Click);
            // 
            // overrunsTextBox
            // 
            this.overrunsTextBox.Location = new System.Drawing.Point(574, 377);
            this.overrunsTextBox.Name = "overrunsTextBox";
            this.overrunsTextBox.ReadOnly = true;
            this.overrunsTextBox.Size = new System.Drawing.Size(96, 20);
            this.overrunsTextBox.TabIndex = 77;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(518, 380);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(50, 13);
            this.label10.TabIndex = 78;
            this.label10.Text = "Overruns";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 4000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ConnectionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label10);
            this.Controls.Add(this.overrunsTextBox);
            this.Controls.Add(this.probePidsButton);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.obdButton);
            this.Controls.Add(this.titleTextbox);
            this.Controls.Add(this.connectionTabControl);
            this.Controls.Add(this.disconnectBT);
            this.Controls.Add(this.connectBT);
            this.Controls.Add(this.gaugesButton);
            this.Controls.Add(this.enableVolvoCANButton);
            this.Controls.Add(this.closeTabButton);
            this.Controls.Add(this.rawCanButton);
            this.MinimumSize = new System.Drawing.Size(676, 400);
            this.Name = "ConnectionPanel";
            this.Size = new System.Drawing.Size(676, 400);
            this.messageOptionsGB.ResumeLayout(false);
            this.messageOptionsGB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutUD)).EndInit();
            this.connectionTabControl.ResumeLayout(false);
            this.connectionFlagsTab.ResumeLayout(false);
            this.connectionParametersTab.ResumeLayout(false);
            this.connectionEcusTab.ResumeLayout(false);
            this.connectionProgressTab.ResumeLayout(false);
            this.connectionProgressTab.PerformLayout();
            this.rawCanTab.ResumeLayout(false);
            this.rawCanTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Invoke pattern delegates

        /// <summary>
        /// The signatures match the methods they re-invoke on the UI thread; Invoke reports a
        /// mismatch as TargetParameterCountException.
        /// </summary>
        private delegate void enableButtonsFunc();
        private delegate void updateProgressFunc(int step, int total);
        private delegate bool performConnectFunc();
        private delegate void startObdUiFunc();
        private delegate void setProtocolInfoFunc(string protocolName);
        private delegate void updateOverrunIndicatorFunc();

        #endregion Invoke pattern delegates


    }
}
