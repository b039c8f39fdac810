using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeviceApi.J2534;
using DynamicApiLoading.Api.Dynamic.J2534;
using SharedObjects.Api;
using UserInterface.GUI;
using UserInterface.GUI.OBD;
using UserInterface.GUI.Objects;
using Xunit;
using static CanApp.Tests.GaugeTests;
using static CanApp.Tests.MainWindowTests;

namespace CanApp.Tests
{
    /// <summary>
    /// The J2534 driver stand-in registered as an installed adapter (stubs/j2534/register, as the
    /// README says), answering from a copy of the example vehicle; removed again at the end.
    /// </summary>
    public sealed class RegisteredDriver : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, which the constructor overwrites with the
        /// vehicle.
        /// </summary>
        public readonly string ecuFile = Path.GetTempFileName();

        public RegisteredDriver()
        {
            File.Copy(Path.Combine(SerialStandIn.repo(), "stubs/ecu/vehicle.txt"), ecuFile, true);
            // The variable is set in this process, so a driver loaded here can find the vehicle
            // file.
            Environment.SetEnvironmentVariable("ECU_FILE", ecuFile);
            // Run with no arguments to register; Dispose runs the same tool with "-u" to
            // unregister.
            register("");
        }

        private static void register(string args)
        {
            // UseShellExecute false starts the tool directly. Waiting for it to exit means
            // registration is finished before any adapter search.
            using (Process p = Process.Start(new ProcessStartInfo(Path.Combine(SerialStandIn.repo(), "stubs/j2534/register"), args) { UseShellExecute = false }))
                p.WaitForExit();
        }

        public void Dispose()
        {
            register("-u");
        }
    }

    [Collection("UI")]
    public class J2534Tests
    {
        [Fact]
        public unsafe void The_registered_driver_is_found_and_opened_and_unregistered_it_is_gone()
        {
            using (new RegisteredDriver())
            {
                // Single fails unless exactly one registered adapter has this name.
                DynamicAdapter adapter = DynamicAdapter.findAdapters().Single(a => a.Name == "J2534 stand-in");
                Assert.Equal("CanApp", adapter.Vendor);
                // The registry's J2534 name ISO14230 is the program's "ISO14230 (KWP2000)".
                Assert.Equal(new[] { "CAN", "ISO14230 (KWP2000)", "ISO15765", "ISO9141" }, adapter.protocols.OrderBy(p => p));
                var passThru = new DynPassthru(adapter);
                Assert.Equal("CanApp J2534 stand-in", passThru.name);
                // J2534's ids for ISO9141, ISO14230, CAN and ISO15765 are 3 to 6.
                Assert.Equal(new[] { 3, 4, 5, 6 }, passThru.getProtocols().Select(p => p.id).OrderBy(n => n));

                var device = new PassThruDevice(new TestLogging(), passThru);
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, device.Gl_PassThruOpen());
                var connection = new PassThruConnection(device);
                uint volts;
                Assert.Equal(PassThruConstants.resultCode.ERR_INVALID_PROTOCOL_ID, connection.Gl_PassThruConnect(1, 0, 10400));
                // Protocol 6, ISO15765, at 500000 bit/s.
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, connection.Gl_PassThruConnect(6, 0, 500000));
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, connection.IoctlReadVbatt(out volts));
                // J2534 reports the battery voltage in millivolts, so 12600 is 12.6 V.
                Assert.Equal(12600u, volts);
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, connection.Gl_PassThruDisconnect());
                Assert.Equal(PassThruConstants.resultCode.STATUS_NOERROR, device.Gl_PassThruClose());
            }
            // Once Dispose has unregistered the driver, a new search no longer finds it.
            Assert.DoesNotContain(DynamicAdapter.findAdapters(), a => a.Name == "J2534 stand-in");
        }

        [Fact]
        public void Detect_then_quick_open_reads_a_pid_and_the_flags_tabs_give_the_checked_bits()
        {
            using (var driver = new RegisteredDriver())
            using (var app = start(out string dataDir, "advancedMode", "1"))
            {
                // A second ECU, supporting PIDs 04 and 05 of mode 01, for the PID browser.
                File.AppendAllText(driver.ecuFile, "ecu 7E9\n01 00 = 41 00 18 00 00 00\n");
                app.Show();
                TreeNode node = adapterNode(app);
                Control adapter = ((PanelTreeNode)node).userControl;
                find<Button>(adapter, "openBT").PerformClick();
                var rows = find<DataGridView>(adapter, "protocolsDgv").Rows;
                // Reads a private static icon of ProtocolSelectPanel. The == checks below compare
                // references, so a cell must hold that exact object.
                Func<string, object> icon = name => typeof(ProtocolSelectPanel).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                find<Button>(adapter, "detectButton").PerformClick();
                // A row's icon is set once its connection is closed; each protocol's start enables the buttons mid-scan.
                Assert.True(waitFor(() => rows[0].Cells["col_status"].Value == icon("cogGreen")), "detection ends");
                // Gathers the text of every text box in the window, which includes the log.
                Assert.Contains("Matched Protocol = 'ISO15765'", app.Controls.Cast<Control>().Select(c => allText(c)).Aggregate((a, b) => a + b));

                // With no ECU answering, all protocols are probed, also those after a row without a speed.
                string vehicle = File.ReadAllText(driver.ecuFile);
                // An empty vehicle file leaves no ECU to answer.
                File.WriteAllText(driver.ecuFile, "");
                // The stand-in reloads on a new modification time, which counts whole seconds.
                File.SetLastWriteTimeUtc(driver.ecuFile, DateTime.UtcNow.AddMinutes(-1));
                var allProtocols = find<CheckBox>(adapter, "allProtocolsCB");
                // Focused before checking, as a user's click would leave it.
                allProtocols.Focus();
                allProtocols.Checked = true;
                // With all protocols shown, the list also holds the SERIAL_AT_ELM rows.
                Assert.Contains(rows.Cast<DataGridViewRow>(), r => ((string)r.Cells["col_protocol"].Value).StartsWith("SERIAL_AT_ELM"));
                find<Button>(adapter, "detectButton").PerformClick();
                // Each row ends red (no answer) once probed; rows whose protocol can't be detected keep their icon.
                foreach (DataGridViewRow row in rows.Cast<DataGridViewRow>().Where(r => ((Protocol.ProtocolItemWrapper)r.Cells["col_item"].Value).protocol.canDetect))
                    Assert.True(waitFor(() => row.Cells["col_status"].Value == icon("cogRed")), row.Cells["col_protocol"].Value + " is probed");
                File.WriteAllText(driver.ecuFile, vehicle);
                find<Button>(adapter, "closeBT").PerformClick();

                // Developer mode offers the PID browser on the connection.
                find<CheckBox>((Control)((PanelTreeNode)find<TreeView>(app).Nodes.Cast<TreeNode>().Last()).userControl, "developerModeCB").Checked = true;
                quickOpen(app);
                var current = (CurrentDataPanel)((PanelTreeNode)node.Nodes[0].Nodes[0]).userControl;
                // Pid 0x01 (Engine RPM) of mode 0x01 is chosen in the OBD data panel.
                SerialConnection.select(current.obdDataPanel, "0x01", "-", "Engine RPM");
                SerialConnection.button(current, "Get Data").PerformClick();
                var table = SerialConnection.ecuTable(current);
                // 1726 is the RPM the vehicle file gives.
                Assert.True(waitFor(() => SerialConnection.value(table, "Engine RPM: RPM") == "1726"));

                // The connection's flag tabs: the adapter's defaults and the vehicle's flags are checked.
                var connection = ((PanelTreeNode)node.Nodes[0]).userControl;

                find<Button>(connection, "probePidsButton").PerformClick();
                // The browser opens as a child node named "Browse Pids" under the connection.
                var browser = (ProbePidsPanel)((PanelTreeNode)node.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Browse Pids")).userControl;
                SerialConnection.button(browser, "Probe").PerformClick();
                var found = find<DataGridView>(browser);
                // Each ECU's chain of bitmaps is followed to its end.
                Assert.True(waitFor(() => found.Rows.Count == 11));
                Assert.Equal(new[] { "0x01", "0x04", "0x05", "0x0B", "0x0C", "0x0D", "0x0F", "0x10", "0x11" },
                    found.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells["ecu"].Value == "0x7E8").Select(r => (string)r.Cells["pid"].Value));
                Assert.Equal(new[] { "0x04", "0x05" }, found.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells["ecu"].Value == "0x7E9").Select(r => (string)r.Cells["pid"].Value));
                // Row 4 is 0x0C, the fifth of 0x7E8's rows, which come first.
                Assert.Equal("Engine RPM", found.Rows[4].Cells["name"].Value);

                var connFlags = find<ConnectionFlags>(connection, "connectionFlags");
                var msgFlags = find<MessageFlags>(connection, "messageFlags");
                // The connection flags' checked bits are expected to add up to this value.
                Assert.Equal(0x10000800u, connFlags.flags);
                Assert.Equal(0x40u, msgFlags.flags);
                var list = find<CheckedListBox>(msgFlags);
                list.SetItemChecked(list.Items.Cast<SharedObjects.Api.CanFlags>().ToList().FindIndex(f => f.name == "ISO15765_ADDR_TYPE"), true);
                // Checking ISO15765_ADDR_TYPE adds bit 0x80: 0x40 | 0x80 = 0xC0.
                Assert.Equal(0xC0u, msgFlags.flags);
                var ecus = find<Ecus>(connection, "ecus");
                Assert.Equal(new[] { "0x7E8" }, ecus.allEcus.Select(e => e.id));
                // No ECU is selected until one is checked.
                Assert.Empty(ecus.selectedEcus);
                find<CheckedListBox>(ecus).SetItemChecked(0, true);
                // Checking the list's first item selects the 0x7E8 ECU, named "Engine".
                Assert.Equal("Engine", ecus.selectedEcus.Single().name);
                app.Close();
            }
        }

        [Fact]
        public void The_iso14229_dtc_list_shows_each_record_with_its_status_and_its_clear_empties_it()
        {
            using (new RegisteredDriver())
            using (var app = start(out string dataDir, "advancedMode", "1"))
            {
                app.Show();
                TreeNode connection = quickOpen(app);
                // On connect the view asks for the count (19 01 FF), whose reply asks for the list (19 02 FF).
                var dtcs = (ObdIso14229DtcPanel)((PanelTreeNode)connection.Nodes.Cast<TreeNode>().Single(n => n.Text == "DTC")).userControl;
                var grid = find<DataGridView>(dtcs, "dtcDGV");
                // The vehicle's two DTCs fill the grid once both replies are in.
                Assert.True(waitFor(() => grid.Rows.Count == 2));
                Assert.Equal("2", find<TextBox>(dtcs, "numDtcsTextBox").Text);
                Assert.Equal("ISO 14229-1", find<TextBox>(dtcs, "dtcFormatTextBox").Text);
                Assert.Equal(new[] { "P0100", "P0300" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["dtc"].Value));
                // Each record's status byte, shown as a lower-case hex mask.
                Assert.Equal(new[] { "0x2f", "0x24" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["col_mask"].Value));
                Assert.Equal("Mass or Volume Air Flow Circuit Malfunction", grid.Rows[0].Cells["description"].Value);

                // Answers the clear button's confirmation.
                using (script(okMessageBox(true)))
                    find<Button>(dtcs, "clearIso14229DtcsButton").PerformClick();
                // stays checks that the grid remains empty for a while after clearing, not only at
                // one moment.
                Assert.True(stays(() => grid.Rows.Count == 0));
                find<Button>(dtcs, "refreshButton").PerformClick();
                // Refreshing asks the ECU again. A count of 0 shows its records were cleared, not
                // only the grid.
                Assert.True(waitFor(() => find<TextBox>(dtcs, "numDtcsTextBox").Text == "0"));
                Assert.Equal(0, grid.Rows.Count);
                app.Close();
            }
        }

        [Fact]
        public void An_iso14230_connection_initialises_on_the_k_line_and_reads_a_pid()
        {
            using (new RegisteredDriver())
            using (var app = start(out string dataDir, "advancedMode", "1"))
            {
                app.Show();
                TreeNode node = adapterNode(app);
                Control adapter = ((PanelTreeNode)node).userControl;
                find<Button>(adapter, "openBT").PerformClick();
                var protocols = find<DataGridView>(adapter, "protocolsDgv");
                // Selects the row whose protocol name starts with ISO14230 for the new connection.
                protocols.CurrentCell = protocols.Rows.Cast<DataGridViewRow>().Single(r => ((string)r.Cells["col_protocol"].Value).StartsWith("ISO14230")).Cells["col_protocol"];
                find<Button>(adapter, "newConnectionBT").PerformClick();
                Control connection = ((PanelTreeNode)node.Nodes[0]).userControl;
                find<Button>(connection, "connectBT").PerformClick();
                // The OBD button becomes enabled once initialisation has ended.
                Assert.True(waitFor(() => find<Button>(connection, "obdButton").Enabled), "initialisation ends");
                string log = allText(app);
                // The key bytes the K-line initialisation logs.
                Assert.Contains("kw1=0x8f,  kw2=0xe9", log);
                Assert.Contains("ISO 14230 detected.", log);
                Assert.Contains("Keep alive msg started, res=ERR_SUCCESS", log);

                find<Button>(connection, "obdButton").PerformClick();
                // Waits until the connection has at least three child views.
                Assert.True(waitFor(() => node.Nodes[0].Nodes.Count >= 3), "the connection's OBD views");
                var current = (CurrentDataPanel)((PanelTreeNode)node.Nodes[0].Nodes[0]).userControl;
                SerialConnection.select(current.obdDataPanel, "0x01", "-", "Engine RPM");
                SerialConnection.button(current, "Get Data").PerformClick();
                // The ECU answers from its K-line address.
                var table = SerialConnection.ecuTable(current, "ECU 0x10");
                Assert.True(waitFor(() => SerialConnection.value(table, "Engine RPM: RPM") == "1726"));
                app.Close();
            }
        }

        /// <summary>The stand-in's node, selected.</summary>
        private static TreeNode adapterNode(ApplicationTree app)
        {
            TreeNode node = find<TreeView>(app).Nodes.Cast<TreeNode>().Single(n => n.Text == "CanApp J2534 stand-in");
            app.selectNode(node);
            return node;
        }

        /// <summary>Quick Open on the stand-in's node; returns the connection's node.</summary>
        private static TreeNode quickOpen(ApplicationTree app)
        {
            TreeNode node = adapterNode(app);
            find<Button>(((PanelTreeNode)node).userControl, "quickOpenBT").PerformClick();
            // The adapter must end up with exactly one connection node, which has at least three
            // OBD views.
            Assert.True(waitFor(() => node.Nodes.Count == 1 && node.Nodes[0].Nodes.Count >= 3), "the connection's OBD views");
            return node.Nodes[0];
        }

        private static string allText(Control c)
        {
            // Walks every child control in turn, joining the text of each TextBox found. Other
            // controls add nothing of their own.
            return (c is TextBox ? c.Text : "") + string.Concat(c.Controls.Cast<Control>().Select(allText));
        }
    }
}
