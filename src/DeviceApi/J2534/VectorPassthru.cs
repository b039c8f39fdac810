/*
 * Emulates a J2534 pass-thru device over a Vector CAN link. PassThruOpen builds a SessionLayer
 * around the single VectorCanCommunicator and registers this object as its presentation layer.
 * Received payloads arrive through processPayload and are queued with their address in front, and
 * PassThruReadMsgs drains that queue under a monitor. PassThruWriteMsgs strips the leading 4-byte
 * address from each message and hands the rest to the session layer. Devices, channels and filters
 * live in dictionaries keyed by counters that only go up, so a device must be opened and a channel
 * connected before the channel-based calls succeed.
 */
using SharedObjects.Api;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using PassThruConstants = SharedObjects.Api.PassThruConstants;
using SharedObjects.Protocol;
using VectorComm;
using SharedObjects;
using SharedObjects.CAN.Objects;
using SharedObjects.CAN;
using SharedObjects.DataMgmt;

namespace DeviceApi.J2534 {
    public class VectorPassthru : IPassThru, IPassThruBase, IPresentationLayer, IDisposable {

        public string name { get { return "Vector CAN Passthru emulation"; } }
        public string code { get { return "CANEmul"; } }

        /// <summary>
        /// Created once in the constructor and reused across every Open and Close. Only Dispose
        /// releases it.
        /// </summary>
        private VectorCanCommunicator vectorCanCommunicator;
        /// <summary>
        /// Exists only between PassThruOpen and PassThruClose. There is one field, so only the
        /// session layer from the most recent Open is held.
        /// </summary>
        private SessionLayer sessionLayer;
        /// <summary>
        /// All three counters start at 1 and are post-incremented, so ids are never handed out
        /// twice within one instance.
        /// </summary>
        private int DeviceIdCounter = 1;
        private int ChannelIdCounter = 1;
        private int FilterIdCounter = 1;
        /// <summary>
        /// Maps a device id to the channels connected on it. Connect and Disconnect keep this map
        /// and openChannels in step.
        /// </summary>
        private Dictionary<Int32, List<SimulatedChannel>> openDevices = new Dictionary<int, List<SimulatedChannel>>();
        private Dictionary<Int32, SimulatedChannel> openChannels = new Dictionary<Int32, SimulatedChannel>();
        private Dictionary<Int32, FilterItem> activeFilters = new Dictionary<Int32, FilterItem>();
        /// <summary>
        /// Only PassThruWriteMsgs sets this. PassThruGetLastError returns whatever it last held.
        /// </summary>
        private String lastError = "No Error";

        /// <summary>
        /// Returned as-is by getConnFlags. Each entry pairs a flag bit with its name.
        /// </summary>
        private static CanFlags[] connFlags = new CanFlags[] {
            new CanFlags(0x10000000, "SNIFF_MODE", true),
            new CanFlags(0x00000800, "CAN_ID_BOTH", true),
            new CanFlags(0x00000100, "CAN_29BIT_ID", false)
        };

        private static CanFlags[] messageFlags = new CanFlags[] {
            new CanFlags(0x00000100, "CAN_29BIT_ID", false),
            new CanFlags(0x00000080, "ISO15765_ADDR_TYPE", false),
            new CanFlags(0x00000040, "ISO15765_FRAME_PAD", true)
        };

        private ILogging iLogging;
        private IPreferences iPreferences;

        public VectorPassthru(ILogging iLogging, IPreferences iPreferences) {
            this.iLogging = iLogging;
            this.iPreferences = iPreferences;
            this.vectorCanCommunicator = new VectorCanCommunicator("CanDataMiner", iLogging, 20);
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private Queue<PayloadItem> inQueue = new Queue<PayloadItem>();
        /// <summary>
        /// The session layer calls this with each received payload once this object is registered.
        /// PulseAll wakes any reader blocked in PassThruReadMsgs.
        /// </summary>
        public void processPayload(uint address, uint length, byte[] data) {
            lock (inQueue) {
                inQueue.Enqueue(new PayloadItem(address, length, data));
                Monitor.PulseAll(inQueue);
            }
        }

        /// <summary>
        /// Keeps the owning device id so that PassThruDisconnect can remove the channel from that
        /// device's list.
        /// </summary>
        private class SimulatedChannel {
            public Int32 deviceId { get; private set; }
            public Int32 channelId { get; private set; }
            public Protocols protocol { get; private set; }

            public SimulatedChannel(Int32 deviceId, Int32 channelId, Protocols protocol) {
                this.deviceId = deviceId;
                this.channelId = channelId;
                this.protocol = protocol;
            }
        }

        /// <summary>
        /// Holds the big-endian value read from the first four bytes of the mask, pattern and
        /// flow-control messages, plus fields copied from the mask message.
        /// </summary>
        private class FilterItem {
            public Int32 msgId { get; private set; }
            public UInt32 filterType { get; private set; }
            public Int32 datasize { get; private set; }
            public UInt32 mask { get; private set; }
            public UInt32 pattern { get; private set; }
            public UInt32 flow { get; private set; }
            public UInt32 txFlags { get; private set; }
            public Int32 protocol { get; private set; }
            public FilterItem(Int32 msgId, UInt32 filterType, Int32 datasize, UInt32 mask, UInt32 pattern, UInt32 flow, UInt32 txFlags, Int32 protocol) {
                this.msgId = msgId;
                this.filterType = filterType;
                this.datasize = datasize;
                this.protocol = protocol;
                this.mask = mask;
                this.pattern = pattern;
                this.flow = flow;
                this.txFlags = txFlags;
            }

            public override string ToString() {
                return "msgId=" + msgId + "\r\n";
            }
        }

        /// <summary>
        /// These are the same two protocol ids that PassThruConnect accepts.
        /// </summary>
        public Protocols[] getProtocols() { return new Protocols[] { Protocols.getProtocolById(6), Protocols.getProtocolById(5) }; }
        public bool isSerial() { return false; }
        public bool disconnectBug() { return false; }
        public CanFlags[] getConnFlags() { return connFlags; }
        public CanFlags[] getMessageFlags() { return messageFlags; }


        public unsafe PassThruConstants.resultCode PassThruOpen(void* pName, int* pDeviceID) {
            PassThruConstants.resultCode retVal = PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED;
            try {
                // If any step here throws, the exception is logged and ERR_DEVICE_NOT_CONNECTED is
                // returned instead of a device id.
                sessionLayer = new SessionLayer(iLogging, iPreferences, 0x7e8, 0x7F0, true);
                sessionLayer.addPresentationLayer(this);
                sessionLayer.setCanCommunicator(vectorCanCommunicator);
                vectorCanCommunicator.startCan();
                // The id is post-incremented. The first Open registers and returns 1, and the
                // counter becomes 2.
                openDevices.Add(DeviceIdCounter, new List<SimulatedChannel>());
                *pDeviceID = DeviceIdCounter++;
                retVal = PassThruConstants.resultCode.STATUS_NOERROR;
            }
            catch (Exception e) {
                iLogging.appendTextLn(e.GetType().ToString() + ": " + e.Message);
            }
            return retVal;
        }

        public PassThruConstants.resultCode PassThruClose(Int32 DeviceID) {
            if (openDevices.ContainsKey(DeviceID)) {
                // CAN is stopped before the communicator is detached. Then this object is
                // unregistered so processPayload receives nothing more.
                if (sessionLayer != null) {
                    vectorCanCommunicator.stopCan();
                    sessionLayer.setCanCommunicator(null);
                    sessionLayer.removePresentationLayer(this);
                    sessionLayer.Dispose();
                    sessionLayer = null;
                }
                List<SimulatedChannel> channels = openDevices[DeviceID];
                // The loop runs over a copy because PassThruDisconnect removes entries from this
                // same list. Enumerating the original while it changes would throw
                // InvalidOperationException.
                foreach (SimulatedChannel channel in new List<SimulatedChannel>(channels)) {
                    PassThruDisconnect(channel.channelId);
                }
                openDevices.Remove(DeviceID);
                // Payloads received but not yet read are discarded.
                inQueue.Clear();
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID;
        }

        public unsafe PassThruConstants.resultCode PassThruConnect(Int32 DeviceID, Int32 ProtocolID, UInt32 Flags, UInt32 Baudrate, Int32* pChannelID) {
            if (openDevices.ContainsKey(DeviceID)) {
                // Only the two ids advertised by getProtocols are accepted.
                if (ProtocolID != 6 && ProtocolID != 5) {
                    return PassThruConstants.resultCode.ERR_INVALID_PROTOCOL_ID;
                }
                Protocols requestProtocol = Protocols.getProtocolById(ProtocolID);
                // The check covers open channels on every device. A channel whose protocol
                // families value compares equal with == blocks the new connection.
                foreach (SimulatedChannel existingChannel in openChannels.Values) {
                    Protocols existingProtocol = Protocols.getProtocolById(existingChannel.protocol.id);
                    if (existingProtocol.families == requestProtocol.families) {
                        return PassThruConstants.resultCode.ERR_CHANNEL_IN_USE;
                    }
                }
                List<SimulatedChannel> channels = openDevices[DeviceID];
                SimulatedChannel channel = new SimulatedChannel(DeviceID, ChannelIdCounter, requestProtocol);
                channels.Add(channel);
                *pChannelID = ChannelIdCounter;
                openChannels.Add(ChannelIdCounter++, channel);
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED;
        }

        public PassThruConstants.resultCode PassThruDisconnect(Int32 ChannelID) {
            if (openChannels.ContainsKey(ChannelID)) {
                SimulatedChannel channel = openChannels[ChannelID];
                List<SimulatedChannel> channels = openDevices[channel.deviceId];
                if (channels.Contains(channel)) {
                    channels.Remove(channel);
                }
                openChannels.Remove(ChannelID);
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// Hands out the payloads processPayload queued, waiting up to Timeout ms for the first.
        /// Each message holds the 4-byte address followed by the data (see PayloadItem).
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruReadMsgs(Int32 ChannelID, PASSTHRU_MSG* pMsg, Int32* pNumMsgs, Int32 Timeout) {
            if (!openChannels.ContainsKey(ChannelID)) {
                return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
            }
            int protocolId = openChannels[ChannelID].protocol.id;
            // On entry this is how many PASSTHRU_MSG slots pMsg holds. On return it is how many
            // were filled.
            int wanted = *pNumMsgs;
            int read = 0;
            lock (inQueue) {
                // The call blocks only when the queue is empty and Timeout is positive.
                // Monitor.Wait releases the lock and returns on a pulse or after Timeout ms. A
                // Timeout of 0 just takes whatever is queued.
                if (inQueue.Count == 0 && Timeout > 0) {
                    Monitor.Wait(inQueue, Timeout);
                }
                // Messages are read until the caller's slots or the queue run out. For example,
                // with wanted=3 and 5 queued, 3 are read and 2 stay for the next call.
                while (read < wanted && inQueue.Count > 0) {
                    byte[] data = inQueue.Dequeue().passthruData;
                    PASSTHRU_MSG* msg = pMsg + read;
                    msg->ProtocolID = protocolId;
                    msg->RxStatus = 0;
                    msg->TxFlags = 0;
                    // Environment.TickCount counts milliseconds since system start.
                    msg->Timestamp = Environment.TickCount;
                    // DataSize includes the 4 address bytes. The copy below stops at
                    // MAX_DATA_SIZE.
                    msg->DataSize = data.Length;
                    msg->ExtraDataIndex = data.Length;
                    for (int i = 0; i < data.Length && i < PassThruConstants.MAX_DATA_SIZE; i++) {
                        msg->Data[i] = data[i];
                    }
                    read++;
                }
            }
            *pNumMsgs = read;
            // When nothing was read, *pNumMsgs is 0 and ERR_BUFFER_EMPTY is returned.
            return read > 0 ? PassThruConstants.resultCode.STATUS_NOERROR : PassThruConstants.resultCode.ERR_BUFFER_EMPTY;
        }

        /// <summary>
        /// Each message is the 4-byte big-endian CAN address followed by the payload, which the
        /// session layer frames (single or multi frame) and sends.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruWriteMsgs(Int32 ChannelID, PASSTHRU_MSG* pMsg, Int32* pNumMsgs, Int32 Timeout) {
            if (!openChannels.ContainsKey(ChannelID)) {
                return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
            }
            if (sessionLayer == null) {
                return PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED;
            }
            // Messages are sent in order. On a short message, sending stops and *pNumMsgs reports
            // how many went out. For example, if the second of three has DataSize 2, the first is
            // sent, *pNumMsgs becomes 1 and ERR_INVALID_MSG is returned.
            for (int n = 0; n < *pNumMsgs; n++) {
                PASSTHRU_MSG* msg = pMsg + n;
                if (msg->DataSize < 4) {
                    lastError = "Message shorter than its address";
                    *pNumMsgs = n;
                    return PassThruConstants.resultCode.ERR_INVALID_MSG;
                }
                // This reads the big-endian CAN address from Data[0..3], so the payload begins at
                // index 4.
                uint address = parseMask(msg);
                List<byte> payload = new List<byte>();
                for (int i = 4; i < msg->DataSize; i++) {
                    payload.Add(msg->Data[i]);
                }
                sessionLayer.sendData(address, payload, (uint)payload.Count);
            }
            return PassThruConstants.resultCode.STATUS_NOERROR;
        }

        public unsafe PassThruConstants.resultCode PassThruStartPeriodicMsg(Int32 ChannelID, PASSTHRU_MSG* pMsg, Int32* pMsgID, Int32 TimeInterval) {
            // Only the channel id is checked before success is reported.
            if (openChannels.ContainsKey(ChannelID)) {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        public PassThruConstants.resultCode PassThruStopPeriodicMsg(Int32 ChannelID, Int32 MsgID) {
            if (openChannels.ContainsKey(ChannelID)) {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        public unsafe PassThruConstants.resultCode PassThruStartMsgFilter(Int32 ChannelID, Int32 FilterType, PASSTHRU_MSG* pMaskMsg, PASSTHRU_MSG* pPatternMsg, PASSTHRU_MSG* pFlowControlMsg, Int32* pMsgID) {
            if (openChannels.ContainsKey(ChannelID)) {
                // The mask, pattern and flow-control pointers are all dereferenced. DataSize,
                // TxFlags and ProtocolID are taken from the mask message.
                activeFilters.Add(FilterIdCounter, new FilterItem(FilterIdCounter, (uint)FilterType, pMaskMsg->DataSize,
                    parseMask(pMaskMsg), parseMask(pPatternMsg), parseMask(pFlowControlMsg), (uint)pMaskMsg->TxFlags, pMaskMsg->ProtocolID));
                *pMsgID = FilterIdCounter++;
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        public PassThruConstants.resultCode PassThruStopMsgFilter(Int32 ChannelID, Int32 MsgID) {
            if (openChannels.ContainsKey(ChannelID)) {
                // Filter ids are looked up across all channels. The channel id is only checked for
                // being open.
                if (activeFilters.ContainsKey(MsgID)) {
                    activeFilters.Remove(MsgID);
                    return PassThruConstants.resultCode.STATUS_NOERROR;
                }
                return PassThruConstants.resultCode.ERR_INVALID_FILTER_ID;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// Only the device id is checked before success is reported.
        /// </summary>
        public PassThruConstants.resultCode PassThruSetProgrammingVoltage(Int32 DeviceID, Int32 Pin, Int32 Voltage) {
            if (openDevices.ContainsKey(DeviceID)) {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID;
        }

        public unsafe PassThruConstants.resultCode PassThruReadVersion(Int32 DeviceID, Byte* pFirmwareVersion, Byte* pDllVersion, Byte* pApiVersion) {
            if (openDevices.ContainsKey(DeviceID)) {
                // The strings are ASCII-encoded. strcpy adds the terminating zero.
                byte[] firmwareVersion = Encoding.ASCII.GetBytes("0.00");
                byte[] dllVersion = Encoding.ASCII.GetBytes(vectorCanCommunicator.dllVersion);
                byte[] apiVersion = Encoding.ASCII.GetBytes("04.04");
                strcpy(firmwareVersion, pFirmwareVersion);
                strcpy(dllVersion, pDllVersion);
                strcpy(apiVersion, pApiVersion);
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID;
        }

        /// <summary>
        /// The message is copied followed by a zero byte, so the buffer must hold lastError.Length
        /// + 1 bytes.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruGetLastError(SByte* pErrorDescription) {
            byte[] errorDescriptionBytes = Encoding.ASCII.GetBytes(lastError);
            for (int i = 0; i < errorDescriptionBytes.Length; i++) {
                *pErrorDescription = (SByte)errorDescriptionBytes[i];
                pErrorDescription++;
            }
            *pErrorDescription = 0;
            return PassThruConstants.resultCode.STATUS_NOERROR;
        }

        /// <summary>
        /// Only the channel id is checked, whatever IoctlID is.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruIoctl(Int32 ChannelID, Int32 IoctlID, void* pInput, void* pOutput) {
            if (openChannels.ContainsKey(ChannelID)) {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// The session layer is released before the communicator it uses. Nulling each field makes
        /// a repeated call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (sessionLayer != null) {
                sessionLayer.Dispose();
                sessionLayer = null;
            }
            if (vectorCanCommunicator != null) {
                vectorCanCommunicator.Dispose();
                vectorCanCommunicator = null;
            }
        }

        /// <summary>
        /// This copies every byte of ba and then writes a zero. p must have room for ba.Length + 1
        /// bytes.
        /// </summary>
        private static unsafe void strcpy(byte[] ba, byte* p) {
            int i = 0;
            for (; i < ba.Length; i++) {
                p[i] = ba[i];
            }
            p[i] = 0;
        }

        private static unsafe uint parseMask(PASSTHRU_MSG* pMsg) {
            return parseMask(new PassThruMsg(pMsg));
        }

        private static uint parseMask(PassThruMsg msg) {
            // The first four data bytes are combined most significant first. For example, 0x12,
            // 0x34, 0x56, 0x78 gives 0x12345678.
            uint retVal = ((uint)((msg.Data[0] << 24)
                | (msg.Data[1] << 16)
                | (msg.Data[2] << 8)
                | (msg.Data[3])));
            return (retVal);
        }

        /// <summary>
        /// Lays out a received payload the way PassThruWriteMsgs expects its input: four big-endian
        /// address bytes, then the data.
        /// </summary>
        private class PayloadItem {
            public byte[] passthruData { get; private set; }
            public PayloadItem(uint address, uint length, byte[] data) {
                // For example, address 0x00000123 with length 2 and data {0xAA, 0xBB} becomes
                // {0x00, 0x00, 0x01, 0x23, 0xAA, 0xBB}.
                this.passthruData = new byte[length + 4];
                this.passthruData[0] = (byte)((address >> 24) & 0xFF);
                this.passthruData[1] = (byte)((address >> 16) & 0xFF);
                this.passthruData[2] = (byte)((address >> 8) & 0xFF);
                this.passthruData[3] = (byte)((address >> 0) & 0xFF);
                // Array.Copy throws ArgumentException if length exceeds data.Length.
                Array.Copy(data, 0, this.passthruData, 4, length);
            }
        }
    }
}
