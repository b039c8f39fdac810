/*
 * Keeps the application's preferences in an XML file and shows them as editable controls, while
 * exposing the current values through the IPreferences properties. The constructor loads the file
 * and copies each stored value into its property and control. The order of its steps matters,
 * because setting a control fires its change handler, and every handler writes the value back
 * through setPreference, which saves the whole file. After that, it builds the GPS port list from
 * the system's serial port names, each labelled with a matching device caption where one exists.
 * The hint engine and data source are attached after construction, so the handlers skip them while
 * they are null.
 */
using DataSource.FileAccess;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using UserInterface.GUI.Popup;

namespace UserInterface.GUI
{
    /// <summary>
    /// The properties have private setters, so their values change only in loadPreferences, the
    /// constructor and the control handlers.
    /// </summary>
    public class PreferencesPanel : UserControl, IPreferences
    {
        #region class variables
        /// <summary>
        /// Returned only through refreshIntervals. The strings are passed on as they stand.
        /// </summary>
        private static readonly string[] refreshIntervalArray = { "1:1", "1:10", "1:30", "1:60", "1:300" };

        /// <summary>
        /// Keys in the preferences dictionary. Several handlers use string literals equal to these
        /// keys instead of the constants, so renaming a key means changing those literals too.
        /// </summary>
        private const string UNITS = "units";
        private const string OBD_URI = "obdinfosite";
        private const string OBD_URI_DEFAULT = "http://www.obd-codes.com/";
        private const string DEFAULT_TIMEOUT = "default_timeout";
        /// <summary>
        /// Used when the stored timeout is missing or outside the control's range of 100..30000. It
        /// matches the designer value of the control.
        /// </summary>
        private const int DEFAULT_DEFAULT_TIMEOUT = 1000;
        private const string SECONDARY_Y_THRESHOLD = "secondary_y_threshold";
        private const string ADVANCED_MODE = "advancedMode";
        private const string SEND_DELAY = "sendDelay";
        private const string BLOCK_SIZE = "blockSize";
        private const string FRAME_SPACING = "frameSpacing";
        private const string GPS_SERIAL_PORT = "GpsSerialPort";
       
        /// <summary>
        /// Holds the dictionary behind every getPreference and setPreference call. It is assigned
        /// in the constructor before anything reads it.
        /// </summary>
        private PreferencesFileAccess preferencesFileAccess = null;
        /// <summary>
        /// Stays null until setDataSource is called. Only the units handler uses it.
        /// </summary>
        private IDataSource iDataSource = null;
        /// <summary>
        /// Stays null until registerHintEngine is called, so loadPreferences and the advanced mode
        /// handler check it before use.
        /// </summary>
        private HintEngine hintEngine = null;
        private ILogging iLogging = null;
        #endregion
        #region designer variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button uriTestButton;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox obdCodeDatabaseURI;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown timeoutUD;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox preferredUnits;
        private System.Windows.Forms.NumericUpDown secondaryYThresholdUD;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox advancedModeCB;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox gpsSerialPortNameComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox developerModeCB;
        private System.Windows.Forms.NumericUpDown sendDelayNumericUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown blockSizeNumericUpDown;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown frameSpacingNumericUpDown;
        private System.Windows.Forms.Label label6;
        #endregion
        #region IPreferences implementation
        /// <summary>
        /// Builds a new list on each call, so callers cannot alter the shared array.
        /// </summary>
        public IList<string> refreshIntervals => refreshIntervalArray.ToList();

        /// <summary>
        /// An index into Utils.unitCategories, which uses the same order as the preferredUnits
        /// items. It keeps a stored index even when that index is out of range.
        /// </summary>
        public int selectedUnitCategory
        {
            get;
            private set;
        }

        /// <summary>
        /// After loading, this lies in 100..30000, because values outside that range are replaced.
        /// </summary>
        public int defaultTimeout { get; private set; }
        public int secondaryYThreshold { get; private set; }
        public string obdCodeDatabase { get; private set; }
        public bool advancedMode { get; private set; }
        /// <summary>
        /// loadPreferences does not read this value, so it is false until the checkbox changes.
        /// </summary>
        public bool developerMode { get; private set; }
        public int sendDelay { get; private set; }
        public byte blockSize { get; private set; }
        public byte frameSpacing { get; private set; }
        /// <summary>
        /// A plain port name such as "COM3", an empty string when the GPS is disabled, or null if
        /// nothing has been stored.
        /// </summary>
        public string gpsSerialPortName { get; private set; }

        public IDictionary<string, preference> preferences
        {
            get
            {
                return preferencesFileAccess.preferences;
            }
        }
        #endregion
        #region constructor/destructor
        /// <summary>
        /// dataFileDir is the directory where preferences.xml is read and saved.
        /// </summary>
        public PreferencesPanel(ILogging iLogging, string dataFileDir)
        {
            this.iLogging = iLogging;
            selectedUnitCategory = 0;
            advancedMode = false;
            InitializeComponent();

            // Must exist before loadPreferences. Assigning control values there fires the
            // ValueChanged handlers, which call setPreference. InitializeComponent sets designer
            // values before wiring handlers, so no handler runs earlier.
            preferencesFileAccess = new PreferencesFileAccess(iLogging, "preferences.xml", dataFileDir);
            // This must come before loadPreferences. Otherwise every lookup returns null or 0, and
            // the fallbacks would overwrite the stored values in the file.
            preferencesFileAccess.load();
            loadPreferences();
            // This needs selectedUnitCategory from loadPreferences. Setting the combo's index
            // fires its handler, which saves "units" again.
            initPreferredUnits();

            // This must be read before the combo's SelectedIndex is set below, because the
            // selection handler overwrites both this property and the stored preference.
            gpsSerialPortName = this.getPreference("GpsSerialPort");

            iLogging.appendText("this.gpsSerialPortName='" + this.gpsSerialPortName + "'\r\n");

            // These are plain names such as "COM3", with no device description.
            string[] ports = SerialPort.GetPortNames();

            List<String> usbSerialports = new List<String>();
            // Collects the caption of each device in one device class. Each caption is later
            // matched against "(COMn)".
            String searchQuery = "SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{4d36e978-e325-11ce-bfc1-08002be10318}'";
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", searchQuery))
            {
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    usbSerialports.Add(queryObj["Caption"].ToString());
                }
            }

            // Items are added in this sorted order, so the selection index computed below follows
            // the comparer's order.
            Array.Sort(ports, new Utils.ComPortComparer());

            // Starts at 1 because index 0 holds the " Disabled " entry, so the combo index of each
            // port is its position in the sorted array plus one.
            int usbSerialportCount = 1;
            int selectedIndex = -1;
            this.gpsSerialPortNameComboBox.Items.Clear();
            // The leading space matters. The selection handler treats any text starting with a
            // space as "no GPS port" and stores an empty string.
            this.gpsSerialPortNameComboBox.Items.Add(" Disabled ");

            foreach (String s in ports)
            {
                String descriptionName = s;
                foreach (String usbItem in usbSerialports)
                {
                    // The closing parenthesis keeps "COM1" from matching a caption that contains
                    // "(COM10)". The first matching caption is used.
                    if (usbItem.Contains("(" + s + ")"))
                    {
                        descriptionName = usbItem;
                        break;
                    }
                }

                this.gpsSerialPortNameComboBox.Items.Add(descriptionName);

                // A stored name matches either a device caption containing "(COM3)" or a plain
                // port name equal to it. If several entries match, the last one wins.
                if (this.gpsSerialPortName != null && this.gpsSerialPortName.Trim().Length > 0 && (descriptionName.Contains("(" + gpsSerialPortName + ")") || descriptionName == gpsSerialPortName))
                {
                    selectedIndex = usbSerialportCount;
                }

                usbSerialportCount++;
            }

            // Setting SelectedIndex fires gpsSerialPortNameComboBox_SelectedIndexChanged, which
            // parses the port name out of the item text and saves it again.
            if (selectedIndex >= 0)
            {
                this.gpsSerialPortNameComboBox.SelectedIndex = selectedIndex;
            }
            else
            {
                // If the saved port is not present, "Disabled" is selected. The change of index
                // fires the selection handler, which writes an empty port name to the file, so the
                // previously saved port is lost.
                this.gpsSerialPortNameComboBox.SelectedIndex = 0;
            }

            // Tooltips are set after the port list is built. They have no effect on the stored
            // preferences.
            toolTip1.SetToolTip(advancedModeCB, "Disables the application hint balloons.");
            toolTip1.SetToolTip(sendDelayNumericUpDown, "Time to wait after sending one message to the ECU.\r\nSome ECUs can't handle full speed data traffic from the test tool.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Sets the ranges that loadPreferences checks against: timeout 100..30000 in steps of 100,
        /// secondary Y 5..100, send delay 0..100, block size 1..255 and frame spacing 0..127. Each
        /// control gets its Value before its handler is attached, so none of these assignments
        /// saves anything.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesPanel));
            this.uriTestButton = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.obdCodeDatabaseURI = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.timeoutUD = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.preferredUnits = new System.Windows.Forms.ComboBox();
            this.secondaryYThresholdUD = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.advancedModeCB = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gpsSerialPortNameComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.developerModeCB = new System.Windows.Forms.CheckBox();
            this.sendDelayNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.blockSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.frameSpacingNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryYThresholdUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sendDelayNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockSizeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameSpacingNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // uriTestButton
            // 
            this.uriTestButton.Location = new System.Drawing.Point(362, 103);
            this.uriTestButton.Name = "uriTestButton";
            this.uriTestButton.Size = new System.Drawing.Size(75, 23);
            this.uriTestButton.TabIndex = 4;
            this.uriTestButton.Text = "Test";
            this.uriTestButton.UseVisualStyleBackColor = true;
            this.uriTestButton.Click += new System.EventHandler(this.uriTestButton_Click);
            // 
            // textBox2
            // 
            this.textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox2.Location = new System.Drawing.Point(3, 129);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(680, 167);
            this.textBox2.TabIndex = 5;
            this.textBox2.Text = resources.GetString("textBox2.Text");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 87);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(107, 13);
            this.label5.TabIndex = 71;
            this.label5.Text = "OBD Code Database";
            // 
            // obdCodeDatabaseURI
            // 
            this.obdCodeDatabaseURI.Location = new System.Drawing.Point(3, 103);
            this.obdCodeDatabaseURI.Name = "obdCodeDatabaseURI";
            this.obdCodeDatabaseURI.Size = new System.Drawing.Size(353, 20);
            this.obdCodeDatabaseURI.TabIndex = 3;
            this.obdCodeDatabaseURI.Validating += new System.ComponentModel.CancelEventHandler(this.obdCodeDatabaseURI_Validating);
            this.obdCodeDatabaseURI.Validated += new System.EventHandler(this.obdCodeDatabaseURI_Validated);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(0, 40);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(45, 13);
            this.label11.TabIndex = 68;
            this.label11.Text = "Timeout";
            // 
            // timeoutUD
            // 
            this.timeoutUD.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.timeoutUD.Location = new System.Drawing.Point(3, 56);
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
            this.timeoutUD.TabIndex = 2;
            this.timeoutUD.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.timeoutUD.ValueChanged += new System.EventHandler(this.timeoutUD_ValueChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(31, 13);
            this.label10.TabIndex = 66;
            this.label10.Text = "Units";
            // 
            // preferredUnits
            // 
            this.preferredUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.preferredUnits.FormattingEnabled = true;
            this.preferredUnits.Location = new System.Drawing.Point(3, 16);
            this.preferredUnits.Name = "preferredUnits";
            this.preferredUnits.Size = new System.Drawing.Size(155, 21);
            this.preferredUnits.TabIndex = 1;
            this.preferredUnits.SelectedIndexChanged += new System.EventHandler(this.preferredUnits_SelectedIndexChanged);
            // 
            // secondaryYThresholdUD
            // 
            this.secondaryYThresholdUD.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.secondaryYThresholdUD.Location = new System.Drawing.Point(84, 56);
            this.secondaryYThresholdUD.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.secondaryYThresholdUD.Name = "secondaryYThresholdUD";
            this.secondaryYThresholdUD.Size = new System.Drawing.Size(75, 20);
            this.secondaryYThresholdUD.TabIndex = 74;
            this.secondaryYThresholdUD.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.secondaryYThresholdUD.ValueChanged += new System.EventHandler(this.secondaryYThresholdUD_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(81, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(114, 13);
            this.label3.TabIndex = 75;
            this.label3.Text = "Secondary Y threshold";
            // 
            // advancedModeCB
            // 
            this.advancedModeCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.advancedModeCB.AutoSize = true;
            this.advancedModeCB.Location = new System.Drawing.Point(578, 3);
            this.advancedModeCB.Name = "advancedModeCB";
            this.advancedModeCB.Size = new System.Drawing.Size(105, 17);
            this.advancedModeCB.TabIndex = 76;
            this.advancedModeCB.Text = "Advanced Mode";
            this.advancedModeCB.UseVisualStyleBackColor = true;
            this.advancedModeCB.CheckedChanged += new System.EventHandler(this.advancedModeCB_CheckedChanged);
            // 
            // gpsSerialPortNameComboBox
            // 
            this.gpsSerialPortNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gpsSerialPortNameComboBox.DropDownWidth = 400;
            this.gpsSerialPortNameComboBox.FormattingEnabled = true;
            this.gpsSerialPortNameComboBox.Location = new System.Drawing.Point(3, 315);
            this.gpsSerialPortNameComboBox.Name = "gpsSerialPortNameComboBox";
            this.gpsSerialPortNameComboBox.Size = new System.Drawing.Size(268, 21);
            this.gpsSerialPortNameComboBox.TabIndex = 77;
            this.gpsSerialPortNameComboBox.SelectedIndexChanged += new System.EventHandler(this.gpsSerialPortNameComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 299);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 78;
            this.label1.Text = "GPS Port";
            // 
            // developerModeCB
            // 
            this.developerModeCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.developerModeCB.AutoSize = true;
            this.developerModeCB.Location = new System.Drawing.Point(578, 26);
            this.developerModeCB.Name = "developerModeCB";
            this.developerModeCB.Size = new System.Drawing.Size(105, 17);
            this.developerModeCB.TabIndex = 79;
            this.developerModeCB.Text = "Developer Mode";
            this.developerModeCB.UseVisualStyleBackColor = true;
            this.developerModeCB.CheckedChanged += new System.EventHandler(this.developerModeCB_CheckedChanged);
            // 
            // sendDelayNumericUpDown
            // 
            this.sendDelayNumericUpDown.Location = new System.Drawing.Point(204, 56);
            this.sendDelayNumericUpDown.Name = "sendDelayNumericUpDown";
            this.sendDelayNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.sendDelayNumericUpDown.TabIndex = 82;
            this.sendDelayNumericUpDown.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.sendDelayNumericUpDown.ValueChanged += new System.EventHandler(this.sendDelayNumericUpDown_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(201, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(84, 13);
            this.label4.TabIndex = 83;
            this.label4.Text = "Send Delay (ms)";
            // 
            // blockSizeNumericUpDown
            // 
            this.blockSizeNumericUpDown.Location = new System.Drawing.Point(291, 56);
            this.blockSizeNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.blockSizeNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.blockSizeNumericUpDown.Name = "blockSizeNumericUpDown";
            this.blockSizeNumericUpDown.Size = new System.Drawing.Size(57, 20);
            this.blockSizeNumericUpDown.TabIndex = 84;
            this.blockSizeNumericUpDown.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.blockSizeNumericUpDown.ValueChanged += new System.EventHandler(this.blockSizeNumericUpDown_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(291, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 85;
            this.label2.Text = "Block Size";
            // 
            // frameSpacingNumericUpDown
            // 
            this.frameSpacingNumericUpDown.Location = new System.Drawing.Point(354, 56);
            this.frameSpacingNumericUpDown.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this.frameSpacingNumericUpDown.Name = "frameSpacingNumericUpDown";
            this.frameSpacingNumericUpDown.Size = new System.Drawing.Size(46, 20);
            this.frameSpacingNumericUpDown.TabIndex = 86;
            this.frameSpacingNumericUpDown.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.frameSpacingNumericUpDown.ValueChanged += new System.EventHandler(this.frameSpacingNumericUpDown_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(354, 14);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 39);
            this.label6.TabIndex = 87;
            this.label6.Text = "Frame\r\nSpacing\r\n(ms)";
            // 
            // PreferencesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.frameSpacingNumericUpDown);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.blockSizeNumericUpDown);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.sendDelayNumericUpDown);
            this.Controls.Add(this.developerModeCB);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gpsSerialPortNameComboBox);
            this.Controls.Add(this.advancedModeCB);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.secondaryYThresholdUD);
            this.Controls.Add(this.uriTestButton);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.obdCodeDatabaseURI);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.timeoutUD);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.preferredUnits);
            this.Name = "PreferencesPanel";
            this.Size = new System.Drawing.Size(686, 504);
            ((System.ComponentModel.ISupportInitialize)(this.timeoutUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryYThresholdUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sendDelayNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockSizeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameSpacingNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region public functions
        /// <summary>
        /// Only stores the engine. The current advancedMode reaches the engine the next time the
        /// checkbox changes.
        /// </summary>
        public void registerHintEngine(HintEngine hintEngine)
        {
            this.hintEngine = hintEngine;
        }

        /// <summary>
        /// Only stores the reference. preferredUnits_SelectedIndexChanged uses it after a units
        /// change.
        /// </summary>
        public void setDataSource(IDataSource iDataSource)
        {
            this.iDataSource = iDataSource;
        }

        #region preferences stuff
        /// <summary>
        /// Returns 0 when the preference is absent or not a whole number. Callers use 0 as "unset".
        /// </summary>
        public int getIntPreference(string preferenceName)
        {
            string preferenceValue = getPreference(preferenceName);
            int rv = 0;
            try
            {
                // Convert.ToInt32 returns 0 for null and throws for text such as "abc" or "12.5",
                // or for values outside the int range. Each of those cases ends up as 0.
                rv = Convert.ToInt32(preferenceValue);
            }
            catch
            {
            }
            return rv;
        }


        /// <summary>
        /// Returns null when the name has never been stored.
        /// </summary>
        public string getPreference(string preferenceName)
        {
            string rv = null;
            // Checking the key first avoids a KeyNotFoundException for names that have never been
            // stored.
            if (preferencesFileAccess.preferences.ContainsKey(preferenceName))
            {
                preference preference = preferencesFileAccess.preferences[preferenceName];
                rv = preference.value;
            }
            return rv;
        }

        /// <summary>
        /// Each call rewrites the whole preferences file. Every control change therefore saves
        /// immediately.
        /// </summary>
        public void setPreference(string preferenceName, string value)
        {
            preference preference;
            if (preferencesFileAccess.preferences.ContainsKey(preferenceName))
            {
                preference = preferencesFileAccess.preferences[preferenceName];
                preference.value = value;
            }
            else
            {
                // A new entry's name is the same as its dictionary key.
                preference = new preference();
                preference.name = preferenceName;
                preference.value = value;
                preferencesFileAccess.preferences.Add(preferenceName, preference);
            }
            preferencesFileAccess.save();
        }
        #endregion
        #endregion
        #region private functions
        #region preferences stuff
        private void loadPreferences()
        {
            this.selectedUnitCategory = getIntPreference(UNITS);

            string uri = getPreference(OBD_URI);

            // A blank or whitespace URI falls back to the default. The default is not written to
            // the file here; it is saved only when the text box is validated.
            if (uri == null || uri.Trim().Length == 0)
            {
                uri = OBD_URI_DEFAULT;
            }

            this.obdCodeDatabaseURI.Text = uri;
            // Holds the last accepted URI. obdCodeDatabaseURI_Validating restores it when the user
            // clicks OK.
            this.obdCodeDatabase = uri;

            defaultTimeout = getIntPreference(DEFAULT_TIMEOUT);

            // A missing or non-numeric entry reads as 0, which is below the minimum of 100. It is
            // replaced by 1000 and written back to the file.
            if (defaultTimeout < timeoutUD.Minimum || defaultTimeout > timeoutUD.Maximum)
            {
                defaultTimeout = DEFAULT_DEFAULT_TIMEOUT;
                setPreference(DEFAULT_TIMEOUT, defaultTimeout.ToString());
            }

            // This is always true after the replacement above. If the value differs from the
            // control's current value, the ValueChanged handler saves it again.
            if (defaultTimeout >= timeoutUD.Minimum && defaultTimeout <= timeoutUD.Maximum)
            {
                timeoutUD.Value = defaultTimeout;
            }
            secondaryYThreshold = getIntPreference(SECONDARY_Y_THRESHOLD);
            // NumericUpDown defaults to a maximum of 100, so the range is 5..100. Outside it, for
            // example 0 when the entry is missing, the control keeps its designer value of 20
            // while the property keeps the stored number.
            if (secondaryYThreshold >= secondaryYThresholdUD.Minimum &&
                secondaryYThreshold <= secondaryYThresholdUD.Maximum)
            {
                secondaryYThresholdUD.Value = secondaryYThreshold;
            }

            // Stored as a number, so a missing or non-numeric entry reads as 0, which means not
            // advanced.
            int advancedModePref = getIntPreference(ADVANCED_MODE);
            // Any nonzero integer reads as advanced mode. The handler itself only writes "1" or
            // "0".
            advancedMode = advancedModePref != 0;
            // If this changes the checkbox, its handler runs and stores "1" or "0". For example, a
            // stored "5" is rewritten as "1".
            advancedModeCB.Checked = advancedMode;

            // This is null when called from the constructor, because registerHintEngine can only
            // run afterwards.
            if (this.hintEngine != null)
            {
                this.hintEngine.activate(!this.advancedMode);
            }

            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range
            // (0..100 here). The catch resets the control to 20.
            sendDelay = getIntPreference(SEND_DELAY);
            try
            {
                this.sendDelayNumericUpDown.Value = sendDelay;
            }
            catch
            {
                this.sendDelayNumericUpDown.Value = 20;
            }

            // The byte cast keeps only the low 8 bits: a stored 300 becomes 44. A missing entry
            // gives 0, which is below the minimum of 1, so the control throws and both values fall
            // back to 3.
            blockSize = (byte)getIntPreference(BLOCK_SIZE);
            try
            {
                this.blockSizeNumericUpDown.Value = blockSize;
            }
            catch
            {
                this.blockSizeNumericUpDown.Value = 3;
                blockSize = 3;
            }

            // The range is 0..127. A stored 200 survives the byte cast but is rejected by the
            // control, and both values fall back to 20.
            frameSpacing = (byte)getIntPreference(FRAME_SPACING);
            try
            {
                this.frameSpacingNumericUpDown.Value = frameSpacing;
            }
            catch
            {
                this.frameSpacingNumericUpDown.Value = 20;
                frameSpacing = 20;
            }
        }
        #endregion
        #region preferred units stuff
        private void preferredUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Stores the combo's index directly, so the saved number is a position in the list.
            selectedUnitCategory = comboBox.SelectedIndex;

            setPreference("units", selectedUnitCategory.ToString());

            // This is null during the constructor's initPreferredUnits, which fires this handler
            // with the just-loaded index and so saves the same value back.
            if (this.iDataSource != null)
            {
                // Calls loadPidgroups on the data source after the units change.
                this.iDataSource.loadPidgroups();
            }
        }

        private void initPreferredUnits()
        {
            preferredUnits.Items.Clear();
            // The order of Utils.unitCategories defines what each stored index means. Reordering
            // it changes how existing files are read.
            foreach (string preferredUnit in Utils.unitCategories)
            {
                preferredUnits.Items.Add(preferredUnit);
            }
            // An out-of-range stored index leaves the combo with no selection, while
            // selectedUnitCategory keeps the stored number.
            if (selectedUnitCategory >= 0 && selectedUnitCategory < preferredUnits.Items.Count)
            {
                preferredUnits.SelectedIndex = selectedUnitCategory;
            }
        }
        #endregion
        private void timeoutUD_ValueChanged(object sender, EventArgs e)
        {
            // The control holds whole numbers in steps of 100, so the cast to int loses nothing.
            defaultTimeout = (int)timeoutUD.Value;
            setPreference("default_timeout", defaultTimeout.ToString());
        }
        /// <summary>
        /// new Uri rejects relative or malformed text. Cancel keeps focus in the box so the text
        /// can be edited. OK restores the last accepted value held in obdCodeDatabase.
        /// </summary>
        private void obdCodeDatabaseURI_Validating(object sender, CancelEventArgs e)
        {
            string uri = obdCodeDatabaseURI.Text;
            try
            {
                new Uri(uri);
            }
            catch (UriFormatException uriFormatException)
            {
                String errorString = uriFormatException.Message + "\r\n";
                errorString += "Click OK to go back to old (default) value, Cancel to edit the current invalid value.";
                // Button2 is Cancel, so pressing Enter keeps the invalid text for editing.
                DialogResult dialogResult  = MessageBox.Show(errorString, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);

                if (dialogResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else
                {
                    // Validation then succeeds, and obdCodeDatabaseURI_Validated saves the
                    // restored value.
                    obdCodeDatabaseURI.Text = obdCodeDatabase;
                }
            }
        }

        private void obdCodeDatabaseURI_Validated(object sender, EventArgs e)
        {
            // Runs after every successful validation, so the file is saved even when the text has
            // not changed.
            obdCodeDatabase = obdCodeDatabaseURI.Text;
            setPreference(OBD_URI, obdCodeDatabase);
        }

        private void uriTestButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The code is appended directly, so the base must already end with the separator
                // the site expects, as the default does.
                Process.Start(obdCodeDatabase + "P0420");
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                // Only Win32Exception is caught here. Any other exception from Process.Start
                // propagates to the caller.
                MessageBox.Show("'" + obdCodeDatabase + "'\r\n" + win32Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void secondaryYThresholdUD_ValueChanged(object sender, EventArgs e)
        {
            // The minimum of 5 and the step of 5 keep this a whole number of at least 5.
            secondaryYThreshold = (int)secondaryYThresholdUD.Value;
            setPreference("secondary_y_threshold", secondaryYThreshold.ToString());
        }

        private void advancedModeCB_CheckedChanged(object sender, EventArgs e)
        {
            this.advancedMode = advancedModeCB.Checked;
            // Saved as "1" or "0" so that getIntPreference reads it back in loadPreferences.
            setPreference("advancedMode", this.advancedMode ? "1" : "0");
            if (hintEngine != null)
            {
                hintEngine.activate(!this.advancedMode);
            }
        }

        private void gpsSerialPortNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For a DropDownList combo, Text is the selected item's text, either a device caption
            // or a plain port name.
            string selectedText = gpsSerialPortNameComboBox.Text;
            string port = null;

            // Only the " Disabled " entry added by the constructor starts with a space.
            if (selectedText.StartsWith(" "))
            {
                port = string.Empty;
            }
            else
            {
                // A device caption such as "USB Serial Port (COM3)" yields "COM3", and "Serial Port
                // (/dev/ttyUSB2)" yields "/dev/ttyUSB2": the text is cut after the last '(' and
                // before the next ')'. Text matching neither pattern leaves port null, so the
                // preference is left unchanged.
                int index = selectedText.LastIndexOf('(');
                if (index >= 0)
                {
                    port = selectedText.Substring(index + 1);
                    int index2 = port.IndexOf(')');
                    port = port.Substring(0, index2);
                }
                else if (selectedText.StartsWith("COM"))
                {
                    port = selectedText;
                }
                // Logs even when port stays null, which shows up as Port=''.
                iLogging.appendText("Port='" + port + "'\r\n");
            }

            if (port != null)
            {
                // Only a parsed name or an empty string gets here, so the stored value is never
                // null.
                this.gpsSerialPortName = port;
                setPreference(GPS_SERIAL_PORT, this.gpsSerialPortName);
            }
        }

        private void developerModeCB_CheckedChanged(object sender, EventArgs e)
        {
            this.developerMode = developerModeCB.Checked;
            // The "developerMode" key has no constant and is not read by loadPreferences.
            setPreference("developerMode", this.developerMode ? "1" : "0");
        }

        private void sendDelayNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown numericUpDown = (NumericUpDown)sender;
            // The control's default range is 0..100 with whole steps, so the cast to int is exact.
            this.sendDelay = (int)numericUpDown.Value;
            setPreference("sendDelay", this.sendDelay.ToString());
        }

        private void blockSizeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown numericUpDown = (NumericUpDown)sender;
            // The control's maximum of 255 keeps this cast lossless.
            this.blockSize = (byte)numericUpDown.Value;
            setPreference("blockSize", this.blockSize.ToString());
        }

        private void frameSpacingNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown numericUpDown = (NumericUpDown)sender;
            // The maximum of 127 keeps this value within a byte.
            this.frameSpacing = (byte)numericUpDown.Value;
            setPreference("frameSpacing", this.frameSpacing.ToString());
        }

        #endregion
    }
}
