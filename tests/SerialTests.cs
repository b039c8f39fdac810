using System;
using System.Linq;
using DeviceApi.Serial;
using Protocol;
using Protocol.OBD;
using SharedObjects.GUI;
using SharedObjects.Protocol;
using Xunit;

namespace CanApp.Tests
{
    public class SerialTests
    {
        /// <summary>
        /// The protocol reports to this double: enableButtons releases the wait in connect, and
        /// setProtocolInfo keeps the name of the detected protocol.
        /// </summary>
        private class Buttons : IEnableButtons
        {
            public readonly System.Threading.ManualResetEventSlim enabled = new System.Threading.ManualResetEventSlim();
            public string protocolInfo;
            public void enableButtons() { enabled.Set(); }
            public void initFail() { }
            public void updateProgress(int progressStep, int total) { }
            public void setProtocolInfo(string protocolName) { protocolInfo = protocolName; }
        }

        /// <summary>
        /// This polls up to 100 times, 50 ms apart, about 5 s in all. The last call to condition
        /// gives the result, so a change in the final interval still counts.
        /// </summary>
        private static bool waitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                System.Threading.Thread.Sleep(50);
            return condition();
        }

        /// <summary>Opens the port with the adapter's own settings and runs the protocol's handshake.</summary>
        private static Protocol_Serial_AT connect(SerialAtPassThru adapter, string port, bool elm, out Readings readings, out Buttons buttons)
        {
            var log = new TestLogging();
            var parameters = adapter.serialPortParameters;
            parameters.serialPortName = port;
            var handler = new SerialPortHandler(parameters);
            buttons = new Buttons();
            Protocols protocol = adapter.protocols[0];
            // The same tester address 0xF1 and the OBD functional request id 0x7DF are given to
            // the MessagingEngine below.
            Protocol_Serial_AT at = elm
                ? (Protocol_Serial_AT)new Protocol_Serial_AT_ELM(log, protocol, null, 0xF1, false, handler, buttons)
                : new Protocol_Serial_AT_LORBETOR(log, protocol, null, 0xF1, false, handler, buttons);
            // The data source is loaded from a fresh AppData copy with unit category 1.
            var ds = TestData.load(TestData.copy(), log, 1);
            var matcher = new RequestMatcher(log);
            var messaging = new MessagingEngine(log, new Prefs(), at, matcher, 0, 0xF1, 0x7DF);
            var parser = new ModeParser(log, ds, at, new PidParser(log, messaging), messaging, matcher);
            readings = new Readings();
            // Decoded values land in readings.values; payloads handed to a registered panel land
            // in readings.other.
            parser.pidParser.addDataPresentation(readings);
            parser.registerPanel(readings);
            // init starts the handshake, and the wait allows it 20 s. On timeout the failure
            // message is the whole log.
            at.init(0);
            Assert.True(buttons.enabled.Wait(20000), log.text);
            return at;
        }

        [Fact]
        public void Elm_handshake_then_a_mode01_reply_is_decoded_from_the_ecu_file()
        {
            using (var standIn = new SerialStandIn())
            {
                Readings readings; Buttons buttons;
                var at = connect(new SerialAtElmPassThru(), standIn.port, true, out readings, out buttons);
                try
                {
                    Assert.Equal((uint)6, at.detectedProtocol);
                    Assert.Equal("ISO 15765-4 CAN (11 bit ID, 500 kbps)", buttons.protocolInfo);
                    // Mode 01 PID 0C: the same ECU file yields 1A F8 in the Vector test, and
                    // (0x1A*256+0xF8)/4 = 6904/4 = 1726.
                    at.sendMessage(0xF1, 0x7DF, 0, new byte[] { 0x01, 0x0C });
                    Assert.True(waitFor(() => readings.values.Count > 0));
                    // This compares to three decimal places.
                    Assert.Equal(1726.0, readings.values[0].value, 3);
                    // The reply must come from 0x7E8.
                    Assert.Equal((uint)0x7E8, readings.values[0].sourceAddress);
                }
                finally
                {
                    at.stopProtocol();
                }
            }
        }

        [Fact]
        public void Lorbetor_handshake_then_clearing_the_dtcs_empties_service_03()
        {
            using (var standIn = new SerialStandIn())
            {
                Readings readings; Buttons buttons;
                var at = connect(new SerialAtLorbetorPassThru(), standIn.port, false, out readings, out buttons);
                try
                {
                    Assert.Equal((uint)6, at.detectedProtocol);
                    // Service 03 reads the stored codes; the first reply must arrive before the
                    // clear (04) and the second read are sent.
                    at.sendMessage(0xF1, 0x7DF, 0, new byte[] { 0x03 });
                    Assert.True(waitFor(() => readings.other.Count == 1));
                    at.sendMessage(0xF1, 0x7DF, 0, new byte[] { 0x04 });
                    at.sendMessage(0xF1, 0x7DF, 0, new byte[] { 0x03 });
                    Assert.True(waitFor(() => readings.other.Count == 2));
                    Assert.Equal(new byte[] { 0x43, 0x01, 0x01, 0x00 }, readings.other[0]);
                    Assert.Equal(new byte[] { 0x43, 0x00 }, readings.other[1]);
                }
                finally
                {
                    at.stopProtocol();
                }
            }
        }

        [Fact]
        public void A_port_without_an_adapter_fails_to_open()
        {
            var parameters = new SerialAtElmPassThru().serialPortParameters;
            parameters.serialPortName = "/dev/ttyUSB99";
            var at = new Protocol_Serial_AT_ELM(new TestLogging(), Protocols.getProtocolById(-2), null, 0xF1, false, new SerialPortHandler(parameters), new Buttons());
            Assert.Throws<System.IO.IOException>(() => at.init(0));
        }
    }
}
