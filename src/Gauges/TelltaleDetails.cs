/*
 * A modal WinForms dialog that edits one telltaleitem. It fills a cascade of three pickers (pid
 * group, item, sensor) with only those entries that contain a sensor whose unit is "bit". Each
 * level's SelectedIndexChanged handler clears the level below, rebuilds it together with a
 * parallel list of objects, and preselects the entry matching the saved item. The OK button stays
 * enabled only while a group, pid, sensor and icon are all chosen. Clicking OK also needs all
 * three colours to be non-transparent, then copies the selections back into telltaleitem. Icon,
 * area and colours come from separate child dialogs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.DataMgmt;

namespace Gauges
{
    public class TelltaleDetails : Form
    {
        /// <summary>
        /// Parallel to pidGroupsCB.Items: the combo entry at index i stands for pidgrouplist[i], so
        /// both must be filled in the same order.
        /// </summary>
        List<pidgroup> pidgrouplist;
        /// <summary>
        /// Parallel to itemCB.Items and rebuilt as a new list each time the group changes, so item
        /// indexes map straight into it.
        /// </summary>
        private IList<pidgroup.pidlist> pidgrouppids;
        /// <summary>
        /// Parallel to sensorLB.Items; sensorLB_SelectedIndexChanged turns the list-box index into
        /// a sensor through this list.
        /// </summary>
        IList<pidgroup.pidlist.sensordata> pidsensors;

        /// <summary>
        /// Current selections, null until picked; a change at a higher level nulls the ones below
        /// it before they are rebuilt.
        /// </summary>
        private pidgroup pidgroup;
        private pidgroup.pidlist pid;
        private pidgroup.pidlist.sensordata sensor;
        /// <summary>
        /// Passed unchanged to TelltaleAreaSelector when an area is picked.
        /// </summary>
        private uint[] usedItems;

        public telltaleitem telltaleitem { get; private set; }
        public string pidName { get; private set; }
        public string sensorName { get; private set; }
        public int sensorBit { get; private set; }
        public string digitalPidName { get; private set; }

        private IDataSource iDataSource;
        private string dataFileDir;
        private TelltalePanel.PaletteCreator palette;

        public TelltaleDetails (string dataFileDir, IDataSource iDataSource, telltaleitem telltaleitem, uint[] usedItems, TelltalePanel.PaletteCreator palette)
        {
            this.dataFileDir = dataFileDir;
            this.iDataSource = iDataSource;
            this.telltaleitem = telltaleitem;
            this.usedItems = usedItems;
            this.palette = palette;
            // -1 stands for no start bit read yet; it stays -1 if the sensor's startbit does not
            // convert to an int.
            this.sensorBit = -1;

            IList<pidgroup> pidgroups = this.iDataSource.restrictedPidgroups;

            pidgrouplist = new List<pidgroup> ();

            // A null item is replaced by a fresh one, so the rest of the dialog can read and write
            // its fields without null checks.
            if (this.telltaleitem == null) {
                this.telltaleitem = new telltaleitem ();
            }

            InitializeComponent ();
            pidgrouppids = new List<pidgroup.pidlist> ();

            // priority
            for (int i = -99; i < 100; i++) priorityComboBox.Items.Add (i.ToString ());
            // The list holds -99 through 99 (199 entries), so the index is priority + 99: priority
            // 0 selects index 99 and -99 selects index 0. A saved priority outside that range
            // gives an out-of-range index, which a ComboBox rejects with
            // ArgumentOutOfRangeException.
            priorityComboBox.SelectedIndex = 99 + this.telltaleitem.telltalePriority;

            // group num
            telltaleGroupNumTB.Text = this.telltaleitem.telltaleGroupNumber.ToString ();

            // other text
            telltaleTextTB.Text = this.telltaleitem.telltaletext;

            // pidgroup
            pidGroupsCB.Items.Clear ();
            // The lower pickers are cleared before any group is selected, so the cascade starts
            // from empty lists.
            itemCB.Items.Clear ();
            sensorLB.Items.Clear ();
            pidGroupsCB.SelectedIndex = -1;

            int pidgroupIndex = -1;
            int count = 0;
            // A group is kept only if at least one of its non-null pids has a sensor with unit
            // "bit"; null pids lists and null pids are skipped.
            foreach (pidgroup pidgroup in pidgroups) {
                // Does this pidgroup have digital elements?
                bool containsDigital = false;
                if (pidgroup.pids != null) {
                    foreach (pidgroup.pidlist pid in pidgroup.pids) {
                        if (pid != null) {
                            foreach (pidgroup.pidlist.sensordata data in pid.sensors) {
                                if (data.unit == "bit") {
                                    containsDigital = true;
                                    break;
                                }
                            }
                        }
                        // Leaves the pid loop as soon as one digital sensor is found, because one
                        // is enough to keep the group.
                        if (containsDigital) {
                            break;
                        }
                    }
                }

                if (containsDigital) {
                    pidGroupsCB.Items.Add (pidgroup.name);
                    pidgrouplist.Add (pidgroup);
                    if (this.telltaleitem != null
                        && this.telltaleitem.pidgroupid == pidgroup.id) {
                        // count is the position in the filtered list, not in pidgroups. For
                        // example, if groups 0 and 2 qualify and the saved id belongs to group 2,
                        // the index is 1.
                        pidgroupIndex = count;
                    }
                    count++;
                }
            }

            // Setting SelectedIndex raises pidGroupsCB_SelectedIndexChanged, which fills itemCB
            // and in turn the sensor list. With no digital groups nothing is selected and OK stays
            // disabled.
            if (pidGroupsCB.Items.Count > 0) {
                if (pidgroupIndex >= 0 && pidgroupIndex < pidGroupsCB.Items.Count) {
                    pidGroupsCB.SelectedIndex = pidgroupIndex;
                }
                else {
                    pidGroupsCB.SelectedIndex = 0;
                }
            }

            setIconImage (this.telltaleitem.telltaleicon);

            if (this.telltaleitem != null) {
                // An empty saved colour becomes Transparent, which okButton_Click refuses until a
                // colour is chosen. This also replaces the designer's Red, Yellow and LimeGreen
                // defaults.
                primaryColorBox.BackColor = string.IsNullOrEmpty (this.telltaleitem.primaryColor)
                    ? Color.Transparent : Color.FromName (this.telltaleitem.primaryColor);
                secondaryColorBox.BackColor = string.IsNullOrEmpty (this.telltaleitem.secondaryColor)
                    ? Color.Transparent : Color.FromName (this.telltaleitem.secondaryColor);
                flashColorBox.BackColor = string.IsNullOrEmpty (this.telltaleitem.flashColor)
                    ? Color.Transparent : Color.FromName (this.telltaleitem.flashColor);
            }
            else {
                primaryColorBox.BackColor = Color.Transparent;
                secondaryColorBox.BackColor = Color.Transparent;
                flashColorBox.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Parses the TextBox as an unsigned integer. Non-numeric, negative or too-large text shows
        /// a warning, sets e.Cancel (in a Validating handler this keeps the focus on the box) and
        /// returns 0.
        /// </summary>
        private static uint numericIntValidation (Object sender, CancelEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            uint result = 0;

            try {
                result = Convert.ToUInt32 (tb.Text);
            }
            catch {
                MessageBox.Show ("Field must be numeric.", "Data Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }

            return result;
        }

        /// <summary>
        /// Same pattern as the unsigned check but parses a float; on failure it warns, cancels and
        /// returns 0.
        /// </summary>
        private static float numericFloatValidation (Object sender, CancelEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            float result = 0;

            try {
                result = Convert.ToSingle (tb.Text);
            }
            catch {
                MessageBox.Show ("Field must be numeric.", "Data Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }

            return result;
        }

        /// <summary>
        /// offset is the number of leading combo entries that are not groups, so group =
        /// pidgrouplist[SelectedIndex - offset]. With offset 1, index 3 gives pidgrouplist[2] and
        /// index 0 gives null. With offset 0, an out-of-range index returns the group passed in
        /// unchanged.
        /// </summary>
        static private pidgroup pidGroupChange (pidgroup pidgroup, ComboBox cb, IList<pidgroup> pidgrouplist, int offset)
        {
            if (cb.SelectedIndex >= offset && cb.SelectedIndex < cb.Items.Count) {
                pidgroup = pidgrouplist[cb.SelectedIndex - offset];
            }
            else if (offset == 1) { // this 'all' Item means no restriction
                pidgroup = null;
            }
            return pidgroup;
        }

        /// <summary>
        /// Appends each pid that has a "bit" sensor to both itemCB and pidgrouppids in step. The
        /// caller must pass a cleared combo and an empty list, or the indexes no longer line up.
        /// </summary>
        static private void updateItemCB (pidgroup pidgroup, ComboBox itemCB, uint telltalePid_int, IList<pidgroup.pidlist> pidgrouppids)
        {
            int itemCBindex = -1;
            int count = 0;
            foreach (pidgroup.pidlist pid in pidgroup.pids) {
                // Check if this pid has digital param
                bool containsDigital = false;
                foreach (pidgroup.pidlist.sensordata sensor in pid.sensors) {
                    if (sensor.unit == "bit") {
                        containsDigital = true;
                        break;
                    }
                }

                if (containsDigital) {
                    itemCB.Items.Add (pid.name);
                    pidgrouppids.Add (pid);
                    // Remembers where the saved pid_int lands in the filtered list. If nothing
                    // matches, the first item is chosen, and if no pid qualifies the combo stays
                    // unselected.
                    if (telltalePid_int == pid.pid_int) {
                        itemCBindex = count;
                    }
                    count++;
                }
            }

            // Changing SelectedIndex raises itemCB_SelectedIndexChanged, which builds the sensor
            // list for the chosen pid.
            if (itemCBindex >= 0 && itemCBindex < itemCB.Items.Count) {
                itemCB.SelectedIndex = itemCBindex;
            }
            else if (itemCB.Items.Count > 0) {
                itemCB.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets pid through ref from cb.SelectedIndex and lists that pid's "bit" sensors in
        /// sensorCB and pidsensors in step. It returns the pid's name. The caller must first check
        /// the index range and supply an empty pidsensors.
        /// </summary>
        static private string itemCbChange (
            ComboBox cb,
            ListBox sensorCB,
            IList<pidgroup.pidlist> pids,
            telltaleitem telltaleitem,
            ref pidgroup.pidlist pid,
            IList<pidgroup.pidlist.sensordata> pidsensors)
        {
            string pidName = string.Empty;
            sensorCB.Items.Clear ();

            // cb.SelectedIndex indexes pids directly; this relies on pids having been filled in
            // the same order as the combo.
            pid = pids[cb.SelectedIndex];
            pidName = pid.name;

            int index = -1;
            int count = 0;
            foreach (pidgroup.pidlist.sensordata sensor in pid.sensors) {
                try {
                    if (sensor.unit == "bit") {
                        string text = string.Empty;
                        if (sensor.name != null) {
                            text += sensor.name + " ";
                        }
                        // The label is "name (bit)", or just "(bit)" when the sensor has no name.
                        text += "(" + sensor.unit + ")";

                        sensorCB.Items.Add (text);
                        pidsensors.Add (sensor);

                        int sensorBit = Convert.ToInt32 (sensor.startbit);

                        // A sensor matches the saved item when unit and offset are equal and
                        // either its start bit is -1 or it equals sensor_bit. For example, a saved
                        // unit "bit", offset 2, bit 5 matches a sensor with offset 2 and startbit
                        // 5.
                        if (telltaleitem != null
                            && telltaleitem.sensor_unit != null
                            && telltaleitem.sensor_unit.Equals (sensor.unit)
                            && telltaleitem.sensor_offset == sensor.offset
                            && (sensorBit == -1 || telltaleitem.sensor_bit == sensorBit)) {
                            index = count;
                        }

                        count++;
                    }
                }
                catch {
                }
            }

            // Setting the index raises sensorLB_SelectedIndexChanged, which fills sensor and
            // sensorBit.
            if (index >= 0 && index < sensorCB.Items.Count) {
                sensorCB.SelectedIndex = index;
            }
            else if (sensorCB.Items.Count > 0) {
                sensorCB.SelectedIndex = 0;
            }

            return pidName;
        }

        /// <summary>
        /// The button can only be clicked while setOkButtonEnable has found group, pid and sensor
        /// non-null, which is why they are dereferenced without checks here.
        /// </summary>
        private void okButton_Click (object sender, EventArgs e)
        {
            if (this.primaryColorBox.BackColor != Color.Transparent &&
                this.secondaryColorBox.BackColor != Color.Transparent &&
                this.flashColorBox.BackColor != Color.Transparent) {
                telltaleitem.pidgroupid = pidgroup.id;
                telltaleitem.pid_int = pid.pid_int;
                telltaleitem.sensor_unit = sensor.unit;
                telltaleitem.sensor_offset = sensor.offset;
                // Takes sensorBit from the most recent sensor selection, so it can be -1 when the
                // startbit did not convert.
                telltaleitem.sensor_bit = sensorBit;
                telltaleitem.telltaletext = telltaleTextTB.Text;
                // Reverses the constructor's mapping: index 99 is stored as priority 0.
                telltaleitem.telltalePriority = priorityComboBox.SelectedIndex - 99;
                // Colours are stored by Color.Name, and the constructor reads them back with
                // Color.FromName.
                telltaleitem.primaryColor = primaryColorBox.BackColor.Name;
                telltaleitem.secondaryColor = secondaryColorBox.BackColor.Name;
                telltaleitem.flashColor = flashColorBox.BackColor.Name;
                this.DialogResult = DialogResult.OK;
                Close ();
            }
            else {
                MessageBox.Show ("Colors must be assigned.", "Incomplete Configuration.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void cancelButton_Click (object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close ();
        }

        /// <summary>
        /// Uses offset 0 because this combo has no leading "all" entry. Lower selections and
        /// pidgrouppids are reset before the rebuild so a pid or sensor from the old group cannot
        /// survive.
        /// </summary>
        private void pidGroupsCB_SelectedIndexChanged (object sender, EventArgs e)
        {
            ComboBox pidGroupsCB = (ComboBox)sender;
            pidgroup = pidGroupChange (pidgroup, pidGroupsCB, pidgrouplist, 0);
            itemCB.Items.Clear ();
            sensorLB.Items.Clear ();
            pidName = string.Empty;
            pid = null;
            sensor = null;
            pidgrouppids = new List<pidgroup.pidlist> ();

            if (pidgroup != null) {
                // Passes the saved pid_int so that reopening an existing telltale reselects its
                // pid.
                updateItemCB (pidgroup, itemCB, telltaleitem.pid_int, pidgrouppids);
            }

            setOkButtonEnable ();
        }

        /// <summary>
        /// Every selection handler and the icon picker call this last, so the button always
        /// reflects the current state. The icon must be a non-empty file name.
        /// </summary>
        private void setOkButtonEnable ()
        {
            okButton.Enabled = pidgroup != null && pid != null && sensor != null
                               && !string.IsNullOrEmpty (telltaleitem.telltaleicon);
        }

        private void itemCB_SelectedIndexChanged (object sender, EventArgs e)
        {

            ComboBox itemCB = (ComboBox)sender;
            // The second bound check against pidgrouppids keeps a combo and list that are out of
            // step from indexing past the list's end.
            if (pidgroup != null && itemCB.SelectedIndex >= 0 && itemCB.SelectedIndex < itemCB.Items.Count) {
                if( itemCB.SelectedIndex < pidgrouppids.Count) {
                    pidsensors = new List<pidgroup.pidlist.sensordata> ();
                    // sensor is cleared before the sensor list is rebuilt; it is set again only
                    // when the list gets a selection.
                    sensor = null;
                    pidName = itemCbChange (itemCB, sensorLB, pidgrouppids, telltaleitem, ref pid, pidsensors);
                }
            }

            setOkButtonEnable ();
        }

        private void sensorLB_SelectedIndexChanged (object sender, EventArgs e)
        {
            ListBox sensorCB = (ListBox)sender;

            // Maps the list-box index through pidsensors. sensorName takes the ListBox.Text, which
            // is the label built in itemCbChange.
            if (sensorCB.SelectedIndex >= 0 && sensorCB.SelectedIndex < sensorLB.Items.Count) {
                sensor = pidsensors[sensorCB.SelectedIndex];
                sensorName = sensorCB.Text;
                sensorBit = -1;
                try {
                    sensorBit = Convert.ToInt32 (sensor.startbit);
                }
                catch {
                }
            }

            setOkButtonEnable ();
        }

        private void sensorCB_SelectedIndexChanged (object sender, EventArgs e)
        {
            ComboBox sensorCB = (ComboBox)sender;

            if (sensorCB.SelectedIndex >= 0 && sensorCB.SelectedIndex < itemCB.Items.Count) {
                sensor = pid.sensors[sensorCB.SelectedIndex];
                sensorName = sensorCB.Text;
                sensorBit = -1;
                try {
                    sensorBit = Convert.ToInt32 (sensor.startbit);
                }
                catch {
                }
                telltaleitem.sensor_bit = sensorBit;
            }

            setOkButtonEnable ();
        }

        /// <summary>
        /// Handler for selectAreaButton. A chosen area number goes straight into telltaleitem and
        /// its text box at once, not when OK is clicked.
        /// </summary>
        private void button1_Click (object sender, EventArgs e)
        {
            using (Gauges.TelltaleAreaSelector areaSelector = new Gauges.TelltaleAreaSelector (this.telltaleitem.telltaleGroupNumber, usedItems)) {
                if (areaSelector.ShowDialog () == DialogResult.OK) {
                    uint? selectedItem = areaSelector.selectedItem;
                    if (selectedItem != null) {
                        this.telltaleitem.telltaleGroupNumber = (uint)areaSelector.selectedItem;
                        telltaleGroupNumTB.Text = this.telltaleitem.telltaleGroupNumber.ToString ();
                    }
                }
            }
        }

        /// <summary>
        /// The icon name is stored even if setIconImage cannot load the file, because that method
        /// reports errors itself. The finally re-evaluates OK whether or not loading throws.
        /// </summary>
        private void selectIconButton_Click (object sender, EventArgs e)
        {
            using (Gauges.TelltaleIconSelector iconSelector = new Gauges.TelltaleIconSelector(dataFileDir, iDataSource, telltaleitem.telltaleicon)) {
                if (iconSelector.ShowDialog () == DialogResult.OK) {
                    string icon = iconSelector.selectedIcon;
                    try {
                        setIconImage (icon);
                        telltaleitem.telltaleicon = icon;
                    } finally {
                        setOkButtonEnable ();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the path as dataFileDir + "Icons\" + name and swaps backslashes for the platform
        /// separator, so dataFileDir must end with a separator. A null name does nothing.
        /// </summary>
        private void setIconImage (string newFile)
        {
            if (newFile != null) {
                try {
                    Image icon = Image.FromFile ((this.dataFileDir + "Icons\\" + newFile).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                    // Resize the image to fit
                    float ratio = 0.90f;
                    // The box is 100x100, so passing Height as the width and Width as the height
                    // gives the same size. The 0.90 ratio leaves a margin around the scaled image.
                    int w = iconPictureBox.Height, h = iconPictureBox.Width;
                    Bitmap resized = Utils.getScaledImage (icon, w, h, ratio);
                    // The loaded original is disposed once the scaled copy exists; only the copy
                    // is kept on the picture box.
                    icon.Dispose ();
                    iconPictureBox.Image = resized;
                } catch {
                    // Any failure in loading or scaling shows a message box and leaves the
                    // previous image in place.
                    MessageBox.Show ("Unable to open icon file '" + this.dataFileDir + "Icons\\" + newFile + "'", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The selector opens on the current colour with the shared palette. Cancelling leaves the
        /// box, and so the saved colour, unchanged.
        /// </summary>
        private void primaryColorButton_Click (object sender, EventArgs e)
        {
            using (TelltalePanel.ColorSelector dialog = new TelltalePanel.ColorSelector (primaryColorBox.BackColor, palette)) {
                if (dialog.ShowDialog () == DialogResult.OK) {
                    primaryColorBox.BackColor = dialog.Color;
                }
            }
        }

        private void secondaryColorButton_Click (object sender, EventArgs e)
        {
            using (TelltalePanel.ColorSelector dialog = new TelltalePanel.ColorSelector (secondaryColorBox.BackColor, palette)) {
                if (dialog.ShowDialog () == DialogResult.OK) {
                    secondaryColorBox.BackColor = dialog.Color;
                }
            }
        }

        private void flashColorButton_Click (object sender, EventArgs e)
        {
            using (TelltalePanel.ColorSelector dialog = new TelltalePanel.ColorSelector (flashColorBox.BackColor, palette)) {
                if (dialog.ShowDialog () == DialogResult.OK) {
                    flashColorBox.BackColor = dialog.Color;
                }
            }
        }

        /// <summary>
        /// Frees the designer's component container before the base Form disposes its controls.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        #region Windows Form Designer generated code

        private Container components = null;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ComboBox pidGroupsCB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private ComboBox itemCB;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox telltaleTextTB;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox telltaleGroupNumTB;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button selectAreaButton;
        private System.Windows.Forms.PictureBox iconPictureBox;
        private System.Windows.Forms.Button selectIconButton;
        private System.Windows.Forms.Button primaryColorButton;
        private System.Windows.Forms.Button secondaryColorButton;
        private System.Windows.Forms.PictureBox primaryColorBox;
        private System.Windows.Forms.PictureBox secondaryColorBox;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ComboBox priorityComboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox sensorLB;
        private System.Windows.Forms.PictureBox flashColorBox;
        private System.Windows.Forms.Button flashColorButton;

        /// <summary>
        /// Designer layout. okButton starts disabled, selectAreaButton is wired to button1_Click,
        /// and the three colour boxes start Red, Yellow and LimeGreen until the constructor sets
        /// them from the item.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TelltaleDetails));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.pidGroupsCB = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.itemCB = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.telltaleTextTB = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.telltaleGroupNumTB = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.selectAreaButton = new System.Windows.Forms.Button();
            this.selectIconButton = new System.Windows.Forms.Button();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.primaryColorButton = new System.Windows.Forms.Button();
            this.secondaryColorButton = new System.Windows.Forms.Button();
            this.primaryColorBox = new System.Windows.Forms.PictureBox();
            this.secondaryColorBox = new System.Windows.Forms.PictureBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.priorityComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.sensorLB = new System.Windows.Forms.ListBox();
            this.flashColorBox = new System.Windows.Forms.PictureBox();
            this.flashColorButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.primaryColorBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryColorBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flashColorBox)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cancelButton.Location = new System.Drawing.Point (297, 486);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size (75, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler (this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point (216, 486);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size (75, 23);
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler (this.okButton_Click);
            // 
            // pidGroupsCB
            // 
            this.pidGroupsCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pidGroupsCB.FormattingEnabled = true;
            this.pidGroupsCB.Location = new System.Drawing.Point (15, 100);
            this.pidGroupsCB.Name = "pidGroupsCB";
            this.pidGroupsCB.Size = new System.Drawing.Size (338, 21);
            this.pidGroupsCB.TabIndex = 2;
            this.pidGroupsCB.SelectedIndexChanged += new System.EventHandler (this.pidGroupsCB_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point (12, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size (57, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "PID Group";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point (12, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size (119, 13);
            this.label2.TabIndex = 43;
            this.label2.Text = "Item (PID, Address etc.)";
            // 
            // itemCB
            // 
            this.itemCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.itemCB.FormattingEnabled = true;
            this.itemCB.Location = new System.Drawing.Point (15, 140);
            this.itemCB.Name = "itemCB";
            this.itemCB.Size = new System.Drawing.Size (338, 21);
            this.itemCB.TabIndex = 3;
            this.itemCB.SelectedIndexChanged += new System.EventHandler (this.itemCB_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point (12, 164);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size (40, 13);
            this.label3.TabIndex = 45;
            this.label3.Text = "Sensor";
            // 
            // telltaleTextTB
            // 
            this.telltaleTextTB.Location = new System.Drawing.Point (15, 61);
            this.telltaleTextTB.Name = "telltaleTextTB";
            this.telltaleTextTB.Size = new System.Drawing.Size (125, 20);
            this.telltaleTextTB.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point (12, 45);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size (65, 13);
            this.label7.TabIndex = 53;
            this.label7.Text = "Telltale Text";
            // 
            // telltaleGroupNumTB
            // 
            this.telltaleGroupNumTB.Location = new System.Drawing.Point (141, 11);
            this.telltaleGroupNumTB.Name = "telltaleGroupNumTB";
            this.telltaleGroupNumTB.ReadOnly = true;
            this.telltaleGroupNumTB.Size = new System.Drawing.Size (73, 20);
            this.telltaleGroupNumTB.TabIndex = 54;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point (59, 14);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size (76, 13);
            this.label8.TabIndex = 55;
            this.label8.Text = "Telltale Area #";
            // 
            // selectAreaButton
            // 
            this.selectAreaButton.Location = new System.Drawing.Point (220, 9);
            this.selectAreaButton.Name = "selectAreaButton";
            this.selectAreaButton.Size = new System.Drawing.Size (95, 23);
            this.selectAreaButton.TabIndex = 62;
            this.selectAreaButton.Text = "Select Area";
            this.selectAreaButton.UseVisualStyleBackColor = true;
            this.selectAreaButton.Click += new System.EventHandler (this.button1_Click);
            // 
            // selectIconButton
            // 
            this.selectIconButton.Location = new System.Drawing.Point (465, 45);
            this.selectIconButton.Name = "selectIconButton";
            this.selectIconButton.Size = new System.Drawing.Size (104, 23);
            this.selectIconButton.TabIndex = 63;
            this.selectIconButton.Text = "Select Icon";
            this.selectIconButton.UseVisualStyleBackColor = true;
            this.selectIconButton.Click += new System.EventHandler (this.selectIconButton_Click);
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.iconPictureBox.Location = new System.Drawing.Point (359, 45);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new System.Drawing.Size (100, 100);
            this.iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.iconPictureBox.TabIndex = 54;
            this.iconPictureBox.TabStop = false;
            // 
            // primaryColorButton
            // 
            this.primaryColorButton.Location = new System.Drawing.Point (465, 151);
            this.primaryColorButton.Name = "primaryColorButton";
            this.primaryColorButton.Size = new System.Drawing.Size (104, 23);
            this.primaryColorButton.TabIndex = 64;
            this.primaryColorButton.Text = "Primary Color";
            this.primaryColorButton.UseVisualStyleBackColor = true;
            this.primaryColorButton.Click += new System.EventHandler (this.primaryColorButton_Click);
            // 
            // secondaryColorButton
            // 
            this.secondaryColorButton.Location = new System.Drawing.Point (465, 180);
            this.secondaryColorButton.Name = "secondaryColorButton";
            this.secondaryColorButton.Size = new System.Drawing.Size (104, 23);
            this.secondaryColorButton.TabIndex = 65;
            this.secondaryColorButton.Text = "Secondary Color";
            this.secondaryColorButton.UseVisualStyleBackColor = true;
            this.secondaryColorButton.Click += new System.EventHandler (this.secondaryColorButton_Click);
            // 
            // primaryColorBox
            // 
            this.primaryColorBox.BackColor = System.Drawing.Color.Red;
            this.primaryColorBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.primaryColorBox.Location = new System.Drawing.Point (408, 151);
            this.primaryColorBox.Name = "primaryColorBox";
            this.primaryColorBox.Size = new System.Drawing.Size (51, 23);
            this.primaryColorBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.primaryColorBox.TabIndex = 66;
            this.primaryColorBox.TabStop = false;
            // 
            // secondaryColorBox
            // 
            this.secondaryColorBox.BackColor = System.Drawing.Color.Yellow;
            this.secondaryColorBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.secondaryColorBox.Location = new System.Drawing.Point (408, 180);
            this.secondaryColorBox.Name = "secondaryColorBox";
            this.secondaryColorBox.Size = new System.Drawing.Size (51, 23);
            this.secondaryColorBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.secondaryColorBox.TabIndex = 67;
            this.secondaryColorBox.TabStop = false;
            // 
            // colorDialog1
            // 
            this.colorDialog1.FullOpen = true;
            this.colorDialog1.SolidColorOnly = true;
            // 
            // priorityComboBox
            // 
            this.priorityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.priorityComboBox.FormattingEnabled = true;
            this.priorityComboBox.Location = new System.Drawing.Point (147, 61);
            this.priorityComboBox.Name = "priorityComboBox";
            this.priorityComboBox.Size = new System.Drawing.Size (78, 21);
            this.priorityComboBox.TabIndex = 68;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point (144, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size (38, 13);
            this.label4.TabIndex = 69;
            this.label4.Text = "Priority";
            // 
            // sensorLB
            // 
            this.sensorLB.FormattingEnabled = true;
            this.sensorLB.Location = new System.Drawing.Point (12, 180);
            this.sensorLB.Name = "sensorLB";
            this.sensorLB.Size = new System.Drawing.Size (341, 290);
            this.sensorLB.TabIndex = 70;
            this.sensorLB.SelectedIndexChanged += new System.EventHandler (this.sensorLB_SelectedIndexChanged);
            // 
            // flashColorBox
            // 
            this.flashColorBox.BackColor = System.Drawing.Color.LimeGreen;
            this.flashColorBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.flashColorBox.Location = new System.Drawing.Point (408, 209);
            this.flashColorBox.Name = "flashColorBox";
            this.flashColorBox.Size = new System.Drawing.Size (51, 23);
            this.flashColorBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.flashColorBox.TabIndex = 71;
            this.flashColorBox.TabStop = false;
            // 
            // flashColorButton
            // 
            this.flashColorButton.Location = new System.Drawing.Point (465, 209);
            this.flashColorButton.Name = "flashColorButton";
            this.flashColorButton.Size = new System.Drawing.Size (104, 23);
            this.flashColorButton.TabIndex = 72;
            this.flashColorButton.Text = "Flash Color";
            this.flashColorButton.UseVisualStyleBackColor = true;
            this.flashColorButton.Click += new System.EventHandler (this.flashColorButton_Click);
            // 
            // TelltaleDetails
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size (580, 521);
            this.ControlBox = false;
            this.Controls.Add (this.flashColorButton);
            this.Controls.Add (this.flashColorBox);
            this.Controls.Add (this.sensorLB);
            this.Controls.Add (this.label4);
            this.Controls.Add (this.priorityComboBox);
            this.Controls.Add (this.secondaryColorBox);
            this.Controls.Add (this.primaryColorBox);
            this.Controls.Add (this.secondaryColorButton);
            this.Controls.Add (this.primaryColorButton);
            this.Controls.Add (this.selectIconButton);
            this.Controls.Add (this.selectAreaButton);
            this.Controls.Add (this.iconPictureBox);
            this.Controls.Add (this.label7);
            this.Controls.Add (this.pidGroupsCB);
            this.Controls.Add (this.label8);
            this.Controls.Add (this.label1);
            this.Controls.Add (this.telltaleGroupNumTB);
            this.Controls.Add (this.itemCB);
            this.Controls.Add (this.cancelButton);
            this.Controls.Add (this.label2);
            this.Controls.Add (this.okButton);
            this.Controls.Add (this.telltaleTextTB);
            this.Controls.Add (this.label3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
            this.Name = "TelltaleDetails";
            this.Text = "Telltale Details";
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.primaryColorBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryColorBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flashColorBox)).EndInit();
            this.ResumeLayout (false);
            this.PerformLayout();
        }
        #endregion
    }
}
