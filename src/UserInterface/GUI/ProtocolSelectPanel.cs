/*
 * Shows which vehicle diagnostic protocols a pass-thru device can use, and either opens a
 * connection panel for the selected row or auto-detects a responding protocol. updateProtocols
 * builds the grid from Protocols.protocolScanOrder, the protocols the device reports, their speeds
 * and their address variants, and stores a ProtocolItemWrapper in a hidden column of each row.
 * Detection runs on a worker thread: for each row in turn it opens a PassThruConnection, sends a
 * supported-PIDs probe to chunks of ECU addresses, and waits on lockObject until
 * receiveMessageData reports a positive reply or the wait times out. Grid and control updates from
 * that thread go through Invoke. Opening a connection marks its protocol families as used and adds
 * a child tree node, and closeTab or disconnect frees them; init must run before the panel is
 * used, and setPanelTreeNode before any tree operation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Xml.Serialization;

using SharedObjects;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using SharedObjects.GUI;
using SharedObjects.DataMgmt;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol.OBD;
using SharedObjects.Api;
using SharedObjects.GUI.Popup;

using UserInterface.GUI.Objects;
using UserInterface.Properties;

using Protocol;
using DataSource.FileAccess;


using DataSource;
using UserInterface;
using UserInterface.GUI;


using ecuData = SharedObjects.Misc.XmlClass.vehicle.ecuData;

namespace UserInterface.GUI
{
    public partial class ProtocolSelectPanel : UserControl, IProtocolCallback, IEnableButtons, IModeParser
    {
        /// <summary>
        /// Most ECU entries given to one FilterHandler and probe; longer lists are split, so 20
        /// ECUs are probed as chunks of 8, 8 and 4.
        /// </summary>
        private const int ECU_CHUNK = 8;
        /// <summary>
        /// Status icons are static and shared by every instance; fixImage loads each only while it
        /// is still null, so a later init with another dataFileDir keeps the images from the first
        /// load.
        /// </summary>
        private static Image cogYellow;
        private static Image cogRed;
        private static Image cogGreen;
        private static Image cogNeutral;
        private static Image cogError;
        private static Image cogUsed;

        /// <summary>
        /// Family ids held by open connection panels. prepareConnection adds them, closeTab removes
        /// them and disconnect clears them; List.Remove drops only the first matching entry, so an
        /// id added twice needs two removals before its rows count as free again.
        /// </summary>
        private List<int> usedProtocolFamilyList = new List<int>();
        /// <summary>
        /// Rebuilt by updateProtocols from listed protocols whose families are all free; an empty
        /// list keeps newConnectionBT disabled.
        /// </summary>
        private List<Protocols> availableProtocols = new List<Protocols>();

        /// <summary>
        /// When true, updateProtocols lists every protocol in the scan order instead of only those
        /// the device reports.
        /// </summary>
        private bool allProtocols;

        /// <summary>
        /// Wrapper of the row last entered; prepareConnection builds the new panel from it.
        /// </summary>
        private ProtocolItemWrapper currentProtocolItemWrapper;

        private IPassThruDevice passThruDevice;
        private IPassThru iPassThru;

        private vehicle vehicle;
        private PanelTreeNode panelTreeNode;
        private SerialPortHandler serialPortHandler;
        private ObdCodeFileAccess compositeObd;
        private ILogging iLogging;
        private IPreferences iPreferences;
        private IMiscFunc iMiscFunc;
        private IApplicationTree applicationTree;
        private IDataSource iDataSource;

        /// <summary>
        /// gotResponse is read and written under this lock; receiveMessageData pulses it and
        /// tryProtocol waits on it.
        /// </summary>
        private object lockObject = new object();
        private bool gotResponse;
        /// <summary>
        /// Distinct source addresses of every non-null payload received during detection; cleared
        /// when a detection run starts.
        /// </summary>
        private List<uint> detectedEcus = new List<uint>();
        /// <summary>
        /// Cached once in the constructor, after InitializeComponent, and used for all row access.
        /// </summary>
        private DataGridViewRowCollection rows;
        /// <summary>
        /// Source address text given to each new ConnectionPanel; set by updateProtocolFromRow on
        /// row change, then overwritten by a successful 29-bit detection.
        /// </summary>
        private string detectedSrcAddress;
        /// <summary>
        /// Source address accepted during 29-bit detection. Zero means none has been found yet;
        /// once it is nonzero, later 29-bit rows are probed only with this address.
        /// </summary>
        private uint srcAddr;
        private bool extendedScan;
        private IHintActivator hintActivator;
        private string dataFileDir;

        /// <summary>
        /// Loads an icon only when the static slot is still null, so repeated init calls reuse the
        /// first image. A null dataFileDir falls back to
        /// DataSourceImplementation.locateDataFiles(). Backslashes in imgPath become the platform
        /// separator, so "Icons\cog.png" also resolves on Unix paths.
        /// </summary>
        private static void fixImage(ref Image img, string dataFileDir, string imgPath)
        {
            if (img == null)
            {
                string thisDataFileDir = (dataFileDir != null ? dataFileDir : DataSource.DataSourceImplementation.locateDataFiles());
                // Image.FromFile takes no backslashes under Mono.
                img = Image.FromFile((thisDataFileDir + imgPath).Replace('\\', System.IO.Path.DirectorySeparatorChar));
            }
        }

        /// <summary>
        /// The row cache and the cleared source-address box are set here; services stay null until
        /// init, so updateProtocols, detection and enableFields must not run before init.
        /// </summary>
        public ProtocolSelectPanel()
        {
            InitializeComponent();
            rows = protocolsDgv.Rows;
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            setAcceptedSrcAddrTextbox(string.Empty);
            detectedSrcAddress = string.Empty;

            toolTip1.SetToolTip(extendedScanCB, "Scans through all ECU address alternatives on ISO15765 29bit addressing.");
        }

        /// <summary>
        /// Stores every service, loads the six status icons, and then builds the grid.
        /// updateProtocols needs iPassThru, iDataSource and the icons, so the assignments and
        /// fixImage calls must come first.
        /// </summary>
        public void init(IMiscFunc iMiscFunc, ILogging iLogging, IPreferences iPreferences, IDataSource iDataSource, IPassThruDevice passThruDevice, IPassThru iPassThru, vehicle vehicle, SerialPortHandler serialPortHandler, ObdCodeFileAccess compositeObd, IHintActivator hintActivator, string dataFileDir)
        {
            this.iMiscFunc = iMiscFunc;
            this.iLogging = iLogging;
            this.iPreferences = iPreferences;
            this.iDataSource = iDataSource;
            this.passThruDevice = passThruDevice;
            this.iPassThru = iPassThru;
            this.vehicle = vehicle;
            this.serialPortHandler = serialPortHandler;
            this.compositeObd = compositeObd;
            this.hintActivator = hintActivator;
            this.dataFileDir = dataFileDir;

            fixImage(ref cogYellow, dataFileDir, @"Icons\cog_yellow.png");
            fixImage(ref cogRed, dataFileDir, @"Icons\cog_red.png");
            fixImage(ref cogGreen, dataFileDir, @"Icons\cog_green.png");
            fixImage(ref cogNeutral, dataFileDir, @"Icons\cog.png");
            fixImage(ref cogError, dataFileDir, @"Icons\cog_error.png");
            fixImage(ref cogUsed, dataFileDir, @"Icons\cog_delete.png");

            updateProtocols();
        }

        /// <summary>
        /// closeTab, disconnect and prepareConnection dereference both values, so this must be
        /// called before any of them.
        /// </summary>
        public void setPanelTreeNode(IApplicationTree applicationTree, PanelTreeNode panelTreeNode)
        {
            this.applicationTree = applicationTree;
            this.panelTreeNode = panelTreeNode;
        }

        /// <summary>
        /// Called back when a connection panel closes. The node is removed only if it is still a
        /// child, and this panel's node is selected. A non-null freeProtocol has its families
        /// removed from the used list, and the rebuilt grid then shows those rows as available
        /// again.
        /// </summary>
        public void closeTab(ConnectionPanel panel, Protocols freeProtocol, PanelTreeNode protocolNode)
        {
            if (panelTreeNode.Nodes.Contains(protocolNode))
            {
                panelTreeNode.Nodes.Remove(protocolNode);
            }
            applicationTree.selectNode(panelTreeNode);

            if (freeProtocol != null)
            {
                foreach (int i in freeProtocol.families)
                {
                    usedProtocolFamilyList.Remove(i);
                }
            }
            updateProtocols();
        }

        /// <summary>
        /// Linear search by protocol name. Several rows can share a name across speeds and address
        /// widths, so the first one is selected; if nothing matches, the selection is left
        /// unchanged.
        /// </summary>
        public void setProtocol(string protocolText)
        {
            int i = 0;
            foreach (DataGridViewRow row in rows)
            {
                DataGridViewCellCollection cells = row.Cells;
                ProtocolItemWrapper protocolItemWrapper = (ProtocolItemWrapper)cells["col_item"].Value;

                if (protocolItemWrapper.protocol.name == protocolText)
                {
                    selectRow(i);
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// The detect, extended-scan and all-protocols controls need both enable and a non-serial
        /// pass-thru. allProtocolsCB therefore ends up following detectButton rather than enable
        /// alone, and new connections also need a device and at least one available protocol.
        /// </summary>
        public void enableFields(bool enable)
        {
            protocolsDgv.Enabled = enable;
            allProtocolsCB.Enabled = enable;
            detectButton.Enabled = enable && !iPassThru.isSerial();
            extendedScanCB.Enabled = detectButton.Enabled;
            allProtocolsCB.Enabled = detectButton.Enabled;
            newConnectionBT.Enabled = (enable && passThruDevice != null && availableProtocols.Count > 0);
        }

        /// <summary>
        /// Closes every ConnectionPanel child node, then drops all nodes and used families, so the
        /// rebuilt grid shows every row with the neutral icon again.
        /// </summary>
        public void disconnect()
        {
            foreach (PanelTreeNode node in panelTreeNode.Nodes)
            {
                if (node.userControl is ConnectionPanel)
                {
                    ConnectionPanel panel = (ConnectionPanel)node.userControl;
                    panel.close();
                }
            }

            panelTreeNode.Nodes.Clear();
            usedProtocolFamilyList.Clear();
            updateProtocols();
        }

        private delegate ConnectionPanel prepareConnectionFunc();
        /// <summary>
        /// Safe to call from any thread. Off the UI thread it re-invokes itself through Invoke and
        /// returns that panel, or null if Invoke throws one of the caught exceptions. On the UI
        /// thread it creates the panel, its tree node and the family bookkeeping.
        /// </summary>
        public ConnectionPanel prepareConnection()
        {
            ConnectionPanel panel = null;

            if (InvokeRequired)
            {
                try
                {
                    panel = (ConnectionPanel)Invoke(new prepareConnectionFunc(prepareConnection));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                // Each panel gets its own connection object over the shared passThruDevice.
                IPassThruConnection passThruConnection = new DeviceApi.J2534.PassThruConnection(passThruDevice);

                // The panel takes this instance as its callback, so closing it reaches closeTab
                // with the freed protocol.
                panel = new ConnectionPanel(iLogging, vehicle, applicationTree, iMiscFunc, iPreferences, iDataSource, this, passThruConnection, currentProtocolItemWrapper, compositeObd.obdcodes, serialPortHandler, detectedSrcAddress, hintActivator, dataFileDir);
                PanelTreeNode panelTreeNode = new PanelTreeNode(currentProtocolItemWrapper.protocol.name, "cog.png", "cog_edit.png", panel);
                panel.setOwningNode(panelTreeNode);

                this.panelTreeNode.Nodes.Add(panelTreeNode);
                this.panelTreeNode.Expand();
                applicationTree.selectNode(panelTreeNode);

                // Marking families before updateProtocols makes the rebuild show rows of the same
                // family with cogUsed and leave them out of availableProtocols. The rebuild also
                // re-enters row 0, which resets currentProtocolItemWrapper.
                foreach (int i in currentProtocolItemWrapper.protocol.families)
                {
                    usedProtocolFamilyList.Add(i);
                }
                updateProtocols();
            }

            return panel;
        }

        private delegate void enableButtonsFunc();
        /// <summary>
        /// Called from detectProtocol's finally block on the worker thread and marshalled to the UI
        /// thread. It re-enables only the three detection controls; newConnectionBT and the grid
        /// keep their state.
        /// </summary>
        public void enableButtons()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new enableButtonsFunc(enableButtons));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                detectButton.Enabled = !iPassThru.isSerial();
                extendedScanCB.Enabled = detectButton.Enabled;
                allProtocolsCB.Enabled = detectButton.Enabled;
            }
        }

        private void newConnectionBT_Click(object sender, EventArgs e)
        {
            prepareConnection();
        }

        /// <summary>
        /// Rebuilds availableProtocols and all grid rows. A protocol is listed when allProtocols is
        /// set or the device reports its id. It is available when none of its families is in use,
        /// and it gets one row per speed and address variant. Button states are then derived from
        /// the new rows.
        /// </summary>
        private void updateProtocols()
        {
            availableProtocols.Clear();
            rows.Clear();

            if (iPassThru != null)
            {
                Protocols[] deviceProtocolArr = iPassThru.getProtocols();
                // Row order follows protocolScanOrder, and detectProtocol probes rows in this same
                // order.
                for (int i = 0; i < Protocols.protocolScanOrder.Length; i++)
                {
                    Protocols currentProtocol = Protocols.getProtocolById(Protocols.protocolScanOrder[i]);
                    bool valid = allProtocols;

                    if (!valid)
                    {
                        // check if protocol is supported by device.
                        foreach (Protocols p in deviceProtocolArr)
                        {
                            if (p.id == Protocols.protocolScanOrder[i])
                            {
                                valid = true;
                                break;
                            }
                        }
                    }

                    if (valid)
                    {
                        // A protocol with a used family is still listed, but addRow gives it the
                        // cogUsed icon and it is not added to availableProtocols.
                        bool usedFamily = false;
                        foreach (int protocolId in currentProtocol.families)
                        {
                            if (usedProtocolFamilyList.Contains(protocolId))
                            {
                                usedFamily = true;
                                break;
                            }
                        }

                        if (!usedFamily)
                        {
                            availableProtocols.Add(currentProtocol);
                        }

                        List<commspeed> speedList = getSpeedsForProtocol(currentProtocol);
                        if (speedList != null && speedList.Count > 0)
                        {
                            // Reverses the fresh list from getSpeedsForProtocol, so rows show
                            // speeds in the reverse of iDataSource.commspeeds order without
                            // reordering the source.
                            speedList.Reverse();

                            // Rows are the product of speeds and address variants: two speeds and
                            // address data for 11 and 29 bits give four rows, such as "name /
                            // speedA / 11 bits".
                            foreach (commspeed speed in speedList)
                            {
                                if (currentProtocol.addressDataList != null && currentProtocol.addressDataList.Count > 0)
                                {
                                    foreach (Protocols.AddressData addressData in currentProtocol.addressDataList)
                                    {
                                        string nameData = currentProtocol.name + " / " + speed.name + " / " + addressData.bits + " bits";
                                        addRow(currentProtocol, usedFamily, speed, addressData, nameData);
                                    }
                                }
                                else
                                {
                                    string nameData = currentProtocol.name + " / " + speed.name;
                                    addRow(currentProtocol, usedFamily, speed, null, nameData);
                                }
                            }
                        }
                        else
                        {
                            // Protocols with no matching speed get a single row whose wrapper has
                            // no speed and no address data.
                            string nameData = currentProtocol.name;
                            addRow(currentProtocol, usedFamily, null, null, nameData);
                        }
                    }
                }
            }

            // Detection needs at least two rows and a non-serial pass-thru; the other two
            // detection controls follow the detect button.
            newConnectionBT.Enabled = (passThruDevice != null && availableProtocols.Count > 0);
            detectButton.Enabled = (rows.Count > 1 && !iPassThru.isSerial());
            extendedScanCB.Enabled = detectButton.Enabled;
            allProtocolsCB.Enabled = detectButton.Enabled;

            // The old wrappers were discarded with the rows, so the current selection state is
            // taken again from the first row.
            if (rows.Count > 0)
            {
                updateProtocolFromRow(0);
            }
        }

        /// <summary>
        /// The wrapper stored in the hidden col_item cell is what setProtocol, detection and row
        /// selection read back. The status column starts with either the neutral or the used icon.
        /// </summary>
        private void addRow(Protocols currentProtocol, bool usedFamily, commspeed speed, Protocols.AddressData addr, string nameData)
        {
            int i = rows.Add();
            DataGridViewRow row = rows[i];
            DataGridViewCellCollection cells = row.Cells;

            cells["col_protocol"].Value = nameData;
            cells["col_item"].Value = new ProtocolItemWrapper(currentProtocol, speed, addr);
            if (!usedFamily)
            {
                cells["col_status"].Value = cogNeutral;
            }
            else
            {
                cells["col_status"].Value = cogUsed;
            }
        }

        /// <summary>
        /// Acts only while the checkbox has focus, so changes to Checked made from code do not
        /// rebuild the list.
        /// </summary>
        private void allProtocolsCB_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb.Focused)
            {
                allProtocols = cb.Checked;
                updateProtocols();
            }
        }

        /// <summary>
        /// The row-count check repeats the enable rule of updateProtocols. Controls are disabled
        /// before the thread starts and come back through enableButtons when detection ends. A
        /// Thread created this way is a foreground thread, so it keeps the process alive until
        /// detection finishes.
        /// </summary>
        private void detectButton_Click(object sender, EventArgs e)
        {
            if (rows.Count > 1)
            {
                detectButton.Enabled = false;
                extendedScanCB.Enabled = detectButton.Enabled;
                allProtocolsCB.Enabled = detectButton.Enabled;
                Thread thread = new Thread(new ThreadStart(detectThread));
                thread.Start();
            }
        }

        private void detectThread()
        {
            detectProtocol();
        }

        private delegate void logInfoFunc(DataGridViewCellCollection cells, ProtocolItemWrapper protocolItemWrapper);
        private delegate ProtocolItemWrapper getProtocolItemWrapperFunc(DataGridViewCellCollection cells);
        private delegate DataGridViewCellCollection getRowCellsFunc(int i);




        /// <summary>
        /// Both outputs default to false and 0. They are set only when the row has address data
        /// with a base source address, so a 29-bit variant without baseSourceAddress is treated as
        /// non-29-bit and probed through tryOtherProtocol.
        /// </summary>
        private static void getProtocolBaseInfo(ProtocolItemWrapper protocolItemWrapper, out bool is29bit, out uint currentSourceAddress)
        {
            is29bit = false;
            currentSourceAddress = 0;

            if (protocolItemWrapper.addressData != null)
            {
                if (protocolItemWrapper.addressData.baseSourceAddress != null)
                {
                    currentSourceAddress = Utils.hexParse(protocolItemWrapper.addressData.baseSourceAddress);
                    is29bit = (protocolItemWrapper.addressData.bits == 29);
                }
            }
        }

        /// <summary>
        /// Probes rows in grid order until one answers (detectSuccess) or a probe throws a general
        /// exception (failure). Each row gets a fresh connection that is always disconnected
        /// afterwards, and is then marked green, error or red. When a serial port handler is
        /// present, no probing happens and true is returned.
        /// </summary>
        public bool detectProtocol()
        {
            bool detectSuccess = false;
            if (serialPortHandler == null)
            {
                ProtocolItemWrapper matchedProtocol = null;
                detectedEcus.Clear();

                try
                {
                    // Clears earlier results on every row; setRowImage only changes rows whose
                    // protocol can be detected.
                    setImageRows(cogNeutral);
                    setAcceptedSrcAddrTextbox(string.Empty);
                    // Resets the accepted 29-bit source address so that this run finds it again
                    // instead of reusing one from an earlier run.
                    srcAddr = 0;
                    bool failure = false;

                    for (int i = 0; i < rows.Count && !detectSuccess && !failure; i++)
                    {
                        setRowImage(i, cogYellow);

                        // Cell access and wrapper reads are marshalled because this method runs on
                        // the detection thread.
                        DataGridViewCellCollection cells = getRowCells(i);

                        ProtocolItemWrapper protocolItemWrapper = getProtocolItemWrapper(cells);
                        logInfo(cells, protocolItemWrapper);

                        bool is29bit;
                        uint currentSourceAddress;
                        getProtocolBaseInfo(protocolItemWrapper, out is29bit, out currentSourceAddress);

                        List<ecuData> ecus = getProbeEcus(protocolItemWrapper, is29bit);

                        IPassThruConnection passThruConnection = new DeviceApi.J2534.PassThruConnection(passThruDevice);

                        try
                        {
                            // A connect error skips probing; with neither success nor failure set,
                            // the outcome step below then shows the red icon for the row.
                            PassThruConstants.resultCode conStat = performConnect(protocolItemWrapper, passThruConnection);
                            if (conStat == PassThruConstants.resultCode.STATUS_NOERROR)
                            {
                                int timeout = protocolItemWrapper.protocol.timeout;
                                MessageHandler messageHandler = new MessageHandler(iLogging, timeout, passThruConnection, protocolItemWrapper.protocol);

                                if (is29bit)
                                {
                                    try29bitProtocol(ref detectSuccess, ref matchedProtocol, ref failure, i, protocolItemWrapper, is29bit, ecus, passThruConnection, messageHandler);
                                }
                                else
                                {
                                    tryOtherProtocol(ref detectSuccess, ref matchedProtocol, ref failure, i, protocolItemWrapper, is29bit, currentSourceAddress, ecus, passThruConnection, messageHandler);
                                }
                            }
                            else
                            {
                                setRowImage(i, cogUsed);
                            }
                        }
                        catch (Exception exc)
                        {
                            // Exceptions from connecting or probing are logged and leave failure
                            // unset, so the loop goes on to the next row.
                            iLogging.appendText(exc.GetType() + "\r\n" + exc.Message + "\r\n" + exc.StackTrace + "\r\n");
                            setRowImage(i, cogError);
                        }
                        finally
                        {
                            // Disconnect runs whether the connect or probe succeeded or threw, so
                            // the next row can open its own connection on the device.
                            PassThruConstants.resultCode retStat = passThruConnection.Gl_PassThruDisconnect();
                            iLogging.errTestConnection(passThruConnection, retStat);
                        }

                        if (detectSuccess)
                        {
                            setRowImage(i, cogGreen);
                        }
                        else if (failure)
                        {
                            setRowImage(i, cogError);
                        }
                        else
                        {
                            setRowImage(i, cogRed);
                        }
                    }
                }
                catch (Exception exc)
                {
                    iLogging.appendText(exc.Message + "\r\n" + exc.StackTrace + "\r\n");
                }
                finally
                {
                    // Controls are re-enabled even if the loop throws.
                    enableButtons();
                }

                iLogging.appendText("detectedEcus = " + detectedEcus.Count + "\r\n");
            }
            else
            {
                detectSuccess = true;
            }

            return detectSuccess;
        }

        /// <summary>
        /// Connect flags come from the row's address data when it has any. ISO9141 and ISO14230
        /// without address data use the fixed 0x1200 flags, and all others use 0. The baud rate
        /// always comes from the row's speed.
        /// </summary>
        private static PassThruConstants.resultCode performConnect(ProtocolItemWrapper protocolItemWrapper, IPassThruConnection passThruConnection)
        {
            PassThruConstants.resultCode conStat;

            if (protocolItemWrapper.addressData != null)
            {
                conStat = passThruConnection.Gl_PassThruConnect(protocolItemWrapper.protocol.id, protocolItemWrapper.addressData.connFlags, protocolItemWrapper.commspeed.bps);
            }
            else if (protocolItemWrapper.protocol.id == Protocols.ISO9141 || protocolItemWrapper.protocol.id == Protocols.ISO14230)
            {
                conStat = passThruConnection.Gl_PassThruConnect(protocolItemWrapper.protocol.id, 0x1200u, protocolItemWrapper.commspeed.bps);
            }
            else
            {
                conStat = passThruConnection.Gl_PassThruConnect(protocolItemWrapper.protocol.id, 0, protocolItemWrapper.commspeed.bps);
            }

            return conStat;
        }

        /// <summary>
        /// When a source address has already been accepted, every ECU chunk is probed with it.
        /// Otherwise each candidate in addressData.srcAddr is tried in order over all chunks, and
        /// the first candidate that gets a reply is stored as srcAddr and shown in the textbox.
        /// </summary>
        private void try29bitProtocol(ref bool success, ref ProtocolItemWrapper matchedProtocol, ref bool failure, int i, ProtocolItemWrapper protocolItemWrapper, bool is29bit, List<ecuData> ecus, IPassThruConnection passThruConnection, MessageHandler messageHandler)
        {
            if (srcAddr != 0)
            {
                int ofs = 0;
                int ecuRemaining = ecus.Count - ofs;
                while (ecuRemaining > 0)
                {
                    if (ecuRemaining > ECU_CHUNK)
                        ecuRemaining = ECU_CHUNK;
                    ecuData[] ecuArr = ecus.GetRange(ofs, ecuRemaining).ToArray();   // creating a sub range for each probe.

                    iLogging.appendText("ECUS:");
                    foreach (ecuData ecu in ecuArr)
                    {
                        iLogging.appendText(" " + ecu.id);
                    }
                    iLogging.appendText("\r\n");

                    // The offset moves by the chunk size just taken: 20 ECUs give ranges (0,8),
                    // (8,8), (16,4), after which ecuRemaining is 0.
                    ofs += ecuRemaining;
                    ecuRemaining = ecus.Count - ofs;

                    if (ecuArr.Length > 0)
                    {
                        tryProtocol(ref success, ref matchedProtocol, ecuArr, ref failure, i, protocolItemWrapper, passThruConnection, srcAddr, is29bit, messageHandler);
                    }

                    if (failure)
                        break;
                }
            }
            else
            {
                foreach (uint addr in protocolItemWrapper.addressData.srcAddr)
                {
                    int ofs = 0;
                    int ecuRemaining = ecus.Count - ofs;
                    while (ecuRemaining > 0 && !failure)
                    {
                        if (ecuRemaining > ECU_CHUNK)
                            ecuRemaining = ECU_CHUNK;
                        ecuData[] ecuArr = ecus.GetRange(ofs, ecuRemaining).ToArray();   // creating a sub range for each probe.

                        iLogging.appendText("ECUS:");
                        foreach (ecuData ecu in ecuArr)
                        {
                            iLogging.appendText(" " + ecu.id);
                        }
                        iLogging.appendText("\r\n");

                        ofs += ecuRemaining;
                        ecuRemaining = ecus.Count - ofs;

                        if (ecuArr.Length > 0)
                        {
                            tryProtocol(ref success, ref matchedProtocol, ecuArr, ref failure, i, protocolItemWrapper, passThruConnection, addr, is29bit, messageHandler);
                            // After a success the remaining chunks for this candidate are still
                            // probed; the srcAddr == 0 check keeps the first accepted address.
                            // This runs after tryProtocol's selectRow, so it also replaces the
                            // default address that the row change set.
                            if (success && srcAddr == 0)
                            {
                                srcAddr = addr;
                                // "x2" pads to at least two hex digits: 0xf1 gives "0xf1" and 0x5
                                // gives "0x05".
                                detectedSrcAddress = "0x" + addr.ToString("x2");
                                setAcceptedSrcAddrTextbox(detectedSrcAddress);
                            }
                        }
                    }

                    // Stops trying further candidate addresses once any chunk has answered.
                    if (success)
                        break;
                }
            }
        }

        /// <summary>
        /// Probes every ECU chunk with the fixed source address from getProtocolBaseInfo, stopping
        /// only on failure. A reply does not end the loop, and the success flag stays set once a
        /// chunk matches.
        /// </summary>
        private void tryOtherProtocol(ref bool success, ref ProtocolItemWrapper matchedProtocol, ref bool failure, int i, ProtocolItemWrapper protocolItemWrapper, bool is29bit, uint currentSourceAddress, List<ecuData> ecus, IPassThruConnection passThruConnection, MessageHandler messageHandler)
        {
            int ofs = 0;
            int ecuRemaining = ecus.Count - ofs;
            while (ecuRemaining > 0 && !failure)
            {
                if (ecuRemaining > ECU_CHUNK)
                    ecuRemaining = ECU_CHUNK;
                ecuData[] ecuArr = ecus.GetRange(ofs, ecuRemaining).ToArray();   // creating a sub range for each probe.

                iLogging.appendText("ECUS:");
                foreach (ecuData ecu in ecuArr)
                {
                    iLogging.appendText(" " + ecu.id);
                }
                iLogging.appendText("\r\n");

                ofs += ecuRemaining;
                ecuRemaining = ecus.Count - ofs;

                if (ecuArr.Length > 0)
                {
                    tryProtocol(ref success, ref matchedProtocol, ecuArr, ref failure, i, protocolItemWrapper, passThruConnection, currentSourceAddress, is29bit, messageHandler);
                }
            }
        }

        /// <summary>
        /// Extended scan replaces the ECU list only for 29-bit rows: 256 ids from 0x00 to 0xff,
        /// probed as 32 chunks of 8.
        /// </summary>
        private List<ecuData> getProbeEcus(ProtocolItemWrapper protocolItemWrapper, bool is29bit)
        {
            List<ecuData> ecus;
            if (is29bit && extendedScan)
            {
                ecus = new List<ecuData>();
                for (int ii = 0; ii < 0x100; ii++)
                {
                    ecuData ecu = new ecuData();
                    ecu.id = "0x" + ii.ToString("x2");
                    ecu.name = string.Empty;
                    ecus.Add(ecu);
                }
            }
            else
            {
                ecus = getProbeEcus(protocolItemWrapper);
            }

            return ecus;
        }

        /// <summary>
        /// ISO15765 with 11-bit addressing probes ids 0x00 to 0x07, one chunk. Other protocols
        /// probe the vehicle's ECUs followed by Protocols.genericAddressList, and duplicates are
        /// not removed.
        /// </summary>
        private List<ecuData> getProbeEcus(ProtocolItemWrapper protocolItemWrapper)
        {
            List<ecuData> ecuList = new List<ecuData>();
            if (protocolItemWrapper.protocol.id == Protocols.ISO15765 && protocolItemWrapper.addressData.bits == 11)
            {
                for (int ii = 0; ii < 8; ii++)
                {
                    ecuData ecu = new ecuData();
                    ecu.id = "0x" + ii.ToString("x2");
                    ecu.name = string.Empty;
                    ecuList.Add(ecu);
                }
            }
            else
            {
                if (vehicle.ecus != null && vehicle.ecus.Count > 0)
                {
                    // Copying into a new list keeps the generic addresses appended below out of
                    // vehicle.ecus itself.
                    ecuList = new List<ecuData>(vehicle.ecus);
                }

                foreach (uint ecuHex in Protocols.genericAddressList)
                {
                    ecuData ecu = new ecuData();
                    ecu.id = "0x" + ecuHex.ToString("x2");
                    ecu.name = string.Empty;
                    ecuList.Add(ecu);
                }
            }

            return ecuList;
        }

        private delegate void setAcceptedSrcAddrTextboxFunc(string detectedSrcAddress);
        /// <summary>
        /// Checks the textbox's own InvokeRequired, and from the detection thread marshals the text
        /// through the panel's Invoke.
        /// </summary>
        private void setAcceptedSrcAddrTextbox(string detectedSrcAddress)
        {
            if (acceptedSrcAddrTB.InvokeRequired)
            {
                try
                {
                    setAcceptedSrcAddrTextboxFunc func = setAcceptedSrcAddrTextbox;
                    Invoke(func, new object[] { detectedSrcAddress });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                acceptedSrcAddrTB.Text = detectedSrcAddress;
            }
        }

        /// <summary>
        /// Builds a protocol handler for the row and registers this panel as its mode parser so
        /// replies reach receiveMessageData. It then installs filters for the ECU chunk, sends one
        /// supported-PIDs probe and waits for a reply. On a reply the row is selected and success
        /// is set. Filters, the message thread and the handler are torn down in finally blocks
        /// whatever the outcome.
        /// </summary>
        private void tryProtocol(ref bool success, ref ProtocolItemWrapper matchedProtocol, ecuData[] ecuArr, ref bool failure, int i, ProtocolItemWrapper protocolItemWrapper, IPassThruConnection passThruConnection, uint currentSourceAddress, bool is29bit, MessageHandler messageHandler)
        {
            IProtocolHandler protocolHandler = getProtocolHandler(protocolItemWrapper, currentSourceAddress, is29bit, messageHandler);

            if (protocolHandler != null)
            {
                protocolHandler.addModeParser(this);
                try
                {
                    // Probing is skipped for protocol ids of 0 or below; the handler is still
                    // stopped by the outer finally.
                    if (protocolItemWrapper.protocol.id > 0)
                    {
                        uint requestCanId;
                        if (is29bit)
                        {
                            requestCanId = (uint)TxId.OBD_CAN_29_FUNCTIONAL;
                        }
                        else
                        {
                            requestCanId = (uint)TxId.OBD_CAN_11_FUNCTIONAL;
                        }

                        FilterHandler filterHandler = null;

                        try
                        {
                            filterHandler = new FilterHandler(iLogging, passThruConnection, protocolHandler, ecuArr, requestCanId, protocolItemWrapper);

                            messageHandler.startThread();
                            protocolHandler.init(0);

                            // Cleared before sending so that a reply from an earlier chunk or row
                            // cannot count for this probe.
                            gotResponse = false;

                            // Uses the handler's own srcAddr, the address it was created with,
                            // rather than the parameter directly.
                            sendProbeMessage(protocolHandler.srcAddr, is29bit, protocolHandler);

                            lock (lockObject)
                            {
                                // Testing gotResponse under the lock before waiting avoids missing
                                // a pulse that arrived between the send and taking the lock. The
                                // wait is twice the protocol timeout in milliseconds, so a timeout
                                // of 500 waits up to 1000 ms.
                                if (!gotResponse)
                                {
                                    if (!Monitor.Wait(lockObject, (int)protocolHandler.protocol.timeout * 2))
                                    {
                                        if (gotResponse)
                                        {
                                            iLogging.appendTextLn("ProtocolSelectPanel.tryProtocol(): Timeout with data present.");
                                        }
                                    }
                                }
                            }
                            // Null when no positive reply arrived in time.
                            matchedProtocol = handlePossibleResponse(protocolItemWrapper);

                            if (matchedProtocol != null && matchedProtocol.protocol != null)
                            {
                                iLogging.appendText("Matched Protocol = '" + matchedProtocol.protocol.name + "'\r\n");
                                selectRow(i);
                                success = true;
                            }
                        }
                        catch (ProtocolInitException pie)
                        {
                            // A handler init failure only skips this chunk. Any other exception
                            // sets failure, which stops the chunk loops and the whole detection
                            // run.
                            iLogging.appendText(pie.Message + "\r\n");
                        }
                        catch (Exception exc)
                        {
                            iLogging.appendText(exc.Message + "\r\n");
                            failure = true;
                        }
                        finally
                        {
                            messageHandler.stopThread();
                            if (filterHandler != null)
                            {
                                filterHandler.removeAllFilters();
                            }
                        }
                    }
                }
                finally
                {
                    protocolHandler.removeModeParser(this);
                    protocolHandler.stopProtocol();
                }
            }
        }

        private delegate void setRowImageFunc(int i, Image img);
        private delegate void setStatusImageFunc(DataGridViewCellCollection cells, Image img);
        private delegate void selectRowFunc(int i);

        /// <summary>
        /// Selecting a row and setting CurrentCell makes it the current row, and a row change
        /// raises RowEnter. That updates currentProtocolItemWrapper and detectedSrcAddress, so a
        /// successful detection prepares the next new connection.
        /// </summary>
        private void selectRow(int i)
        {
            if (InvokeRequired)
            {
                try
                {
                    selectRowFunc func = selectRow;
                    Invoke(func, new object[] { i });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                protocolsDgv.ClearSelection();
                protocolsDgv.Rows[i].Selected = true;
                protocolsDgv.CurrentCell = protocolsDgv[0, i];
            }
        }

        /// <summary>
        /// Turns the shared gotResponse flag into the row's wrapper, or null when no reply was
        /// seen.
        /// </summary>
        private ProtocolItemWrapper handlePossibleResponse(ProtocolItemWrapper protocolItemWrapper)
        {
            ProtocolItemWrapper matchedProtocol = null;
            if (gotResponse)
            {
                matchedProtocol = protocolItemWrapper;
            }

            return matchedProtocol;
        }

        /// <summary>
        /// Both branches send the same supported-PIDs request to a functional id. Only 29-bit
        /// addressing passes the source address; 11-bit and non-CAN probes pass 0.
        /// </summary>
        private void sendProbeMessage(uint currentSourceAddress, bool is29bit, IProtocolHandler protocolHandler)
        {
            iLogging.appendText("is29bit=" + is29bit + "\r\n");
            if (is29bit)
            {
                protocolHandler.sendProbeMessage(currentSourceAddress, (int)TxId.OBD_CAN_29_FUNCTIONAL, TxMsg.GET_SUPPORTED_PIDS);
            }
            else
            {
                protocolHandler.sendProbeMessage(0, (int)TxId.OBD_CAN_11_FUNCTIONAL, TxMsg.GET_SUPPORTED_PIDS);
            }
        }

        /// <summary>
        /// ISO9141 and ISO14230 share one handler type, and only ISO15765 receives the 29-bit flag.
        /// Any other protocol id yields null, which tryProtocol treats as nothing to probe.
        /// </summary>
        private IProtocolHandler getProtocolHandler(ProtocolItemWrapper protocolItemWrapper, uint currentSourceAddress, bool is29bit, MessageHandler messageHandler)
        {
            IProtocolHandler protocolHandler;
            switch (protocolItemWrapper.protocol.id)
            {
                case Protocols.J1850VPW:
                case Protocols.J1850PWM:
                    protocolHandler = new Protocol_J1850(iLogging, protocolItemWrapper.protocol, messageHandler, currentSourceAddress, true, this);
                    break;
                case Protocols.ISO9141:
                case Protocols.ISO14230:
                    protocolHandler = new Protocol_ISO14230(iLogging, protocolItemWrapper.protocol, messageHandler, currentSourceAddress, false, this);
                    break;
                case Protocols.ISO15765:
                    protocolHandler = new Protocol_ISO15765(iLogging, protocolItemWrapper.protocol, messageHandler, currentSourceAddress, false, is29bit, this);
                    break;
                default:
                    protocolHandler = null;
                    break;
            }

            return protocolHandler;
        }

        /// <summary>
        /// From the detection thread this only marshals the call to the UI thread, and on the UI
        /// thread it performs no further work.
        /// </summary>
        private void logInfo(DataGridViewCellCollection cells, ProtocolItemWrapper protocolItemWrapper)
        {
            if (InvokeRequired)
            {
                try
                {
                    logInfoFunc func = logInfo;
                    Invoke(func, new object[] { cells, protocolItemWrapper });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Reads the wrapper stored by addRow. From another thread it returns null if Invoke throws
        /// one of the caught exceptions.
        /// </summary>
        private ProtocolItemWrapper getProtocolItemWrapper(DataGridViewCellCollection cells)
        {
            ProtocolItemWrapper protocolItemWrapper = null;
            if (InvokeRequired)
            {
                try
                {
                    getProtocolItemWrapperFunc func = getProtocolItemWrapper;
                    protocolItemWrapper = (ProtocolItemWrapper)Invoke(func, new object[] { cells });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                protocolItemWrapper = (ProtocolItemWrapper)cells["col_item"].Value;
            }

            return protocolItemWrapper;
        }

        /// <summary>
        /// Returns null from another thread when Invoke throws one of the caught exceptions, for
        /// example after the control is disposed.
        /// </summary>
        private DataGridViewCellCollection getRowCells(int i)
        {
            DataGridViewCellCollection cells = null;
            if (InvokeRequired)
            {
                try
                {
                    getRowCellsFunc func = getRowCells;
                    cells = (DataGridViewCellCollection)Invoke(func, new object[] { i });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                cells = rows[i].Cells;
            }

            return cells;
        }

        /// <summary>
        /// Each row is marshalled separately through setRowImage.
        /// </summary>
        private void setImageRows(Image img)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                setRowImage(i, img);
            }
        }

        /// <summary>
        /// Rows whose protocol cannot be detected keep their current icon, such as cogUsed, through
        /// every detection step.
        /// </summary>
        private void setRowImage(int i, Image img)
        {
            if (InvokeRequired)
            {
                try
                {
                    setRowImageFunc func = setRowImage;
                    Invoke(func, new object[] { i, img });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                DataGridViewRow row = rows[i];
                DataGridViewCellCollection cells = row.Cells;
                ProtocolItemWrapper protocolItemWrapper = (ProtocolItemWrapper)cells["col_item"].Value;

                if (protocolItemWrapper.protocol.canDetect)
                {
                    setStatusImage(cells, img);
                }
            }
        }

        /// <summary>
        /// Already on the UI thread when called from setRowImage; it marshals on its own only when
        /// called from another thread.
        /// </summary>
        private void setStatusImage(DataGridViewCellCollection cells, Image img)
        {
            if (InvokeRequired)
            {
                try
                {
                    setStatusImageFunc func = setStatusImage;
                    Invoke(func, new object[] { cells, img });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException exc)
                {
                    MessageBox.Show("Exception: " + exc.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                cells["col_status"].Value = img;
            }
        }

        /// <summary>
        /// Keeps commspeeds entries flagged for the protocol's family, in source order. ISO9141 and
        /// ISO14230 share the ISO9141 flag, and J1850VPW and J1850PWM share the J1850 flag. Any
        /// other protocol gets an empty list and so a single row without a speed.
        /// </summary>
        private List<commspeed> getSpeedsForProtocol(Protocols probeProtocol)
        {
            List<commspeed> list = new List<commspeed>();

            foreach (commspeed speed in iDataSource.commspeeds)
            {
                if (probeProtocol.id == Protocols.ISO15765)
                {
                    if (speed.validISO15765)
                    {
                        list.Add(speed);
                    }
                }
                if (probeProtocol.id == Protocols.ISO9141 || probeProtocol.id == Protocols.ISO14230)
                {
                    if (speed.validISO9141)
                    {
                        list.Add(speed);
                    }
                }
                if (probeProtocol.id == Protocols.J1850VPW || probeProtocol.id == Protocols.J1850PWM)
                {
                    if (speed.validJ1850)
                    {
                        list.Add(speed);
                    }
                }
            }

            return list;
        }

        private void protocolsDgv_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;
            updateProtocolFromRow(rowIndex);
        }

        /// <summary>
        /// Makes the entered row the base for the next new connection. The button is enabled only
        /// with a device and when the row's icon is not the shared cogUsed instance; the comparison
        /// is by reference.
        /// </summary>
        private void updateProtocolFromRow(int rowIndex)
        {
            DataGridViewRow row = rows[rowIndex];
            DataGridViewCellCollection cells = row.Cells;

            newConnectionBT.Enabled = (passThruDevice != null && !(cells["col_status"].Value == cogUsed));

            ProtocolItemWrapper protocolItemWrapper = (ProtocolItemWrapper)cells["col_item"].Value;
            currentProtocolItemWrapper = protocolItemWrapper;

            if (protocolItemWrapper != null)
            {
                if (protocolItemWrapper.addressData != null && protocolItemWrapper.addressData.srcAddr != null && protocolItemWrapper.addressData.srcAddr.Length > 0)
                {
                    // Uses the first candidate source address of the row's address data, formatted
                    // with at least two hex digits; rows without candidates use "0xf1".
                    detectedSrcAddress = "0x" + protocolItemWrapper.addressData.srcAddr[0].ToString("x2");
                }
                else
                {
                    detectedSrcAddress = "0xf1";
                }
            }
            else
            {
                currentProtocolItemWrapper = null;
                detectedSrcAddress = null;
            }
        }

        /// <summary>
        /// Read by getProbeEcus at the start of each row's probe, so a change during detection
        /// affects the rows that follow.
        /// </summary>
        private void extendedScanCB_CheckedChanged(object sender, EventArgs e)
        {
            extendedScan = extendedScanCB.Checked;
        }

        public void initFail()
        {
        }

        public void updateProgress(int progressStep, int total)
        {
        }

        /// <summary>
        /// Called by the protocol handler while this panel is registered as its mode parser. Every
        /// non-null payload adds its source address to detectedEcus once. A payload starting 0x41
        /// 0x00, the OBD-II positive reply to mode 01 PID 00 (the supported-PIDs request), sets
        /// gotResponse and wakes the waiter in tryProtocol; shorter or other payloads, such as one
        /// starting 0x7F, do not.
        /// </summary>
        public void receiveMessageData(byte[] payload, uint srcAddress, uint detectedProtocol)
        {
            if (payload != null)
            {
                if (!detectedEcus.Contains(srcAddress))
                {
                    detectedEcus.Add(srcAddress);
                }

                lock (lockObject)
                {
                    if (payload.Length >= 2)
                    {
                        if (payload[0] == 0x41 && payload[1] == 0)
                        {
                            gotResponse = true;
                            Monitor.PulseAll(lockObject);
                        }
                    }
                }
            }
        }

        public void setProtocolInfo(string protocolName)
        {
        }

        /// <summary>
        /// Detection uses only receiveMessageData from this role. If one of these members were
        /// called inside tryProtocol's inner try block, the exception would be caught as a general
        /// Exception and set failure, which ends detection.
        /// </summary>
        public void close()
        {
            throw new NotImplementedException("Not implemented, only here to conform to interface IModeParser.");
        }

        public void configureModePidDictionary()
        {
            throw new NotImplementedException("Not implemented, only here to conform to interface IModeParser.");
        }

        public void registerPanel(IDataPanel panel)
        {
            throw new NotImplementedException("Not implemented, only here to conform to interface IModeParser.");
        }

        public void unregisterPanel(IDataPanel panel)
        {
            throw new NotImplementedException("Not implemented, only here to conform to interface IModeParser.");
        }

        public IPidParser pidParser
        {
            get { throw new NotImplementedException("Not implemented, only here to conform to interface IModeParser."); }
        }

        public void setPendingRequests(IList<IRequestData> pendingModeRequests)
        {
            throw new NotImplementedException("Not implemented, only here to conform to interface IModeParser.");
        }
    }
}
