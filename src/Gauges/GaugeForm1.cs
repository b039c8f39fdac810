/*
 * Shows eight dial gauges and eight icon panels, and takes updates from other threads by
 * marshalling each call onto the UI thread through Invoke before it touches a control.
 * configureGauge sets up one gauge's scale, coloured zones and labels, and stores that gauge's
 * divisors. setValue and setValues then divide each raw reading by those divisors, so readings and
 * scale share one unit. The icon methods add, remove, clear or repaint telltales in one panel by
 * index, and a timer flashes the icons of every panel. Closing the form stops the polling of the
 * GaugeManager it was built with.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using AquaControls;
using System.Reflection;
using SharedObjects;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using Gauges.TelltalePanel;

namespace Gauges
{
    public partial class GaugeForm1 : Form
    {
        /// <summary>
        /// Slot order is 1a, 1b, 2 to 7, so a gauge index passed to the setters is one off from the
        /// number in the control names after slot 1.
        /// </summary>
        private AquaGauge[] gauges;
        /// <summary>
        /// Divides analog readings per slot. Each entry starts at 1, so readings pass through
        /// unchanged until configureGauge stores a divisor.
        /// </summary>
        private float[] divisors = { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, };
        /// <summary>
        /// Divides digital readings per slot, kept apart from divisors so the needle and the
        /// digital readout can use different units.
        /// </summary>
        private float[] digitalDivisors = { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, };
        private CenterFlowPanel[] iconPanels;
        private GaugeManager gaugeManager;
        private PaletteCreator paletteCreator;
        /// <summary>
        /// Flash phase passed to each panel on every timer tick. It starts true, so the first tick
        /// passes true.
        /// </summary>
        private bool toggleOn = true;

        public GaugeForm1(GaugeManager gaugeManager, PaletteCreator paletteCreator)
        {
            this.paletteCreator = paletteCreator;
            this.gaugeManager = gaugeManager;
            // Runs after both fields are stored but before the arrays are built, since the arrays
            // hold controls that InitializeComponent creates.
            InitializeComponent();

            gauges = new AquaGauge[] {aquaGauge1a, aquaGauge1b, aquaGauge2, aquaGauge3,
                                      aquaGauge4, aquaGauge5, aquaGauge6, aquaGauge7};

            iconPanels = new CenterFlowPanel[] {centerFlowPanel0, centerFlowPanel1,
                                                centerFlowPanel2, centerFlowPanel3,
                                                centerFlowPanel4, centerFlowPanel5,
                                                centerFlowPanel6, centerFlowPanel7};
            //pretty colors
            foreach (CenterFlowPanel panel in iconPanels)
            {
                // The designer sets each panel's paletteCreator to null, so this call gives every
                // panel the shared creator before any telltale is drawn.
                panel.paletteCreator = this.paletteCreator;
                // Mono's InvokeRequired is false for a control without a handle, and these panels
                // stay hidden, so without one, until their first telltale. The form's handle and
                // then theirs are made here, on the UI thread, so that the refresh thread's calls
                // are marshalled to it.
                IntPtr formHandle = Handle, panelHandle = panel.Handle;
            }
            //flash icons on a timer
            timer1.Start();
        }

        /// <summary>
        /// gauge must be below 8, the length of gauges and the divisor arrays.
        /// </summary>
        public void setValue(uint gauge, float value, float digitalValue)
        {
            if (InvokeRequired)
            {
                try
                {
                    setValueFunc f = new setValueFunc(setValue);
                    // Invoke blocks until the UI thread has run setValue again, where
                    // InvokeRequired is false and the else branch applies the values.
                    this.Invoke(f, gauge, value, digitalValue);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // For example, a raw reading of 2500 with a divisor of 10 shows as 250.
                gauges[gauge].DigitalValue = digitalValue / digitalDivisors[gauge];
                gauges[gauge].Value = value / divisors[gauge];
            }
        }

        private delegate void setValueFunc(uint gauge, float value, float digitalValue);

        /// <summary>
        /// value and digitalValue are walked on their own, so their lengths may differ. Each gives
        /// slots 0 up to its length, which must not be more than 8.
        /// </summary>
        public void setValues(float[] value, float[] digitalValue)
        {
            if (value == null || digitalValue == null)
            {
                // If either array is null, neither is applied.
                return;
            }
            if (InvokeRequired)
            {
                try
                {
                    setValuesFunc f = new setValuesFunc(setValues);
                    this.Invoke(f, value, digitalValue);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                for (int i = 0; i < digitalValue.Length; i++)
                {
                    gauges[i].DigitalValue = digitalValue[i] / digitalDivisors[i];
                }
                for (int i = 0; i < value.Length; i++)
                {
                    gauges[i].Value = value[i] / divisors[i];
                }
            }
        }

        private delegate void setValuesFunc(float[] value, float[] digitalValue);

        /// <summary>
        /// This method has no InvokeRequired check, so its property sets run on the calling thread.
        /// </summary>
        public void configureGauge(gaugeitem item, pidgroup.pidlist.sensordata sensor)
        {
            if (item == null || sensor == null)
            {
                return;
            }
            uint gauge = item.gaugeNumber;
            float divisor = item.divisor;
            float digitalDivisor = item.digitalDivisor;
            // A divisor of 0 in the item is read as 1, so a missing divisor leaves values unscaled
            // rather than dividing by zero.
            if (divisor == 0)
            {
                divisor = 1f;
            }
            if (digitalDivisor == 0)
            {
                digitalDivisor = 1f;
            }
            // These stored divisors are the ones the setters use later, so later readings are
            // scaled like the scale built here.
            divisors[gauge] = divisor;
            digitalDivisors[gauge] = digitalDivisor;
            // Gauges other than slot 0 start hidden in the designer; configuring one is what shows
            // it.
            gauges[gauge].Visible = true;
            gauges[gauge].DialText = item.gaugetext;
            gauges[gauge].DigitalGaugeText = item.digitalGaugetext;
            gauges[gauge].DigitMask = item.digitalFormat;
            // Every bound is divided by the same divisor as the readings. For example, a
            // presentation_max of 8000 with a divisor of 1000 gives a dial maximum of 8.
            gauges[gauge].MinValue = (float)sensor.presentation_min / divisor;
            gauges[gauge].MaxValue = (float)sensor.presentation_max / divisor;
            gauges[gauge].NoOfDivisions = (int)item.majorScaleSteps;
            gauges[gauge].NoOfSubDivisions = (int)item.minorScaleSteps;
            gauges[gauge].RecommendedValueMin = (float)sensor.green_zone_min / divisor;
            gauges[gauge].RecommendedValueMax = (float)sensor.green_zone_max / divisor;
            gauges[gauge].Red1ValueMin = (float)sensor.red_zone_min / divisor;
            gauges[gauge].Red1ValueMax = (float)sensor.red_zone_max / divisor;
            gauges[gauge].Red2ValueMin = (float)sensor.red2_zone_min / divisor;
            gauges[gauge].Red2ValueMax = (float)sensor.red2_zone_max / divisor;
            gauges[gauge].YellowValueMin = (float)sensor.yellow_zone_min / divisor;
            gauges[gauge].YellowValueMax = (float)sensor.yellow_zone_max / divisor;
            gauges[gauge].BlueValueMin = (float)sensor.blue_zone_min / divisor;
            gauges[gauge].BlueValueMax = (float)sensor.blue_zone_max / divisor;
            return;
        }

        public void addIcon(int iconArea, TellTale tellTale)
        {
            // The panel's own InvokeRequired is checked, which needs the handle the constructor
            // creates for each panel.
            if (iconPanels[iconArea].InvokeRequired)
            {
                try
                {
                    this.iconPanels[iconArea].Invoke(new addIconFunc(addIcon), iconArea, tellTale);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // Panels start hidden, and adding a single telltale here is the step that shows
                // its panel.
                this.iconPanels[iconArea].Visible = true;
                this.iconPanels[iconArea].Controls.Add(tellTale);
            }
        }
        private delegate void addIconFunc(int iconArea, TellTale tellTale);

        public void removeIcon(int iconArea, TellTale tellTale)
        {
            if (iconPanels[iconArea].InvokeRequired)
            {
                try
                {
                    this.iconPanels[iconArea].Invoke(new removeIconFunc(removeIcon), iconArea, tellTale);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // The Contains check makes removing a telltale that is not in the panel do
                // nothing.
                if (iconPanels[iconArea].Controls.Contains(tellTale))
                {
                    iconPanels[iconArea].Controls.Remove(tellTale);
                }
            }
        }
        private delegate void removeIconFunc(int iconArea, TellTale tellTale);

        public void addIcons(int iconArea, TellTale[] tellTale)
        {
            if (this.iconPanels[iconArea].InvokeRequired)
            {
                try
                {
                    this.iconPanels[iconArea].Invoke(new addIconsFunc(addIcons), iconArea, tellTale);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // This adds the whole array at once and, unlike addIcon, leaves the panel's
                // Visible state unchanged.
                this.iconPanels[iconArea].Controls.AddRange(tellTale);
            }
        }
        private delegate void addIconsFunc(int iconArea, TellTale[] tellTale);

        public void clearIcons(int iconArea)
        {
            if (iconPanels[iconArea].InvokeRequired)
            {
                try
                {
                    iconPanels[iconArea].Invoke(new clearIconsFunc(clearIcons), iconArea);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // This empties the panel but leaves it visible if it was shown.
                iconPanels[iconArea].Controls.Clear();
            }
        }
        private delegate void clearIconsFunc(int iconArea);

        public void refreshIconPanels(int iconArea)
        {
            if (iconPanels[iconArea].InvokeRequired)
            {
                try
                {
                    iconPanels[iconArea].Invoke(new refreshIconPanelsFunc(refreshIconPanels), iconArea);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (System.Reflection.TargetParameterCountException e)
                {
                    MessageBox.Show("Exception: " + e.Message + "\r\n",
                                              "Error", MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // Invalidate only queues a repaint; the panel redraws on a later paint message.
                iconPanels[iconArea].Invalidate();
            }
        }
        private delegate void refreshIconPanelsFunc(int iconArea);

        #region event handlers

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which stops polling in GaugeForm1_FormClosing.
            Close();
        }

        private void GaugeForm1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether from the button or from the window frame.
            gaugeManager.stopPoll();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            foreach (CenterFlowPanel panel in iconPanels)
            {
                panel.toggleIconFlash(toggleOn);
                // The repaint makes the new flash state visible on this tick instead of waiting
                // for another paint.
                panel.Invalidate();
            }
            // Flipped after all panels are updated, so every panel gets the same phase on one
            // tick.
            toggleOn = !toggleOn;
        }

        #endregion
    }

}
