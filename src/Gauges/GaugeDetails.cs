/*
 * Provides a dialog for editing one gauge's settings: an analogue source and an optional digital
 * source, each chosen as a PID group, an item and a sensor, plus scale steps, divisors, label text
 * and a digital format mask. The constructor fills the group combos, and setting their
 * SelectedIndex fires a cascade: the group handler refills the item combo, the item handler
 * refills the sensor combo, and the sensor handler stores the chosen sensor. Each step preselects
 * the entry that matches the incoming gaugeitem. Numeric text boxes update private fields in their
 * Validating handlers. okButton_Click copies those fields and selections into gaugeitem, which the
 * caller reads after DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Misc;

namespace Gauges {
    public partial class GaugeDetails : Form {
        /// <summary>
        /// Source list for both group combos; combo positions map back to indexes in this list.
        /// </summary>
        IList<pidgroup> pidgrouplist;
        /// <summary>
        /// Current selections; digitalPidgroup stays null while the digital combo shows " Disabled
        /// ".
        /// </summary>
        pidgroup pidgroup, digitalPidgroup;
        pidgroup.pidlist pid, digitalPid;
        pidgroup.pidlist.sensordata sensor, digitalSensor;
        string defaultDigitalFormat = "000.00";
        /// <summary>
        /// Set from the constructor and the Validating handlers; okButton_Click copies these rather
        /// than re-reading the text boxes.
        /// </summary>
        uint majorScaleSteps, minorScaleSteps;
        float divisor, digitalDivisor;
        /// <summary>
        /// Edited in place and exposed so the caller can read the result after the dialog closes.
        /// </summary>
        public gaugeitem gaugeitem { get; private set; }
        public string pidName { get; private set; }
        public string digitalPidName { get; private set; }
        /// <summary>
        /// Passed unchanged to GaugeSelector when the Select button is clicked.
        /// </summary>
        uint[] usedItems;

        public GaugeDetails(IList<pidgroup> pidgrouplist, gaugeitem gaugeitem, uint gaugeNumber, uint[] usedItems) {
            this.pidgrouplist = pidgrouplist;
            this.gaugeitem = gaugeitem;
            this.usedItems = usedItems;

            // A null gaugeitem means a new gauge, so later code can read its fields without null
            // checks.
            if (this.gaugeitem == null) {
                this.gaugeitem = new gaugeitem();
            }

            // Controls exist only after InitializeComponent, so every combo and text box access
            // must come after it.
            InitializeComponent();
            this.gaugeitem.gaugeNumber = gaugeNumber;
            gaugeNumTB.Text = gaugeNumber.ToString();

            pidGroupsCB.Items.Clear();
            itemCB.Items.Clear();
            sensorCB.Items.Clear();
            digitalPidGroupsCB.Items.Clear();
            digitalItemCB.Items.Clear();
            digitalSensorCB.Items.Clear();

            // Setting SelectedIndex fires SelectedIndexChanged, and the handlers fill the item and
            // sensor combos.
            pidGroupsCB.SelectedIndex = -1;
            digitalPidGroupsCB.SelectedIndex = -1;
            int analogueIndex = -1;
            int digitalIndex = -1;
            int i = 0;
            // The digital combo has an extra first entry, so its group indexes are one higher than
            // the analogue ones.
            digitalPidGroupsCB.Items.Add(" Disabled ");
            foreach (pidgroup p in this.pidgrouplist) {
                pidGroupsCB.Items.Add(p.name);
                digitalPidGroupsCB.Items.Add(p.name);

                if (this.gaugeitem != null && this.gaugeitem.pidgroupid == p.id) {
                    analogueIndex = i;
                }
                if (this.gaugeitem != null && this.gaugeitem.digitalPidgroupid == p.id) {
                    // The +1 matches the " Disabled " entry; for example, the group at list index
                    // 2 sits at digital combo index 3.
                    digitalIndex = i + 1;
                }
                i++;
            }

            if (pidGroupsCB.Items.Count > 0) {
                if (analogueIndex >= 0 && analogueIndex < pidGroupsCB.Items.Count) {
                    pidGroupsCB.SelectedIndex = analogueIndex;
                } else {
                    // When no stored group matches, the first group is used, so the analogue side
                    // always starts with a selection if any groups exist.
                    pidGroupsCB.SelectedIndex = 0;
                }

                if (digitalIndex >= 0 && digitalIndex < digitalPidGroupsCB.Items.Count) {
                    digitalPidGroupsCB.SelectedIndex = digitalIndex;
                } else {
                    // Index 0 is " Disabled ", so an unmatched digital group starts disabled.
                    digitalPidGroupsCB.SelectedIndex = 0;
                }
            }

            if (this.gaugeitem != null) {
                majorScaleSteps = this.gaugeitem.majorScaleSteps;
                minorScaleSteps = this.gaugeitem.minorScaleSteps;
                // A stored divisor of 0 is shown and kept as 1.
                divisor = (this.gaugeitem.divisor == 0 ? 1 : this.gaugeitem.divisor);
                digitalDivisor = (this.gaugeitem.digitalDivisor == 0 ? 1 : this.gaugeitem.digitalDivisor);
                gaugeTextTB.Text = this.gaugeitem.gaugetext;
                digitalGaugeTextTB.Text = this.gaugeitem.digitalGaugetext;
                digitalFormat.Text = string.IsNullOrEmpty(this.gaugeitem.digitalFormat) ? "000.00" : this.gaugeitem.digitalFormat;
            } else {
                majorScaleSteps = 10;
                minorScaleSteps = 3;
                divisor = 1;
                digitalDivisor = 1;
                gaugeTextTB.Text = string.Empty;
                digitalGaugeTextTB.Text = string.Empty;
                digitalFormat.Text = "000.00";
            }

            // Remembers the starting mask so digitalFormat_Validating can restore it when the user
            // cancels an invalid edit.
            defaultDigitalFormat = digitalFormat.Text;
            divisorTextbox.Text = divisor.ToString();
            digitalDivisorTextbox.Text = digitalDivisor.ToString();
            majorScaleStepsTB.Text = majorScaleSteps.ToString();
            minorScaleStepsTB.Text = minorScaleSteps.ToString();
        }

        /// <summary>
        /// Parses the sender's text as an unsigned integer; on failure it warns, sets e.Cancel to
        /// keep focus in the box, and returns 0.
        /// </summary>
        static uint numericIntValidation(object sender, CancelEventArgs e) {
            TextBox tb = (TextBox)sender;
            uint u = 0;
            try {
                // Negative, non-numeric, empty or out-of-range text makes this throw, so the catch
                // handles all of them.
                u = System.Convert.ToUInt32(tb.Text);
            } catch {
                MessageBox.Show("Field must be numeric.", "Data Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            return u;
        }

        /// <summary>
        /// Same as numericIntValidation but for floats; parsing follows the current culture's
        /// decimal separator.
        /// </summary>
        static float numericFloatValidation(object sender, CancelEventArgs e) {
            TextBox tb = (TextBox)sender;
            float u = 0;
            try {
                u = System.Convert.ToSingle(tb.Text);
            } catch {
                MessageBox.Show("Field must be numeric.", "Data Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            return u;
        }

        /// <summary>
        /// Maps a combo index to a group, skipping the first offset entries; with offset 1, index 0
        /// (" Disabled ") gives null. With offset 0 and no valid selection, the previous group is
        /// returned.
        /// </summary>
        static pidgroup pidGroupChange(pidgroup pidgroup, ComboBox cb, IList<pidgroup> pidgrouplist, int offset) {
            if (cb.SelectedIndex >= offset && cb.SelectedIndex < cb.Items.Count) {
                pidgroup = pidgrouplist[cb.SelectedIndex - offset];
            } else if (offset == 1) {
                pidgroup = null;
            }
            return pidgroup;
        }

        /// <summary>
        /// Appends the group's PID names and selects the one whose pid_int matches gaugePid_int
        /// (the last match if several), or else the first. The caller must clear the combo first,
        /// and the selection fires the item handler.
        /// </summary>
        static void updateItemCB(pidgroup pidgroup, ComboBox itemCB, uint gaugePid_int) {
            int index = -1;
            int i = 0;
            foreach (pidgroup.pidlist p in pidgroup.pids) {
                itemCB.Items.Add(p.name);
                if (gaugePid_int == p.pid_int) {
                    index = i;
                }
                i++;
            }
            if (index >= 0 && index < itemCB.Items.Count) {
                itemCB.SelectedIndex = index;
            } else if (itemCB.Items.Count > 0) {
                itemCB.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Stores the selected PID through ref, rebuilds the sensor combo and returns the PID name.
        /// Sensors are listed in pid.sensors order, which the sensor handlers rely on when indexing
        /// by combo position.
        /// </summary>
        static string itemCbChange(ComboBox cb, ref pidgroup.pidlist pid, ComboBox sensorCB, List<pidgroup.pidlist> pids, gaugeitem gaugeitem) {
            string pidName = string.Empty;
            sensorCB.Items.Clear();

            pid = pids[cb.SelectedIndex];
            pidName = pid.name;
            int index = -1;
            int i = 0;
            foreach (pidgroup.pidlist.sensordata sensor in pid.sensors) {
                string s = string.Empty;
                if (sensor.name != null) { s += sensor.name + " "; }
                // Labels read "name (unit)", or only "(unit)" when the sensor has no name.
                s += "(" + sensor.unit + ")";
                sensorCB.Items.Add(s);

                int startbit = -1;
                // Only bit sensors take part in start-bit matching; if the start bit cannot be
                // converted it stays -1 and any start bit matches.
                if (sensor.unit == "bit" || sensor.unit == "bits") {
                    try {
                        startbit = Convert.ToInt32(sensor.startbit);
                    } catch { };
                }

                // A sensor is preselected when its unit and offset match the gaugeitem's
                // sensor_unit and sensor_offset; for example, unit "bit" with start bit 3 also
                // needs sensor_startbit 3.
                if (gaugeitem != null && gaugeitem.sensor_unit != null && gaugeitem.sensor_unit.Equals(sensor.unit) && gaugeitem.sensor_offset == sensor.offset) {
                    if (startbit == -1 || gaugeitem.sensor_startbit == startbit) {
                        index = i;
                    }
                }
                i++;
            }

            if (index >= 0 && index < sensorCB.Items.Count) {
                sensorCB.SelectedIndex = index;
            } else if (sensorCB.Items.Count > 0) {
                sensorCB.SelectedIndex = 0;
            }

            return pidName;
        }

        private void okButton_Click(object sender, EventArgs e) {
            // The analogue group, item and sensor are required; the digital ones are required only
            // when a digital group is chosen.
            if (pidgroup == null || pid == null || sensor == null
                || (digitalPidgroup != null && (digitalPid == null || digitalSensor == null))) {
                MessageBox.Show("Select a group, item and sensor.", "Data Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            gaugeitem.pidgroupid = pidgroup.id;
            gaugeitem.pid_int = pid.pid_int;
            gaugeitem.sensor_unit = sensor.unit;
            gaugeitem.sensor_offset = sensor.offset;
            gaugeitem.majorScaleSteps = majorScaleSteps;
            gaugeitem.minorScaleSteps = minorScaleSteps;
            gaugeitem.gaugetext = gaugeTextTB.Text;
            gaugeitem.divisor = divisor;

            // Stored as -1 when the start bit cannot be converted to an int.
            int startbit = -1;
            try {
                startbit = Convert.ToInt32(sensor.startbit);
            } catch { };
            gaugeitem.sensor_startbit = startbit;

            if (digitalPidgroup != null) {
                gaugeitem.digitalPidgroupid = digitalPidgroup.id;
                gaugeitem.digitalPid_int = digitalPid.pid_int;
                gaugeitem.digitalSensor_unit = digitalSensor.unit;
                gaugeitem.digitalSensor_offset = digitalSensor.offset;
                gaugeitem.digitalGaugetext = digitalGaugeTextTB.Text;
                gaugeitem.digitalDivisor = digitalDivisor;
                gaugeitem.digitalFormat = digitalFormat.Text;

                int digital_startbit = -1;
                try {
                    digital_startbit = Convert.ToInt32(digitalSensor.startbit);
                } catch { };
                gaugeitem.digitalSensor_startbit = digital_startbit;
            } else {
                gaugeitem.digitalPidgroupid = 0;
                gaugeitem.digitalPid_int = 0;
                gaugeitem.digitalSensor_unit = string.Empty;
                gaugeitem.digitalSensor_offset = 0;
                gaugeitem.digitalGaugetext = string.Empty;
                gaugeitem.digitalDivisor = 1;
                gaugeitem.digitalFormat = "000.0";
                gaugeitem.digitalSensor_startbit = -1;
            }

            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void scaleTextbox_Validating(object sender, CancelEventArgs e) {
            majorScaleSteps = numericIntValidation(sender, e);
        }

        /// <summary>
        /// Clears the item and sensor state before refilling, so a PID or sensor from the old group
        /// cannot reach okButton_Click.
        /// </summary>
        private void pidGroupsCB_SelectedIndexChanged(object sender, EventArgs e) {
            pidgroup = pidGroupChange(pidgroup, (ComboBox)sender, this.pidgrouplist, 0);
            itemCB.Items.Clear();
            sensorCB.Items.Clear();
            pidName = string.Empty;
            pid = null;
            sensor = null;

            if (pidgroup != null) {
                // Passing the stored pid_int lets the refill reselect the saved item, which then
                // cascades to the saved sensor.
                updateItemCB(pidgroup, itemCB, gaugeitem.pid_int);
            }
        }

        private void digitalPidGroupsCB_SelectedIndexChanged(object sender, EventArgs e) {
            digitalPidgroup = pidGroupChange(digitalPidgroup, (ComboBox)sender, pidgrouplist, 1);
            digitalItemCB.Items.Clear();
            digitalSensorCB.Items.Clear();
            digitalPidName = string.Empty;
            digitalPid = null;
            digitalSensor = null;

            if (digitalPidgroup != null) {
                updateItemCB(digitalPidgroup, digitalItemCB, gaugeitem.digitalPid_int);
            }
        }

        private void itemCB_SelectedIndexChanged(object sender, EventArgs e) {
            ComboBox cb = (ComboBox)sender;
            // The guard skips events raised while the combo is empty or has no selection.
            if (pidgroup != null && cb.SelectedIndex >= 0 && cb.SelectedIndex < cb.Items.Count) {
                // Cleared first so that, if the new item's sensor combo ends up empty, no sensor
                // from the old item remains.
                sensor = null;
                pidName = itemCbChange(cb, ref pid, sensorCB, pidgroup.pids, gaugeitem);
            }
        }

        private void digitalItemCB_SelectedIndexChanged(object sender, EventArgs e) {
            ComboBox cb = (ComboBox)sender;
            if (digitalPidgroup != null && cb.SelectedIndex >= 0 && cb.SelectedIndex < cb.Items.Count) {
                digitalSensor = null;
                digitalPidName = itemCbChange(cb, ref digitalPid, digitalSensorCB, digitalPidgroup.pids, gaugeitem);
            }
        }

        private void sensorCB_SelectedIndexChanged(object sender, EventArgs e) {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedIndex >= 0 && cb.SelectedIndex < cb.Items.Count) {
                // The combo position equals the index in pid.sensors because itemCbChange adds the
                // sensors in that order.
                sensor = pid.sensors[cb.SelectedIndex];
            }
        }

        private void digitalSensorCB_SelectedIndexChanged(object sender, EventArgs e) {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedIndex >= 0 && cb.SelectedIndex < cb.Items.Count) {
                digitalSensor = digitalPid.sensors[cb.SelectedIndex];
            }
        }

        private void divisorTextbox_Validating(object sender, CancelEventArgs e) {
            divisor = numericFloatValidation(sender, e);
        }

        private void digitalDivisorTextbox_Validating(object sender, CancelEventArgs e) {
            digitalDivisor = numericFloatValidation(sender, e);
        }

        private void minorScaleStepsTB_Validating(object sender, CancelEventArgs e) {
            minorScaleSteps = numericIntValidation(sender, e);
        }

        private void button1_Click(object sender, EventArgs e) {
            // Opens a picker given the current number and the used numbers; the number changes
            // only on OK with a non-null choice.
            using (GaugeSelector gs = new GaugeSelector(gaugeitem.gaugeNumber, usedItems)) {
                if (gs.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    if (gs.selectedItem != null) {
                        gaugeitem.gaugeNumber = (uint)gs.selectedItem;
                        gaugeNumTB.Text = gaugeitem.gaugeNumber.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Checks the mask: only '0' and '.' are allowed, with at most one '.'. On error the box
        /// turns pink and the user picks OK to keep editing or Cancel to restore
        /// defaultDigitalFormat.
        /// </summary>
        private void digitalFormat_Validating(object sender, CancelEventArgs e) {
            TextBox tb = (TextBox)sender;
            string format = tb.Text;
            tb.BackColor = Color.White;

            try {
                // Removing every '0' and '.' leaves the disallowed characters; for example, "0#.0"
                // leaves "#".
                string s = format.Replace("0", string.Empty);
                s = s.Replace(".", string.Empty);
                if (s.Length > 0) {
                    throw new Exception("Only '0' (zero) and '.' are permitted.");
                }

                // Splitting on '.' gives more than two parts only with two or more dots; "0.0.0"
                // gives three.
                string[] p = format.Split('.');
                if (p.Length > 2) {
                    throw new Exception("At most one '.' is permitted.");
                }

                // Formats a sample value with the mask in the invariant culture to check that the
                // mask produces output.
                float fpi = 3.1415926535897932384626433832795F;
                string result = fpi.ToString(format, CultureInfo.InvariantCulture);
                if (result.Length == 0) {
                    throw new Exception("Formatting with mask '" + format + "' produced an empty string.");
                }
            } catch (Exception x) {
                tb.BackColor = Color.LightPink;
                string msg = "Invalid format mask '" + format + "'\r\n" + x.Message + "\r\n";
                // OK sets e.Cancel and keeps focus in the box; Cancel clears the pink and puts
                // back the starting mask.
                if (MessageBox.Show(msg, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK) {
                    e.Cancel = true;
                } else {
                    tb.BackColor = Color.White;
                    tb.Text = defaultDigitalFormat;
                }
            }
        }
    }
}
