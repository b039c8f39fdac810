/*
 * Tests run a request path over VectorPassthru and check the session layer's flow control. The
 * first test points ECU_FILE at a temp copy of the ECU file, opens and connects a PassThruDevice,
 * and sends requests through the request helpers. The helpers add a 4-byte CAN id header and read
 * replies until one of the expected mode comes from 0x7E8. The second test feeds the SessionLayer
 * a flow control frame and counts the frames it hands to Link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceApi;
using DeviceApi.J2534;
using SharedObjects.Api;
using SharedObjects.CAN;
using SharedObjects.CAN.Objects;
using Xunit;

namespace CanApp.Tests
{
    public class VectorTests
    {
        [Fact]
        public unsafe void Requests_through_the_can_case_get_single_and_multi_frame_replies()
        {
            string ecuFile = Path.GetTempFileName();
            File.Copy(Path.Combine(SerialStandIn.repo(), "stubs/ecu/vehicle.txt"), ecuFile, true);
            // The variable is set before the pass-thru is created; the test works on a copy so the
            // stubs file is left as it is.
            Environment.SetEnvironmentVariable("ECU_FILE", ecuFile);
            var log = new TestLogging();
            using (var passThru = new VectorPassthru(log, new Prefs()))
            {
                var device = new PassThruDevice(log, passThru);
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, device.Gl_PassThruOpen());
                var connection = new PassThruConnection(device);
                // Protocol id 6, ISO 15765 in J2534, at 500000 bit/s.
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, connection.Gl_PassThruConnect(6, 0, 500000));

                // The reply bytes 1A F8 decode to (0x1A*256+0xF8)/4 = 1726, the value the serial
                // test expects.
                Assert.Equal(new byte[] { 0x41, 0x0C, 0x1A, 0xF8 }, request(connection, 0x41, 0x01, 0x0C));
                // 12 bytes: a first frame and a consecutive frame after the tester's flow control.
                Assert.Equal(new byte[] { 0xEA, 0x00, 0x00, 0x20, 0x15, 0x02, 0x50, 0x08, 0x50, 0xE1, 0x0B, 0x2C }, request(connection, 0xEA, 0xAA));
                // An SSM read of 12 addresses to the ECU (38 bytes): a first frame and five consecutive
                // frames, in blocks that the ECU's flow control grants.
                byte[] addresses = Enumerable.Repeat(new byte[] { 0x00, 0x00, 0x08, 0x00, 0x00, 0x0E, 0x00, 0x00, 0x0F }, 4).SelectMany(a => a).ToArray();
                byte[] values = Enumerable.Repeat(new byte[] { 0x7B, 0x1A, 0xF8 }, 4).SelectMany(a => a).ToArray();
                // This goes to 0x7E0 instead of the functional id; the reply is mode E8 followed
                // by the twelve values.
                Assert.Equal(new byte[] { 0xE8 }.Concat(values), request(connection, 0xE8, new byte[] { 0xA8, 0x00 }.Concat(addresses).ToArray(), 0x7E0));

                connection.Gl_PassThruDisconnect();
                device.Gl_PassThruClose();
            }
        }

        /// <summary>Keeps the frames that the session layer sends.</summary>
        private class Link : ICanCommunicator
        {
            public readonly List<byte[]> frames = new List<byte[]>();
            public long frameSpacing { get; set; }
            public void addDataReceiver(IDataReceiver iDataReceiver) { }
            public void removeDataReceiver(IDataReceiver iDataReceiver) { }
            public void send(uint id, byte[] bytes) { lock (frames) frames.Add(bytes); }
            public void startCan() { }
            public void stopCan() { }
            public void Dispose() { }
            public int count { get { lock (frames) return frames.Count; } }
        }

        [Fact]
        public void A_flow_control_with_block_size_zero_lets_every_consecutive_frame_go()
        {
            var link = new Link();
            using (var session = new SessionLayer(new TestLogging(), new Prefs(), 0x7E8, 0x7F0, true))
            {
                session.setCanCommunicator(link);
                // 20 bytes: a first frame and two consecutive frames.
                session.sendData(0x7E0, Enumerable.Range(1, 20).Select(b => (byte)b).ToList(), 20);
                SpinWait.SpinUntil(() => link.count > 0, 2000);
                // A high nibble of 1 marks a first frame; the sender then waits for flow control.
                Assert.Equal(0x10, link.frames[0][0] & 0xF0);
                // A flow control of 0x30 means continue to send, with block size 0 and separation
                // time 0. With block size 0, both remaining consecutive frames must follow without
                // another flow control.
                session.receiveData(0x7E8, new byte[] { 0x30, 0x00, 0x00 }, 0, 0, 0);
                Assert.True(SpinWait.SpinUntil(() => link.count == 3, 2000), link.count + " frames");
            }
        }

        private static byte[] request(PassThruConnection connection, byte replyMode, params byte[] payload)
        {
            // Without an id, requests go to the functional address 0x7DF.
            return request(connection, replyMode, payload, 0x7DF);
        }

        /// <summary>Sends a request to an id and reads replies until one of the expected mode comes.</summary>
        private static byte[] request(PassThruConnection connection, byte replyMode, byte[] payload, int to)
        {
            // The 4-byte header holds the CAN id big-endian; only its low two bytes are filled,
            // which is enough for 11-bit ids.
            byte[] data = new byte[] { 0x00, 0x00, (byte)(to >> 8), (byte)to }.Concat(payload).ToArray();
            int count = 1;
            Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR,
                connection.Gl_PassThruWriteMsgs(new PassThruMsg(true, 6, 0, 0x40, 0, data.Length, 0, data), ref count, 100));
            DateTime end = DateTime.Now.AddSeconds(5);
            while (DateTime.Now < end)
            {
                IPassThruMsg msg;
                count = 1;
                // Each read takes one message and waits up to 200 ms. Messages that are too short
                // or of another mode are skipped until the 5 s deadline.
                if (connection.Gl_PassThruReadMsgs(6, out msg, ref count, 200) == PassThruConstants.resultCode.STATUS_NOERROR
                    && msg.DataSize > 4 && msg.Data[4] == replyMode)
                {
                    Assert.Equal(0x7E8u, (uint)(msg.Data[2] << 8 | msg.Data[3]));
                    // The id header is stripped, so callers get the mode byte and the data.
                    return msg.Data.Skip(4).Take(msg.DataSize - 4).ToArray();
                }
            }
            // After 5 s without a matching reply this returns null, which fails the caller's
            // Assert.Equal.
            return null;
        }
    }
}
