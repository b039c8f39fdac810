/*
 * Holds the UI test helpers and checks the gauge window. script drives modal dialogs step by step
 * from a WinForms timer, on and okMessageBox build its steps, and waitFor and stays poll while
 * pumping the message loop. manager builds a GaugeManager over a copied data folder, with its own
 * messaging engine and parsers, and shows it. The tests feed mode 01 replies to the ModeParser
 * from worker threads and watch the gauges and telltale lamps. They also drive the gauge and
 * telltale editors through script and check that the changes are saved to XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AquaControls;
using Gauges;
using Gauges.TelltalePanel;
using Protocol.OBD;
using Xunit;

namespace CanApp.Tests
{
    [Collection("UI")]
    public class GaugeTests
    {
        /// <summary>
        /// Runs each step on the newest open form of its type once there is one, while the code
        /// under test sits in a modal dialog.
        /// </summary>
        public static System.Windows.Forms.Timer script(params Tuple<Type, Action<Form>>[] steps)
        {
            // Steps run strictly in order; each waits until a visible form of its type is open.
            var queue = new Queue<Tuple<Type, Action<Form>>>(steps);
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The timer stops only once every step has run. A step whose form never opens
                // keeps it ticking until the caller disposes it.
                if (queue.Count == 0) { timer.Stop(); return; }
                // Takes the most recently opened visible form. The type must match exactly, so a
                // form of a subclass does not count.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType() == queue.Peek().Item1 && f.Visible);
                if (top != null)
                {
                    // Run after the tick, so a step that opens a dialog doesn't hold the timer.
                    var act = queue.Dequeue().Item2;
                    top.BeginInvoke((Action)(() => act(top)));
                }
            };
            timer.Start();
            return timer;
        }

        public static Tuple<Type, Action<Form>> on<T>(Action<T> act) where T : Form
        {
            // The cast always holds, since script hands a step only a form of exactly this type.
            return Tuple.Create<Type, Action<Form>>(typeof(T), f => act((T)f));
        }

        /// <summary>Closes the message box that is open next, or presses its OK button.</summary>
        public static Tuple<Type, Action<Form>> okMessageBox(bool pressOk = false)
        {
            // The message box's form is not public, so it is looked up by name. If the WinForms in
            // use has no such nested type, GetType gives null, no form ever matches and the step
            // never runs.
            return Tuple.Create<Type, Action<Form>>(typeof(MessageBox).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm"), f =>
            {
                // Setting DialogResult on a modal form ends it with OK; Close ends it with Cancel.
                if (pressOk)
                    f.DialogResult = DialogResult.OK;
                else
                    f.Close();
            });
        }

        /// <summary>Waits while the forms work, then tells whether a condition still holds.</summary>
        public static bool stays(Func<bool> condition, int milliseconds = 1500)
        {
            // Waits milliseconds / 20 rounds, 75 with the default, and checks the condition only
            // once at the end.
            for (int i = 0; i < milliseconds / 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        public static bool waitFor(Func<bool> condition)
        {
            // Returns as soon as the condition holds, otherwise after 1500 rounds of at least 20
            // ms each. The last call re-checks the condition for the result.
            for (int i = 0; i < 1500 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        private static GaugeManager manager(out ModeParser modeParser, out string dir, out DataSource.DataSourceImplementation ds)
        {
            var log = new TestLogging();
            dir = TestData.copy();
            // Loaded with 1 as the unit argument; DataFileTests uses 2 to keep °F.
            ds = TestData.load(dir, log, 1);
            var matcher = new RequestMatcher(log);
            var messaging = new MessagingEngine(log, new Prefs(), null, matcher, 0, 0xF1, 0x7DF);
            modeParser = new ModeParser(log, ds, null, new PidParser(log, messaging), messaging, matcher);
            var gm = new GaugeManager(log, ds, messaging, modeParser, new SsmParser(log, ds), dir);
            gm.Show();
            return gm;
        }

        [Fact]
        public void A_reading_moves_its_gauge_and_a_telltale_bit_switches_its_lamp()
        {
            ModeParser modeParser; string dir; DataSource.DataSourceImplementation ds;
            using (var gm = manager(out modeParser, out dir, out ds))
            {
                MainWindowTests.find<Button>(gm, "showGaugesButton").PerformClick();
                var form = Application.OpenForms.OfType<GaugeForm1>().Single();
                var rpmGauge = MainWindowTests.find<AquaGauge>(form, "aquaGauge1b");
                var lamps = MainWindowTests.find<CenterFlowPanel>(form, "centerFlowPanel1");

                // Readings arrive on a worker thread, as they do from the parsers.
                Action<byte[]> receive = payload =>
                {
                    // Each reading is parsed on its own thread and joined, so it never starts on
                    // the UI thread. The gauge only changes once the message loop runs, hence the
                    // waits that follow.
                    var parser = new Thread(() => modeParser.receiveMessageData(payload, 0x7E8, 6));
                    parser.Start();
                    parser.Join();
                };
                receive(new byte[] { 0x41, 0x0C, 0x1A, 0xF8 });
                // 0x1AF8 * 0.25 = 1726 rpm, on a dial divided by 1000.
                Assert.True(waitFor(() => Math.Abs(rpmGauge.Value - 1.726F) < 0.001F), "gauge value " + rpmGauge.Value);
                Assert.Equal(0F, rpmGauge.MinValue);
                // Compared to three decimal places.
                Assert.Equal(8F, rpmGauge.MaxValue, 3);

                // The first data byte is 0x81 here, with its high bit set, and 0x01 below, with it
                // clear; the lamp turns orange, then black.
                receive(new byte[] { 0x41, 0x01, 0x81, 0, 0, 0 });
                Assert.True(waitFor(() => lamps.Controls.OfType<TellTale>().Any(t => t.ForeColor.Name == "Orange")));
                // The lamp's window is the UI thread's, whose loop paints it.
                Assert.False(lamps.Controls.OfType<TellTale>().Single().InvokeRequired);
                receive(new byte[] { 0x41, 0x01, 0x01, 0, 0, 0 });
                Assert.True(waitFor(() => lamps.Controls.OfType<TellTale>().Any(t => t.ForeColor == System.Drawing.Color.Black)));
                gm.Close();
            }
        }

        [Fact]
        public void Two_gauges_on_one_sensor_both_move()
        {
            ModeParser modeParser; string dir; DataSource.DataSourceImplementation ds;
            using (var gm = manager(out modeParser, out dir, out ds))
            {
                // The speed gauge shows the engine speed too, undivided.
                ds.gauges[0].pid_int = 0x0C;
                // With the unit "rpm" this gauge shows 1726 undivided, while aquaGauge1b shows
                // 1.726.
                ds.gauges[0].sensor_unit = "rpm";
                MainWindowTests.find<Button>(gm, "showGaugesButton").PerformClick();
                var form = Application.OpenForms.OfType<GaugeForm1>().Single();
                var parser = new Thread(() => modeParser.receiveMessageData(new byte[] { 0x41, 0x0C, 0x1A, 0xF8 }, 0x7E8, 6));
                parser.Start();
                parser.Join();
                Assert.True(waitFor(() => Math.Abs(MainWindowTests.find<AquaGauge>(form, "aquaGauge1a").Value - 1726F) < 0.01F
                    && Math.Abs(MainWindowTests.find<AquaGauge>(form, "aquaGauge1b").Value - 1.726F) < 0.001F));
                gm.Close();
            }
        }

        [Fact]
        public void The_gauge_and_telltale_editors_save_to_their_files()
        {
            ModeParser modeParser; string dir; DataSource.DataSourceImplementation ds;
            using (var gm = manager(out modeParser, out dir, out ds))
            {
                // The script runs while ShowDialog blocks: it types the gauge text and presses OK,
                // and the using then disposes its timer.
                using (script(on<GaugeDetails>(d =>
                {
                    MainWindowTests.find<TextBox>(d, "gaugeTextTB").Text = "Engine speed";
                    MainWindowTests.find<Button>(d, "okButton").PerformClick();
                })))
                using (var details = new GaugeDetails(ds.restrictedPidgroups, ds.gauges[0], ds.gauges[0].gaugeNumber, new uint[0]))
                    Assert.Equal(DialogResult.OK, details.ShowDialog());

                // Three steps in order: open the colour picker, choose Red in the ColorSelector,
                // then press OK back on the TelltaleDetails form.
                using (script(
                    on<TelltaleDetails>(d => MainWindowTests.find<Button>(d, "primaryColorButton").PerformClick()),
                    on<ColorSelector>(c => MainWindowTests.find<Button>(c, "Red").PerformClick()),
                    on<TelltaleDetails>(d => MainWindowTests.find<Button>(d, "okButton").PerformClick())))
                using (var details = new TelltaleDetails(dir, ds, ds.telltales[0], new uint[0], new PaletteCreator()))
                    Assert.Equal(DialogResult.OK, details.ShowDialog());

                // The save writes gauges.xml and telltales.xml in the copied folder, which are
                // read after the manager has been disposed.
                MainWindowTests.find<Button>(gm, "saveButton").PerformClick();
                gm.Close();
            }
            Assert.Contains("<gaugetext>Engine speed</gaugetext>", File.ReadAllText(dir + "gauges.xml"));
            Assert.Contains("<primaryColor>Red</primaryColor>", File.ReadAllText(dir + "telltales.xml"));
        }
    }
}
