// Stand-in for the members of Vector's XL driver library (vxlapi_NET20) that VectorCanCommunicator
// calls: no CAN case is attached here. Port 0 transmits and port 1 receives, as on a case whose
// two channels sit on one bus; the bus's other node is the simulated vehicle (stubs/ecu, through
// libecu.so). Requests to an ECU are ISO-TP frames (single, or first frame and consecutive
// frames in blocks of BLOCK_SIZE, each granted by the ECU's flow control); the ECU answers once
// the whole request has arrived. The ECU's replies come back the same way, the
// consecutive frames after the tester's flow control. The receive port's event handle is a
// kernel32 stand-in event, set while its queue holds frames. The driver answers when the ECU file
// named by ECU_FILE can be read.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace vxlapi_NET20
{
    public class XLClass
    {
        public enum XLstatus
        {
            XL_SUCCESS = 0,
            XL_ERR_QUEUE_IS_EMPTY = 10,
            XL_ERR_NO_LICENSE = 14,
            XL_ERR_HW_NOT_PRESENT = 129
        }

        public class xl_driver_config
        {
            public uint dllVersion;
        }

        public class xl_can_msg
        {
            public uint id;
            public ushort flags;
            public ushort dlc;
            public ulong res1;
            public byte[] data = new byte[8];
            public ulong res2;
        }

        public class xl_tag_data
        {
            public xl_can_msg can_Msg = new xl_can_msg();
        }

        public class xl_event
        {
            public xl_tag_data tagData = new xl_tag_data();
        }
    }

    public class XLDriver
    {
        public const uint DLL_VERSION = 0x01000000;

        public XLClass.XLstatus XL_GetDriverConfig(ref XLClass.xl_driver_config config)
        {
            if (!Bus.open())
                return XLClass.XLstatus.XL_ERR_HW_NOT_PRESENT;
            config.dllVersion = DLL_VERSION;
            return XLClass.XLstatus.XL_SUCCESS;
        }

        /// <summary>Major.minor.build, from the version's top byte, next byte and low half.</summary>
        public string VersionToString(uint version)
        {
            return (version >> 24) + "." + ((version >> 16) & 0xFF) + "." + (version & 0xFFFF);
        }
    }

    public class xlSingleChannelCAN_Port
    {
        private readonly uint channel;
        private bool active;

        /// <summary>The receive event (kernel32 stand-in), set while frames are queued.</summary>
        public int eventHandle { get; private set; }

        public xlSingleChannelCAN_Port(string appName, uint appChannel)
        {
            channel = appChannel;
            eventHandle = (int)Bus.CreateEventA(IntPtr.Zero, 1, 0, null);
        }

        public bool xlCheckPort()
        {
            return Bus.open();
        }

        public XLClass.XLstatus xlActivate()
        {
            active = true;
            if (channel == 1)
                Bus.receiver = this;
            return XLClass.XLstatus.XL_SUCCESS;
        }

        /// <summary>Sends a frame; the data's low byte is the frame's first byte.</summary>
        public XLClass.XLstatus xlTransmit(uint id, ushort dlc, ulong data)
        {
            byte[] bytes = new byte[dlc];
            for (int i = 0; i < dlc; i++)
                bytes[i] = (byte)(data >> (8 * i));
            Bus.transmit(id & 0x7FFFFFFF, bytes);
            return XLClass.XLstatus.XL_SUCCESS;
        }

        public XLClass.XLstatus xlReceive(ref XLClass.xl_event received)
        {
            lock (queue)
            {
                if (queue.Count == 0)
                    return XLClass.XLstatus.XL_ERR_QUEUE_IS_EMPTY;
                KeyValuePair<uint, byte[]> frame = queue.Dequeue();
                received = new XLClass.xl_event();
                received.tagData.can_Msg.id = frame.Key > 0x7FF ? frame.Key | 0x80000000 : frame.Key;
                received.tagData.can_Msg.dlc = (ushort)frame.Value.Length;
                Array.Copy(frame.Value, received.tagData.can_Msg.data, frame.Value.Length);
                return XLClass.XLstatus.XL_SUCCESS;
            }
        }

        private readonly Queue<KeyValuePair<uint, byte[]>> queue = new Queue<KeyValuePair<uint, byte[]>>();

        internal void deliver(uint id, byte[] frame)
        {
            if (!active)
                return;
            lock (queue)
                queue.Enqueue(new KeyValuePair<uint, byte[]>(id, frame));
            Bus.SetEvent((IntPtr)eventHandle);
        }
    }

    /// <summary>The bus between the case's ports and the simulated ECUs, with ISO-TP on the ECU side.</summary>
    internal static class Bus
    {
        [DllImport("kernel32")] internal static extern IntPtr CreateEventA(IntPtr attributes, int manualReset, int initialState, string name);
        [DllImport("kernel32")] internal static extern int SetEvent(IntPtr handle);
        [DllImport("ecu")] private static extern int ecu_open(string path);
        [DllImport("ecu")] private static extern int ecu_request(uint to, byte[] req, int len, IntPtr replies, int max);
        [DllImport("ecu")] private static extern uint ecu_request_id(uint id);

        private const int MAX_MSG = 4095;
        private const int REPLY_SIZE = 8 + MAX_MSG + 1;    /* ecu_reply: id, len, data, padding */
        /// <summary>Consecutive frames the ECU's flow control lets the tester send before the next one.</summary>
        private const byte BLOCK_SIZE = 4;

        internal static xlSingleChannelCAN_Port receiver;
        private static bool opened;
        /// <summary>A request being received from the tester, by the CAN id it is sent to.</summary>
        private static readonly Dictionary<uint, List<byte>> requests = new Dictionary<uint, List<byte>>();
        private static readonly Dictionary<uint, int> requestLength = new Dictionary<uint, int>();
        private static readonly Dictionary<uint, int> framesInBlock = new Dictionary<uint, int>();
        /// <summary>Consecutive frames an ECU holds back until the tester's flow control, by the ECU's request id.</summary>
        private static readonly Dictionary<uint, Queue<KeyValuePair<uint, byte[]>>> pending = new Dictionary<uint, Queue<KeyValuePair<uint, byte[]>>>();

        internal static bool open()
        {
            lock (requests)
            {
                string file = Environment.GetEnvironmentVariable("ECU_FILE");
                if (!opened && !string.IsNullOrEmpty(file))
                {
                    try
                    {
                        opened = ecu_open(file) == 0;
                    }
                    catch (DllNotFoundException)
                    {
                    }
                }
                return opened;
            }
        }

        private static void toTester(uint id, byte[] frame)
        {
            byte[] padded = new byte[8];
            for (int i = 0; i < 8; i++)
                padded[i] = i < frame.Length ? frame[i] : (byte)0x55;
            if (receiver != null)
                receiver.deliver(id, padded);
        }

        internal static void transmit(uint id, byte[] frame)
        {
            lock (requests)
            {
                if (frame.Length == 0)
                    return;
                switch (frame[0] >> 4)
                {
                    case 0: // single frame
                        int length = frame[0] & 0x0F;
                        if (length > 0 && length < frame.Length)
                            answer(id, new List<byte>(frame).GetRange(1, length).ToArray());
                        break;
                    case 1: // first frame: the ECU asks for the first block of the rest
                        requestLength[id] = (frame[0] & 0x0F) << 8 | frame[1];
                        requests[id] = new List<byte>(frame).GetRange(2, frame.Length - 2);
                        grantBlock(id);
                        break;
                    case 2: // consecutive frame
                        List<byte> request;
                        if (requests.TryGetValue(id, out request))
                        {
                            request.AddRange(new List<byte>(frame).GetRange(1, frame.Length - 1));
                            if (request.Count >= requestLength[id])
                            {
                                requests.Remove(id);
                                answer(id, request.GetRange(0, requestLength[id]).ToArray());
                            }
                            else if (++framesInBlock[id] == BLOCK_SIZE)
                                grantBlock(id);
                        }
                        break;
                    case 3: // the tester's flow control: the ECU sends a block (byte 1; 0: all) of what it holds back
                        Queue<KeyValuePair<uint, byte[]>> frames;
                        if ((frame[0] & 0x0F) == 0 && pending.TryGetValue(id, out frames))
                        {
                            int block = frame.Length > 1 && frame[1] > 0 ? frame[1] : int.MaxValue;
                            for (int i = 0; i < block && frames.Count > 0; i++)
                            {
                                KeyValuePair<uint, byte[]> f = frames.Dequeue();
                                toTester(f.Key, f.Value);
                            }
                            if (frames.Count == 0)
                                pending.Remove(id);
                        }
                        break;
                }
            }
        }

        /// <summary>The ECU's flow control to the tester: clear to send the next block.</summary>
        private static void grantBlock(uint requestId)
        {
            framesInBlock[requestId] = 0;
            uint ecu = ecuFor(requestId);
            if (ecu != 0)
                toTester(ecu, new byte[] { 0x30, BLOCK_SIZE, 0x00 });
        }

        /// <summary>The ECU answering requests sent to this id (the one whose request id it is).</summary>
        private static uint ecuFor(uint requestId)
        {
            for (uint id = 0x7E8; id <= 0x7EF; id++)
                if (ecu_request_id(id) == requestId)
                    return id;
            return 0;
        }

        private static void answer(uint to, byte[] request)
        {
            IntPtr replies = Marshal.AllocHGlobal(REPLY_SIZE * 8);
            try
            {
                int count = ecu_request(to, request, request.Length, replies, 8);
                for (int r = 0; r < count; r++)
                {
                    IntPtr reply = replies + r * REPLY_SIZE;
                    uint id = (uint)Marshal.ReadInt32(reply);
                    int length = Marshal.ReadInt32(reply, 4);
                    byte[] data = new byte[length];
                    Marshal.Copy(reply + 8, data, 0, length);
                    sendReply(id, data);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(replies);
            }
        }

        private static void sendReply(uint id, byte[] data)
        {
            if (data.Length <= 7)
            {
                byte[] single = new byte[data.Length + 1];
                single[0] = (byte)data.Length;
                Array.Copy(data, 0, single, 1, data.Length);
                toTester(id, single);
                return;
            }
            byte[] first = new byte[8];
            first[0] = (byte)(0x10 | ((data.Length >> 8) & 0x0F));
            first[1] = (byte)data.Length;
            Array.Copy(data, 0, first, 2, 6);
            Queue<KeyValuePair<uint, byte[]>> rest = new Queue<KeyValuePair<uint, byte[]>>();
            for (int offset = 6, sn = 1; offset < data.Length; offset += 7, sn++)
            {
                int part = Math.Min(7, data.Length - offset);
                byte[] consecutive = new byte[part + 1];
                consecutive[0] = (byte)(0x20 | (sn & 0x0F));
                Array.Copy(data, offset, consecutive, 1, part);
                rest.Enqueue(new KeyValuePair<uint, byte[]>(id, consecutive));
            }
            pending[ecu_request_id(id)] = rest;
            toTester(id, first);
        }
    }
}
