/*
 * Tests the OBD and SSM reply parsers by feeding them raw reply bytes and checking what reaches a
 * Readings presentation and the test log. Each test loads vehicle data through TestData, attaches
 * Readings, then calls a parser entry point directly. The ModeParser tests share a MessagingEngine
 * and RequestMatcher built by modeParser. The ISO 14230 test enters one layer lower, with a framed
 * K-line message and its checksum. The SSM test captures capability bytes through a small panel
 * stub.
 */
using System.Linq;
using System.Threading.Tasks;
using Protocol.OBD;
using SharedObjects.GUI.SSM;
using SharedObjects.Misc.Objects;
using SharedObjects.Protocol;
using SharedObjects.Misc;
using Xunit;
using static SharedObjects.Misc.XmlClass;

namespace CanApp.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Picks the first group with the given mode, then the first pid in it with the given
        /// number; LINQ First throws if either is absent, which fails the test at setup.
        /// </summary>
        private static pidgroup.pidlist pid(DataSource.DataSourceImplementation ds, uint mode, uint pidInt)
        {
            return ds.restrictedPidgroups.First(g => g.mode_int == mode).pids.First(p => p.pid_int == pidInt);
        }

        [Fact]
        public void PidParser_scales_a_mode01_reply_with_the_sensor_offset_and_factor()
        {
            var log = new TestLogging();
            var ds = TestData.load(TestData.copy(), log, 1);
            var parser = new PidParser(log, null);
            var readings = new Readings();
            parser.addDataPresentation(readings);

            // The two data bytes 0x1A, 0xF8 read as 6904, and the expected reading of 1726 is a
            // quarter of that.
            parser.parsePid(pid(ds, 1, 0x0C), 0x41, 0, new byte[] { 0x1A, 0xF8 }, 0x7E8);
            // (123 + -40) * 1 with the metric unit category: the imperial sensor is filtered out.
            parser.parsePid(pid(ds, 1, 0x05), 0x41, 0, new byte[] { 0x7B }, 0x7E8);

            // Readings arrive in call order, so index 0 is the RPM reply and index 1 the coolant
            // reply.
            Assert.Equal(2, readings.values.Count);
            Assert.Equal(1726.0, readings.values[0].value, 3);
            Assert.Equal("Engine RPM: RPM", readings.values[0].label);
            Assert.Equal(83.0, readings.values[1].value, 3);
            Assert.Equal("°C", readings.values[1].unit);
            Assert.Equal((uint)0x7E8, readings.values[1].sourceAddress);
        }

        [Fact]
        public void PidParser_reads_a_single_bit_as_a_flag_and_skips_sensors_past_the_reply()
        {
            var log = new TestLogging();
            var ds = TestData.load(TestData.copy(), log);
            var parser = new PidParser(log, null);
            var readings = new Readings();
            parser.addDataPresentation(readings);

            parser.parsePid(pid(ds, 1, 0x01), 0x41, 0, new byte[] { 0x81, 0, 0, 0 }, 0x7E8);
            // This reply carries one data byte where RPM takes two, so the parser logs the
            // shortfall and records no reading for it.
            parser.parsePid(pid(ds, 1, 0x0C), 0x41, 0, new byte[] { 0x1A }, 0x7E8);

            // Only one reading comes from both calls: the single-bit value of the first reply.
            Assert.Single(readings.values);
            Assert.Equal("True", readings.values[0].valueStr);
            Assert.Contains("Expecting more data than we got", log.text);
        }

        /// <summary>
        /// Readings is both the pid parser's data presentation and a registered panel, so PID
        /// values land in values and any other reply lands in other.
        /// </summary>
        private static ModeParser modeParser(out Readings readings, out TestLogging log)
        {
            log = new TestLogging();
            var ds = TestData.load(TestData.copy(), log, 1);
            var matcher = new RequestMatcher(log);
            var messaging = new MessagingEngine(log, new Prefs(), null, matcher, 0, 0xF1, 0x7DF);
            var parser = new ModeParser(log, ds, null, new PidParser(log, messaging), messaging, matcher);
            readings = new Readings();
            parser.pidParser.addDataPresentation(readings);
            parser.registerPanel(readings);
            return parser;
        }

        [Fact]
        public void ModeParser_sends_pid_replies_to_the_pid_parser_and_other_replies_to_the_panels()
        {
            Readings readings; TestLogging log;
            var parser = modeParser(out readings, out log);

            // 0x32 is 50, the first expected value.
            parser.receiveMessageData(new byte[] { 0x41, 0x0D, 0x32 }, 0x7E8, 6);
            // The byte after the PID is not part of the value: 0x0FA0 is 4000, and the expected
            // reading is its quarter, 1000.
            parser.receiveMessageData(new byte[] { 0x42, 0x0C, 0x00, 0x0F, 0xA0 }, 0x7E8, 6);
            parser.receiveMessageData(new byte[] { 0x43, 0x01, 0x01, 0x00 }, 0x7E8, 6);
            // This lone mode byte adds nothing to either list, as the Single check on other shows.
            parser.receiveMessageData(new byte[] { 0x44 }, 0x7E8, 6);

            Assert.Equal(new[] { 50.0, 1000.0 }, readings.values.Select(v => v.value));
            Assert.Equal((byte)0x42, readings.values[1].mode);
            Assert.Single(readings.other);
            Assert.Equal((byte)0x43, readings.other[0][0]);
        }

        [Fact]
        public void ModeParser_explains_a_negative_response_and_names_unknown_pids()
        {
            Readings readings; TestLogging log;
            var parser = modeParser(out readings, out log);

            // 0x78 (response pending) is only logged, with the rejected mode's name from modes.xml.
            parser.receiveMessageData(new byte[] { 0x7F, 0x01, 0x78 }, 0x7E8, 6);
            // PID 0x99 is in no configured group, so it is only logged and yields no reading.
            parser.receiveMessageData(new byte[] { 0x41, 0x99, 0x01 }, 0x7E8, 6);

            Assert.Contains("0x01: Show current data", log.text);
            Assert.Contains("Response Pending", log.text);
            Assert.Contains("Received PID '0x99' is not configured.", log.text);
            Assert.Empty(readings.values);
            Assert.Empty(readings.other);
        }

        [Fact]
        public void Iso14230_in_checksum_mode_hands_the_parsers_the_data_without_the_checksum()
        {
            Readings readings; TestLogging log;
            var parser = modeParser(out readings, out log);
            var protocol = Protocols.getProtocolById(Protocols.ISO14230);
            var kline = new Protocol.Protocol_ISO14230(log, protocol, new Protocol.MessageHandler(log, 1000, null, protocol), 0xF1, true, null);
            kline.addModeParser(parser);

            // The first three bytes are the header; the payload the panels should see starts at
            // 0x43.
            byte[] data = { 0x87, 0xF1, 0x10, 0x43, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // The checksum is computed over all ten bytes and appended as the eleventh.
            byte[] message = data.Concat(new[] { (byte)Utils.getChecksum(data, 0, data.Length) }).ToArray();
            kline.receiveMessage(new DeviceApi.PassThruMsg(false, protocol.id, 0, 0, 0, message.Length, 0, message));
            // Other holds exactly the ten bytes minus the three header bytes, so neither header
            // nor checksum reached the panel.
            Assert.Equal(data.Skip(3), readings.other.Single());
        }

        /// <summary>
        /// Keeps the capability bytes of the most recent init response so the test can inspect
        /// them.
        /// </summary>
        private class SsmPanel : ISsmPanel
        {
            public byte[] capBytes;
            public void handleSsmInitResponse(uint srcAddress, uint ssmid, string romid, byte[] capBytes) { this.capBytes = capBytes; }
        }

        [Fact]
        public void SsmParser_passes_the_capability_bytes_after_the_rom_id_and_stops_at_an_address_it_does_not_know()
        {
            var log = new TestLogging();
            var parser = new SsmParser(log, TestData.load(TestData.copy(), log, 1));
            var readings = new Readings();
            parser.addDataPresentation(readings);
            var panel = new SsmPanel();
            parser.addSsmPanel(panel);
            bool popNext = false;

            parser.parse(0xEA, new byte[] { 0xEA, 0x00, 0x00, 0x20, 0x15, 0x02, 0x50, 0x08, 0x50, 0xE1, 0x0B, 0x2C },
                new RequestData(null, 0xAA, null, new TxMsg(0xAA)), ref popNext, 0x7E8, 6);
            // The panel gets the last three bytes of the reply, those after the ROM id.
            Assert.Equal(new byte[] { 0xE1, 0x0B, 0x2C }, panel.capBytes);

            // Coolant at 0x000008, then 0x000099, which no pid group holds.
            var read = new RequestData(null, 0xA8, null, new TxMsg(0xA8, 0x00, 0x00, 0x00, 0x08, 0x00, 0x00, 0x99));
            // Runs on a task with a five-second wait so that parsing which never reaches the end
            // of the reply fails the test instead of hanging it.
            var parse = Task.Run(() => parser.parse(0xE8, new byte[] { 0xE8, 0x7B, 0x10 }, read, ref popNext, 0x7E8, 6));
            Assert.True(parse.Wait(5000), "the reply is parsed to its end");
            // 0x7B is 123, which the sensor turns into 83; the 0x10 for the unknown address adds
            // no reading.
            Assert.Equal(83.0, readings.values.Single().value, 3);
        }
    }
}
