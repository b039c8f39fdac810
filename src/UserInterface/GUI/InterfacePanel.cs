/*
 * Builds the panel that opens and closes one pass-through interface and prepares the protocol
 * panel for the chosen vehicle. When it is created, it fills the serial port list, loads serial
 * settings (when the interface is serial-based), fills the vehicle list, selects the saved vehicle
 * and loads the OBD code explanations. Open (direct or on a background Quick Open thread) creates
 * a PassThruDevice and, for serial interfaces, a SerialPortHandler. It then opens the device and
 * hands the device, vehicle and combined OBD codes to protocolSelectPanel1. Close disconnects the
 * protocols and then closes the device. Settings are saved as preferences under keys that start
 * with iPassThru.code, so each interface keeps its own values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DataSource.FileAccess;
using DeviceApi.J2534;
using DeviceApi.Serial;
using Protocol;
using SharedObjects.Api;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.GUI.Popup;
using SharedObjects.Misc;
using SharedObjects.Protocol;

namespace UserInterface.GUI
{
    // ---------------------------------------------------------------------
    // CLASS:       InterfacePanel
    // ---------------------------------------------------------------------
    /// <summary>
    /// Class which manages the panel that contains the GUI controls for 
    /// operating an interface and displaying it information.  
    /// </summary>
    // ---------------------------------------------------------------------
    public partial class InterfacePanel : UserControl, ISerialPortMonitorCallback, IInterfacePanel
    {
        private SharedObjects.ILogging iLogging;        // for logging
        private IPreferences iPreferences = null;       // for preferences
        private IPassThruDevice passThruDevice = null;  // For the J2534 Passthru device
        
        private IDataSource iDataSource = null; 
        private SerialPortHandler serialPortHandler = null;

        /// <summary>
        /// Replaced in init by the serial interface's own parameter object when the interface is
        /// serial; for other interfaces this default instance stays in place.
        /// </summary>
        private ISerialPortParameters serialPortParameters = new SerialPortParameters();

        /// <summary>
        /// Set from the selected vehicle when the device opens and when the user changes the
        /// vehicle.
        /// </summary>
        private SharedObjects.Misc.XmlClass.vehicle vehicle = null;

        /// <summary>
        /// generalObd and specificObd are loaded separately, then merged into compositeObd, which
        /// is the set handed to the protocol panel.
        /// </summary>
        private ObdCodeFileAccess generalObd;
        private ObdCodeFileAccess specificObd;
        private ObdCodeFileAccess compositeObd;

        private TreeNode panelTreeNode;
        private IMiscFunc iMiscFunc;
        private IApplicationTree applicationTree;
        private IHintActivator hintActivator;
        private string dataFileDir;

        /// <summary>
        /// The interface this panel drives; its code prefixes every preference key and its
        /// isSerial() result decides which serial controls are shown.
        /// </summary>
        public IPassThru iPassThru { get; private set; }

        /// <summary>
        /// True after a successful open and false again after the Close button; read from outside
        /// through IInterfacePanel.
        /// </summary>
        public bool protocolsEnabled { get; private set; }

        public InterfacePanel(IMiscFunc iMiscFunc, IDataSource iDataSource, SharedObjects.ILogging iLogging, IPassThru iPassThru, IPreferences iPreferences, ApplicationTree applicationTree, IHintActivator hintActivator, string dataFileDir)
        {
            this.iMiscFunc = iMiscFunc;
            this.iDataSource = iDataSource;
            this.iLogging = iLogging;
            this.iPassThru = iPassThru;
            this.iPreferences = iPreferences;
            this.applicationTree = applicationTree;
            this.hintActivator = hintActivator;
            this.dataFileDir = dataFileDir;

            this.protocolsEnabled = false;

            InitializeComponent();

            // refreshSerialPortInfo must run before init, because init reads the selected port
            // from serialPortNameComboBox, which is only filled by the refresh.
            this.interfaceDescription.Text = iPassThru.name;

            this.refreshSerialPortInfo(null);
            this.init();

            this.reloadVehicles();
            this.setPreferredVehicle();
            // Loaded after the preferred vehicle is selected, so its specific code file is included.
            this.loadObdCodes();

            this.toolTip1.SetToolTip(this.quickOpenBT, "Connect to the vehicle using the default values.");
            this.toolTip1.SetToolTip(this.openBT, "Connect to the vehicle step by step allowing for manual control of the process.");
            this.toolTip1.SetToolTip(this.closeBT, "Disconnect all protocols and close the connection.");

            this.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
        }


        // ---------------------------------------------------------------------
        // METHOD:      reloadVehicles()
        // ---------------------------------------------------------------------
        /// <summary>
        /// Repopulate the vehicle choice combo box.
        /// </summary>
        // ---------------------------------------------------------------------
        public void reloadVehicles()
        {
            // The trimmed current text is kept so the same vehicle can be selected again after the
            // list is rebuilt.
            String vehicleToLookFor = this.vehicleCB.Text;
            if (vehicleToLookFor != null)
                vehicleToLookFor = vehicleToLookFor.Trim();

            this.vehicleCB.Items.Clear();

            // Vehicles without a name are skipped. openInterface, vehicleCB_SelectedIndexChanged
            // and loadObdCodes use the combo's index directly into iDataSource.vehicles, so the
            // items are expected to line up with that list.
            for (int i = 0; i < iDataSource.vehicles.Count; i++)
            {
                if (iDataSource.vehicles[i].name != null)
                    this.vehicleCB.Items.Add(iDataSource.vehicles[i].name);
            }

            // Restore our previous selected vehicle if it exists in the list
            if (vehicleToLookFor != null && vehicleToLookFor.Length > 0 && this.vehicleCB.Items.Contains(vehicleToLookFor))
                this.vehicleCB.Text = vehicleToLookFor;
            else
            {
                // Falls back to the first vehicle when the previous one is gone; an empty list
                // leaves nothing selected.
                if (vehicleCB.Items.Count > 0)
                    vehicleCB.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns every control to the closed state: the open buttons and settings fields are
        /// enabled again, and the close and device query buttons are disabled.
        /// </summary>
        public void closeDevice()
        {
            this.protocolSelectPanel1.enableFields(false);
            this.close();
            this.readVersionBT.Enabled = false;
            this.lastErrorBT.Enabled = false;
            this.openBT.Enabled = true;
            this.quickOpenBT.Enabled = true;
            this.closeBT.Enabled = false;
            this.serialPortNameComboBox.Enabled = true;
            this.serialPortSpeedComboBox.Enabled = true;
            this.serialPortDatabitsComboBox.Enabled = true;
            this.serialPortParityComboBox.Enabled = true;
            this.serialPortStopBitsComboBox.Enabled = true;
            this.defaultValuesButton.Enabled = true;
            this.vehicleCB.Enabled = true;
        }

        public void setPanelTreeNode(TreeNode panelTreeNode)
        {
            this.panelTreeNode = panelTreeNode;
            // The node is cast to PanelTreeNode, so any other TreeNode type raises
            // InvalidCastException here. openInterface and close change this node's icon to show
            // the connection state.
            this.protocolSelectPanel1.setPanelTreeNode(applicationTree, (UserInterface.GUI.Objects.PanelTreeNode)panelTreeNode);
        }

        public void refreshSerialPortInfo(String newPort)
        {
            // This may be called from a thread other than the UI thread, so the call is re-run on
            // the combo box's thread through Invoke. A thread abort is re-thrown, a parameter
            // count mismatch is shown to the user, and a disposed control is ignored.
            if (this.serialPortNameComboBox.InvokeRequired)
            {
                try
                {
                    this.serialPortNameComboBox.Invoke(new refreshSerialPortInfoFunc(this.refreshSerialPortInfo), new object[] { newPort });
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException t)
                {
                    MessageBox.Show("Exception: " + t.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                catch (System.ObjectDisposedException) { }
            }
            else
            {
                try
                {
                    // Any failure while reading or filling the ports is only logged, so the panel
                    // still builds when the port query fails.
                    refreshSerialPortInfoInt(newPort);
                }
                catch (Exception e)
                {
                    iLogging.appendText("refreshSerialPortInfoInt: " + e.Message + "\r\n");
                }
            }
        }
        
        /// <summary>
        /// Turns the selected display text back into a system port name. For example, "USB Serial
        /// (COM5)" matches COM5 through its "(COM5)" part, and a plain "COM5" matches by equality.
        /// The result is null when nothing is selected or no current port matches.
        /// </summary>
        private static String getPortName(ComboBox cb)
        {
            String portName = null;
            if (cb.SelectedItem != null)
            {
                String cbText = cb.SelectedItem.ToString();
                String[] portNames = SerialPort.GetPortNames();

                foreach (String theChar in portNames)
                {
                    if (cbText.Contains("(" + theChar + ")") || cbText.Trim().Length > 0 && cbText.Trim().Equals(theChar.Trim()))
                    {
                        portName = theChar;
                        break;
                    }
                }
            }

            return portName;
        }

        private void refreshSerialPortInfoInt(String newPort)
        {
            // Obtain serial port names.
            string[] selPortNames = System.IO.Ports.SerialPort.GetPortNames();

            List<String> comPortList = new List<String>();

            // Queries the Plug and Play entities of the device class named by the GUID, collecting
            // their captions as friendly names; captions that contain the port name in brackets
            // are later used as display text.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{4d36e978-e325-11ce-bfc1-08002be10318}'"))
            {
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    comPortList.Add(queryObj["Caption"].ToString());
                }
            }


            iLogging.appendText("newPort='" + newPort + "', this.serialPortNameComboBox.Visible=" + this.serialPortNameComboBox.Visible + "\r\n");

            String defaultSerialPortName;
            // A new port name is only accepted and saved while the port list is visible, that is,
            // for a serial interface; otherwise the saved preference chooses the default.
            if (newPort != null && this.serialPortNameComboBox.Visible)
            {
                defaultSerialPortName = newPort;
                iPreferences.setPreference(this.iPassThru.code + "_SerialPort", newPort);
            }
            else
                defaultSerialPortName = iPreferences.getPreference(this.iPassThru.code + "_SerialPort");

            // The default name is stored even when it is null or not among the current ports.
            serialPortParameters.serialPortName = defaultSerialPortName;

            int defaultSerialPortIndex = 0;

            // The port names are sorted with ComPortComparer before listing, so the combo order
            // follows that comparer and not the order the system returns.
            Array.Sort(selPortNames, new SharedObjects.Misc.Utils.ComPortComparer());

            int item = -1;
            //get first item while displaying supported types
            serialPortNameComboBox.Items.Clear();
            foreach (String s in selPortNames)
            {
                String dispName = s;
                // The display name is the first caption containing "(COMx)" for that port; ports
                // without a matching caption are shown by their bare name.
                foreach (String thisPortName in comPortList)
                {
                    if (thisPortName.Contains("(" + s + ")"))
                    {
                        dispName = thisPortName;
                        break;
                    }
                }
                serialPortNameComboBox.Items.Add(dispName);
                // A default only matches through the "(name)" form, so a port shown by its bare
                // name is never preselected this way. If several items match, the last one wins
                // because item is overwritten.
                if (defaultSerialPortName != null && defaultSerialPortName.Trim().Length > 0 && dispName.Contains("(" + defaultSerialPortName + ")"))
                {
                    iLogging.appendText("dispName='" + dispName + "', defaultSerialPortName='" + defaultSerialPortName + "'\r\n");
                    item = defaultSerialPortIndex;
                }
                defaultSerialPortIndex++;
            }
            // Without a match the first port is selected, so a serial interface always has some
            // port once any port exists.
            if (item >= 0)
            {
                serialPortNameComboBox.SelectedIndex = item;
            }
            else if (serialPortNameComboBox.Items.Count > 0)
            {
                serialPortNameComboBox.SelectedIndex = 0;
            }

            // UI control visibility
            bool isSerial = iPassThru.isSerial();
            // The visibility of textBox1 is tied to the serial state here, and init sets the other
            // serial fields' visibility again together with the Default button.
            this.textBox1.Visible = isSerial;
            this.serialPortLabel.Visible = isSerial;
            this.serialPortSpeedLabel.Visible = isSerial;
            this.serialPortDatabitsLabel.Visible = isSerial;
            this.serialPortParityLabel.Visible = isSerial;
            this.serialPortStopbitsLabel.Visible = isSerial;
            this.serialPortNameComboBox.Visible = isSerial;
            this.serialPortSpeedComboBox.Visible = isSerial;
            this.serialPortDatabitsComboBox.Visible = isSerial;
            this.serialPortParityComboBox.Visible = isSerial;
            this.serialPortStopBitsComboBox.Visible = isSerial;
        }

        private void setPreferredVehicle()
        {
            //get preferred vehicle
            int prefVehicle = iPreferences.getIntPreference(this.iPassThru.code + "_vehicle");
            // A saved index at or beyond the list size falls back to the first vehicle; for
            // example, a saved 4 with three vehicles selects index 0.
            if (vehicleCB.Items.Count > 0)
            {
                if (prefVehicle < vehicleCB.Items.Count)
                {
                    vehicleCB.SelectedIndex = prefVehicle;
                }
                else
                {
                    vehicleCB.SelectedIndex = 0;
                }
            }
        }

        private void serialPortNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Only selections made while the box has focus are saved, so values set from code
            // (such as in refreshSerialPortInfo) don't overwrite the preferences.
            if (comboBox.Focused)
            {
                // The display text is turned back into a port name; an unmatched text changes
                // neither the preference nor the parameters.
                String portName = getPortName(comboBox);
                if (portName != null)
                {
                    iPreferences.setPreference(this.iPassThru.code + "_SerialPort", portName);
                    serialPortParameters.serialPortName = portName;
                }
            }
        }

        private void serialPortSpeedComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // The items are numeric strings from the designer list, so Convert.ToInt32 turns
            // "115200" into 115200.
            if (comboBox.Focused)
            {
                String portSpeed = comboBox.SelectedItem.ToString();
                iPreferences.setPreference(this.iPassThru.code + "_SerialSpeed", portSpeed);
                serialPortParameters.serialPortSpeed = Convert.ToInt32(portSpeed);
            }
        }

        private void serialPortDatabitsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.Focused)
            {
                String theValue = comboBox.SelectedItem.ToString();
                iPreferences.setPreference(this.iPassThru.code + "_SerialDatabits", theValue);
                serialPortParameters.serialPortDatabits = Convert.ToInt32(theValue);
            }
        }

        private void serialPortParityComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.Focused)
            {
                // The parity items are Parity enum values, so ToString gives names such as "Even"
                // that Enum.Parse turns back into the same value; the stop bits handler below
                // works the same way.
                String theValue = comboBox.SelectedItem.ToString();
                iPreferences.setPreference(this.iPassThru.code + "_SerialParity", theValue);
                serialPortParameters.serialPortParity = (Parity)Enum.Parse(typeof(Parity), theValue);
            }
        }

        private void serialPortStopBitsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.Focused)
            {
                String theValue = comboBox.SelectedItem.ToString();
                iPreferences.setPreference(this.iPassThru.code + "_SerialStopbits", theValue);
                serialPortParameters.serialPortStopbits = (StopBits)Enum.Parse(typeof(StopBits), theValue);
            }
        }

        private void openBT_Click(object sender, EventArgs e)
        {
            this.openInterface();
        }

        private void quickOpenBT_Click(object sender, EventArgs e)
        {
            // The quick connect chain runs on its own thread so the UI stays responsive;
            // openInterface moves itself back to the UI thread through Invoke.
            Thread quickConnect = new Thread(this.quickConnectThreadImpl);
            quickConnect.Name = "Quick Connect";
            quickConnect.Start();
        }

        private void quickConnectThreadImpl()
        {
            // Each step runs only if the previous one succeeded: open, detect the protocol,
            // prepare a connection panel, connect, wait for initialisation, then start the OBD
            // view.
            if (this.openInterface() && this.protocolSelectPanel1.detectProtocol())
            {
                ConnectionPanel cp = this.protocolSelectPanel1.prepareConnection();

                if (cp != null && cp.performConnect() && cp.waitForInit())
                {
                    cp.startObdUi();
                }
            }
        }

        private bool openInterface()
        {
            bool res = false;
            // When called from the Quick Open thread, the work is re-run on the UI thread and its
            // bool is returned. If Invoke throws one of the caught exceptions, res stays false.
            if (this.InvokeRequired)
            {
                try
                {
                    res = (bool)this.Invoke(new openInterfaceFunc(openInterface), new object[] { });
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (TargetParameterCountException t)
                {
                    MessageBox.Show("Exception: " + t.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                catch (System.ObjectDisposedException) { }
            }
            else
            {
                // The vehicle can't change while opening; it is re-enabled below only if opening
                // failed.
                vehicleCB.Enabled = false;

                try
                {
                    // A port name that is still null is taken from the current combo selection
                    // before the serial handler is built from these parameters.
                    if (serialPortParameters.serialPortName == null)
                        serialPortParameters.serialPortName = getPortName(this.serialPortNameComboBox);

                    if (iPassThru.isSerial())
                        serialPortHandler = new SerialPortHandler(serialPortParameters);
                    else
                        serialPortHandler = null;

                    // A new device object is created on each open.
                    passThruDevice = new PassThruDevice(iLogging, iPassThru);
            
                    iLogging.appendText("Selected API '" + passThruDevice.name + "'.\r\n", 3);

                    if (this.openDevice())
                    {
                        int selectedVInd = this.vehicleCB.SelectedIndex;
                        // The vehicle is read when the open succeeds, so protocolSelectPanel1 gets
                        // the vehicle selected at that moment together with the current
                        // compositeObd.
                        this.vehicle = this.iDataSource.vehicles[selectedVInd];

                        protocolSelectPanel1.init(iMiscFunc, iLogging, iPreferences, iDataSource, passThruDevice, iPassThru, this.vehicle, serialPortHandler, this.compositeObd, this.hintActivator, this.dataFileDir);

                        this.protocolSelectPanel1.enableFields(true);
                        this.protocolsEnabled = true;
                        this.hintActivator.showHints(this);
                        protocolSelectPanel1.Focus();

                        if (this.panelTreeNode != null)
                        {
                            this.panelTreeNode.ImageKey = "connect_green.png";
                            this.panelTreeNode.SelectedImageKey = "connect_green.png";
                        }

                        res = true;
                    }

                }
                catch (Exception e)
                {
                    // Any exception during the open is reported with its stack trace, and the
                    // method then returns false.
                    MessageBox.Show("Open Failed!\r\n" + e.Message + "\r\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }

                if (!res)
                    vehicleCB.Enabled = true;

            }

            return res;
        }

        private void close()
        {
            // Protocols are disconnected before the device is closed.
            if (this.protocolSelectPanel1 != null)
                this.protocolSelectPanel1.disconnect();

            if (null != passThruDevice)
            {
                iLogging.appendText("Close API with PassThruClose().\r\n", 2);
                SharedObjects.Api.PassThruConstants.resultCode res = passThruDevice.Gl_PassThruClose();
                String errtxt;
                // passThruDevice is only cleared when the close succeeds; after a failure it is
                // kept, so a later close tries again with the same device.
                if (iLogging.errTestDevice(this.passThruDevice, res, out errtxt) == false)
                {
                    iLogging.appendText("Close res=" + res + ",  errtxt=" + errtxt + "\r\n");
                    MessageBox.Show("Close Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    iLogging.appendText("Close OK!\r\n");
                    passThruDevice = null;
                }
            }

            // The serial handler is closed but kept, and the next open replaces it.
            if (serialPortHandler != null)
                this.serialPortHandler.close();

            if (this.panelTreeNode != null)
            {
                this.panelTreeNode.ImageKey = "disconnect_yellow.png";
                this.panelTreeNode.SelectedImageKey = "disconnect_yellow.png";
            }
        }

        private bool openDevice()
        {
            bool res = false;
            if (null != passThruDevice)
            {
                iLogging.appendText("Open API with PassThruOpen().\r\n", 2);
                SharedObjects.Api.PassThruConstants.resultCode err = passThruDevice.Gl_PassThruOpen();
                String errtxt;
                // STATUS_NOERROR skips the error test; any other code is still accepted when
                // errTestDevice returns true for it.
                if (err != PassThruConstants.resultCode.STATUS_NOERROR && iLogging.errTestDevice(this.passThruDevice, err, out errtxt) == false)
                {
                    iLogging.appendText("Open res=" + err + ",  errtxt=" + errtxt + "\r\n");
                    MessageBox.Show("Open Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    iLogging.appendText("Open OK!\r\n");
                    res = true;
                    this.readVersion();
                }
            }
            if (res)
            {
                // Version and last error queries are only offered for interfaces that are not
                // serial.
                readVersionBT.Enabled = !passThruDevice.passThruInterface.isSerial();
                lastErrorBT.Enabled = !passThruDevice.passThruInterface.isSerial();
                openBT.Enabled = false;
                quickOpenBT.Enabled = false;
                closeBT.Enabled = true;
                serialPortNameComboBox.Enabled = false;
                serialPortSpeedComboBox.Enabled = false;
                serialPortDatabitsComboBox.Enabled = false;
                serialPortParityComboBox.Enabled = false;
                serialPortStopBitsComboBox.Enabled = false;
                defaultValuesButton.Enabled = false;
            }
            return res;
        }

        private void readVersion()
        {
            if (null != passThruDevice)
            {
                iLogging.appendText("Read versions with PassThruReadVersion().\r\n", 2);
                String apiVersion, dllVersion, fwVersion;
                PassThruConstants.resultCode err = passThruDevice.Gl_PassThruReadVersion(out apiVersion, out dllVersion, out fwVersion);
                String errtxt;
                // On failure the error is logged and shown and no versions are logged; the device
                // stays open.
                if (iLogging.errTestDevice(this.passThruDevice, err, out errtxt) == false)
                {
                    iLogging.appendText("ReadVersion res=" + err + ",  errtxt=" + errtxt + "\r\n");
                    MessageBox.Show("ReadVersion Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                iLogging.appendText("Read Version Api: " + apiVersion + "\r\n");
                iLogging.appendText("Read Version Dll: " + dllVersion + "\r\n");
                iLogging.appendText("Read Version Firmware: " + fwVersion + "\r\n");
            }
        }

        private void readVersionBT_Click(object sender, EventArgs e)
        {
            this.readVersion();
        }

        private void lastErrorBT_Click(object sender, EventArgs e)
        {
            if (null != passThruDevice)
            {
                iLogging.appendText("Last Device Error: " + passThruDevice.lastError + "\r\n");
            }
        }

        private void vehicleCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Only user selections are acted on; a selection made from code, such as in
            // reloadVehicles or setPreferredVehicle, saves nothing and doesn't reload the codes.
            if (comboBox.Visible && comboBox.Focused)
            {
                int selectedVInd = comboBox.SelectedIndex;
                iPreferences.setPreference(this.iPassThru.code + "_vehicle", selectedVInd.ToString());

                this.vehicle = this.iDataSource.vehicles[selectedVInd];

                // The vehicle's protocol is preselected only if it has one; otherwise the panel
                // keeps its current choice.
                if (this.vehicle.protocol != null)
                    this.protocolSelectPanel1.setProtocol(this.vehicle.protocol);

                this.loadObdCodes();
                if (this.compositeObd.obdcodes.Count == 0)
                {
                    MessageBox.Show("No OBD code explanations are loaded.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    iLogging.appendText(this.compositeObd.obdcodes.Count + " OBD Codes loaded\r\n");
                }
            }
        }

        private void loadObdCodes()
        {
            // The combined set is rebuilt from scratch each time, so codes from the previous
            // vehicle are dropped.
            compositeObd = new ObdCodeFileAccess(iLogging, true, this.dataFileDir);

            // Vehicle-specific codes are loaded only for a selected vehicle with a non-blank code
            // file, and they are added before the general "obdcodes.txt" codes.
            if (vehicleCB.SelectedIndex >= 0 && iDataSource.vehicles[vehicleCB.SelectedIndex].obdcodefile != null && iDataSource.vehicles[vehicleCB.SelectedIndex].obdcodefile.Trim().Length > 0)
            {
                specificObd = new ObdCodeFileAccess(iLogging, false, this.dataFileDir);
                specificObd.loadObdCodes(iDataSource.vehicles[vehicleCB.SelectedIndex].obdcodefile, false);
                compositeObd.addCodes(specificObd.obdcodes);
            }

            generalObd = new ObdCodeFileAccess(iLogging, false, this.dataFileDir);
            generalObd.loadObdCodes("obdcodes.txt", false);
            compositeObd.addCodes(generalObd.obdcodes);

            if (compositeObd.obdcodes.Count == 0)
            {
                MessageBox.Show("No OBD code explanations are loaded.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void init()
        {
            bool isSerial = iPassThru.isSerial();

            if (isSerial)
            {
                // Serial interfaces are expected to be SerialAtPassThru; the cast throws
                // InvalidCastException for any other type. The interface's own parameter object
                // becomes the panel's, so later changes are made to that object.
                SerialAtPassThru serialAtPassThru = (SerialAtPassThru)iPassThru;
                this.serialPortParameters = serialAtPassThru.serialPortParameters;

                // Saved preferences are laid over the interface's values, and then a port matched
                // from the combo selection replaces the port name.
                getSavedParameterData();

                //if port is specified in database, it overrides existing port
                String portName = getPortName(serialPortNameComboBox);
                if (portName != null)
                    serialPortParameters.serialPortName = portName;

                updateSerialPortDataFields();
            }

            //Control visibility
            this.serialPortLabel.Visible = isSerial;
            this.serialPortSpeedLabel.Visible = isSerial;
            this.serialPortDatabitsLabel.Visible = isSerial;
            this.serialPortParityLabel.Visible = isSerial;
            this.serialPortStopbitsLabel.Visible = isSerial;
            this.serialPortNameComboBox.Visible = isSerial;
            this.serialPortSpeedComboBox.Visible = isSerial;
            this.serialPortDatabitsComboBox.Visible = isSerial;
            this.serialPortParityComboBox.Visible = isSerial;
            this.serialPortStopBitsComboBox.Visible = isSerial;
            this.defaultValuesButton.Visible = isSerial;

            //Enabled
            this.openBT.Enabled = true;
            this.quickOpenBT.Enabled = true;
        }

        private void updateSerialPortDataFields()
        {
            // Index 3 ("9600") is the fallback speed. For example, a speed of 115200 then moves
            // the selection to index 7, while a speed not in the list leaves 9600 selected.
            serialPortSpeedComboBox.SelectedIndex = 3;
            int cbIndex = 0;
            foreach(String item in serialPortSpeedComboBox.Items)
            {
                if (Convert.ToInt32(item) == serialPortParameters.serialPortSpeed)
                {
                    serialPortSpeedComboBox.SelectedIndex = cbIndex;
                    break;
                }
                cbIndex++;
            }

            // Index 1 ("8") is the fallback data bits value when 7 or 8 isn't matched.
            serialPortDatabitsComboBox.SelectedIndex = 1;
            cbIndex = 0;
            foreach (String item in serialPortDatabitsComboBox.Items)
            {
                if (Convert.ToInt32(item) == serialPortParameters.serialPortDatabits)
                {
                    serialPortDatabitsComboBox.SelectedIndex = cbIndex;
                    break;
                }
                cbIndex++;
            }

            cbIndex = 0;
            int itemIndex = -1;
            // The parity list is filled from Enum.GetValues, adding each value at the end of the
            // items. The value equal to the current parity is selected, or the first item when
            // none matches.
            foreach (Parity value in Enum.GetValues(typeof(Parity)))
            {
                this.serialPortParityComboBox.Items.Add(value);
                if (value == this.serialPortParameters.serialPortParity)
                    itemIndex = cbIndex;
                cbIndex++;
            }
            if (itemIndex >= 0)
                this.serialPortParityComboBox.SelectedIndex = itemIndex;
            else if (serialPortParityComboBox.Items.Count > 0)
                serialPortParityComboBox.SelectedIndex = 0;

            cbIndex = 0;
            // Stop bits are listed the same way from the StopBits enum, and the value equal to the
            // current setting is selected.
            foreach (StopBits value in Enum.GetValues(typeof(StopBits)))
            {
                this.serialPortStopBitsComboBox.Items.Add(value); 
                if (value == this.serialPortParameters.serialPortStopbits)
                    itemIndex = cbIndex;
                cbIndex++;
            }
            if (itemIndex >= 0)
                this.serialPortStopBitsComboBox.SelectedIndex = itemIndex;
            else if (serialPortStopBitsComboBox.Items.Count > 0)
                serialPortStopBitsComboBox.SelectedIndex = 0;
        }

        private void getSavedParameterData()
        {
            // Numeric preferences of zero or less are ignored, so the interface's own speed and
            // data bits stay in place.
            int theValue = (int) iPreferences.getIntPreference(this.iPassThru.code + "_SerialSpeed");
            if (theValue > 0)
                serialPortParameters.serialPortSpeed = theValue;

            theValue = (int)iPreferences.getIntPreference(this.iPassThru.code + "_SerialDatabits");
            if (theValue > 0)
                serialPortParameters.serialPortDatabits = theValue;

            String theData;
            theData = iPreferences.getPreference(this.iPassThru.code + "_SerialParity");
            // A saved parity or stop bits name such as "Even" or "One" is parsed back into its
            // enum value; a missing preference leaves the current value.
            if (theData != null)
                serialPortParameters.serialPortParity = (Parity)Enum.Parse(typeof(Parity), theData);

            theData = iPreferences.getPreference(this.iPassThru.code + "_SerialStopbits");
            if (theData != null)
                serialPortParameters.serialPortStopbits = (StopBits)Enum.Parse(typeof(StopBits), theData);
        }

        private void closeBT_Click(object sender, EventArgs e)
        {
            this.closeDevice();
            // This repeats the disable already done in closeDevice, then clears protocolsEnabled
            // and refreshes the hints to match the closed state.
            this.protocolSelectPanel1.enableFields(false);
            this.protocolsEnabled = false;
            this.hintActivator.showHints(this);
        }

        private void defaultValuesButton_Click(object sender, EventArgs e)
        {
            bool isSerial = iPassThru.isSerial();

            if (isSerial)
            {
                SerialAtPassThru serialAtPassThru = (SerialAtPassThru)iPassThru;
                // The interface's parameter object is used again, the fields are updated from it,
                // and its four values are saved as preferences; the port name preference isn't
                // touched.
                this.serialPortParameters = serialAtPassThru.serialPortParameters;

                updateSerialPortDataFields();
                
                iPreferences.setPreference(this.iPassThru.code + "_SerialSpeed", this.serialPortParameters.serialPortSpeed.ToString());
                iPreferences.setPreference(this.iPassThru.code + "_SerialDatabits", this.serialPortParameters.serialPortDatabits.ToString());
                iPreferences.setPreference(this.iPassThru.code + "_SerialParity", this.serialPortParameters.serialPortParity.ToString());
                iPreferences.setPreference(this.iPassThru.code + "_SerialStopbits", this.serialPortParameters.serialPortStopbits.ToString());
            }
        }

        #region Dialogs
        /// <summary>
        /// Matches openInterface so it can be passed to Invoke when called from the Quick Open
        /// thread.
        /// </summary>
        private delegate bool openInterfaceFunc();

        /// <summary>
        /// Matches refreshSerialPortInfo so it can be passed to Invoke from a non-UI thread.
        /// </summary>
        private delegate void refreshSerialPortInfoFunc(String newPort);
        #endregion

    }

}
