/*
 * Decodes OBD responses for one parameter at a time and passes the decoded values to registered
 * displays. parsePid stores the request context (PID item, mode, frame, source address, timestamp)
 * in fields that every later helper reads, then routes the payload by PID. Supported-PID bitmap
 * PIDs go to pidParser, which forwards the bitmap to the data panels and queues a request for the
 * next block when the bitmap's lowest bit is set. Other PIDs go to presentData, which drops
 * sensors disabled by control bits, logs the raw payload and formats each remaining sensor for the
 * gauge or the data presentations. Two lock objects guard the presentation list and the panel
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedObjects;
using SharedObjects.GUI;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using SharedObjects.CAN.Objects;
using SharedObjects.Misc;

namespace Protocol.OBD
{
    public class PidParser : IPidParser
    {
        /// <summary>
        /// BYTE_A through BYTE_Z give letter names to zero-based payload indexes, so BYTE_A is 0
        /// and BYTE_Z is 25.
        /// </summary>
        public const int BYTE_A = 0;
        public const int BYTE_B = 1;
        public const int BYTE_C = 2;
        public const int BYTE_D = 3;
        public const int BYTE_E = 4;
        public const int BYTE_F = 5;
        public const int BYTE_G = 6;
        public const int BYTE_H = 7;
        public const int BYTE_I = 8;
        public const int BYTE_J = 9;
        public const int BYTE_K = 10;
        public const int BYTE_L = 11;
        public const int BYTE_M = 12;
        public const int BYTE_N = 13;
        public const int BYTE_O = 14;
        public const int BYTE_P = 15;
        public const int BYTE_Q = 16;
        public const int BYTE_R = 17;
        public const int BYTE_S = 18;
        public const int BYTE_T = 19;
        public const int BYTE_U = 20;
        public const int BYTE_V = 21;
        public const int BYTE_W = 22;
        public const int BYTE_X = 23;
        public const int BYTE_Y = 24;
        public const int BYTE_Z = 25;
        // Decimal float type rendering: "123" <-> "1.23"
        public const int DT_DECIMAL_FLOAT3 = -3;
        /// <summary>
        /// The negative DT_ values count implied decimal places, so DT_DECIMAL_FLOAT2 shows a
        /// stored 123 as 1.23.
        /// </summary>
        public const int DT_DECIMAL_FLOAT2 = -2; // Divide decimal value by 100.
        public const int DT_DECIMAL_FLOAT1 = -1; // Divide decimal value by 10.
        public const int DT_STRING = 0;
        public const int DT_DECIMAL_INT = 1;
        public const int DT_HEX2 = 2;
        public const int DT_HEX4 = 3;
        public const int DT_HEX8 = 4;
        public const int DT_HEX16 = 5;
        public const int DT_HEX4_GROUP = 6;   // Format: | A | B |
        public const int DT_HEX8_GROUP = 7;
        public const int DT_HEX16_GROUP = 8;
        public const int DT_HEX16_2GROUP = 9;  // Spaced in half
        public const int DT_HEX16_4GROUP = 10;

        private ILogging iLogging;
        private IMessaging iMessaging;
        /// <summary>
        /// pid through t1 hold the context of the call in progress; parsePid overwrites them each
        /// time and the private helpers read them, so they must be set before any helper runs.
        /// </summary>
        private uint pid;
        private pidgroup.pidlist pidItem;
        private byte mode;
        private byte frame;
        private uint srcAddress;
        /// <summary>
        /// Time of the current parsePid call in milliseconds, passed on with every
        /// PresentationData.
        /// </summary>
        private long t1;

        private List<IDataPresentation> iDataPresentations = new List<IDataPresentation>();
        private IGaugePresentation iGaugePresentation = null;
        private object uiManipulationLockObject = new object();

        private List<IObdDataPanel> obdDataPanels = new List<IObdDataPanel>();
        private object obdDataLockObject = new object();

        /// <summary>
        /// Source addresses that have been sent a request for a further supported-PID block and
        /// have not yet answered with a final block.
        /// </summary>
        private List<uint> nextPidWaits = new List<uint>();

        public PidParser(ILogging iLogging, IMessaging iMessaging)
        {
            this.iLogging = iLogging;
            this.iMessaging = iMessaging;
        }

        /// <summary>
        /// Returns the display string and sets sensorNumeric to the value used for plotting. If
        /// sensor or iLogging is null it returns an empty string with the raw data as the number. A
        /// sensor with a start and end bit is masked first. A single-bit or invalid bit range sets
        /// boolValue, which skips the unit lookup and the scaling. Otherwise the units Emission,
        /// OBD and Fuel go through lookup tables on the low byte, and any other unit is scaled and
        /// then formatted.
        /// </summary>
        public static string getSensorValue(ILogging iLogging, uint data, pidgroup.pidlist.sensordata sensor, out double sensorNumeric)
        {
            string sensorValue = string.Empty;
            double value = data;
            if (sensor != null && iLogging != null)
            {
                bool? boolValue = null;
                if (sensor.startbit != null && sensor.endbit != null &&
                    sensor.startbit.Trim().Length > 0 && sensor.endbit.Trim().Length > 0)
                {
                    getBitMaskedValue(iLogging, data, sensor, ref sensorValue, ref value, ref boolValue);
                }

                if (!boolValue.HasValue)
                {
                    string unit = sensor.unit;
                    if (unit != null)
                    {
                        switch (unit)
                        {
                            case "Emission":
                                sensorValue = getEmissionDesign((byte)value);
                                break;

                            case "OBD":
                                sensorValue = getObdValue((byte)value);
                                break;

                            case "Fuel":
                                sensorValue = getFuelType((byte)value);
                                break;

                            default:
                                value = scaleValue(sensor, value);
                                sensorValue = formatValue(sensor, value);
                                break;
                        }
                    }
                    else
                    {
                        value = scaleValue(sensor, value);
                        sensorValue = formatValue(sensor, value);
                    }
                }
            }

            sensorNumeric = value;
            return sensorValue;
        }


        /// <summary>
        /// Joins count bytes starting at offset into one big-endian value; for example,
        /// {0x12,0x34,0x56} with offset 1 and count 2 gives 0x3456. The loop stops at the end of
        /// the array, a null payload gives 0, and a count above four keeps only the last four bytes
        /// because the result is 32 bits.
        /// </summary>
        public static uint getRawValue(byte[] pidPayload, uint offset, uint count)
        {
            uint rawData = 0;

            if (pidPayload != null)
            {
                for (int k = 0; k < count && (k + offset) < pidPayload.Length; k++)
                {
                    rawData = (rawData << 8) | (pidPayload[offset + k] & 0xffu);
                }
            }

            return rawData;
        }

        #region Public methods

        /// <summary>
        /// Registers a panel for bitmap updates. Unlike addDataPresentation, this does not check
        /// for duplicates, so adding a panel twice makes it receive every update twice.
        /// </summary>
        public void addPidReceiver(IObdDataPanel obdDataPanel)
        {
            lock (obdDataLockObject)
            {
                this.obdDataPanels.Add(obdDataPanel);
            }
        }


        /// <summary>
        /// Adds a presentation at most once, under the same lock that addSimpleData holds while it
        /// iterates.
        /// </summary>
        public void addDataPresentation(IDataPresentation iDataPresentation)
        {
            lock (uiManipulationLockObject)
            {
                if (!this.iDataPresentations.Contains(iDataPresentation))
                {
                    this.iDataPresentations.Add(iDataPresentation);
                }
            }
        }

        /// <summary>
        /// While a gauge is set, addSimpleData sends values only to it and skips the data
        /// presentations; setting null restores the list.
        /// </summary>
        public void setGaugePresentation(IGaugePresentation iGaugePresentation)
        {
            this.iGaugePresentation = iGaugePresentation;
        }

        public void removeUi(IDataPresentation iDataPresentation)
        {
            lock (uiManipulationLockObject)
            {
                if (this.iDataPresentations.Contains(iDataPresentation))
                {
                    this.iDataPresentations.Remove(iDataPresentation);
                }
            }
        }


        /// <summary>
        /// Always returns true: popNext starts true, pidParser returns its own true, and
        /// genericHandler returns the value it is given. A null pidItem leaves the stored context
        /// untouched and does nothing. PIDs 0x90, 0x91 and 0x93 are accepted but produce no output.
        /// </summary>
        public bool parsePid(pidgroup.pidlist pidItem, byte mode, byte frame, byte[] pidPayload, uint srcAddress)
        {
            bool popNext = true;
            if (pidItem != null)
            {
                this.pidItem = pidItem;
                this.mode = mode;
                this.frame = frame;
                this.srcAddress = srcAddress;
                // Milliseconds since DateTime's epoch, taken from ticks (10,000 ticks make one
                // millisecond).
                this.t1 = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                this.pid = pidItem.pid_int;
                switch (pid)
                {
                    case 0x00:
                    case 0x20:
                    case 0x40:
                    case 0x60:
                    case 0x80:
                    case 0xA0:
                    case 0xC0:
                    case 0xE0:
                        {
                            popNext = pidParser(pidPayload);
                            break;
                        }

                    case 0x90:
                    case 0x91:
                    case 0x93:
                        {
                            break;
                        }
               
                    default:
                        {
                            popNext = genericHandler(pidPayload, popNext);
                            break;
                        }
                }
            }
            return popNext;
        }

        #endregion

        /// <summary>
        /// Sensors are presented only when the PID item declares at least one; with none, nothing
        /// is logged either.
        /// </summary>
        private bool genericHandler(byte[] pidPayload, bool popNext)
        {
            IList<pidgroup.pidlist.sensordata> sensors = pidItem.sensors;
            if (sensors != null && sensors.Count > 0)
            {
                presentData(pidPayload, sensors);
            }

            return popNext;
        }

        /// <summary>
        /// Reads the bit range from startbit to endbit of data. An equal start and end bit yields a
        /// boolean. For a wider range, the bits are shifted down and masked: start 4, end 7 gives a
        /// mask of 15, so 0xAB becomes 0xA, which is 10. An end bit below the start bit stores an
        /// error text and sets boolValue to false, so the caller keeps that text. A non-numeric bit
        /// string throws out of this method, because Convert.ToInt32 is not wrapped here.
        /// </summary>
        private static void getBitMaskedValue(ILogging iLogging, uint data, pidgroup.pidlist.sensordata sensor, ref string sensorValue, ref double value, ref bool? boolValue)
        {
            int sb = Convert.ToInt32(sensor.startbit.Trim());
            int eb = Convert.ToInt32(sensor.endbit.Trim());

            value = 0;
            if (sb == eb)
            {
                bool b = ((data >> sb) & 0x1) != 0;
                boolValue = b;
                sensorValue = b.ToString();
                value = (b ? 1 : 0);
                // Spreads a single bit to a distinct plotted height per bit position: a set bit 3
                // gives 1*0.8 + 0.05 + 3/50 = 0.91, and a clear bit 3 gives 0.11.
                value = value * 0.8 + 0.05 + ((double)sb / 50);
            }
            else
            {
                int mdiff = eb - sb + 1;
                if (mdiff > 0)
                {
                    uint mask = (uint)(Math.Pow(2, mdiff) - 1);
                    uint maskedData = (data >> sb) & mask;
                    value = maskedData;
                }
                else
                {
                    sensorValue = "Invalid sensor declaration of 'startbit' and 'endbit'";
                    value = 0;
                    boolValue = false;
                }
            }
        }

        /// <summary>
        /// The offset is added before the factor is applied: raw 100, offset -40 and factor 0.5
        /// give (100 - 40) * 0.5 = 30.
        /// </summary>
        private static double scaleValue(pidgroup.pidlist.sensordata sensor, double value)
        {
            value += sensor.scaleoffset;
            value *= sensor.scalefactor;
            return value;
        }

        /// <summary>
        /// Uses the sensor's .NET numeric format string, or "0.000" when it is empty. If formatting
        /// throws, the value is shown with "0.000" and a trailing " ¹" marks that the configured
        /// format failed.
        /// </summary>
        private static string formatValue(pidgroup.pidlist.sensordata sensor, double value)
        {
            string sensorValue;
            string sp = sensor.sensorPresentation_format;
            if (sp == null || sp.Trim().Length == 0)
            {
                sp = "0.000";
            }
            try
            {
                sensorValue = value.ToString(sp);
            }
            catch
            {
                sensorValue = value.ToString("0.000") + " ¹";
            }

            return sensorValue;
        }

        /// <summary>
        /// Returns the sensors to present for this payload. Control-bit sensors are never presented
        /// themselves. A control bit whose payload bit is clear marks one matching sensor as not
        /// available, and that sensor is removed.
        /// </summary>
        private static IList<pidgroup.pidlist.sensordata> getFilteredSensorList(byte[] pidPayload, IList<pidgroup.pidlist.sensordata> sensors)
        {
            IList<pidgroup.pidlist.sensordata> presentables = new List<pidgroup.pidlist.sensordata>();
            IList<pidgroup.pidlist.sensordata> controlBits = new List<pidgroup.pidlist.sensordata>();

            // Split out all control-bits, since they define if the bits are NA'd or not
            bool contolBitsPresent = false;
            foreach (pidgroup.pidlist.sensordata s in sensors)
            {
                if (s.unit == "controlbit")
                {
                    contolBitsPresent = true;
                    try
                    {
                        uint offset = s.offset;
                        uint count = s.count;
                        int sb = safeGetInt(s.startbit);
                        int eb = safeGetInt(s.endbit);

                        // Only single-byte, single-bit control bits whose byte lies inside the
                        // payload are tested. Any exception during the check is ignored and the
                        // control bit is skipped. Unparsable bit strings read as 0 and so pass the
                        // sb >= 0 test.
                        if (sb >= 0 && eb >= 0 && (offset + count) <= pidPayload.Length &&
                            count == 1 && sb == eb)
                        {
                            // Simple bit, see if the bit is 'set' or if its signalling 'NA'.
                            if ((pidPayload[offset] & (1 << sb)) == 0)
                            {
                                controlBits.Add(s);
                            }
                        }
                    }
                    catch { }
                    continue;
                }
                presentables.Add(s);
            }

            if (contolBitsPresent)
            {
                // The loop iterates over a copy because matching sensors are removed from
                // presentables inside it.
                pidgroup.pidlist.sensordata[] multiBitSensorsPresentables = presentables.ToArray();
                foreach (pidgroup.pidlist.sensordata s in multiBitSensorsPresentables)
                {
                    bool remove = false;
                    int sb = safeGetInt(s.startbit);
                    int eb = safeGetInt(s.endbit);

                    if (sb >= 0 && eb >= 0)
                    {
                        foreach (var c in controlBits)
                        {
                            // Match up control-bit data with other sensor-data in the presentable list.
                            // Here we compare offset, count, start-bit and end-bit
                            // with matching data as defined by the control-bit.
                            int cb_sb = (int)c.presentation_min;
                            // A control-bit sensor reuses fields to name its target: scaleoffset
                            // holds the target offset, scalefactor the target count, and
                            // presentation_min and presentation_max the target start and end bits.
                            int cb_eb = (int)c.presentation_max;

                            if (s.offset == c.scaleoffset &&
                                s.count == (uint)c.scalefactor &&
                                sb == cb_sb &&
                                eb == cb_eb)
                            {
                                // Drop the item from the presentation list because the control bit says the values
                                // are NA
                                //
                                remove = true;
                                break;
                            }
                        }
                        if (remove)
                        {
                            presentables.Remove(s);
                        }
                    }
                }
            }
            return presentables;
        }

        /// <summary>
        /// The whole payload is logged as raw data before any sensor is checked. Then each
        /// remaining sensor whose byte range fits is decoded, checked for a not-available value,
        /// formatted and handed to addSimpleData. A sensor reaching past the payload is logged as
        /// an error instead; for example, offset 2 and count 2 with a 3-byte payload reports
        /// expected=4 and we got=3.
        /// </summary>
        private void presentData(byte[] pidPayload, IList<pidgroup.pidlist.sensordata> sensors)
        {
            IList<pidgroup.pidlist.sensordata> presentables = getFilteredSensorList(pidPayload, sensors);

            RawLogObject rlo = new RawLogObject(srcAddress, mode, pidItem.pid_int, (uint)pidPayload.Length, pidPayload);
            iLogging.addRawData(rlo);

            foreach (pidgroup.pidlist.sensordata sensor in presentables)
            {
                uint offset = sensor.offset;
                uint count = sensor.count;
                if ((offset + count) <= pidPayload.Length)
                {
                    string name = pidItem.name;
                    string unit = sensor.unit != null ? sensor.unit : "";

                    uint rawData = getRawValue(pidPayload, offset, count);

                    bool naFlag = Utils.checkNaData(sensor, rawData);

                    double dvalue;
                    string formattedValue = getSensorValue(iLogging, rawData, sensor, out dvalue);

                    addSimpleData(sensor, name, unit, dvalue, formattedValue, naFlag);
                }
                else
                {
                    iLogging.appendText(pidItem.name + ", " + sensor.name + " (" + sensor.unit + "); " +
                        "Expecting more data than we got: expected=" + (offset + count) + ", we got=" + pidPayload.Length + "\r\n", LogLevel.LOG_ERROR);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the string cannot be converted, so callers cannot tell a failed parse
        /// from a real 0.
        /// </summary>
        private static int safeGetInt(string strValue)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(strValue);
            }
            catch { }
            return iValue;
        }

        /// <summary>
        /// Maps the OBD-standard byte to its text; unlisted codes such as 0x16 produce the reserved
        /// text with the code in two-digit hex followed by a space.
        /// </summary>
        private static string getObdValue(byte rawData)
        {
            string sensorValue;
            switch (rawData)
            {
                case 0x01:
                    sensorValue = "OBD-II as defined by the CARB";
                    break;
                case 0x02:
                    sensorValue = "OBD as defined by the EPA";
                    break;
                case 0x03:
                    sensorValue = "OBD and OBD-II";
                    break;
                case 0x04:
                    sensorValue = "OBD-I";
                    break;
                case 0x05:
                    sensorValue = "Not meant to comply with any OBD standard";
                    break;
                case 0x06:
                    sensorValue = "EOBD (Europe)";
                    break;
                case 0x07:
                    sensorValue = "EOBD and OBD-II";
                    break;
                case 0x08:
                    sensorValue = "EOBD and OBD";
                    break;
                case 0x09:
                    sensorValue = "EOBD, OBD and OBD II";
                    break;
                case 0x0a:
                    sensorValue = "JOBD (Japan)";
                    break;
                case 0x0b:
                    sensorValue = "JOBD and OBD II";
                    break;
                case 0x0c:
                    sensorValue = "JOBD and EOBD";
                    break;
                case 0x0d:
                    sensorValue = "JOBD, EOBD, and OBD II";
                    break;
                case 0x11:
                    sensorValue = "Engine Manufacturer Diagnostics (EMD) - Heavy-duty vehicles (>14,000) certified to EMD under title 13, CCR section 1971 (e.g., 2007-2009 model year diesel and gasoline engines)";
                    break;
                case 0x12:
                    sensorValue = "Engine Manufacturer Diagnostics Enhanced (EMD+) - Heavy-duty engines (>14,000) certified to EMD+ under title 13, CCR section 1971.1 (e.g., 2010-2012 model year diesel and gasoline engines not certified to HD OBD, 2013-2019 model year alternate fuel engines)";
                    break;
                case 0x13:
                    sensorValue = "Heavy Duty On-Board Diagnostics (Child/Partial) - Heavy-duty engines (>14,000) certified to HDOBD as an extrapolated/child rating under title 13, CCR section 1971.1(d)(7.1.2) or (7.2.3) (e.g., 2010-2015 model year diesel and gasoline engines that are subject to HDOBD but are not the full OBD/parent rating)";
                    break;
                case 0x14:
                    sensorValue = "Heavy Duty On-Board Diagnostics - Heavy-duty engines (>14,000) certified to HDOBD as a full OBD/parent rating under title 13, CCR section 1971.1(d)(7.1.1) or (7.2.2) (e.g., 2010 and beyond model year diesel and gasoline engines that are subject to full HDOBD)";
                    break;
                case 0x15:
                    sensorValue = "World Wide Harmonized OBD";
                    break;
                case 0x17:
                    sensorValue = "Heavy Duty Euro OBD Stage I without NOx control";
                    break;
                case 0x18:
                    sensorValue = "Heavy Duty Euro OBD Stage I with NOx control";
                    break;
                case 0x19:
                    sensorValue = "Heavy Duty Euro OBD Stage II without NOx control";
                    break;
                case 0x1a:
                    sensorValue = "Heavy Duty Euro OBD Stage II with NOx control";
                    break;
                case 0x1c:
                    sensorValue = "Brazil OBD Phase 1";
                    break;
                case 0x1d:
                    sensorValue = "Brazil OBD Phase 2";
                    break;
                case 0x1e:
                    sensorValue = "Korean OBD";
                    break;
                case 0x1f:
                    sensorValue = "India OBD I";
                    break;
                case 0x20:
                    sensorValue = "India OBD II";
                    break;
                case 0x21:
                    sensorValue = "Heavy Duty Euro OBD Stage VI";
                    break;
                default:
                    sensorValue = "ISO/SAE reserved or Undefined OBD standard: 0x" + string.Format("{0:x2} ", (int)rawData);
                    break;
            }
            return sensorValue;
        }

        /// <summary>
        /// Maps the fuel-type byte to its text; codes above 0x17, and 0, produce "Undefined fuel
        /// type" with the code in hex.
        /// </summary>
        private static string getFuelType(byte rawData)
        {
            string sensorValue;
            switch (rawData)
            {
                case 0x01:
                    sensorValue = "Gasoline";
                    break;
                case 0x02:
                    sensorValue = "Methanol";
                    break;
                case 0x03:
                    sensorValue = "Ethanol";
                    break;
                case 0x04:
                    sensorValue = "Diesel";
                    break;
                case 0x05:
                    sensorValue = "LPG";
                    break;
                case 0x06:
                    sensorValue = "CNG";
                    break;
                case 0x07:
                    sensorValue = "Propane";
                    break;
                case 0x08:
                    sensorValue = "Electric";
                    break;
                case 0x09:
                    sensorValue = "Bifuel running Gasoline";
                    break;
                case 0x0A:
                    sensorValue = "Bifuel running Methanol";
                    break;
                case 0x0B:
                    sensorValue = "Bifuel running Ethanol";
                    break;
                case 0x0C:
                    sensorValue = "Bifuel running LPG";
                    break;
                case 0x0D:
                    sensorValue = "Bifuel running CNG";
                    break;
                case 0x0E:
                    sensorValue = "Bifuel running Propane";
                    break;
                case 0x0F:
                    sensorValue = "Bifuel running Electricity";
                    break;
                case 0x10:
                    sensorValue = "Bifuel mixed gas/electric";
                    break;
                case 0x11:
                    sensorValue = "Hybrid gasoline";
                    break;
                case 0x12:
                    sensorValue = "Hybrid Ethanol";
                    break;
                case 0x13:
                    sensorValue = "Hybrid Diesel";
                    break;
                case 0x14:
                    sensorValue = "Hybrid Electric";
                    break;
                case 0x15:
                    sensorValue = "Hybrid Mixed fuel";
                    break;
                case 0x16:
                    sensorValue = "Hybrid Regenerative";
                    break;
                case 0x17:
                    sensorValue = "Bifuel running Diesel";
                    break;
                default:
                    sensorValue = "Undefined fuel type 0x" + string.Format("{0:x2} ", (int)rawData);
                    break;
            }
            return sensorValue;
        }

        /// <summary>
        /// Only 0x0e, 0x0f and 0x10 are named; every other code is shown as unknown with its hex
        /// value.
        /// </summary>
        private static string getEmissionDesign(byte rawData)
        {
            string sensorValue;
            switch (rawData)
            {
                case 0x0e:
                    sensorValue = "Heavy Duty Vehicles (EURO IV) B1";
                    break;
                case 0x0f:
                    sensorValue = "Heavy Duty Vehicles (EURO V) B2";
                    break;
                case 0x10:
                    sensorValue = "Heavy Duty Vehicles (EURO EEV) C";
                    break;
                default:
                    sensorValue = " * Unknown * 0x" + string.Format("{0:x2} ", (int)rawData);
                    break;
            }
            return sensorValue;
        }
       
        /// <summary>
        /// Holds the presentation lock while it calls out, so these callbacks must not call
        /// addDataPresentation or removeUi from another thread and wait on it. The gauge receives
        /// only the numeric value. The presentations receive the PID name extended by ": " and the
        /// trimmed sensor name when the sensor has one.
        /// </summary>
        private void addSimpleData(pidgroup.pidlist.sensordata sensor, string name, string unit, double value,
                                    string formattedValue, bool naFlag)
        {
            lock (uiManipulationLockObject)
            {
                if (iGaugePresentation != null)
                {
                    this.iGaugePresentation.setGaugeValue(mode, pidItem.pid_int, sensor, (float)value);
                }
                else
                {
                    if (sensor.name != null && sensor.name.Trim().Length > 0)
                    {
                        name = name + ": " + sensor.name.Trim();
                    }

                    foreach (IDataPresentation iDataPresentation in iDataPresentations)
                    {
                        iDataPresentation.simpleDataAdd(
                            new PresentationData(srcAddress, mode, pid, pidItem,
                                sensor, name, unit, formattedValue, value, t1, naFlag));
                    }
                }
            }
        }

        /// <summary>
        /// Handles a supported-PID response. The first four payload bytes form a big-endian bitmap;
        /// with a shorter payload nothing happens. For example, PID 0x00 with bytes BE 1F A8 13 has
        /// bit 0 set, so block 0x20 is requested next. PID 0xE0 has no case, so it always ends the
        /// chain.
        /// </summary>
        private bool pidParser(byte[] pidPayload)
        {
            bool popNext = true;

            if (pidPayload.Length >= 4)
            {
                // Clearing bit 0x40 turns the response service ID back into the request service
                // ID, for example 0x41 into 0x01, so the follow-up request uses the same mode.
                byte dstPid = (byte)(mode & 0xBF);

                int nextPidmap = 0;
                for (int i = 0; i < 4; i++)
                {
                    nextPidmap = nextPidmap << 8 | (pidPayload[i] & 0xff);
                }

                // Supported PID's found
                byte nextPid = 0;
                switch (pid)
                {
                    case 0x00:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0x20;
                            }
                            break;
                        }

                    case 0x20:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0x40;
                            }

                            break;
                        }
                    case 0x40:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0x60;
                            }
                            break;
                        }
                    case 0x60:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0x80;
                            }
                            break;
                        }
                    case 0x80:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0xA0;
                            }
                            break;
                        }
                    case 0xA0:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0xC0;
                            }
                            break;
                        }
                    case 0xC0:
                        {
                            if ((nextPidmap & 0x01) != 0)
                            {
                                nextPid = 0xE0;
                            }
                            break;
                        }

                }
                // The wait list must be updated before the panels, because updateObdDataPanels
                // uses it to decide whether every source has finished.
                updatePidWaits(nextPid);

                // Update data fields with decoded data bitmap
                updateObdDataPanels(nextPidmap, nextPid);

                if (nextPid != 0)
                {
                    requestNextPidBlock(dstPid, nextPid);
                }
            }
            return popNext;
        }

        /// <summary>
        /// Mode 2 requests carry the frame number of the response as a third byte; other modes send
        /// only the mode and the PID. The destination address comes from the source address of the
        /// response.
        /// </summary>
        private void requestNextPidBlock(byte mode1, byte nextPid)
        {
            uint? destAddr = DataRequester.getDestinationAddress(this.iMessaging.protocolHandler, this.srcAddress);

            if (mode1 == 2)
            {
                iMessaging.queueMsg(destAddr, new TxMsg(new byte[] {
                    mode1, nextPid, frame   
                }));
            }
            else
            {
                iMessaging.queueMsg(destAddr, new TxMsg(new byte[] {
                    mode1, nextPid
                }));
            }
        }

        /// <summary>
        /// Adds the source while it still has blocks to fetch and removes it once its final block
        /// arrives. Repeated calls with the same state change nothing.
        /// </summary>
        private void updatePidWaits(byte nextPid)
        {
            if (nextPid != 0 && !nextPidWaits.Contains(srcAddress))
            {
                nextPidWaits.Add(srcAddress);
            }
            else if (nextPid == 0 && nextPidWaits.Contains(srcAddress))
            {
                nextPidWaits.Remove(srcAddress);
            }
        }

        /// <summary>
        /// Each panel list is copied under the lock and the panels are called outside it, so a
        /// panel added during the calls is not iterated. displayFields runs only when this block
        /// ends its chain and no other source is still waiting.
        /// </summary>
        private void updateObdDataPanels(int bitmap, byte nextPid)
        {
            IObdDataPanel[] panels;
            lock (obdDataLockObject)
            {
                panels = this.obdDataPanels.ToArray();
            }
            foreach (IObdDataPanel panel in panels)
            {
                panel.addDataItem(this.srcAddress, this.mode, this.pid, bitmap);
            }

            // If this is the end of the OBD DATA exchange, update UI
            if (nextPid == 0 && this.nextPidWaits.Count == 0)
            {
                lock (obdDataLockObject)
                {
                    panels = this.obdDataPanels.ToArray();
                }
                foreach (IObdDataPanel panel in panels)
                {
                    panel.displayFields();
                }
            }
        }
    }
}
