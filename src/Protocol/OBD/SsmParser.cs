/*
 * Decodes SSM replies passed in through parse and matches each one against the request that
 * produced it. For read replies (0xE0 or 0xE8), it walks the 3-byte addresses in the request and
 * looks each one up in the data source's PID groups. It then decodes that address's sensors from
 * the reply bytes and sends each value either to the gauge presentation or to every registered
 * data presentation, adding a raw log entry for each address. Init replies (0xEA) are split into a
 * size, an identifier string and the remaining bytes, which are handed to every registered SSM
 * panel. Presentations and panels must be attached before replies arrive, and t1 is stamped once
 * per reply so that all values decoded from it share one timestamp.
 */
using System;
using System.Collections.Generic;

using SharedObjects;
using SharedObjects.CAN.Objects;
using SharedObjects.GUI.SSM;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol.OBD;
using SharedObjects.Protocol.OBD.SSM;
using SharedObjects.DataMgmt;

namespace Protocol.OBD
{
    public class SsmParser : IDataPanel, ISsmParser
    {
        /// <summary>
        /// Text labels for SSM request modes, each starting with the mode byte in hex. The read
        /// requests 0xA0 and 0xA8 match the reply modes 0xE0 and 0xE8 handled below, which have bit
        /// 0x40 set.
        /// </summary>
        public static readonly string[] modes = new string[] { 
            "0xA0 Read Memory", 
            "0xA8 Read Single Address", 
            "0xAA Request Init Data (CAN)", 
            "0xB0 Write Memory",
            "0xB8 Write Single Address", 
            "0xBF ECU Init", 
            "0x9F Alternate ECU Init" 
        };

        /// <summary>
        /// Label table for engine identifiers, as a hex code, a tab, then a description.
        /// </summary>
        public static readonly string[] engineSsmIds = new string[] {
            "0x01 \t2.5L SOHC",
            "0x02 \t2.5L SOHC",
            "0x03 \t2.2L SOHC",
            "0x04 \t2.2L SOHC",
            "0x05 \t1.5L SOHC",
            "0x06 \t1.6L SOHC",
            "0x07 \t1.8L SOHC",
            "0x08 \t2.0L SOHC",
            "0x09 \t2.0L DOHC",
            "0x0A \t2.5L DOHC",
            "0x0B \t2.0L DOHC Turbo",
            "0x0C \t2.0L DOHC Turbo",
            "0x0D \t2.0L DOHC Turbo",
            "0x0E \t3.0L DOHC",
            "0x0F \t2.0L DOHC Turbo",
            "0x10 \t2.5L DOHC",
            "0x11 \t2.5L DOHC Turbo",
            "0x12 \t3.0L DOHC",
            "0x13 \t1.5L DOHC",
            "0x14 \t2.0L DOHC Turbo Diesel",
            "0x15 \t3.6L DOHC"
        };

        /// <summary>
        /// Label table for gearbox identifiers, in the same format as the engine table.
        /// </summary>
        public static readonly string[] gearboxSsmIds = new string[] {
            "0x01 \tE-4AT",
            "0x02 \tE-4AT",
            "0x03 \tE-4AT",
            "0x04 \tE-4AT",
            "0x05 \tE-4AT",
            "0x06 \tE-4AT",
            "0x07 \tE-4AT",
            "0x08 \tE-4AT",
            "0x09 \tE-4AT",
            "0x10 \tE-4AT",
            "0x11 \tE-4AT",
            "0x12 \tE-4AT",
            "0x13 \tE-4AT",
            "0x20 \tE-4AT",
            "0x21 \tE-4AT",
            "0x22 \tE-5AT",
            "0x23 \tE-4AT",
            "0x24 \tE-4AT",
            "0x25 \tE-4AT",
            "0x30 \tCenter Differential",
            "0x40 \tLineartronic (CVT)"
        };

        /// <summary>
        /// Guards additions to iDataPresentations.
        /// </summary>
        private Object uiManipulationLockObject = new Object();
        private List<IDataPresentation> iDataPresentations = new List<IDataPresentation>();
        private List<ISsmPanel> ssmPanels = new List<ISsmPanel>();
        /// <summary>
        /// Reply timestamp in milliseconds. It is set in handleSsm and attached to every
        /// PresentationData built while that reply is decoded.
        /// </summary>
        private long t1;

        private ILogging iLogging;
        private IGaugePresentation iGaugePresentation;
        private IDataSource iDataSource;

        /// <summary>
        /// The gauge presentation, data presentations and SSM panels are attached later through the
        /// setter and add methods.
        /// </summary>
        public SsmParser(ILogging iLogging, IDataSource iDataSource)
        {
            this.iLogging = iLogging;
            this.iDataSource = iDataSource;
        }

        public void addSsmPanel(ISsmPanel ssmPanel)
        {
            ssmPanels.Add(ssmPanel);
        }

        public void setGaugePresentation(IGaugePresentation iGaugePresentation)
        {
            this.iGaugePresentation = iGaugePresentation;
        }

        /// <summary>
        /// The Contains check keeps each presentation in the list once, so a duplicate add does not
        /// make it receive every value twice.
        /// </summary>
        public void addDataPresentation(IDataPresentation iDataPresentation)
        {
            lock (uiManipulationLockObject)
            {
                if (!iDataPresentations.Contains(iDataPresentation))
                {
                    iDataPresentations.Add(iDataPresentation);
                }
            }
        }

        #region IDataPanel Members

        /// <summary>
        /// Only srcAddress, payload, requestData and popNext are used. The result is true only for
        /// read and init replies.
        /// </summary>
        public bool parse(uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol)
        {
            return handleSsm(srcAddress, payload, requestData, ref popNext);
        }

        #endregion

        #region SSM 

        private bool handleSsm(uint sourceAddress, byte[] payload, IRequestData requestData, ref bool popNext)
        {
            bool ret = false;

            if (requestData != null && requestData.message != null)
            {
                // Stamped before decoding so that every value from this reply carries the same
                // time.
                t1 = DateTime.Now.Ticks / Utils.TICKS_PER_MILLISECOND;

                // payload must hold at least the mode byte.
                byte mode = payload[0];
                // popNext is set for every reply that has a matching request, including modes that
                // are ignored.
                popNext = true;

                switch (mode)
                {
                    case 0xE8:
                    case 0xE0:
                        handleSsmRead(sourceAddress, mode, payload, requestData);
                        ret = true;
                        break;
                    case 0xEA:
                        handleSsmInit(sourceAddress, payload);
                        ret = true;
                        break;
                    // 0xE9 and unknown modes return false and produce no output.
                    case 0xE9:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                iLogging.appendText("No matching request!\r\n");
            }
            return ret;
        }

        private void handleSsmRead(uint sourceAddress, byte mode, byte[] payload, IRequestData requestData)
        {
            // The reply data after the mode byte. The request payload is read in parallel with it
            // to learn which address each slice belongs to.
            byte[] data = Utils.extractData(payload, 1);
            if (requestData != null && requestData.message != null && requestData.message.payload != null)
            {
                if (data.Length > 0)
                {
                    // Five bytes is the smallest request that holds one 3-byte address starting at
                    // byte 2.
                    if(requestData.message.payload.Length >= 5)
                    {
                        uint i = 2;
                        // The loop starts at request byte 2 and reads 3 address bytes per pass. It
                        // stops when reply data runs out or fewer than 3 request bytes remain. If
                        // a PID is not found in the data source, parsing of the rest of the reply
                        // stops.
                        while (data != null && data.Length > 0 && (i + 3) <= requestData.message.payload.Length)
                        {
                            uint j = i;
                            UInt32 pid_int;
                            // Three request bytes are packed big-endian into a 24-bit address, for
                            // example 0x01, 0x02, 0x03 becomes 0x010203.
                            pid_int = (UInt32)requestData.message.payload[j++];
                            pid_int = (UInt32)(pid_int << 8 | requestData.message.payload[j++]);
                            pid_int = (UInt32)(pid_int << 8 | requestData.message.payload[j++]);

                            // The reply mode is passed through unchanged; getPidItem maps it back
                            // to the request mode.
                            pidgroup.pidlist ssmPid = getPidItem(mode, pid_int);
                            if (ssmPid != null)
                            {
                                uint nextPart = handleIdentifiedSsmData(sourceAddress, mode, data, ssmPid);

                                // The raw entry is written before the data is advanced, so it
                                // covers exactly the bytes consumed for this address.
                                rawLog(sourceAddress, mode, data, ssmPid, nextPart);

                                if (nextPart != 0)
                                {
                                    i += (3 * nextPart);    //Count == 12 -> 12 bytes PID + 3*12 Bytes data -> Next PID request starts at Byte 38
                                    // The reply is consumed in step with the request: one address
                                    // per data byte, so nextPart 1 moves i from 2 to 5 and drops
                                    // one data byte.
                                    data = Utils.extractData(data, (int)nextPart);
                                }
                                else
                                {
                                    // nextPart is 0 when the PID has no sensors, or when every
                                    // sensor failed to decode.
                                    iLogging.appendText("Hmmm... Seems like we don't get more SSM data to process.\r\n");
                                    data = null;
                                }
                            }
                            else
                            {
                                data = null;
                            }
                        }
                    }
                }
            }
            else
            {
                iLogging.appendText("Hmmm... Seems like we got SSM data without asking for it.\r\n");
            }
        }

        /// <summary>
        /// Copies the first nextPart bytes of the remaining reply. When nextPart is 0, the whole
        /// remainder is logged instead.
        /// </summary>
        private void rawLog(uint sourceAddress, byte mode, byte[] ssmData, pidgroup.pidlist ssmPid, uint nextPart)
        {
            byte[] payload;

            if (nextPart > 0)
            {
                payload = new byte[nextPart];

                try
                {
                    Array.Copy(ssmData, payload, nextPart);
                }
                catch (Exception e)
                {
                    iLogging.appendTextLn("ssmData=" + ssmData.Length + ", nextPart=" + nextPart + ": " + e.Message);
                    // The exception is logged with both sizes and rethrown. Nothing in
                    // handleSsmRead or handleSsm catches it, so it leaves parse.
                    throw;
                }
            }
            else
            {
                payload = ssmData;
            }

            RawLogObject rawLogObject = new RawLogObject(sourceAddress, mode, ssmPid.pid_int, (UInt32)payload.Length, payload);

            iLogging.addRawData(rawLogObject);
        }

        /// <summary>
        /// Returns the first PID whose address matches, taken from the first group whose mode
        /// matches. It returns null if no group matches or no PID in that group matches.
        /// </summary>
        private pidgroup.pidlist getPidItem(byte mode, uint pid_int)
        {
            pidgroup.pidlist ssmPid = null;

            foreach (pidgroup pidGrp in iDataSource.pidgroups)
            {
                // Clearing bit 0x40 turns a reply mode into its request mode: 0xE8 & 0xBF = 0xA8
                // and 0xE0 & 0xBF = 0xA0.
                if (pidGrp.mode_int == (mode & 0xBF))
                {
                    foreach (pidgroup.pidlist list in pidGrp.pids)
                    {
                        if (list.pid_int == pid_int)
                        {
                            ssmPid = list;
                            break;
                        }
                    }
                    if (ssmPid != null)
                    {
                        break;
                    }
                }
            }

            return ssmPid;
        }

        /// <summary>
        /// Returns the number of data bytes this PID occupies, or 0 if it lists no sensors.
        /// </summary>
        private uint handleIdentifiedSsmData(uint sourceAddress, byte mode, byte[] ssmData, pidgroup.pidlist ssmPid)
        {
            uint maxNextPart = 0;

            IList<pidgroup.pidlist.sensordata> sensors = (IList<pidgroup.pidlist.sensordata>)ssmPid.sensors;
            if (sensors != null && sensors.Count > 0)
            {
                maxNextPart = loopSensors(sourceAddress, mode, ssmData, ssmPid, sensors);
            }

            return maxNextPart;
        }

        /// <summary>
        /// Every sensor reads from the same slice at its own offset. The result is the largest
        /// sensor count, not offset plus count.
        /// </summary>
        private uint loopSensors(uint sourceAddress, byte mode, byte[] ssmData, pidgroup.pidlist ssmPid, IList<pidgroup.pidlist.sensordata> sensors)
        {
            uint maxNextPart = 0;

            uint rawValue;
            bool naFlag;
            double value;
            string formattedValue;

            foreach (pidgroup.pidlist.sensordata sensor in sensors)
            {
                try
                {
                    rawValue = PidParser.getRawValue(ssmData, sensor.offset, sensor.count);
                    // This runs only after getRawValue succeeds, so a sensor that throws does not
                    // widen the slice.
                    if (maxNextPart < sensor.count)
                    {
                        maxNextPart = sensor.count;
                    }

                    naFlag = Utils.checkNaData(sensor, rawValue);
                    value = 0;
                    formattedValue = PidParser.getSensorValue(iLogging, rawValue, sensor, out value);

                    addSimpleData(sourceAddress, mode, ssmPid, sensor, value, formattedValue, naFlag);
                }
                catch (Exception e)
                {
                    // A failing sensor is logged and skipped so the remaining sensors of the PID
                    // are still decoded.
                    iLogging.appendText(e.GetType() + ": " + e.Message + "\r\n" + e.StackTrace + "\r\n");
                }
            }

            return maxNextPart;
        }

        /// <summary>
        /// The display name is the PID name, followed by ": " and the trimmed sensor name when one
        /// is present.
        /// </summary>
        private void addSimpleData(uint sourceAddress, byte mode, pidgroup.pidlist ssmPid, pidgroup.pidlist.sensordata sensor, double value, string formattedValue, bool naFlag)
        {
            string name = ssmPid.name;
            if (sensor.name != null && sensor.name.Trim().Length > 0)
            {
                name += ": " + sensor.name.Trim();
            }

            // When a gauge presentation is set, it alone receives the value and the data
            // presentations get nothing.
            if (iGaugePresentation != null)
            {
                iGaugePresentation.setGaugeValue(mode, ssmPid.pid_int, sensor, (float)value);
            }
            else if (iDataPresentations != null)
            {
                foreach (IDataPresentation iDataPresentation in iDataPresentations)
                {
                    iDataPresentation.simpleDataAdd(new PresentationData(sourceAddress, mode, ssmPid.pid_int,
                                                                            ssmPid, sensor, name, sensor.unit,
                                                                            formattedValue, value, t1, naFlag));
                }
            }
        }

        private void handleSsmInit(uint sourceAddress, byte[] payload)
        {
            // The length check needs 9 bytes: the mode byte, 3 size bytes, 5 identifier bytes, and
            // at least one more. Bytes from offset 9 onward are passed on as sub-items.
            if (payload.Length >= 9)
            {
                byte[] initRespData = Utils.extractData(payload, 1);
                // The first three bytes form a big-endian size; for example, 0x00, 0x01, 0x00
                // gives 256.
                uint size = ((uint)initRespData[0] << 16) | ((uint)initRespData[1] << 8) | (initRespData[2]);          //3 bytes -> $000020 - UnknownECU
                string identifiers = string.Format("0x{0:x2} {1:x2}{2:x2} {3:x2}{4:x2}", initRespData[3], initRespData[4], initRespData[5], initRespData[6], initRespData[7]);    //5 bytes -> $15 $0250 $0850

                byte[] subItems = Utils.extractData(payload, 9);

                // Every registered panel gets the same size, identifiers and sub-items. With no
                // panels, the reply is decoded and dropped.
                foreach (ISsmPanel ssmPanel in ssmPanels)
                {
                    ssmPanel.handleSsmInitResponse(sourceAddress, size, identifiers, subItems);
                }
            }
            else
            {
                iLogging.appendText("Crippled SSM init response?\r\n");
            }
        }

        #endregion
    }
}
