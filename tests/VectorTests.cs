using System;
using System.IO;
using System.Linq;
using DeviceApi;
using DeviceApi.J2534;
using SharedObjects.Api;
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
            Environment.SetEnvironmentVariable("ECU_FILE", ecuFile);
            var log = new TestLogging();
            using (var passThru = new VectorPassthru(log, new Prefs()))
            {
                var device = new PassThruDevice(log, passThru);
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, device.Gl_PassThruOpen());
                var connection = new PassThruConnection(device);
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, connection.Gl_PassThruConnect(6, 0, 500000));

                Assert.Equal(new byte[] { 0x41, 0x0C, 0x1A, 0xF8 }, request(connection, 0x41, 0x01, 0x0C));
                // 12 bytes: a first frame and a consecutive frame after the tester's flow control.
                Assert.Equal(new byte[] { 0xEA, 0x00, 0x00, 0x20, 0x15, 0x02, 0x50, 0x08, 0x50, 0xE1, 0x0B, 0x2C }, request(connection, 0xEA, 0xAA));

                connection.Gl_PassThruDisconnect();
                device.Gl_PassThruClose();
            }
        }

        /// <summary>Sends a request to 7DF and reads replies until one of the expected mode comes.</summary>
        private static byte[] request(PassThruConnection connection, byte replyMode, params byte[] payload)
        {
            byte[] data = new byte[] { 0x00, 0x00, 0x07, 0xDF }.Concat(payload).ToArray();
            int count = 1;
            Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR,
                connection.Gl_PassThruWriteMsgs(new PassThruMsg(true, 6, 0, 0x40, 0, data.Length, 0, data), ref count, 100));
            DateTime end = DateTime.Now.AddSeconds(5);
            while (DateTime.Now < end)
            {
                IPassThruMsg msg;
                count = 1;
                if (connection.Gl_PassThruReadMsgs(6, out msg, ref count, 200) == PassThruConstants.resultCode.STATUS_NOERROR
                    && msg.DataSize > 4 && msg.Data[4] == replyMode)
                {
                    Assert.Equal(0x7E8u, (uint)(msg.Data[2] << 8 | msg.Data[3]));
                    return msg.Data.Skip(4).Take(msg.DataSize - 4).ToArray();
                }
            }
            return null;
        }
    }
}
