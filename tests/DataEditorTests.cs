/*
 * Drives the data editors for vehicles, PID groups, comm speeds, icons and OBD codes on a fresh
 * copy of the test data, then reloads that copy from disk to check what was saved. Each test calls
 * load first, which stores the copy's directory in the static dir, and hands that directory to the
 * editors that take one. Rows are committed with commitRow, and message boxes are answered through
 * script, while find and okMessageBox come in from GaugeTests and MainWindowTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataMgmt;
using Xunit;
using static CanApp.Tests.GaugeTests;
using static CanApp.Tests.MainWindowTests;

namespace CanApp.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so the static dir is never shared by
    /// two tests at once.
    /// </summary>
    [Collection("UI")]
    public class DataEditorTests
    {
        /// <summary>
        /// The grid's row-validated event, as when a user leaves an edited row (Mono's grid
        /// raises it only for keyboard and mouse navigation).
        /// </summary>
        private static void commitRow(DataGridView dgv, int row, string column)
        {
            // Making the row current first matches what navigation would do before its row is
            // validated.
            dgv.CurrentCell = dgv.Rows[row].Cells[column];
            // OnRowValidated is protected, so reflection reaches it. The event args carry the
            // column's index and the row.
            typeof(DataGridView).GetMethod("OnRowValidated", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dgv, new object[] { new DataGridViewCellEventArgs(dgv.Columns[column].Index, row) });
        }

        /// <summary>
        /// Set by load. Every reload and file check in a test reads this path.
        /// </summary>
        private static string dir;
        /// <summary>
        /// Copies the test data into a new directory, keeps that directory in dir and loads it. The
        /// new TestLogging comes back through log.
        /// </summary>
        private static DataSource.DataSourceImplementation load(out TestLogging log)
        {
            log = new TestLogging();
            dir = TestData.copy();
            return TestData.load(dir, log);
        }

        [Fact]
        public void Vehicles_editor_saves_a_new_vehicle_and_refuses_one_without_a_name()
        {
            TestLogging log;
            var ds = load(out log);
            // The count before editing, so the check after the reload shows how many vehicles were
            // actually saved.
            int before = ds.vehicles.Count;
            using (var editor = new VehiclesManager(log, ds, dir))
            {
                editor.Show();
                var grid = find<DataGridView>(editor, "vehiclesDgv");
                int named = grid.Rows.Add();
                grid.Rows[named].Cells["vehicleName"].Value = "Test car";
                grid.Rows[named].Cells["vehicleBrand"].Value = "Brand";
                commitRow(grid, named, "vehicleName");
                // This row has a brand but no name. The check of before + 1 after the reload shows
                // it was not saved.
                int unnamed = grid.Rows.Add();
                grid.Rows[unnamed].Cells["vehicleBrand"].Value = "No name";
                commitRow(grid, unnamed, "vehicleName");
                find<Button>(editor, "saveButton").PerformClick();
            }
            var reloaded = TestData.load(dir, log);
            Assert.Equal(before + 1, reloaded.vehicles.Count);
            Assert.Equal("Brand", reloaded.vehicles.Single(v => v.name == "Test car").brand);
        }

        [Fact]
        public void Pid_group_editor_saves_an_edited_sensor()
        {
            TestLogging log;
            var ds = load(out log);
            using (var editor = new PidGroupManager(log, new Prefs(), ds))
            {
                editor.Show();
                var pids = find<DataGridView>(editor, "pidListDgv");
                var sensors = find<DataGridView>(editor, "sensorDataDgv");
                // Picks the Engine RPM row of the PID list by its name cell.
                int rpm = pids.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["col_pid_name"].Value == "Engine RPM").Index;
                // Selecting the PID is what makes the sensor grid editable, as the next assertion
                // checks.
                pids.CurrentCell = pids.Rows[rpm].Cells["col_pid_name"];
                Assert.False(sensors.ReadOnly);
                sensors.Rows[0].Cells["sensorName"].Value = "Crankshaft";
                // Entered as text. The reload expects the double 0.5.
                sensors.Rows[0].Cells["sensorScalefactor"].Value = "0.5";
                commitRow(sensors, 0, "sensorName");
                find<Button>(editor, "saveButton").PerformClick();
            }
            // The test expects Engine RPM to be PID 0x0C of group 1, with the edited sensor as its
            // first.
            var sensor = TestData.load(dir, log).pidgroups.First(g => g.id == 1).pids.First(p => p.pid_int == 0x0C).sensors[0];
            Assert.Equal("Crankshaft", sensor.name);
            Assert.Equal(0.5, sensor.scalefactor);
        }

        [Fact]
        public void Comm_speed_editor_saves_a_new_speed()
        {
            TestLogging log;
            var ds = load(out log);
            using (var editor = new CommSpeedManager(ds))
            {
                editor.Show();
                var grid = find<DataGridView>(editor, "comspeedsDgv");
                int row = grid.Rows.Add();
                grid.Rows[row].Cells["speedName"].Value = "125k";
                grid.Rows[row].Cells["speedValue"].Value = "125000";
                grid.Rows[row].Cells["validISO15765"].Value = true;
                commitRow(grid, row, "speedName");
                find<Button>(editor, "saveButton").PerformClick();
            }
            Assert.Contains(TestData.load(dir, log).commspeeds, c => c.name == "125k" && c.bps == 125000 && c.validISO15765);
        }

        [Fact]
        public void Icons_editor_picks_up_a_new_icon_file()
        {
            TestLogging log;
            var ds = load(out log);
            // A catalogue whose only generated key is the second one, as after the first was deleted.
            ds.icons[0].key = "_A2";
            // Copying an existing icon under a new name gives the catalogue a file that has no
            // entry yet.
            File.Copy(dir + "Icons/oil.png", dir + "Icons/low_fuel.png");
            IconsManager editor = null;
            // The editor is built inside script, so a message box shown during construction is
            // answered with OK instead of blocking.
            using (script(okMessageBox()))
                editor = new IconsManager(ds, dir);
            using (editor)
            {
                editor.Show();
                find<Button>(editor, "saveButton").PerformClick();
            }
            var icons = TestData.load(dir, log).icons;
            // The description comes from the file name: "low_fuel.png" gives "Low fuel".
            Assert.Equal("Low fuel", icons.Single(i => i.file == "low_fuel.png").description);
            // The new entry's key must not repeat "_A2" or any other key.
            Assert.Equal(icons.Count, icons.Select(i => i.key).Distinct().Count());
        }

        [Fact]
        public void Obd_code_editor_adds_a_code_and_writes_the_file_sorted()
        {
            TestLogging log;
            var ds = load(out log);
            using (var editor = new ObdCodeManager(log, ds, dir))
            {
                editor.Show();
                // Entered in lower case. The file is expected to hold "P0171", so the code is
                // stored upper-cased.
                find<TextBox>(editor, "codeTB").Text = "p0171";
                find<TextBox>(editor, "descriptionTB").Text = "System Too Lean (Bank 1)";
                find<Button>(editor, "addButton").PerformClick();
                find<Button>(editor, "saveButton").PerformClick();

                // A code added, then another vehicle chosen: the prompt's Yes saves the code first.
                find<TextBox>(editor, "codeTB").Text = "P0172";
                find<TextBox>(editor, "descriptionTB").Text = "System Too Rich (Bank 1)";
                find<Button>(editor, "addButton").PerformClick();
                // Focused before the selection changes, as a user's choice would leave it.
                var vehicles = find<ComboBox>(editor, "vehicleCB");
                vehicles.Focus();
                // The scripted form's DialogResult is set to Yes, which answers the prompt so that
                // P0172 is saved before the vehicle changes.
                using (script(Tuple.Create<Type, Action<Form>>(okMessageBox().Item1, f => f.DialogResult = DialogResult.Yes)))
                    vehicles.SelectedIndex = 1;
            }
            var lines = File.ReadAllLines(dir + "obdcodes.txt");
            Assert.Contains("P0171 System Too Lean (Bank 1)", lines);
            Assert.Contains("P0172 System Too Rich (Bank 1)", lines);
            // The file's lines must already be in ordinal order.
            Assert.Equal(lines.OrderBy(l => l, System.StringComparer.Ordinal), lines);
        }
    }
}
