/*
 * Serves as the base for serial-port adapters: subclasses set the protocol list and port settings
 * in their constructors and supply name and code, while this class answers the pass-through calls
 * by simulation in memory. Devices and channels live in two dictionaries, with ids from counters
 * that start at 1 and are never reused; a caller opens a device, connects channels to it, and
 * later disconnects them or closes the device, which disconnects any channels still attached.
 * Reads return no messages after waiting out the timeout, filters are recorded, and most other
 * calls only check that the device or channel id is open.
 */
using SharedObjects.Api;
using SharedObjects.Protocol;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DeviceApi.Serial
{
    public abstract class SerialAtPassThru : IPassThru
    {
        private Protocols[] protos;
        private SerialPortParameters serialPortPars;

        public Protocols[] protocols
        {
            get
            {
                return protos;
            }
            protected set
            {
                protos = value;
            }
        }

        /// <summary>
        /// The getter hands out a new copy, so callers cannot change the stored settings; if no
        /// value was ever set, the copy constructor reads from null and throws.
        /// </summary>
        public SerialPortParameters serialPortParameters
        {
            get
            {
                return new SerialPortParameters(serialPortPars);
            }
            protected set
            {
                serialPortPars = value;
            }
        }

        public abstract string name { get; }
        public abstract string code { get; }

        #region IPassThru Members

        public Protocols[] getProtocols()
        {
            return protocols;
        }

        public bool isSerial()
        {
            return true;
        }

        public bool disconnectBug()
        {
            return false;
        }

        #endregion

        #region IPassThru Members

        /// <summary>
        /// Records the owning device id so PassThruDisconnect can reach the device's channel list
        /// from the channel alone.
        /// </summary>
        private class SimulatedChannel
        {
            public int deviceId { get; private set; }
            public int channelId { get; private set; }
            public Protocols protocol { get; private set; }

            public SimulatedChannel(int deviceId, int channelId, Protocols protocol)
            {
                this.deviceId = deviceId;
                this.channelId = channelId;
                this.protocol = protocol;
            }
        }

        /// <summary>
        /// Both tables are empty, and getMessageFlags returns filterFlags, so this adapter offers
        /// no connection or message flags.
        /// </summary>
        private static CanFlags[] connFlags = new CanFlags[]
        {
        };

        private static CanFlags[] filterFlags = new CanFlags[]
        {
        };

        public CanFlags[] getConnFlags()
        {
            return connFlags;
        }

        public CanFlags[] getMessageFlags()
        {
            return filterFlags;
        }

        /// <summary>
        /// Each counter is handed out and then incremented, so ids start at 1, rise by one per
        /// call, and are not reset when devices, channels or filters go away.
        /// </summary>
        private int DeviceIdCounter = 1;
        private int ChannelIdCounter = 1;
        private int FilterIdCounter = 1;

        /// <summary>
        /// openDevices maps a device id to its connected channels, and openChannels maps every
        /// channel id across all devices to its channel; Connect and Disconnect keep the two in
        /// step.
        /// </summary>
        private Dictionary<int, List<SimulatedChannel>> openDevices = new Dictionary<int, List<SimulatedChannel>>();
        private Dictionary<int, SimulatedChannel> openChannels = new Dictionary<int, SimulatedChannel>();

        /// <summary>
        /// Ignores pName and never fails: the first call writes device id 1, the second 2, and each
        /// device starts with an empty channel list.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruOpen(void* pName, int* pDeviceID)
        {
            openDevices.Add(DeviceIdCounter, new List<SimulatedChannel>());
            *pDeviceID = DeviceIdCounter++;
            return PassThruConstants.resultCode.STATUS_NOERROR;
        }

        public PassThruConstants.resultCode PassThruClose(int DeviceID)
        {
            if (openDevices.ContainsKey(DeviceID))
            {
                List<SimulatedChannel> channelList = openDevices[DeviceID];
                // Iterates over a copy because PassThruDisconnect removes the channel from this
                // same list, and changing a List during foreach would throw
                // InvalidOperationException.
                foreach (var channel in channelList.ToArray())
                {
                    PassThruDisconnect(channel.channelId);
                }
                // The device entry is removed only after its channels, since PassThruDisconnect
                // looks the device up in openDevices to reach its channel list.
                openDevices.Remove(DeviceID);
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID;
        }

        public unsafe PassThruConstants.resultCode PassThruConnect(int DeviceID, int ProtocolID, uint Flags, uint Baudrate, int* pChannelID)
        {
            if (openDevices.ContainsKey(DeviceID))
            {
                Protocols newProtocol = Protocols.getProtocolById(ProtocolID);
                // Scans the channels of every device, not only this one, and refuses when an open
                // channel's protocol has the very same families object as the new protocol; the
                // object casts make this a reference comparison. Flags and Baudrate are not used.
                foreach (var openChannel in openChannels.Values)
                {
                    var openProtocol = Protocols.getProtocolById(openChannel.protocol.id);
                    if ((object)openProtocol.families == (object)newProtocol.families)
                        return PassThruConstants.resultCode.ERR_CHANNEL_IN_USE;
                }

                List<SimulatedChannel> channelList = openDevices[DeviceID];
                // With ChannelIdCounter at 3, the channel gets id 3, that id is written to
                // pChannelID and used as the key, and the counter moves to 4.
                SimulatedChannel newChannel = new SimulatedChannel(DeviceID, ChannelIdCounter, newProtocol);
                channelList.Add(newChannel);
                *pChannelID = ChannelIdCounter;
                openChannels.Add(ChannelIdCounter++, newChannel);
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            // An unknown device gives ERR_DEVICE_NOT_CONNECTED here, whereas Close and the other
            // device calls answer ERR_INVALID_DEVICE_ID.
            return PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED;
        }

        public PassThruConstants.resultCode PassThruDisconnect(int ChannelID)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                SimulatedChannel channel = openChannels[ChannelID];
                List<SimulatedChannel> channelList = openDevices[channel.deviceId];
                // The channel leaves both its device's list and openChannels, so later calls with
                // this id get ERR_INVALID_CHANNEL_ID.
                if (channelList.Contains(channel))
                {
                    channelList.Remove(channel);
                }
                openChannels.Remove(ChannelID);
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// An unknown channel returns at once without sleeping; for an open one, pMsg is never
        /// written, and Timeout goes to Thread.Sleep as milliseconds, where -1 blocks indefinitely.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruReadMsgs(int ChannelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int Timeout)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                // No data is produced; the call only blocks for the full timeout and reports
                // success with the message count set to zero.
                Thread.Sleep(Timeout);
                *pNumMsgs = 0;
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// Accepts any open channel without reading pMsg or changing the message count.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruWriteMsgs(int ChannelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int Timeout)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// No periodic message is started and the message id is not written;
        /// PassThruStopPeriodicMsg likewise does not check MsgID.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruStartPeriodicMsg(int ChannelID, PASSTHRU_MSG* pMsg, int* pMsgID, int TimeInterval)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        public PassThruConstants.resultCode PassThruStopPeriodicMsg(int ChannelID, int MsgID)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        /// <summary>
        /// Keeps one filter's settings, with mask, pattern and flow each packed by parseMask into a
        /// 32-bit value; ToString prints only the id.
        /// </summary>
        private class FilterItem
        {
            public int msgId { get; private set; }
            public uint filterType { get; private set; }
            public int datasize { get; private set; }
            public uint mask { get; private set; }
            public uint pattern { get; private set; }
            public uint flow { get; private set; }
            public uint txFlags { get; private set; }
            public int protocol { get; private set; }

            public FilterItem(int msgId,
                    uint filterType,
                    int datasize,
                    uint mask,
                    uint pattern,
                    uint flow,
                    uint txFlags,
                    int protocol)
            {
                this.msgId = msgId;
                this.filterType = filterType;
                this.datasize = datasize;
                this.protocol = protocol;
                this.mask = mask;
                this.pattern = pattern;
                this.flow = flow;
                this.txFlags = txFlags;
            }

            public override string ToString()
            {
                return "msgId=" + msgId + "\r\n";
            }
        }

        private Dictionary<int, FilterItem> activeFilters = new Dictionary<int, FilterItem>();

        /// <summary>
        /// Filters are keyed by the current FilterIdCounter value, counted across all channels, and
        /// the channel itself is not stored; that id is written to the caller before the counter
        /// advances.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruStartMsgFilter(int ChannelID, int FilterType, PASSTHRU_MSG* pMaskMsg, PASSTHRU_MSG* pPatternMsg, PASSTHRU_MSG* pFlowControlMsg, int* pMsgID)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                // Mask and pattern messages must be non-null and carry at least four data bytes;
                // a missing flow-control message is stored as zero; DataSize, TxFlags and
                // ProtocolID are taken from the mask message only.
                activeFilters.Add(FilterIdCounter, new FilterItem(FilterIdCounter, (uint)FilterType, pMaskMsg->DataSize, parseMask(pMaskMsg), parseMask(pPatternMsg), pFlowControlMsg == null ? 0u : parseMask(pFlowControlMsg), (uint)pMaskMsg->TxFlags, pMaskMsg->ProtocolID));
                *pMsgID = FilterIdCounter;
                FilterIdCounter++;
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        private static unsafe uint parseMask(PASSTHRU_MSG* pMsg)
        {
            // Copies the native message into a PassThruMsg, which reads all MAX_DATA_SIZE bytes,
            // and packs its first four.
            return parseMask(new PassThruMsg(pMsg));
        }

        private static uint parseMask(PassThruMsg msg)
        {
            // Data[0] becomes the most significant byte, so 0x12, 0x34, 0x56, 0x78 gives
            // 0x12345678; a first byte of 0x80 makes the int negative, but the uint cast keeps the
            // bits as 0x80000000.
            return (uint)((msg.Data[0] << 24) | (msg.Data[1] << 16) | (msg.Data[2] << 8) | (msg.Data[3]));
        }

        public PassThruConstants.resultCode PassThruStopMsgFilter(int ChannelID, int MsgID)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                // Succeeds when the id is in activeFilters, whichever channel it was created on;
                // the entry is left in the dictionary.
                if (activeFilters.ContainsKey(MsgID))
                {
                    return PassThruConstants.resultCode.STATUS_NOERROR;
                }
                return PassThruConstants.resultCode.ERR_INVALID_FILTER_ID;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        public PassThruConstants.resultCode PassThruSetProgrammingVoltage(int DeviceID, int Pin, int Voltage)
        {
            if (openDevices.ContainsKey(DeviceID))
            {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID;
        }

        /// <summary>
        /// The three version buffers are not written, so callers get back whatever they passed in.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruReadVersion(int DeviceID, byte* pFirmwareVersion, byte* pDllVersion, byte* pApiVersion)
        {
            if (openDevices.ContainsKey(DeviceID))
            {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID;
        }

        public unsafe PassThruConstants.resultCode PassThruGetLastError(sbyte* pErrorDescription)
        {
            return PassThruConstants.resultCode.STATUS_NOERROR;
        }

        /// <summary>
        /// IoctlID is not examined, and neither pInput nor pOutput is read or written.
        /// </summary>
        public unsafe PassThruConstants.resultCode PassThruIoctl(int ChannelID, int IoctlID, void* pInput, void* pOutput)
        {
            if (openChannels.ContainsKey(ChannelID))
            {
                return PassThruConstants.resultCode.STATUS_NOERROR;
            }
            return PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID;
        }

        #endregion
    }
}
