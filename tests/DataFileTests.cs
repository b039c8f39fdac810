/*
 * Checks loading and saving of the data folder. A copied folder loads its vehicles, comm speeds,
 * parameters and modes, and an added comm speed survives a save and reload. A preferred unit
 * category trims the restricted PID groups but not the full ones. The OBD code reader skips
 * comment lines and codes without a description, and keeps the first description of a repeated
 * code.
 */
using System.IO;
using System.Linq;
using DataSource;
using DataSource.FileAccess;
using Xunit;
using static SharedObjects.Misc.XmlClass;

namespace CanApp.Tests
{
    public class DataFileTests
    {
        [Fact]
        public void DataSource_loads_the_data_folder_and_saves_a_list_back()
        {
            var log = new TestLogging();
            string dir = TestData.copy();
            var ds = TestData.load(dir, log);

            Assert.True(ds.vehicles.Count >= 2);
            Assert.Contains(ds.vehicles, v => v.capabilities.Any(c => c.name == "SSM"));
            Assert.Equal("ISO15765", ds.vehicles[0].protocol);
            Assert.Equal("0x7E8", ds.vehicles[0].ecus[0].id);
            Assert.NotEmpty(ds.commspeeds);
            Assert.NotEmpty(ds.parameters);
            Assert.NotEmpty(ds.modes);

            ds.commspeeds.Add(new commspeed { name = "125000", bps = 125000, validISO15765 = true });
            ds.saveCommspeeds();
            var reloaded = TestData.load(dir, log);

            Assert.Contains(reloaded.commspeeds, c => c.bps == 125000 && c.validISO15765);
            // Equal counts show that the save wrote back every speed, not only the new one, and
            // that the reload added no duplicates.
            Assert.Equal(ds.commspeeds.Count, reloaded.commspeeds.Count);
        }

        [Fact]
        public void DataSource_keeps_only_the_preferred_unit_category()
        {
            var log = new TestLogging();
            // With 2 as the third argument, the restricted groups keep only the °F sensor of PID
            // 05, while the full groups still hold both.
            var ds = TestData.load(TestData.copy(), log, 2);
            var coolant = ds.restrictedPidgroups.First(g => g.mode_int == 1).pids.First(p => p.pid_int == 5);
            var all = ds.pidgroups.First(g => g.mode_int == 1).pids.First(p => p.pid_int == 5);

            Assert.Equal(new[] { "°F" }, coolant.sensors.Select(s => s.unit));
            Assert.Equal(2, all.sensors.Count);
        }

        [Fact]
        public void ObdCodeFile_skips_comments_and_keeps_the_first_of_a_repeated_code()
        {
            var log = new TestLogging();
            string dir = TestData.copy();
            // Appends a lower-case duplicate of P0100, a line commented out with ';', a code with
            // no description, a blank line and one new code with a description.
            File.AppendAllText(dir + DataSourceImplementation.OBDCODES_FILE,
                "p0100 A later duplicate\n;P0999 commented out\nP0200\n\nP0201 Injector Circuit Malfunction - Cylinder 1\n");
            var codes = new ObdCodeFileAccess(log, false, dir);

            codes.loadObdCodes(DataSourceImplementation.OBDCODES_FILE, false);

            // The first description of P0100 stays even though a later line repeats the code in
            // lower case.
            Assert.Equal("Mass or Volume Air Flow Circuit Malfunction", codes.obdcodes["P0100"]);
            Assert.Equal("Injector Circuit Malfunction - Cylinder 1", codes.obdcodes["P0201"]);
            Assert.False(codes.obdcodes.ContainsKey("P0999"));
            // A code with no description text is not stored at all.
            Assert.False(codes.obdcodes.ContainsKey("P0200"));
            Assert.Equal(dir + DataSourceImplementation.OBDCODES_FILE, codes.fileName);
        }
    }
}
