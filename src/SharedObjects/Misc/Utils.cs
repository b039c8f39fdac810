/*
 * Static helpers shared across the program: deep copying by binary serialization, a rotating hash
 * and a byte checksum, comparison methods that order configuration items, conversion between
 * two-byte diagnostic trouble codes and their five-character text, hex and number parsing, writing
 * padded text into a pass-through message, image scaling, and a thread join that keeps the UI
 * responsive. No method writes the shared tables: dtcChar1 is used only by getDtc and
 * parseDtcCodeExtension, and capabilities only by getCapability. getDtc and parseDtcCodeExtension
 * are inverses over the same bit layout. addText drives moveString and pad through the shared ref
 * counters n and i. Every comparison method uses the same null rule: null sorts before any item,
 * and two nulls are equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using static SharedObjects.Misc.XmlClass;

using SharedObjects.Api;


namespace SharedObjects.Misc
{
    public static class Utils
    {
        /// <summary>
        /// Carriage return plus line feed, the Windows line break, for building multi-line text.
        /// </summary>
        public const string CRLF = "\r\n";
        /// <summary>
        /// DateTime and TimeSpan ticks are 100 ns each, so one millisecond is 10,000 ticks. Divide
        /// a tick count by this to get milliseconds; for example, 25,000,000 ticks is 2,500 ms.
        /// </summary>
        public const long TICKS_PER_MILLISECOND = 10000L;
        public const string DEFAULT_OBD_CODE_SITE = "http://www.obd-codes.com/";
        /// <summary>
        /// Names under which the serial port, GPS port and line settings (speed, data bits, parity,
        /// stop bits) are looked up.
        /// </summary>
        public const string SERIAL_PORT = "SerialPort";
        public const string GPS_SERIAL_PORT = "GpsSerialPort";
        public const string SERIAL_SPEED = "SerialSpeed";
        public const string SERIAL_DATABITS = "SerialDatabits";
        public const string SERIAL_PARITY = "SerialParity";
        public const string SERIAL_STOPBITS = "SerialStopbits";
        /// <summary>
        /// Each unit label starts with its own index and " = ", so the digit in the text matches
        /// the entry's position in unitCategories.
        /// </summary>
        public const string UNITS_GENERAL = "0 = General";
        public const string UNITS_METRIC = "1 = Metric";
        public const string UNITS_IMPERIAL = "2 = Imperial";

        /// <summary>
        /// Candidate data directories, tried as a list. They still hold %ALLUSERSPROFILE% and
        /// %APPDATA% unexpanded, so callers must expand the environment variables before using them
        /// as paths.
        /// </summary>
        public static readonly string[] DEFAULT_DATA_FILE_DIR = new string[]
        {
            "%ALLUSERSPROFILE%\\Norrolix.com\\CAN Data Miner\\AppData\\",
            "%ALLUSERSPROFILE%\\Application Data\\Norrolix.com\\CAN Data Miner\\AppData\\",
            "%APPDATA%\\Norrolix.com\\CAN Data Miner\\AppData\\",
            "%APPDATA%\\Application Data\\Norrolix.com\\CAN Data Miner\\AppData\\"
        };

        /// <summary>
        /// ISO-8859-1 maps every byte value 0 to 255 to the character with the same code point.
        /// Converting bytes to a string and back therefore keeps every byte, which a multi-byte
        /// encoding would not.
        /// </summary>
        public static readonly Encoding iso_8859_1 = Encoding.GetEncoding("iso-8859-1");

        public static readonly string[] unitCategories = new string[] { UNITS_GENERAL, UNITS_METRIC, UNITS_IMPERIAL };

        /// <summary>
        /// DTC system letters, indexed by the top two bits of a trouble code's first byte: 0 is
        /// 'P', 1 is 'C', 2 is 'B', 3 is 'U'.
        /// </summary>
        private static char[] dtcChar1 = new char[] { 'P', 'C', 'B', 'U' };

        /// <summary>
        /// Names for each bit of a capability report, one row per capability byte. Each row lists
        /// bits 7 down to 0, so bit b of byte k is at capabilities[k][7 - b]. Entries made of
        /// dashes name bits with no assigned meaning. Rows must keep exactly eight entries, or
        /// getCapability indexes out of range.
        /// </summary>
        private static string[][] capabilities = new string[][]
        {
            new string[] {
                "7 Engine Load", "6 Coolant Temperature", "5 Air/Fuel Correction #1", "4 Air/Fuel Learning #1",
                "3 Air/Fuel Correction #2", "2 Air/Fuel Learning #2", "1 Manifold Absolute Pressure", "0 Engine Speed" },
            new string[] {
                "7 Vehicle Speed", "6 Ignition Timing", "5 Intake Air Temperature", "4 Mass Air Flow",
                "3 Throttle Opening Angle", "2 Front O2 Sensor #1", "1 Rear O2 Sensor", "0 Front O2 Sensor #2" },
            new string[] {
                "7 Battery Voltage", "6 Air Flow Sensor Voltage", "5 Throttle Sensor Voltage", "4 Differential Pressure Sensor Voltage",
                "3 Fuel Injection #1 Pulse Width", "2 Fuel Injection #2 Pulse Width", "1 Knock Correction", "0 Atmospheric Pressure" },
            new string[] {
                "7 Manifold Relative Pressure", "6 Pressure Differential Sensor", "5 Fuel Tank Pressure", "4 CO Adjustment",
                "3 Learned Ignition Timing", "2 Accelerator Opening Angle", "1 Fuel Temperature", "0 Front O2 Heater #1" },
            new string[] {
                "7 Rear O2 Heater Current", "6 Front O2 Heater #2", "5 Fuel Level", "4 -------------------------",
                "3 Primary Wastegate Duty Cycle", "2 Secondary Wastegate Duty Cycle", "1 CPC Valve Duty Ratio", "0 Tumble Valve Position Sensor Right" },
            new string[] {
                "7 Tumble Valve Position Sensor Left", "6 Idle Speed Control Valve Duty Ratio", "5 Air/Fuel Lean Correction", "4 Air/Fuel Heater Duty",
                "3 Idle Speed Control Valve Step", "2 Number of Ex. Gas Recirc Steps", "1 Alternator Duty", "0 Fuel Pump Duty" },
            new string[] {
                "7 VVT Advance Angle Right", "6 VVT Advance Angle Left", "5 OCV Duty Right", "4 OCV Duty Left",
                "3 OCV Current Right", "2 OCV Current Left", "1 Air/Fuel Sensor #1 Current", "0 Air/Fuel Sensor #2 Current" },
            new string[] {
                "7 Air/Fuel Sensor #1 Resistance", "6 Air/Fuel Sensor #2 Resistance", "5 Air/Fuel Sensor #1", "4 Air/Fuel Sensor #2",
                "3 Air/Fuel Correction #3", "2 Air/Fuel Learning #3", "1 Rear O2 Heater Voltage", "0 Air/Fuel Adjustment Voltage" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 Gear Position", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 Air/Fuel Sensor #1 Heater Current",
                "3 Air/Fuel Sensor #2 Heater Current", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 AT Vehicle ID", "5 Test Mode Connector", "4 Read Memory Connector",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 Neutral Position Switch", "6 Idle Switch", "5 -------------------------", "4 Intercooler AutoWash Switch",
                "3 Ignition Switch", "2 Power Steering Switch", "1 Air Conditioning Switch", "0 -------------------------" },
            new string[] {
                "7 Handle Switchv", "6 Starter Switch", "5 Front O2 Rich Signal", "4 Rear O2 Rich Signal",
                "3 Front O2 #2 Rich Signal", "2 Knock Signal 1", "1 Knock Signal 2", "0 Electrical Load Signal" },
            new string[] {
                "7 Crank Position Sensor", "6 Cam Position Senso", "5 Defogger Switch\u007F", "4 Blower Switch",
                "3 Interior Light Switch", "2 Wiper Switch", "1 Air-Con Lock Signal", "0 Air-Con Mid Pressure Switch" },
            new string[] {
                "7 Air-Con Compressor Signal", "6 Radiator Fan Relay #3", "5 Radiator Fan Relay #1", "4 Radiator Fan Relay #2",
                "3 Fuel Pump Relay", "2 Intercooler Auto-Wash Relay", "1 CPC Solenoid Valve", "0 Blow-By Leak Connector" },
            new string[] {
                "7 PCV Solenoid Valve", "6 TGV Output", "5 TGV Drive", "4 Variable Intake Air Solenoid",
                "3 Pressure Sources Change", "2 Vent Solenoid Valve", "1 P/S Solenoid Valve", "0 Assist Air Solenoid Valve" },
            new string[] {
                "7 Tank Sensor Control Valve", "6 Relief Valve Solenoid 1", "5 Relief Valve Solenoid 2", "4 TCS Relief Valve Solenoid",
                "3 Ex. Gas Positive Pressure", "2 Ex. Gas Negative Pressure", "1 Intake Air Solenoid", "0 Muffler Control" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 Retard Signal from AT", "2 Fuel Cut Signal from AT", "1 Ban of Torque Down", "0 Request Torque Down VDC" },
            new string[] {
                "7 Torque Control Signal #1", "6 Torque Control Signal #2", "5 Torque Permission Signal", "4 EAM signal",
                "3 AT coop. lock up signal", "2 AT coop. lean burn signal", "1 AT coop. rich spike signal", "0 AET Signal" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 Throttle Motor Duty", "4 Throttle Motor Voltage",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 Sub Throttle Sensor", "6 Main Throttle Sensor", "5 Sub Accelerator Sensor", "4 Main Accelerator Sensor",
                "3 Brake Booster Pressure", "2 Fuel Pressure (High)", "1 Exhaust Gas Temperature", "0 -------------------------" },
            new string[] {
                "7 Cold Start Injector", "6 SCV Step", "5 Memorized Cruise Speed", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 Exhaust VVT Advance Angle Right", "6 Exhaust VVT Advance Angle Left", "5 Exhaust OCV Duty Right", "4 Exhaust OCV Duty Left",
                "3 Exhaust OCV Current Right", "2 Exhaust OCV Current Left", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 ETC Motor Relay", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 Clutch Switch", "6 Stop Light Switch", "5 Set/Coast Switch", "4 Resume/Accelerate Switch",
                "3 Brake Switch", "2 -------------------------", "1 Accelerator Switch", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 -------------------------", "6 -------------------------", "5 -------------------------", "4 -------------------------",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" },
            new string[] {
                "7 Roughness Monitor Cylinder #1", "6 Roughness Monitor Cylinder #2", "5 Roughness Monitor Cylinder #3", "4 Roughness Monitor Cylinder #4",
                "3 -------------------------", "2 -------------------------", "1 -------------------------", "0 -------------------------" }
        };

        /// <summary>
        /// Deep copy made by serializing source into memory and reading it back, so the result
        /// shares no references with the original. The check uses the static type T, not the
        /// runtime type, and runs before the null test, so a null of a non-serializable T still
        /// throws. A null source returns default(T). Any non-serializable object reachable from
        /// source makes Serialize throw.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("Type must be serializable", "source");
            }
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            T res;
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Rewind to the start, or Deserialize would read from the end of the just-written
                // data and fail.
                stream.Seek(0, SeekOrigin.Begin);
                res = (T)formatter.Deserialize(stream);
            }
            return (res);
        }

        /// <summary>
        /// Rotates hash left by one bit and XORs newHash into it, so the order of the values folded
        /// in changes the result. Widening to long keeps bit 31 from being lost: the arithmetic
        /// shift right by 31 gives the old sign bit, which is put into bit 0. Example: hash
        /// 0x80000001 rotates to 0x00000003, and XOR with 1 leaves 0x00000002.
        /// </summary>
        public static void reHash(ref int hash, int newHash)
        {
            long shifted = (long)hash << 1;
            long carry = (long)hash >> 31;
            // Clear bit 0 of the shifted value and insert the carried-out top bit there; bits
            // above 31 are dropped by the cast to int below.
            shifted = (shifted & 0xFFFFFFFEL) | (carry & 1L);
            shifted ^= newHash;
            hash = (int)shifted;
        }

        /// <summary>
        /// Sums count bytes from start and keeps only the low 8 bits, so the result is always 0 to
        /// 255. Example: 0x80 and 0x90 add to 0x110, leaving 0x10. A null array gives 0. The loop
        /// also stops at the array's end, so a count running past it is cut short instead of
        /// throwing.
        /// </summary>
        public static int getChecksum(byte[] ba, int start, int count)
        {
            int res = 0;
            if (ba != null)
            {
                for (int i = start; i < start + count && i < ba.Length; i++)
                {
                    res = (res + ba[i]) & 0xFF;
                }
            }
            return (res);
        }

        /// <summary>
        /// Orders mode items by mode_int, then by name. If either name is null, the two items
        /// compare as equal once mode_int ties.
        /// </summary>
        public static int modegroups_sorter(modeitem gr1, modeitem gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            if (gr1.mode_int < gr2.mode_int)
            {
                return -1;
            }
            if (gr1.mode_int > gr2.mode_int)
            {
                return 1;
            }
            int res = 0;
            if (gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Orders filters by name alone; if either name is null, the pair compares equal.
        /// </summary>
        public static int filter_sorter(filter gr1, filter gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Orders icons by key; if either key is null, the pair compares equal.
        /// </summary>
        public static int icon_sorter(icon gr1, icon gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.key != null && gr2.key != null)
            {
                res = gr1.key.CompareTo(gr2.key);
            }
            return (res);
        }

        /// <summary>
        /// Orders PID groups numerically by id, so "10" follows "9", then by name. An id that
        /// Convert.ToUInt32 cannot handle leaves its value at 0, so such groups sort together with
        /// id 0 and are not rejected.
        /// </summary>
        public static int pidgroups_sorter(pidgroup gr1, pidgroup gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            uint id1 = 0;
            uint id2 = 0;
            // Conversion failures are swallowed on purpose. The id keeps 0, and one bad group does
            // not abort the whole sort.
            try
            {
                id1 = Convert.ToUInt32(gr1.id);
            }
            catch { }
            try
            {
                id2 = Convert.ToUInt32(gr2.id);
            }
            catch { }
            if (id1 < id2)
            {
                return -1;
            }
            if (id1 > id2)
            {
                return 1;
            }
            int res = 0;
            if (gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Same ordering as the overload above, for the vehicle's own pidgroup type: numeric id
        /// first, an unconvertible id counts as 0, then name.
        /// </summary>
        public static int pidgroups_sorter(vehicle.pidgroup gr1, vehicle.pidgroup gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            uint id1 = 0;
            uint id2 = 0;
            try
            {
                id1 = Convert.ToUInt32(gr1.id);
            }
            catch { }
            try
            {
                id2 = Convert.ToUInt32(gr2.id);
            }
            catch { }
            if (id1 < id2)
            {
                return -1;
            }
            if (id1 > id2)
            {
                return 1;
            }
            int res = 0;
            if (gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Orders telltales by group number, then priority, then icon name. Each later key is
        /// consulted only while the result is still 0. string.Compare treats a null icon as less
        /// than any non-null one.
        /// </summary>
        public static int telltaleitem_sorter(telltaleitem gr1, telltaleitem gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.telltaleGroupNumber < gr2.telltaleGroupNumber)
            {
                res = -1;
            }
            if (gr1.telltaleGroupNumber > gr2.telltaleGroupNumber)
            {
                res = 1;
            }
            if (res == 0)
            {
                if (gr1.telltalePriority < gr2.telltalePriority)
                {
                    res = -1;
                }
                if (gr1.telltalePriority > gr2.telltalePriority)
                {
                    res = 1;
                }
            }
            if (res == 0)
            {
                res = string.Compare(gr1.telltaleicon, gr2.telltaleicon);
            }
            return (res);
        }

        /// <summary>
        /// Orders gauges by gaugeNumber only; equal numbers compare equal, so their relative order
        /// after a sort is not fixed.
        /// </summary>
        public static int gaugeitem_sorter(gaugeitem gr1, gaugeitem gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.gaugeNumber < gr2.gaugeNumber)
            {
                res = -1;
            }
            if (gr1.gaugeNumber > gr2.gaugeNumber)
            {
                res = 1;
            }
            return (res);
        }

        /// <summary>
        /// Orders communication speeds by bps, slowest first.
        /// </summary>
        public static int commspeed_sorter(commspeed gr1, commspeed gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.bps < gr2.bps)
            {
                res = -1;
            }
            if (gr1.bps > gr2.bps)
            {
                res = 1;
            }
            return (res);
        }

        /// <summary>
        /// Orders unit items by name; a null name on either side makes the pair equal.
        /// </summary>
        public static int unitlist_sorter(unititem gr1, unititem gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Orders vehicles by name; a null name on either side makes the pair equal.
        /// </summary>
        public static int vehicle_sorter(vehicle gr1, vehicle gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Orders ECU entries by id with its own CompareTo; a null id on either side makes the pair
        /// equal.
        /// </summary>
        public static int eculist_sorter(vehicle.ecuData gr1, vehicle.ecuData gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.id != null && gr2.id != null)
            {
                res = gr1.id.CompareTo(gr2.id);
            }
            return (res);
        }

        /// <summary>
        /// Puts broadcast address entries before non-broadcast ones, then orders by address. The
        /// address is compared only when both entries have the same broadcast flag.
        /// </summary>
        public static int addrlist_sorter(vehicle.addrlist gr1, vehicle.addrlist gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.broadcast && !gr2.broadcast)
            {
                res = -1;
            }
            if (!gr1.broadcast && gr2.broadcast)
            {
                res = 1;
            }
            if (res == 0 && gr1.address != null && gr2.address != null)
            {
                res = gr1.address.CompareTo(gr2.address);
            }
            return (res);
        }

        /// <summary>
        /// Orders parameter items by numeric id.
        /// </summary>
        public static int parameterlist_sorter(parameteritem gr1, parameteritem gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            int res = 0;
            if (gr1.id < gr2.id)
            {
                res = -1;
            }
            if (gr1.id > gr2.id)
            {
                res = 1;
            }
            return (res);
        }

        /// <summary>
        /// Orders PID list entries by pid_int only.
        /// </summary>
        public static int pidlist_sorter(pidgroup.pidlist gr1, pidgroup.pidlist gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            if (gr1.pid_int < gr2.pid_int)
            {
                return -1;
            }
            if (gr1.pid_int > gr2.pid_int)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Orders sensor entries by id, then offset, then start bit, then unit, then name. A null
        /// start bit sorts before a set one. A start bit that cannot be converted counts as 0. Unit
        /// and name are skipped when either side is null.
        /// </summary>
        public static int sensordata_sorter(pidgroup.pidlist.sensordata gr1, pidgroup.pidlist.sensordata gr2)
        {
            if (gr1 == null && gr2 == null)
            {
                return 0;
            }
            if (gr1 == null && gr2 != null)
            {
                return -1;
            }
            if (gr1 != null && gr2 == null)
            {
                return 1;
            }
            if (gr1.id < gr2.id)
            {
                return -1;
            }
            if (gr1.id > gr2.id)
            {
                return 1;
            }
            if (gr1.offset < gr2.offset)
            {
                return -1;
            }
            if (gr1.offset > gr2.offset)
            {
                return 1;
            }
            // Two null start bits end the comparison as equal here, so unit and name are never
            // compared for such entries.
            if (gr1.startbit == null && gr2.startbit == null)
            {
                return 0;
            }
            if (gr1.startbit == null && gr2.startbit != null)
            {
                return -1;
            }
            if (gr1.startbit != null && gr2.startbit == null)
            {
                return 1;
            }
            uint bit1 = 0;
            uint bit2 = 0;
            try
            {
                bit1 = Convert.ToUInt32(gr1.startbit);
            }
            catch { }
            try
            {
                bit2 = Convert.ToUInt32(gr2.startbit);
            }
            catch { }
            if (bit1 < bit2)
            {
                return -1;
            }
            if (bit1 > bit2)
            {
                return 1;
            }
            int res = 0;
            if (gr1.unit != null && gr2.unit != null)
            {
                res = gr1.unit.CompareTo(gr2.unit);
            }
            if (res == 0 && gr1.name != null && gr2.name != null)
            {
                res = gr1.name.CompareTo(gr2.name);
            }
            return (res);
        }

        /// <summary>
        /// Length of a zero-terminated byte string: counts bytes up to the first 0. If no 0 is
        /// present it returns the whole array length, and a null array gives 0.
        /// </summary>
        public static int strlen(byte[] ba)
        {
            int len = 0;
            if (ba != null)
            {
                while (len < ba.Length && ba[len] != 0)
                {
                    len++;
                }
            }
            return (len);
        }

        /// <summary>
        /// Parses hex text that must start with "0x" or "0X". Anything after the first space is
        /// ignored, so "0x1A ms" becomes "0X1A", then "1A", then 26. Text without the prefix throws
        /// "Not Hex.", while null returns 0. Convert.ToUInt32 throws on invalid hex digits or a
        /// value above 0xFFFFFFFF.
        /// </summary>
        public static uint hexParse(string value)
        {
            uint res = 0;
            if (value != null)
            {
                // Upper-casing lets one StartsWith test accept both the "0x" and the "0X" prefix.
                value = value.ToUpperInvariant();
                if (value.StartsWith("0X"))
                {
                    int pos = value.IndexOf(' ');
                    if (pos > 0)
                    {
                        value = value.Substring(0, pos);
                    }
                    value = value.Substring(2);
                    res = Convert.ToUInt32(value, 16);
                }
                else
                {
                    throw new Exception("Not Hex.");
                }
            }
            return (res);
        }

        /// <summary>
        /// Converts val with the current culture first. If that throws, it tries en-US, where the
        /// decimal separator is a point, and then sv-SE, where it is a comma. This lets a number
        /// written with either separator be read. Only the last attempt's exception escapes to the
        /// caller.
        /// </summary>
        public static double getDouble(object val)
        {
            double res = 0;
            try
            {
                res = Convert.ToDouble(val);
            }
            catch
            {
                try
                {
                    res = Convert.ToDouble(val, CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch
                {
                    res = Convert.ToDouble(val, CultureInfo.CreateSpecificCulture("sv-SE"));
                }
            }
            return (res);
        }

        /// <summary>
        /// Returns the name of bit (0 to 7) in capability byte capByte. Bytes beyond the table
        /// return " * Unknown * ". A negative capByte, or a bit outside 0 to 7, indexes outside the
        /// arrays and throws. Example: byte 0, bit 7 reads capabilities[0][0], "7 Engine Load".
        /// </summary>
        public static string getCapability(int capByte, int bit)
        {
            string res = " * Unknown * ";
            if (capByte < capabilities.Length)
            {
                string[] bits = capabilities[capByte];
                res = bits[7 - bit];
            }
            return (res);
        }

        /// <summary>
        /// Wraps parseDtcCodeExtension for interactive use. A parse error is shown in a message box
        /// instead of being thrown, and -1 is returned, the same value a null code gives.
        /// </summary>
        public static int parseDtcCode(string code)
        {
            int res = -1;
            try
            {
                res = parseDtcCodeExtension(code);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return (res);
        }

        /// <summary>
        /// Decodes the two bytes at payload[n] and payload[n + 1] into five-character DTC text, and
        /// advances n by 2 so that consecutive calls walk a list of codes. Bits 7 and 6 of the
        /// first byte pick the letter, bits 5 and 4 give the first digit, bits 3 to 0 give one hex
        /// digit, and the second byte gives two hex digits. Example: 0x04, 0x20 gives "P0420".
        /// Fewer than two bytes left makes the indexing throw.
        /// </summary>
        public static string getDtc(byte[] payload, ref int n)
        {
            string res = null;
            if (payload != null)
            {
                byte b1 = payload[n++];
                byte b2 = payload[n++];
                int system = (b1 >> 6) & 3;
                res = new string(dtcChar1[system], 1);
                int codeType = (b1 >> 4) & 3;
                res += string.Format("{0:0}", codeType);
                res += string.Format("{0:x1}", b1 & 0x0F);
                res += string.Format("{0:x2}", (int)b2);
                // The x format yields lowercase hex digits, so the text is upper-cased to match
                // the form parseDtcCodeExtension reads, such as "P0A1F".
                res = res.ToUpper(CultureInfo.InvariantCulture);
            }
            return (res);
        }

        /// <summary>
        /// Inverse of getDtc: turns text such as "P0420" into the 16-bit value 0x0420 (1056).
        /// Anything from the first ':' or space onward is dropped first, so "P0420: Catalyst" is
        /// accepted. Null returns -1. A wrong length, an unknown letter or non-hex digits throw
        /// with a message for the user.
        /// </summary>
        public static int parseDtcCodeExtension(string code)
        {
            int res = -1;
            if (code != null)
            {
                int pos = code.IndexOf(':');
                if (pos > 0)
                {
                    code = code.Substring(0, pos);
                }
                pos = code.IndexOf(' ');
                if (pos > 0)
                {
                    code = code.Substring(0, pos);
                }
                if (code.Length == 5)
                {
                    char[] chars = code.ToCharArray();
                    int system = -1;
                    for (int i = 0; i < dtcChar1.Length; i++)
                    {
                        if (dtcChar1[i] == chars[0])
                        {
                            system = i;
                            break;
                        }
                    }
                    if (system >= 0)
                    {
                        try
                        {
                            // Only the low two bits of the digit are kept below, so the second
                            // character carries just the 0 to 3 range that getDtc writes.
                            int codeType = chars[1] - '0';
                            int high = Convert.ToUInt16(code.Substring(2, 1), 16);
                            int low = Convert.ToUInt16(code.Substring(3), 16);
                            // Rebuilds the first byte: letter index in bits 7 and 6, type digit in
                            // bits 5 and 4, third character in bits 3 to 0. For "B1234" that is (2
                            // << 6) | (1 << 4) | 2 = 0x92, giving 0x9234.
                            high = (high & 0x0F) | ((codeType & 3) << 4) | ((system & 3) << 6);
                            res = (high << 8) | low;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Probably invalid data, remaining characters after\nfirst character may only be '0-9' and 'A-F'.\n\n" + ex.Message);
                        }
                    }
                    else
                    {
                        throw new Exception("Invalid first character of code,\nmust be one of 'P', 'C', 'B' or 'U'");
                    }
                }
                else
                {
                    throw new Exception("Invalid code '" + code + "', must be 5 characters like: 'P0420'");
                }
            }
            return (res);
        }

        /// <summary>
        /// Copies the characters of str, from index i to the end, into rxmsg1.Data starting at n.
        /// Both counters are advanced, so the caller can keep writing after the text. Each char is
        /// cut to its low byte. The caller must make sure Data has room.
        /// </summary>
        public static void moveString(ref IPassThruMsg rxmsg1, string str, ref int n, ref int i)
        {
            if (rxmsg1 != null && str != null)
            {
                char[] chars = str.ToCharArray();
                while (i < chars.Length)
                {
                    rxmsg1.Data[n++] = (byte)chars[i];
                    i++;
                }
            }
        }

        /// <summary>
        /// Writes text into the message as a field at least 16 bytes wide. It restarts the
        /// character counter, copies the text, then pads with spaces up to 16. Text longer than 16
        /// characters is written in full with no padding, and empty or null text writes nothing and
        /// leaves n unchanged.
        /// </summary>
        public static void addText(ref IPassThruMsg rxmsg1, ref int n, ref int i, string text)
        {
            if (text != null)
            {
                i = 0;
                if (text.Length > 0)
                {
                    moveString(ref rxmsg1, text, ref n, ref i);
                    pad(ref rxmsg1, ref n, ref i, 16);
                }
            }
        }

        /// <summary>
        /// Writes spaces (byte 32) at Data[n] until i reaches padValue, advancing n and i together.
        /// When i is already at or past padValue, nothing is written.
        /// </summary>
        public static void pad(ref IPassThruMsg rxmsg1, ref int n, ref int i, int padValue)
        {
            while (i < padValue)
            {
                rxmsg1.Data[n++] = 32;
                i++;
            }
        }

        /// <summary>
        /// Returns the bytes after the first headerSize bytes as a new array. Example: 10 bytes
        /// with a header of 4 give 6 bytes. A payload exactly as long as the header gives an empty
        /// array, a null payload gives null, and a shorter payload throws.
        /// </summary>
        public static byte[] extractData(byte[] payload, int headerSize)
        {
            byte[] res = null;
            if (payload != null)
            {
                if (payload.Length >= headerSize)
                {
                    res = new byte[payload.Length - headerSize];
                    Array.Copy(payload, headerSize, res, 0, payload.Length - headerSize);
                }
                else
                {
                    throw new Exception("Payload is shorter than required header length.");
                }
            }
            return (res);
        }

        /// <summary>
        /// Scales img to fit a width by height box times scale, keeping its aspect ratio. The
        /// returned bitmap has exactly the scaled size, with no margins. Example: a 200 by 100
        /// image with box 64 by 64 and scale 1 has ratio 0.5, so it becomes 64 wide and 32 high.
        /// Note that height comes before width in the parameters.
        /// </summary>
        public static Bitmap getScaledImage(Image img, int height, int width, float scale)
        {
            float ratio = (float)img.Height / (float)img.Width;
            int newWidth;
            int newHeight;
            // A ratio below 1 is a wide image, which is limited by the width; a square or tall
            // image is limited by the height.
            if (ratio < 1f)
            {
                newHeight = (int)(scale * height * ratio);
                newWidth = (int)(scale * width);
            }
            else
            {
                newHeight = (int)(scale * height);
                newWidth = (int)(scale * width / ratio);
            }
            Bitmap bmp = new Bitmap(newWidth, newHeight);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawImage(img, new Rectangle(0, 0, bmp.Width, bmp.Height));
            }
            return (bmp);
        }

        /// <summary>
        /// Like getScaledImage, but draws onto a bitmap of the full width by height and centres the
        /// scaled image on the shorter axis. Example: a 200 by 100 image in a 64 by 64 box at scale
        /// 1 is drawn 64 by 32 at y = (64 - 32) / 2 = 16. The offsets use the unscaled box, so with
        /// a scale other than 1 the image is centred only along one axis.
        /// </summary>
        public static Bitmap getScaledImage2(Image img, int height, int width, float scale)
        {
            float ratio = (float)img.Height / (float)img.Width;
            int newWidth;
            int newHeight;
            int x;
            int y;
            if (ratio < 1f)
            {
                newHeight = (int)(scale * height * ratio);
                newWidth = (int)(scale * width);
                x = 0;
                y = (height - newHeight) / 2;
            }
            else
            {
                newHeight = (int)(scale * height);
                newWidth = (int)(scale * width / ratio);
                x = (width - newWidth) / 2;
                y = 0;
            }
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawImage(img, new Rectangle(x, y, newWidth, newHeight));
            }
            return (bmp);
        }

        /// <summary>
        /// Formats bytes as uppercase two-digit hex separated by single spaces, such as "01 A2 FF".
        /// Null or empty input gives an empty string. A separator is added only once res is
        /// non-empty, which works because every byte adds two characters.
        /// </summary>
        public static string listToHexString(IList<byte> response)
        {
            string res = string.Empty;
            if (response != null)
            {
                foreach (byte b in response)
                {
                    if (!string.IsNullOrEmpty(res))
                    {
                        res += " ";
                    }
                    res += b.ToString("X2");
                }
            }
            return (res);
        }

        /// <summary>
        /// Same formatting as listToHexString for an array, starting at startindex. A start at or
        /// beyond the end gives an empty string.
        /// </summary>
        public static string arrayToString(byte[] data, uint startindex = 0)
        {
            string res = string.Empty;
            if (data != null)
            {
                uint i = startindex;
                while (i < data.Length)
                {
                    if (!string.IsNullOrEmpty(res))
                    {
                        res += " ";
                    }
                    res += data[i++].ToString("X2");
                }
            }
            return (res);
        }

        /// <summary>
        /// Returns true when rawValue has all bits set for the sensor's byte count (1 to 4 bytes),
        /// so that value is treated as "not available". Any other count, or a null sensor, gives
        /// false. Example: a 2-byte sensor reading 0xFFFF is not available, while 0xFFFE is a real
        /// value.
        /// </summary>
        public static bool checkNaData(pidgroup.pidlist.sensordata sensor, uint rawValue)
        {
            bool res = false;
            if (sensor != null)
            {
                switch (sensor.count)
                {
                    case 1:
                        res = rawValue == 0xFFu;
                        break;
                    case 2:
                        res = rawValue == 0xFFFFu;
                        break;
                    case 3:
                        res = rawValue == 0xFFFFFFu;
                        break;
                    case 4:
                        res = rawValue == uint.MaxValue;
                        break;
                }
            }
            return (res);
        }

        /// <summary>
        /// Sorts port names by the number after their first three characters, so "COM2" comes
        /// before "COM10", unlike plain string order. Text that does not parse as a number counts
        /// as 0. Names shorter than three characters sort before longer ones, and a null on either
        /// side makes the pair equal.
        /// </summary>
        public class ComPortComparer : IComparer<string>
        {
            public ComPortComparer() { }

            public int Compare(string a, string b)
            {
                int res = 0;
                if (a != null && b != null)
                {
                    if (a.Length >= 3 && b.Length >= 3)
                    {
                        // Substring(3) on a name of exactly three characters gives an empty
                        // string. That fails to convert and so counts as 0.
                        string sA = a.Substring(3);
                        string sB = b.Substring(3);
                        int iA = 0;
                        int iB = 0;
                        try
                        {
                            iA = Convert.ToInt32(sA);
                        }
                        catch { }
                        try
                        {
                            iB = Convert.ToInt32(sB);
                        }
                        catch { }

                        if (iA > iB)
                        {
                            res = 1;
                        }
                        if (iA < iB)
                        {
                            res = -1;
                        }
                    }
                    else
                        if (a.Length >= 3 && b.Length < 3)
                        {
                            res = 1;
                        }
                        else if (a.Length < 3 && b.Length >= 3)
                        {
                            res = -1;
                        }
                }
                return (res);
            }
        }

        /// <summary>
        /// Waits up to ms milliseconds for the thread to end. On the UI thread (the one with the
        /// Windows Forms context) its messages are handled meanwhile: a thread that Invokes onto
        /// it can then finish its call and end by itself. Other threads only join (a detection
        /// thread that handled messages hung).
        /// </summary>
        public static bool joinThread(System.Threading.Thread thread, int ms)
        {
            // Only the UI thread, identified by its Windows Forms synchronization context, needs
            // to pump messages; any other thread blocks in a plain Join.
            if (!(System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                return thread.Join(ms);
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // Joins in 20 ms slices and processes pending messages between them. The deadline is
            // checked only after a slice fails, so the total wait can run past ms by one slice
            // plus the time spent in DoEvents. Returns true as soon as the thread has ended.
            while (!thread.Join(20))
            {
                if (DateTime.Now >= end)
                    return false;
                Application.DoEvents();
            }
            return true;
        }
    }
}
