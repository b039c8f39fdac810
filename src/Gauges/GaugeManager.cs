/*
 * Lists the configured gauges and telltales from the data source in two grids, edits rows through
 * detail dialogs, and saves them back through the data source. Show Gauges binds each resolved
 * sensor to an analogue gauge slot, a digital slot or a telltale group (data sets 1, 2 and 3), and
 * builds a list of request messages with no duplicates. It then registers the form with both
 * parsers and starts a refresh thread and a poll thread. The poll thread queues and sends
 * requests; setGaugeValue writes incoming values under valueUpdateLockObject; the refresh thread
 * copies them and draws on GaugeForm1. stopPoll, also run when the form closes, detaches the
 * parsers and ends both threads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.Misc;
using SharedObjects.Misc.Objects;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using SharedObjects.Protocol.OBD.SSM;
using SharedObjects.DataMgmt;
using Gauges.TelltalePanel;


namespace Gauges
{
    public partial class GaugeManager : Form, IGaugePresentation
    {
        /// <summary>
        /// Holds a lit and a dark rendering of one telltale item. active is the latest on/off
        /// state; changed marks a state the refresh thread has not drawn yet, and the refresh
        /// thread clears it once it has swapped the icons.
        /// </summary>
        private class TelltaleWrapper
        {
            public TellTale tellTaleOn
            { get; private set; }
            public TellTale tellTaleOff
            { get; private set; }
            public bool active { get; set; }
            public bool changed { get; set; }

            public TelltaleWrapper(TellTale tellTaleOn, TellTale tellTaleOff,
                bool active)
            {
                this.tellTaleOn = tellTaleOn;
                this.tellTaleOff = tellTaleOff;
                this.active = active;
                // changed starts true so the refresh thread places the first icon even when the
                // telltale starts off.
                this.changed = true;
            }
        }

        /// <summary>
        /// One binding from a mode, pid and sensor to a destination. For data sets 1 and 2, gauge
        /// is the slot index in values or digitalValues. For data set 3 it is the telltale group
        /// number, and only then are telltaleItemValue and icon set.
        /// </summary>
        private class SensorMapItem
        {
            public uint dataSet { get; private set; }
            public byte mode { get; private set; }
            public UInt32 pid { get; private set; }
            public pidgroup.pidlist.sensordata sensor { get; private set; }
            public uint gauge { get; private set; }
            public telltaleitem telltaleItemValue { get; private set; }
            public Image icon { get; private set; }

            public SensorMapItem(uint dataSet, uint gauge, byte mode, UInt32 pid, pidgroup.pidlist.sensordata sensor, 
                telltaleitem telltaleItemValue, Image icon)
            {
                this.dataSet = dataSet;
                this.mode = mode;
                this.pid = pid;
                this.sensor = sensor;
                this.gauge = gauge;
                this.telltaleItemValue = telltaleItemValue;
                this.icon = icon;
            }

            /// <summary>
            /// Mixes data set, mode, unit, low offset bits, pid and, if present, startbit using
            /// shifts and XOR. Only fields that Equals also compares go in, so equal items always
            /// hash alike. gauge is left out, so items that differ only in gauge share a hash and
            /// Equals tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                int hc = (int) dataSet;
                hc = hc << 4 ^ hc >> 28;

                hc ^= mode;
                hc = hc << 7 ^ hc >> 25;

                hc ^= sensor.unit.GetHashCode();
                hc = hc << 7 ^ hc >> 25;

                // Only the low 16 bits of the offset are mixed in.
                hc ^= (int)(sensor.offset & 0xffff);
                hc = hc << 7 ^ hc >> 25;

                hc ^= (int)pid;

                // An empty or null startbit adds nothing, so sensors without a bit hash from the
                // other fields alone.
                if (!String.IsNullOrEmpty(sensor.startbit))
                {
                    hc = hc << 7 ^ hc >> 25;
                    hc ^= sensor.startbit.GetHashCode();
                }

                return hc;
            }

            /// <summary>
            /// Telltale item and icon are not compared. addSensorMapItem therefore treats two
            /// bindings of the same sensor and bit to the same gauge or group in the same data set
            /// as one and keeps only the first. obj is cast directly, so it must be a non-null
            /// SensorMapItem.
            /// </summary>
            public override bool Equals(object obj)
            {
                SensorMapItem item = (SensorMapItem) obj;
                return item.dataSet == dataSet && item.mode == mode && 
                    item.pid == pid &&
                    item.sensor.unit == sensor.unit &&
                    item.sensor.offset == sensor.offset &&
                    item.gauge == gauge &&
                    item.sensor.startbit == sensor.startbit;
            }
        }

        private ILogging iLogging;
        private IMessaging iMessaging;
        private IModeParser modeParser;
        private ISsmParser ssmParser;
        private GaugeForm1 gaugeForm1;
        /// <summary>
        /// Rebuilt on every Show Gauges click and scanned in full by handleDataSet for each
        /// incoming value.
        /// </summary>
        private List<SensorMapItem> sensorMap;
        /// <summary>
        /// Set by any edit or delete and cleared by saving; when true on closing, the user is asked
        /// whether to save.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Request messages the poll thread cycles through; rebuilt on each Show Gauges click with
        /// duplicates skipped.
        /// </summary>
        private List<IRequestData> requests;
        private Thread pollThread;
        private Thread refreshThread;
        /// <summary>
        /// Eight analogue gauge values. They are written by handleDataSet under
        /// valueUpdateLockObject and copied out by the refresh thread.
        /// </summary>
        private float[] values;
        /// <summary>
        /// Eight digital readout values, indexed by the same gauge numbers as values.
        /// </summary>
        private float[] digitalValues;
        /// <summary>
        /// Interval in milliseconds used by both threads' sleeps and by stopPoll's join timeouts;
        /// pollUpDown updates it while running.
        /// </summary>
        private int sleepTime;
        /// <summary>
        /// Loop conditions for the poll and refresh threads; stopPoll clears both so each loop
        /// exits after its current sleep.
        /// </summary>
        private bool doPoll;
        private bool doRefresh;
        private IDataSource iDataSource;
        private String dataFileDir;

        /// <summary>
        /// One wrapper per telltale item, created when that item receives its first value and
        /// emptied by stopPoll.
        /// </summary>
        private IDictionary<telltaleitem, TelltaleWrapper> telltaleValues =
            new Dictionary<SharedObjects.Misc.XmlClass.telltaleitem, TelltaleWrapper>();
        /// <summary>
        /// Both flags start true so the first refresh pass copies whatever state exists.
        /// </summary>
        private bool updatedValues = true;
        private bool updatedTelltale = true;

        /// <summary>
        /// Guards values, digitalValues, telltaleValues and both update flags between the parser
        /// callbacks and the refresh thread.
        /// </summary>
        private object valueUpdateLockObject = new object();
        /// <summary>
        /// One palette shared with GaugeForm1, TelltaleDetails and every TellTale created here.
        /// </summary>
        private TelltalePanel.PaletteCreator paletteCreator = new TelltalePanel.PaletteCreator();

        /// <summary>
        /// InitializeComponent must run before refreshData, which fills the grids it creates.
        /// </summary>
        public GaugeManager(ILogging iLogging, IDataSource iDataSource, IMessaging iMessaging, IModeParser modeParser,
            ISsmParser ssmParser, String dataFileDir)
        {
            this.iLogging = iLogging;
            this.iDataSource = iDataSource;
            this.iMessaging = iMessaging;
            this.modeParser = modeParser;
            this.ssmParser = ssmParser;
            this.dataFileDir = dataFileDir;

            InitializeComponent();

            refreshData();
        }

        /// <summary>
        /// Detaches from both parsers first so no new values arrive, then clears the loop flags and
        /// waits for each thread. Clearing the telltale cache makes the next Show Gauges rebuild
        /// each telltale's icons from file when it receives its first value.
        /// </summary>
        public void stopPoll()
        {
            modeParser.pidParser.setGaugePresentation(null);
            ssmParser.setGaugePresentation(null);
            doPoll = false;
            doRefresh = false;

            if (refreshThread != null)
            {
                // It ends by itself after its sleep and its Invokes; Mono may crash aborting a waiting thread.
                Utils.joinThread(refreshThread, sleepTime + 500);
                refreshThread.Abort();
                refreshThread.Interrupt();
                refreshThread.Join(4000);
                refreshThread = null;
            }

            if (pollThread != null)
            {
                // It ends by itself after its sleep; Mono may crash aborting a waiting thread.
                pollThread.Join(sleepTime + 500);
                pollThread.Abort();
                pollThread.Interrupt();
                pollThread.Join(4000);
                pollThread = null;
            }

            telltaleValues.Clear();
        }

        /// <summary>
        /// Offers the value to all three data sets in turn, so one sensor can drive an analogue
        /// gauge, a digital readout and a telltale at the same time. A null sensor is only logged,
        /// and the method returns false.
        /// </summary>
        public bool setGaugeValue(byte mode, UInt32 pid, pidgroup.pidlist.sensordata sensor, float value)
        {
            bool retVal = false;
            if (sensor != null)
            {
                handleDataSet(1, mode, pid, sensor, value);
                handleDataSet(2, mode, pid, sensor, value);
                handleDataSet(3, mode, pid, sensor, value);
                retVal = true;
            }
            else
            {
                iLogging.appendText("'null' Sensor.\r\n");
            }

            return retVal;
        }

        /// <summary>
        /// Returns the first sensor of pid that matches, or null. With no bit requested, unit and
        /// offset decide alone, so the first sensor with that unit and offset wins whatever its
        /// startbit. With a bit, the sensor must also have a startbit equal to it after trimming;
        /// for example, "3" matches " 3 ".
        /// </summary>
        private static pidgroup.pidlist.sensordata findSensorItem(String sensor_unit, uint sensor_offset, pidgroup.pidlist pid, 
            String sensor_bit)
        {
            pidgroup.pidlist.sensordata retVal = null;

            foreach (pidgroup.pidlist.sensordata thisSensor in pid.sensors)
            {
                if (String.IsNullOrEmpty(sensor_bit) && thisSensor.unit.Equals(sensor_unit)
                    && thisSensor.offset == sensor_offset)
                {
                    retVal = thisSensor;
                    break;
                }
                else if (!String.IsNullOrEmpty(sensor_bit) && !String.IsNullOrEmpty(thisSensor.startbit) 
                    && thisSensor.unit.Equals(sensor_unit) && thisSensor.offset == sensor_offset 
                    && sensor_bit.Trim() == thisSensor.startbit.Trim())
                {
                    retVal = thisSensor;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Linear search returning the first entry with that pid number, or null.
        /// </summary>
        private static pidgroup.pidlist findPidItem(uint pid_int, pidgroup pidgroup)
        {
            pidgroup.pidlist retVal = null;
            foreach (pidgroup.pidlist thisPid in pidgroup.pids)
            {
                if (thisPid.pid_int == pid_int)
                {
                    retVal = thisPid;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Both outputs are null when the group is null or the pid is absent. pid alone is set when
        /// the pid exists but no sensor matches. Callers use the result only when both are
        /// non-null.
        /// </summary>
        private static void getSensor(pidgroup pidgroup, 
            uint pid_int, String sensor_unit, uint sensor_offset, String sensor_bit,
            out pidgroup.pidlist pid, out pidgroup.pidlist.sensordata sensor)
        {
            pid = null;
            sensor = null;

            if (pidgroup != null)
            {
                pid = findPidItem(pid_int, pidgroup);
                if (pid != null)
                {
                    sensor = findSensorItem(sensor_unit, sensor_offset, pid, sensor_bit);
                }
            }
        }

        /// <summary>
        /// For data sets 1 and 2, the item's gauge number is used directly as an array index.
        /// Those numbers must lie in 0–7 to fit the arrays of 8 sized in showGaugesButton_Click.
        /// </summary>
        private void handleDataSet(uint dataSet, byte mode, UInt32 pid, pidgroup.pidlist.sensordata sensor, float value)
        {
            for (int i = 0; i < sensorMap.Count; i++)
            {
                SensorMapItem item = sensorMap[i];
                // OBD-II replies echo the request mode with 0x40 added, so masking with 0xBF maps
                // a reply back to the mode stored at setup: 0x41 → 0x01, 0x62 → 0x22, 0xE0 → 0xA0.
                // Every item matching mode, pid, unit, offset, startbit and data set is updated.
                if (item.mode == (mode & 0xBf) &&
                    item.pid == pid &&
                    item.sensor.unit == sensor.unit &&
                    item.sensor.offset == sensor.offset && item.dataSet == dataSet &&
                    item.sensor.startbit == sensor.startbit)
                {
                    // Read for every data set, but only sets 1 and 2 use it as an index.
                    int index = (int) item.gauge;
                    lock (valueUpdateLockObject)
                    {
                        switch (dataSet)
                        {
                            case 2:
                                digitalValues[index] = value;
                                break;
                            case 3:
                                // Telltales keep their own state in telltaleValues rather than in
                                // the float arrays; this runs with the lock held.
                                setTelltale(value, item.telltaleItemValue);
                                break;
                            default:
                                values[index] = value;
                                break;
                        }
                        // Set for every matching item, telltales included, so the refresh thread
                        // re-sends the gauge arrays on its next pass.
                        updatedValues = true;
                    }
                }
            }
        }

        /// <summary>
        /// A value above 0.5 counts as on: 1.0 lights the telltale, while 0 and 0.5 leave it off.
        /// On an item's first value it loads the icon and builds a coloured and an all-black
        /// TellTale of size 40, then stores them with the current state. Later values mark a change
        /// only when the state flips, so a stream of identical values causes no redraw. A null item
        /// is ignored.
        /// </summary>
        private void setTelltale(float value, telltaleitem telltaleItemValue)
        {
            if (telltaleItemValue != null)
            {
                bool newTellTaleActive = (value > 0.5);
                if (!telltaleValues.ContainsKey(telltaleItemValue))
                {
                    // dataFileDir is joined directly to "Icons\", so it must end with a separator.
                    // Backslashes are then swapped for the platform separator, and a missing file
                    // throws out of Image.FromFile.
                    Image icon = Image.FromFile((dataFileDir + @"Icons\" + 
                        telltaleItemValue.telltaleicon).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                    Color primaryColor = Color.FromName(telltaleItemValue.primaryColor);
                    Color secondaryColor = Color.FromName(telltaleItemValue.secondaryColor);
                    Color flashColor = Color.FromName(telltaleItemValue.flashColor);

                    TellTale newTelltaleOn = new TellTale(icon,
                        40, primaryColor, secondaryColor, flashColor,
                        paletteCreator.paletteFlashOn, BorderStyle.None);

                    // The off rendering uses the same icon with black for all three colours.
                    TellTale newTelltaleOff = new TellTale(icon,
                        40, Color.Black, Color.Black, Color.Black,
                        paletteCreator.paletteFlashOn, BorderStyle.None);

                    TelltaleWrapper wrapper = new TelltaleWrapper(newTelltaleOn, newTelltaleOff,
                        newTellTaleActive);

                    updatedTelltale = true;
                    telltaleValues.Add(telltaleItemValue, wrapper);
                }
                else
                {
                    if (telltaleValues[telltaleItemValue].active != newTellTaleActive)
                    {
                        telltaleValues[telltaleItemValue].active = newTellTaleActive;
                        telltaleValues[telltaleItemValue].changed = true;
                        updatedTelltale = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears both grids, then adds one row per gauge item and per telltale item. The hidden
        /// Item column holds the item object itself, which the edit, delete and Show Gauges
        /// handlers read back. Names that cannot be resolved show as empty strings.
        /// </summary>
        private void refreshData()
        {
            DataGridViewRowCollection dgvrc = this.gaugesDataGridView.Rows;
            dgvrc.Clear();
            foreach (gaugeitem gaugeItem in iDataSource.gauges)
            {
                String pidname = getPidName(gaugeItem.pidgroupid, gaugeItem.pid_int);
                String digitalPidName = getPidName(gaugeItem.digitalPidgroupid, 
                    gaugeItem.digitalPid_int);
                // Adds a single row and returns its index.
                int idx = dgvrc.Add(1);
                DataGridViewRow dgvr = dgvrc[idx];
                DataGridViewCellCollection dgvcc = dgvr.Cells;
                dgvcc["gaugeItem"].Value = gaugeItem;
                dgvcc["gaugeNumber"].Value = gaugeItem.gaugeNumber;
                dgvcc["displayedItem"].Value = pidname;
                dgvcc["gaugeText"].Value = gaugeItem.gaugetext;
                dgvcc["digitalItem"].Value = digitalPidName;
                dgvcc["digitalText"].Value = gaugeItem.digitalGaugetext;
                dgvcc["digitalFormatMask"].Value = gaugeItem.digitalFormat;
            }

            dgvrc = this.telltalesDataGridView.Rows;
            dgvrc.Clear();
            foreach (SharedObjects.Misc.XmlClass.telltaleitem item in iDataSource.telltales)
            {
                string pidName = getPidName(item.pidgroupid, item.pid_int);
                string sensorName = getSensorName(item);
                int idx = dgvrc.Add(1);
                DataGridViewRow dgvr = dgvrc[idx];
                DataGridViewCellCollection dgvcc = dgvr.Cells;
                dgvcc["telltaleItem"].Value = item;
                dgvcc["telltaleFieldNumber"].Value = item.telltaleGroupNumber;
                dgvcc["telltalePrio"].Value = item.telltalePriority;
                dgvcc["telltaleItemName"].Value = pidName;
                dgvcc["telltaleText"].Value = item.telltaletext;
                // The colour columns show each colour as the cell's background, not as text.
                dgvcc["telltalePrimaryColor"].Style.BackColor = Color.FromName(item.primaryColor);
                dgvcc["telltaleSecondaryColor"].Style.BackColor = Color.FromName(item.secondaryColor);
                dgvcc["telltaleFlashColor"].Style.BackColor = Color.FromName(item.flashColor);
                dgvcc["telltaleSensor"].Value = sensorName;
                dgvcc["telltaleSensorBit"].Value = item.sensor_bit;
                setImage(dgvcc, item.telltaleicon);
            }
        }

        /// <summary>
        /// Loads the icon, scales it into a thumbnail and stores the Bitmap in the Icon cell. For a
        /// 100×50 image, ratio is 0.5, height 60 and width 25. Since 25 is not over 30, height
        /// becomes 50, giving Bitmap(50, 25). A 64×64 image gives height 30 and width 50, then
        /// width is cut to 30, giving Bitmap(30, 30).
        /// </summary>
        private void setImage(DataGridViewCellCollection dgvcc, String filename)
        {
            float defMaxHeight = 30;
            float defMaxWidth = 50;
            Image image = Image.FromFile((dataFileDir + @"Icons\" + filename).Replace('\\', System.IO.Path.DirectorySeparatorChar));
            float ratio = ((float)(image.Height)) / ((float)(image.Width));
            float height = defMaxHeight / ratio;
            float width = defMaxWidth * ratio;

            if (width > defMaxHeight)
            {
                width = defMaxHeight;
            }
            else
            {
                height = defMaxWidth;
            }

            int pxHeight = (int)height;
            int pxWidth = (int)width;

            // Bitmap takes width first, so pxHeight becomes the bitmap's width and pxWidth its
            // height.
            Bitmap b = new Bitmap(pxHeight, pxWidth);
            using (Graphics graph = Graphics.FromImage(b))
            {
                // Stretches the whole icon into the area inset 5 pixels from the top and left
                // edges.
                graph.DrawImage(image,
                    new Rectangle(5, 5, b.Width - 5, b.Height - 5));
            }
            // The source image is released once drawn; the cell keeps only the new bitmap.
            image.Dispose();
            dgvcc["telltaleIcon"].Value = b;
        }

        /// <summary>
        /// Takes the name of the first pid with this number in the first group with this id.
        /// Returns an empty string rather than null, so grid cells always get text.
        /// </summary>
        private string getPidName(int pidgroupid, uint pid_int)
        {
            String retVal = null;
            foreach (pidgroup group in iDataSource.pidgroups)
            {
                if (group.id.Equals(pidgroupid))
                {
                    foreach (pidgroup.pidlist pid in group.pids)
                    {
                        if (pid.pid_int == pid_int)
                        {
                            retVal = pid.name;
                            break;
                        }
                    }
                }

                if (retVal != null)
                {
                    break;
                }
            }

            if (retVal == null)
            {
                retVal = string.Empty;
            }

            return retVal;
        }

        /// <summary>
        /// Resolves group and pid as getPidName does, then takes the first sensor whose offset
        /// matches. When the item has a bit other than -1, that sensor's startbit must also parse
        /// to the same number. Sensors whose unit is not "bit", or whose startbit fails to parse,
        /// keep bit at -1, so they match only items with no bit. Returns an empty string when
        /// nothing matches.
        /// </summary>
        private string getSensorName(SharedObjects.Misc.XmlClass.telltaleitem item)
        {
            String retVal = null;
            foreach (pidgroup group in iDataSource.pidgroups)
            {
                if (group.id == item.pidgroupid)
                {
                    foreach (pidgroup.pidlist pid in group.pids)
                    {
                        if (pid.pid_int == item.pid_int)
                        {
                            foreach (pidgroup.pidlist.sensordata sensor in pid.sensors)
                            {
                                int bit = -1;
                                try
                                {
                                    if (sensor.unit == "bit")
                                    {
                                        bit = Convert.ToInt32(sensor.startbit);
                                    }
                                }
                                catch
                                {
                                }

                                if (sensor.offset == item.sensor_offset)
                                {
                                    if (item.sensor_bit == -1 ||
                                        item.sensor_bit == bit)
                                    {
                                        retVal = sensor.name;
                                        break;
                                    }
                                }
                            }
                        }

                        // Stops scanning pids once a sensor name is found.
                        if (retVal != null)
                        {
                            break;
                        }
                    }
                }

                if (retVal != null)
                {
                    break;
                }
            }

            if (retVal == null)
            {
                retVal = string.Empty;
            }

            return retVal;
        }

        /// <summary>
        /// Collects the gauge numbers already used by rows; allGauges keeps the numbers no row
        /// uses. A placeholder or empty row takes the first free number and gets a real row
        /// appended, which the dialog then fills. With no free number, the thrown exception is
        /// caught below and shown as an error. On OK the cells are refilled, the old item is
        /// replaced by the returned one in the data source, and dirty is set. On cancel the
        /// appended row is removed.
        /// </summary>
        private void gaugesDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            int currentRow = e.RowIndex;
            DataGridViewRowCollection dgvrc = dgv.Rows;

            List<uint> usedGauges = new List<uint>();
            IList<uint> allGauges = GaugeSelector.allGauges();
            foreach (DataGridViewRow row in dgvrc)
            {
                gaugeitem item = (gaugeitem)row.Cells["gaugeItem"].Value;
                if (item != null)
                {
                    usedGauges.Add(item.gaugeNumber);
                    allGauges.Remove(item.gaugeNumber);
                }
            }

            // Includes the edited row's own number.
            uint[] usedGaugesArray = usedGauges.ToArray();

            try
            {
                if (currentRow >= 0 && currentRow < dgvrc.Count)
                {
                    uint gaugeNumber;
                    DataGridViewRow row = dgvrc[currentRow];
                    DataGridViewCellCollection dgvcc = row.Cells;
                    gaugeitem item = (gaugeitem) dgvcc["gaugeItem"].Value;
                    bool newRow = row.IsNewRow;
                    if (newRow || (object) item == null)
                    {
                        if (allGauges.Count == 0)
                            throw new Exception("No available gauges.");

                        gaugeNumber = allGauges[0];

                        int idx = dgvrc.Add(1);
                        row = dgvrc[idx];
                        dgvcc = row.Cells;
                        dgv.CurrentCell = dgvcc["displayedItem"];
                    }
                    else
                    {
                        gaugeNumber = item.gaugeNumber;
                    }

                    // The dialog opens for an existing item, or for the placeholder row while a
                    // free gauge number exists.
                    if ((object) item != null || (newRow && allGauges.Count > 0))
                    {
                        using (GaugeDetails gd = new GaugeDetails(iDataSource.restrictedPidgroups, 
                            item, gaugeNumber, usedGaugesArray))
                        {
                            if (DialogResult.OK == gd.ShowDialog())
                            {
                                gaugeitem returnedItem = gd.gaugeitem;
                                dgvcc["gaugeItem"].Value = returnedItem;
                                dgvcc["gaugeNumber"].Value = returnedItem.gaugeNumber;
                                dgvcc["displayedItem"].Value = gd.pidName;
                                dgvcc["gaugeText"].Value = returnedItem.gaugetext;
                                dgvcc["digitalItem"].Value = gd.digitalPidName;
                                dgvcc["digitalText"].Value = returnedItem.digitalGaugetext;
                                dgvcc["digitalFormatMask"].Value = returnedItem.digitalFormat;

                                // Removing before adding keeps the list from holding both the old
                                // and the edited item.
                                iDataSource.gauges.Remove(item);
                                iDataSource.gauges.Add(returnedItem);
                                dirty = true;
                            }
                            else
                            {
                                if (newRow)
                                {
                                    dgvrc.Remove(row);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (newRow)
                        {
                            dgvrc.Remove(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to create/update Gauge.\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Closing runs GaugeManager_FormClosing, which stops polling and may prompt to save.
            this.Close();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Saves both lists together and clears dirty, so closing afterwards does not prompt.
            iDataSource.saveGauges();
            iDataSource.saveTelltales();
            dirty = false;
        }

        /// <summary>
        /// Rebuilds the sensor map and request list from the grid rows. GaugeForm1 is reused only
        /// while it can take focus; otherwise a new one is made. Telltale rows are bound first,
        /// then gauge rows; each row is skipped unless its sensor resolves. The form is shown, the
        /// interval read and the loop flags set before either thread starts, because both loops
        /// test their flag on entry. The parsers are registered before the poll thread sends
        /// anything.
        /// </summary>
        private void showGaugesButton_Click(object sender, EventArgs e)
        {
            sensorMap = new List<SensorMapItem>();
            DataGridViewRowCollection gaugesRows = gaugesDataGridView.Rows;
            DataGridViewRowCollection telltaleRows = telltalesDataGridView.Rows;

            if (gaugeForm1 == null || !gaugeForm1.CanFocus)
            {
                gaugeForm1 = new GaugeForm1(this, paletteCreator);
            }
            requests = new List<IRequestData>();

            values = new float[8];
            digitalValues = new float[8];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = 0;
                digitalValues[i] = 0;
            }

            foreach (DataGridViewRow dataGridViewRow in telltaleRows)
            {
                DataGridViewCellCollection row = dataGridViewRow.Cells;
                if (row["telltaleItem"].Value != null)
                {
                    SharedObjects.Misc.XmlClass.telltaleitem item = (SharedObjects.Misc.XmlClass.telltaleitem)row["telltaleItem"].Value;
                    Image icon = (Image)row["telltaleIcon"].Value;
                    pidgroup pidgroup = getPidGroup(item.pidgroupid);
                    pidgroup.pidlist pid;
                    pidgroup.pidlist.sensordata sensor;
                    // A negative bit is passed as null, so findSensorItem matches by unit and
                    // offset alone.
                    getSensor(pidgroup, item.pid_int, item.sensor_unit, item.sensor_offset,
                        (item.sensor_bit >= 0 ? item.sensor_bit.ToString() : null),
                        out pid, out sensor);

                    if (pid != null && sensor != null)
                    {
                        // Telltales go in data set 3, keyed by their group number instead of a
                        // gauge slot.
                        addSensorMapItem(3, item.telltaleGroupNumber, pidgroup, pid, sensor, item, icon);

                        buildRequest(null, pid, pidgroup.mode_int);
                    }
                }
            }

            foreach (DataGridViewRow dataGridViewRow in gaugesRows)
            {
                DataGridViewCellCollection row = dataGridViewRow.Cells;
                if (row["gaugeItem"].Value != null)
                {
                    gaugeitem item = (gaugeitem) row["gaugeItem"].Value;
                    pidgroup pidgroup = getPidGroup(item.pidgroupid);
                    pidgroup digitalPidgroup = getPidGroup(item.digitalPidgroupid);
                    pidgroup.pidlist pid;
                    pidgroup.pidlist.sensordata sensor;
                    getSensor(pidgroup, item.pid_int, item.sensor_unit, item.sensor_offset, null,
                        out pid, out sensor);

                    if (pid != null && sensor != null)
                    {
                        // The gauge is configured with its sensor before values start arriving for
                        // it.
                        gaugeForm1.configureGauge(item, sensor);

                        addSensorMapItem(1, item.gaugeNumber, pidgroup, pid, sensor, null, null);

                        buildRequest(null, pid, pidgroup.mode_int);

                        pidgroup.pidlist digitalPid;
                        pidgroup.pidlist.sensordata digitalSensor;
                        getSensor(digitalPidgroup, item.digitalPid_int, item.digitalSensor_unit, item.digitalSensor_offset, null,
                            out digitalPid, out digitalSensor);
                        // A digital binding is added only when the gauge's analogue sensor also
                        // resolved.
                        if (digitalPid != null && digitalSensor != null)
                        {
                            addSensorMapItem(2, item.gaugeNumber, digitalPidgroup, digitalPid, digitalSensor, null, null);
                            buildRequest(null, digitalPid, digitalPidgroup.mode_int);
                        }
                    }
                }
            }

            gaugeForm1.Show();
            sleepTime = (int)this.pollUpDown.Value;
            doPoll = true;
            doRefresh = true;

            modeParser.pidParser.setGaugePresentation(this);
            ssmParser.setGaugePresentation(this);

            refreshThread = new Thread(refreshThreadImplementation);
            refreshThread.Name = "Gauge Draw";
            refreshThread.Start();

            // Wait a little longer for the refresh to occur
            Thread.Sleep(sleepTime/2);

            pollThread = new Thread(pollThreadImplementation);
            pollThread.Name = "Gauge Poll";
            pollThread.Start();
        }

        /// <summary>
        /// Builds the binding with the group's mode cut to a byte, and adds it unless an equal one
        /// exists. List.Contains uses SensorMapItem.Equals, so a repeated sensor and bit for the
        /// same slot and data set is stored once.
        /// </summary>
        private void addSensorMapItem(uint dataSet, uint gaugeNumber1, pidgroup pidgroup, 
            pidgroup.pidlist pid,
            pidgroup.pidlist.sensordata sensor, telltaleitem telltaleItemValue, 
            Image icon)
        {
            SensorMapItem newItem = new SensorMapItem(dataSet, gaugeNumber1, (byte)pidgroup.mode_int, pid.pid_int, sensor,
                telltaleItemValue, icon);
            if (!sensorMap.Contains(newItem))
            {
                sensorMap.Add(newItem);
            }
        }

        /// <summary>
        /// Returns the first group with the id, or null; getSensor then reports no pid or sensor.
        /// </summary>
        private pidgroup getPidGroup(int pidgroupid)
        {
            pidgroup retVal = null;
            foreach (pidgroup group in iDataSource.pidgroups)
            {
                if (group.id.Equals(pidgroupid))
                {
                    retVal = group;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the request bytes for the group's mode. 0x01 sends the mode and the pid's low
        /// byte, so pid 0x0C gives 01 0C. 0x22 sends two pid bytes, high first: pid 0x1234 gives 22
        /// 12 34. 0xA0 sends 00, three pid bytes and pid_bytes: pid 0xABCD with 2 gives A0 00 00 AB
        /// CD 02. 0xA8 sends the same without the count. Any other mode builds nothing, and
        /// RequestData's own equality decides duplicates.
        /// </summary>
        private void buildRequest(uint? destinationAddress, pidgroup.pidlist pid,
            uint modeInt)
        {
            IRequestData msg = null;
            switch (modeInt)
            {
                case 0x01:
                    msg = new RequestData(destinationAddress, (byte)modeInt, 
                        pid, new TxMsg((byte)modeInt, (byte)((pid.pid_int) & 0xFF)));
                    break;
                case 0x22:
                    msg = new RequestData(destinationAddress, (byte)modeInt,
                        pid, new TxMsg((byte)modeInt, (byte)((pid.pid_int >> 8) & 0xFF), 
                            (byte)(pid.pid_int & 0xFF)));
                    break;
                case 0xA0:
                    msg = new RequestData(destinationAddress, (byte)modeInt,
                        pid, new TxMsg((byte)modeInt, 0x00, 
                            (byte)((pid.pid_int >> 16) & 0xFF),
                            (byte)((pid.pid_int >> 8) & 0xFF), 
                            (byte)((pid.pid_int) & 0xFF), (byte)(pid.pid_bytes)));
                    break;
                case 0xA8:
                    msg = new RequestData(destinationAddress, (byte)modeInt,
                        pid, new TxMsg((byte)modeInt, 0x00,
                            (byte)((pid.pid_int >> 16) & 0xFF),
                            (byte)((pid.pid_int >> 8) & 0xFF),
                            (byte)((pid.pid_int) & 0xFF)));
                    break;
            }

            if ((object)msg != null && !requests.Contains(msg))
            {
                requests.Add(msg);
            }
        }

        /// <summary>
        /// Polling stops before the save prompt. If the user cancels, this form stays open, but
        /// polling remains stopped until Show Gauges is pressed again.
        /// </summary>
        private void GaugeManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.stopPoll();
            if (dirty)
            {
                DialogResult result = MessageBox.Show("Do you want to save updated data?", "Confirm", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                switch (result)
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        iDataSource.saveGauges();
                        iDataSource.saveTelltales();
                        dirty = false;
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }

            if (gaugeForm1 != null)
            {
                gaugeForm1.Close();
            }
        }

        /// <summary>
        /// Asks before removing a row that holds an item, with No as the default button. No cancels
        /// the grid deletion. Otherwise the item is removed from the data source and dirty is set.
        /// Rows with no item are deleted without asking.
        /// </summary>
        private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow row = e.Row;
            DataGridViewCellCollection dgvcc = row.Cells;
            gaugeitem item = (gaugeitem)dgvcc["gaugeItem"].Value;
            if (item != null)
            {
                string deleteStr = dgvcc["gaugeText"].Value.ToString();
                DialogResult result = MessageBox.Show("Do you want to delete '" +
                    deleteStr + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
                dirty = true;
                iDataSource.gauges.Remove(item);
            }
        }

        /// <summary>
        /// Each pass takes copies under the lock, only of what changed: the two arrays when
        /// updatedValues is set and the telltale pairs when updatedTelltale is set. It then draws
        /// from the copies outside the lock, so parser callbacks are not held up by drawing. For
        /// each changed telltale it swaps icons in that telltale's group; a telltale turning on has
        /// its dark icon removed and its lit icon added. Each touched group's panel is refreshed
        /// once at the end of the pass.
        /// </summary>
        private void refreshThreadImplementation()
        {
            refreshThread.Priority = ThreadPriority.BelowNormal;
            // Kept across passes and emptied after the groups are refreshed, so each group appears
            // at most once per pass.
            List<int> telltalesChanged = new List<int>();
            while (doRefresh && refreshThread != null)
            {
                bool telltalesOutOfDate = false;
                float[] tempValues = null;
                float[] tempDigitalValues = null;
                KeyValuePair<telltaleitem, TelltaleWrapper>[] tempTelltales = null;
                lock (valueUpdateLockObject)
                {
                    if (updatedValues)
                    {
                        updatedValues = false;
                        if (values != null)
                        {
                            tempValues = new float[values.Length];
                            Array.Copy(values, tempValues, values.Length);
                        }
                        if (digitalValues != null)
                        {
                            tempDigitalValues = new float[digitalValues.Length];
                            Array.Copy(digitalValues, tempDigitalValues, digitalValues.Length);
                        }
                    }
                    if (updatedTelltale)
                    {
                        updatedTelltale = false;
                        // The array copies the dictionary's pairs, but the wrappers inside are
                        // still the shared objects.
                        tempTelltales = new KeyValuePair<telltaleitem, TelltaleWrapper>[telltaleValues.Count];
                        telltaleValues.CopyTo(tempTelltales, 0);
                    }
                }

                if (tempTelltales != null)
                {
                    foreach (KeyValuePair<telltaleitem, TelltaleWrapper> item in tempTelltales)
                    {
                        TelltaleWrapper wrapper = item.Value;

                        if (wrapper.changed)
                        {
                            wrapper.changed = false;
                            telltalesOutOfDate = true;
                            telltaleitem telltale = item.Key;
                            int groupNumber = (int)telltale.telltaleGroupNumber;
                            if (!telltalesChanged.Contains(groupNumber))
                            {
                                telltalesChanged.Add(groupNumber);
                            }

                            if (wrapper.active)
                            {
                                gaugeForm1.removeIcon(groupNumber, 
                                    wrapper.tellTaleOff);
                                gaugeForm1.addIcon(groupNumber, 
                                    wrapper.tellTaleOn);
                            }
                            else
                            {
                                gaugeForm1.removeIcon(groupNumber, 
                                    wrapper.tellTaleOn);
                                gaugeForm1.addIcon(groupNumber, 
                                    wrapper.tellTaleOff);
                            }
                        }
                    }
                }

                // Both arrays are copied together, so after Show Gauges they are either both
                // present or both absent.
                if (tempValues != null && tempDigitalValues != null)
                {
                    gaugeForm1.setValues(tempValues, tempDigitalValues);
                }

                if (telltalesOutOfDate)
                {
                    foreach (int groupNumber in telltalesChanged)
                    {
                        gaugeForm1.refreshIconPanels(groupNumber);
                    }

                    telltalesChanged.Clear();
                }

                // sleepTime is read on every pass, so interval changes apply without restarting.
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Each pass queues the requests due, sends the queue and sleeps. A request is due when the
        /// pass counter divides evenly by its divisor, so divisor 1 sends every pass and divisor 3
        /// sends on passes 0, 3 and 6. The divisor must be non-zero because it is a modulus. Later
        /// interval changes arrive through pollUpDown_ValueChanged.
        /// </summary>
        private void pollThreadImplementation()
        {
            sleepTime = (int)this.pollUpDown.Value;
            uint counter = 0;
            while (doPoll && pollThread != null)
            {
                foreach (IRequestData msg in requests)
                {
                    if (counter % msg.divisor == 0)
                    {
                        iMessaging.queueMsg(msg);
                    }
                }
                iMessaging.sendMsg(true);
                Thread.Sleep(sleepTime);
                counter++;
            }
            iLogging.appendText("Poll thread end.\r\n");
        }

        /// <summary>
        /// Writes each payload byte as two lowercase hex digits separated by spaces; bytes 1 and 12
        /// give "01 0c".
        /// </summary>
        private void logPayloadData(IRequestData msg, bool flag)
        {
            String str = String.Empty;
            foreach (byte b in msg.message.payload)
            {
                if (!String.IsNullOrEmpty(str))
                {
                    str += " ";
                }
                str += b.ToString("x2");
            }
            iLogging.appendText("Queued msg='" + flag + "': " + str + "\r\n");
        }

        private void pollUpDown_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown num = (NumericUpDown)sender;
            // Both threads pick up the new interval at their next sleep.
            sleepTime = (int)num.Value;
        }

        /// <summary>
        /// Works like the gauge handler. A placeholder row gets a real row appended, and the dialog
        /// receives an empty array of used groups. On OK the cells and icon are refilled, the old
        /// item is replaced in the data source, and dirty is set; a negative bit shows as empty
        /// text. On cancel the appended row is removed, and any error from that removal is ignored.
        /// </summary>
        private void telltalesDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            int currentRow = e.RowIndex;
            DataGridViewRowCollection dgvrc = dgv.Rows;

            if (currentRow >= 0 && currentRow < dgvrc.Count)
            {
                DataGridViewRow row = dgvrc[currentRow];
                DataGridViewCellCollection dgvcc = row.Cells;
                SharedObjects.Misc.XmlClass.telltaleitem item = (SharedObjects.Misc.XmlClass.telltaleitem) dgvcc["telltaleItem"].Value;
                bool newRow = row.IsNewRow;
                if (newRow)
                {
                    int idx = dgvrc.Add(1);
                    row = dgvrc[idx];
                    dgvcc = row.Cells;
                    dgv.CurrentCell = dgvcc["telltaleItemName"];
                }
                if (item != null || newRow)
                {
                    uint[] usedGroups = new uint[0];
                    using (TelltaleDetails td = new TelltaleDetails(dataFileDir, iDataSource, item, usedGroups, 
                        paletteCreator))
                    {
                        if (DialogResult.OK == td.ShowDialog())
                        {
                            SharedObjects.Misc.XmlClass.telltaleitem returnedItem = td.telltaleitem;
                            dgvcc["telltaleItem"].Value = returnedItem;
                            dgvcc["telltaleFieldNumber"].Value = returnedItem.telltaleGroupNumber;
                            dgvcc["telltalePrio"].Value = returnedItem.telltalePriority;
                            dgvcc["telltaleItemName"].Value = td.pidName;
                            dgvcc["telltaleText"].Value = returnedItem.telltaletext;
                            dgvcc["telltalePrimaryColor"].Style.BackColor = Color.FromName(returnedItem.primaryColor);
                            dgvcc["telltaleSecondaryColor"].Style.BackColor = Color.FromName(returnedItem.secondaryColor);
                            dgvcc["telltaleFlashColor"].Style.BackColor = Color.FromName(returnedItem.flashColor);
                            dgvcc["telltaleSensor"].Value = td.sensorName;
                            dgvcc["telltaleSensorBit"].Value = (td.sensorBit >= 0 ? td.sensorBit.ToString() : String.Empty);
                            setImage(dgvcc, returnedItem.telltaleicon);

                            if (item != null && iDataSource.telltales.Contains(item))
                            {
                                iDataSource.telltales.Remove(item);
                            }
                            iDataSource.telltales.Add(returnedItem);
                            dirty = true;
                        }
                        else
                        {
                            if (newRow)
                            {
                                try
                                {
                                    dgvrc.Remove(row);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the gauge delete handler: it confirms with No as the default, then removes the
        /// telltale item from the data source and sets dirty.
        /// </summary>
        private void telltalesDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow row = e.Row;
            DataGridViewCellCollection dgvcc = row.Cells;
            SharedObjects.Misc.XmlClass.telltaleitem item = (SharedObjects.Misc.XmlClass.telltaleitem)dgvcc["telltaleItem"].Value;
            if (item != null)
            {
                string deleteStr = dgvcc["telltaleText"].Value.ToString();
                DialogResult result = MessageBox.Show("Do you want to delete '" +
                    deleteStr + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
                dirty = true;
                iDataSource.telltales.Remove(item);
            }
        }
    }
}
