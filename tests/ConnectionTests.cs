/*
 * Drives the program end to end through its forms. SerialConnection starts it on the serial
 * adapter's port with extra preferences, presses Quick Open on the adapter's tree node and waits
 * for the connection's views. Its static helpers tick PID rows, find buttons by text and read
 * values from the per-ECU tables. The tests read current data, freeze frame data and DTCs, then
 * clear the DTCs. They also poll values into a CSV log with GPS positions and a plot, check that a
 * PID list filled from another thread changes its grid only on the UI thread, and show a raw CAN
 * frame in the trace. Every wait goes through waitFor or stays, which keep the message loop
 * running while they wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CanApp.CAN;
using DeviceApi;
using Protocol;
using Protocol.OBD;
using SharedObjects.Protocol;
using UserInterface.GUI;
using UserInterface.GUI.OBD;
using UserInterface.GUI.Objects;
using Xunit;
using static CanApp.Tests.GaugeTests;
using static CanApp.Tests.MainWindowTests;

namespace CanApp.Tests
{
    /// <summary>The program on the ELM327 stand-in: Quick Open on the adapter's node, as a user does.</summary>
    public sealed class SerialConnection : IDisposable
    {
        public readonly SerialStandIn standIn = new SerialStandIn();
        public readonly ApplicationTree app;
        public readonly string dataDir;
        public readonly TreeNode connectionNode;

        public SerialConnection(params string[] preferences)
        {
            // Preferences go in as name, value pairs. The caller's pairs are appended after these
            // two, as the GPS test does with its GpsSerialPort pair.
            app = start(out dataDir, new[] { "ELM_SerialPort", standIn.port, "advancedMode", "1" }.Concat(preferences).ToArray());
            app.Show();
            TreeView tree = find<TreeView>(app);
            // Single throws when there is no node with this text, or more than one.
            TreeNode elm = tree.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("Serial Port device ELM"));
            app.selectNode(elm);
            find<Button>(((PanelTreeNode)elm).userControl, "quickOpenBT").PerformClick();
            // Waits until the adapter's node has exactly one child, the connection, and that child
            // has at least three views. waitFor gives up only after 1500 rounds of 20 ms, about 30
            // s.
            Assert.True(waitFor(() => elm.Nodes.Count == 1 && elm.Nodes[0].Nodes.Count >= 3), "the connection's OBD views");
            connectionNode = elm.Nodes[0];
        }

        public T view<T>(string text) where T : Control
        {
            // Matches the view's text exactly; Single throws when no view has it.
            return (T)((PanelTreeNode)connectionNode.Nodes.Cast<TreeNode>().Single(n => n.Text == text)).userControl;
        }

        /// <summary>Ticks the first ECU's column of the PID rows of a mode with these descriptions.</summary>
        public static void select(ObdDataPanel pids, string mode, string plotGroup, params string[] descriptions)
        {
            DataGridView grid = find<DataGridView>(pids);
            // Rows can't be ticked before this column exists, because it is only added once the
            // ECU's supported PIDs have arrived.
            Assert.True(waitFor(() => grid.Columns.Contains("ecu_0")), "the ECU's column from its supported PIDs");
            // Each row whose mode and description both match is ticked, so a description listed
            // under several modes counts only in the given mode.
            foreach (DataGridViewRow row in grid.Rows)
                if ((string)row.Cells["col_mode"].Value == mode && descriptions.Contains((string)row.Cells["col_description"].Value))
                {
                    row.Cells["ecu_0"].Value = true;
                    // The polling test gives "1" here and later looks up the tree node "Plot group
                    // 1".
                    row.Cells["col_plotgroup"].Value = plotGroup;
                }
        }

        public static Button button(Control parent, string text)
        {
            // Searches depth first in control order and returns the first button with this text,
            // or null when there is none.
            foreach (Control c in parent.Controls)
            {
                if (c is Button && c.Text == text)
                    return (Button)c;
                Button inner = button(c, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        public static DataGridView ecuTable(CurrentDataPanel view, string ecu = "Engine")
        {
            TreeNode node = null;
            // The waitFor result is ignored. If the ECU's node never appears, node stays null and
            // the next line ends the test with an exception rather than an assertion.
            waitFor(() => (node = view_node(view).Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == ecu)) != null);
            return find<DataGridView>(((PanelTreeNode)node).userControl);
        }

        private static TreeNode view_node(Control view)
        {
            // owningNode is a non-public instance property, so it is read by reflection. The ECU
            // tables are children of that tree node.
            return (TreeNode)typeof(AbstractUserControl).GetProperty("owningNode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
        }

        public static string value(DataGridView table, string label)
        {
            DataGridViewRow row = table.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["description"].Value == label);
            // Gives null while no row has the label, so a waitFor on a value keeps polling until
            // the row appears.
            return row == null ? null : (string)row.Cells["data"].Value;
        }

        public void Dispose()
        {
            app.Close();
            app.Dispose();
            standIn.Dispose();
        }
    }

    /// <summary>
    /// Sharing the xUnit collection "UI" with GaugeTests makes xUnit run these tests one at a time,
    /// not in parallel, since they all use Application.OpenForms.
    /// </summary>
    [Collection("UI")]
    public class ConnectionTests
    {
        [Fact]
        public void Quick_open_on_the_serial_adapter_reads_values_and_dtcs_and_clears_them()
        {
            using (var c = new SerialConnection())
            {
                // The connection's three views, in tree order; the polling test relies on Nodes[0]
                // being Current Data.
                Assert.Equal(new[] { "Current Data", "Freeze Frame", "DTC" }, c.connectionNode.Nodes.Cast<TreeNode>().Select(n => n.Text));

                var current = c.view<CurrentDataPanel>("Current Data");
                SerialConnection.select(current.obdDataPanel, "0x01", "-", "Engine RPM", "Vehicle speed");
                SerialConnection.button(current, "Get Data").PerformClick();
                var table = SerialConnection.ecuTable(current);
                Assert.True(waitFor(() => SerialConnection.value(table, "Vehicle speed: Speed") == "85"));
                Assert.Equal("1726", SerialConnection.value(table, "Engine RPM: RPM"));

                var freezeFrame = c.view<FfDataPanel>("Freeze Frame");
                // The freeze frame values, 60 and 1000, differ from the current values, 85 and
                // 1726, so this table can't be showing mode 01 data.
                SerialConnection.select(freezeFrame.obdDataPanel, "0x02", "-", "Engine RPM", "Vehicle speed");
                SerialConnection.button(freezeFrame, "Get Data").PerformClick();
                var frame = SerialConnection.ecuTable(freezeFrame);
                Assert.True(waitFor(() => SerialConnection.value(frame, "Vehicle speed: Speed") == "60"));
                Assert.Equal("1000", SerialConnection.value(frame, "Engine RPM: RPM"));

                var dtcs = c.view<ObdIso14229DtcPanel>("DTC");
                var grid = find<DataGridView>(dtcs, "dtcDGV");
                find<Button>(dtcs, "currentDtcsButton").PerformClick();
                Assert.True(waitFor(() => grid.Rows.Count == 1));
                Assert.Equal("P0100", grid.Rows[0].Cells["dtc"].Value);
                Assert.Equal("Mass or Volume Air Flow Circuit Malfunction", grid.Rows[0].Cells["description"].Value);
                // The ECU column holds the replying id in lower-case hex.
                Assert.Equal("0x7e8", grid.Rows[0].Cells["ecu"].Value);

                // Clear opens a modal message box, so PerformClick blocks. The script's timer
                // still ticks inside the dialog's loop and answers it with OK; the using then
                // disposes the timer.
                using (script(okMessageBox(true)))
                    find<Button>(dtcs, "clearDtcsButton").PerformClick();
                // stays always waits the full 1.5 s (75 rounds of 20 ms) before checking, so a row
                // that comes back late would still fail the test.
                Assert.True(stays(() => grid.Rows.Count == 0));
                find<Button>(dtcs, "currentDtcsButton").PerformClick();
                // Reading again after the clear still gives no rows, so the empty grid is not just
                // the cleared display.
                Assert.True(stays(() => grid.Rows.Count == 0));
            }
        }

        [Fact]
        public void Polling_follows_the_ecu_file_and_logs_the_values_with_the_gps_position_and_plots_them()
        {
            using (var gps = new SerialStandIn("gps", "stubs/gps/track.txt"))
            using (var c = new SerialConnection("GpsSerialPort", gps.port))
            {
                var current = c.view<CurrentDataPanel>("Current Data");
                SerialConnection.select(current.obdDataPanel, "0x01", "1", "Engine RPM", "Vehicle speed");
                // Reached by position: the third top-level menu's first item. If the menu order
                // changes, this cast fails or a different item gets ticked.
                var logValues = (ToolStripMenuItem)((ToolStripMenuItem)c.app.MainMenuStrip.Items[2]).DropDownItems[0];
                logValues.Checked = true;
                find<CheckBox>(current).Checked = true;
                SerialConnection.button(current, "Start").PerformClick();
                var table = SerialConnection.ecuTable(current);
                Assert.True(waitFor(() => SerialConnection.value(table, "Engine RPM: RPM") == "1726"));

                // Only the 01 0C reply is swapped: 0x1AF8 = 6904, and 6904 × 0.25 = 1726 rpm;
                // 0x0FA0 = 4000, and 4000 × 0.25 = 1000 rpm. If the text does not match exactly,
                // the file stays the same and the next wait fails.
                File.WriteAllText(c.standIn.ecuFile, File.ReadAllText(c.standIn.ecuFile).Replace("01 0C = 41 0C 1A F8", "01 0C = 41 0C 0F A0"));
                // Sets the write time 5 s after now, so it is later than any write time the file
                // had before.
                File.SetLastWriteTime(c.standIn.ecuFile, DateTime.Now.AddSeconds(5));
                Assert.True(waitFor(() => SerialConnection.value(table, "Engine RPM: RPM") == "1000"));
                // A log row is written at the start of each poll round.
                stays(() => true, 2500);
                SerialConnection.button(current, "Stop").PerformClick();
                logValues.Checked = false;

                // Exactly one value log is expected. A plain Split(',') keeps the quotes around
                // header cells, which is why the column names below are quoted.
                var log = File.ReadAllLines(Directory.GetFiles(c.dataDir, "ValueLog_*.csv").Single()).Select(l => l.Split(',')).ToList();
                // Each header is the request id, description, sensor and unit. IndexOf gives -1
                // when a header is missing, and the next check catches that because column 0 is
                // the timestamp.
                int rpm = Array.IndexOf(log[0], "\"0x7E0: Engine RPM RPM rpm\"");
                int speed = Array.IndexOf(log[0], "\"0x7E0: Vehicle speed Speed km/h\"");
                Assert.Equal("Timestamp (s)", log[0][0]);
                Assert.True(rpm > 0 && speed > 0, string.Join(",", log[0]));
                Assert.Contains(log, row => row[rpm] == "1726" && row[speed] == "85");
                // The speed stays 85 in both rows because only the RPM reply was changed.
                Assert.Contains(log, row => row[rpm] == "1000" && row[speed] == "85");
                // The GPS receiver's NMEA sentences give each row the position on the track.
                int lat = Array.IndexOf(log[0], "Lat");
                // The position columns come after the speed column, with Lon right after Lat.
                Assert.True(lat > speed && log[0][lat + 1] == "Lon", string.Join(",", log[0]));
                // The length check skips rows that have no position. Only prefixes are compared,
                // so the later digits may vary along the track.
                Assert.Contains(log, row => row.Length > lat + 1 && row[rpm] == "1000" && row[lat].StartsWith("48.117") && row[lat + 1].StartsWith("11.51"));

                // The plot group's node hangs under the first view, Current Data.
                var plotNode = (PanelTreeNode)c.connectionNode.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Plot group 1");
                var plot = (PlotDataPanel)plotNode.userControl;
                // After Stop the plot's page offers Print, Save image and Save CSV.
                c.app.selectNode(plotNode);
                // Counts only the visible buttons; after Stop there should be exactly three.
                Assert.Equal(3, plot.Controls.OfType<Button>().Count(b => b.Visible));
                // saveData is given the folder with any trailing slash removed.
                plot.saveData(c.dataDir.TrimEnd('/'));
                string plotted = File.ReadAllText(Directory.GetFiles(c.dataDir, "Plot group 1*.csv").Single());
                Assert.Contains("Engine RPM", plotted);
                Assert.Contains("1726", plotted);
                Assert.Contains("1000", plotted);
            }
        }

        [Fact]
        public void A_hidden_pid_list_filled_from_the_receive_thread_changes_its_grid_on_the_ui_thread()
        {
            var log = new TestLogging();
            string dir = TestData.copy();
            var ds = TestData.load(dir, log);
            var ui = Thread.CurrentThread;
            var pids = new ObdDataPanel();
            // The panel gets its own messaging engine and the first vehicle of a freshly loaded
            // copy of the data folder.
            pids.init(log, new MessagingEngine(log, new Prefs(), null, new RequestMatcher(log), 0, 0xF1, 0x7DF), null, 1, ds, ds.vehicles[0], dir);
            DataGridView grid = find<DataGridView>(pids);
            bool offThread = false;
            // The handlers record whether any row or column was added off the UI thread; |= keeps
            // a single hit.
            grid.RowsAdded += (s, e) => offThread |= Thread.CurrentThread != ui;
            grid.ColumnAdded += (s, e) => offThread |= Thread.CurrentThread != ui;
            // As PidParser hands on a supported-PIDs reply (01 00: PIDs 0C and 0D) from the receive thread.
            var receiver = new Thread(() => { pids.addDataItem(0x7E8, 0x41, 0, 0x00180000); pids.displayFields(); });
            // In the bitmask, PID n is bit 32 − n: 0x0C gives 0x00100000 and 0x0D gives
            // 0x00080000, together 0x00180000.
            receiver.Start();
            // If the panel hands its grid work to the UI thread with a blocking Invoke, a Join
            // here would never return. waitFor keeps the message loop running while the thread
            // finishes.
            Assert.True(waitFor(() => !receiver.IsAlive));
            Assert.True(grid.Columns.Contains("ecu_0"));
            Assert.False(offThread);
        }

        [Fact]
        public void Raw_can_trace_shows_a_received_frame()
        {
            var log = new TestLogging();
            var handler = new MessageHandler(log, 1000, null, Protocols.getProtocolById(Protocols.CAN));
            using (var trace = new DataListForm(log, null, null, handler))
            {
                trace.Show();
                // The first four bytes, 00 00 07 E8, hold the CAN id 0x7E8, followed by the
                // payload 41 0D 55.
                var frame = new PassThruMsg(false, Protocols.CAN, 0, 0, 0, 7, 7, new byte[] { 0x00, 0x00, 0x07, 0xE8, 0x41, 0x0D, 0x55 });
                Assert.False(trace.rawHandler(frame));
                var rows = find<DataGridView>(trace, "tracedata").Rows;
                Assert.Equal(1, rows.Count);
                // Only the payload appears in the trace, in lower-case hex.
                Assert.Contains(rows[0].Cells.Cast<DataGridViewCell>(), cell => "41 0d 55".Equals(cell.Value));
            }
        }
    }
}
