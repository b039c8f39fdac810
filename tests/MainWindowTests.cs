/*
 * Tests start the main window against a private copy of AppData and check what the tree, first
 * page, help box, preferences and hint balloons show. start points ALLUSERSPROFILE at a new temp
 * folder, moves a fresh AppData copy to the first default data folder under it, rewrites the
 * requested preferences in that copy, and only then builds the ApplicationTree, so the window
 * reads the prepared files. find searches the control tree so the tests can reach controls inside
 * panels. The environment variable and Application.OpenForms are shared by the whole process,
 * which is why the class sits in the non-parallel UI collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SharedObjects.Misc;
using UserInterface.GUI;
using UserInterface.GUI.Dialogs;
using UserInterface.GUI.Objects;
using UserInterface.GUI.Popup;
using Xunit;

namespace CanApp.Tests
{
    /// <summary>Windows Forms tests share one thread of the runner at a time.</summary>
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UiCollection { }

    [Collection("UI")]
    public class MainWindowTests
    {
        /// <summary>
        /// Puts a copy of AppData where locateDataFiles looks first (under %ALLUSERSPROFILE%), so
        /// the start finds it without its info box, and starts the main window.
        /// </summary>
        public static ApplicationTree start(out string dataDir, params string[] preferences)
        {
            // Each call gets its own profile folder, so data left by an earlier start is never
            // picked up.
            string profile = Path.Combine(Path.GetTempPath(), "canapp-profile-" + Guid.NewGuid().ToString("N"));
            // This changes the variable for the whole process; a parallel test calling start would
            // move this test's data folder, which the UI collection prevents.
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", profile);
            // The first default location is expanded against the new profile. Backslashes become
            // forward slashes because file names such as "preferences.xml" are appended straight
            // to dataDir, so it ends with a separator.
            dataDir = Environment.ExpandEnvironmentVariables(Utils.DEFAULT_DATA_FILE_DIR[0]).Replace('\\', '/');
            string copy = TestData.copy();
            // The trailing slash is trimmed first so GetDirectoryName gives the parent rather than
            // the folder itself; Directory.Move needs the parent to exist and the target to be
            // absent.
            Directory.CreateDirectory(Path.GetDirectoryName(dataDir.TrimEnd('/')));
            Directory.Move(copy, dataDir);
            // name, value pairs set in the copy's preferences
            for (int i = 0; i + 1 < preferences.Length; i += 2)
                File.WriteAllText(dataDir + "preferences.xml", System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(dataDir + "preferences.xml"),
                    @"<preference>\s*<name>" + preferences[i] + @"</name>\s*(<value>[^<]*</value>|<value />)\s*</preference>", "").Replace("</ArrayOfPreference>",
                    "<preference><name>" + preferences[i] + "</name><value>" + preferences[i + 1] + "</value></preference></ArrayOfPreference>"));
            // The constructor runs the start, so every file change must come before it; callers
            // dispose the window with using.
            return new ApplicationTree();
        }

        /// <summary>
        /// Depth-first, pre-order search: a control is checked before its children, and children
        /// before later siblings. The first match wins, and a null name matches any name. It
        /// returns null when nothing matches.
        /// </summary>
        public static T find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && (name == null || c.Name == name))
                    return (T)c;
                // It also descends into a control of type T whose name did not match.
                T inner = find<T>(c, name);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        [Fact]
        public void The_start_shows_the_first_page_and_the_preferences_from_the_data_folder()
        {
            string dataDir;
            using (var app = start(out dataDir))
            {
                var tree = find<TreeView>(app);
                // The adapters found sit between the first page and the preferences.
                var nodes = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
                // The first and last tree nodes are fixed, and the adapters found lie between
                // them.
                Assert.Equal("Adapters", nodes.First());
                Assert.Equal("Preferences", nodes.Last());
                Assert.Contains("Serial Port device LORBETOR4000 and Compatible.", nodes);
                Assert.Contains("Serial Port device ELM and Compatible.", nodes);
                // The first node's panel must be a FirstPagePanel; the cast fails otherwise.
                var firstPage = (FirstPagePanel)((PanelTreeNode)tree.Nodes[0]).userControl;
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
                var buttons = find<FlowLayoutPanel>(firstPage).Controls.OfType<Button>().ToList();
                // The first FlowLayoutPanel in the page holds the adapter buttons, twelve of them.
                Assert.Equal(12, buttons.Count);
                // The adapters found are registered on the first page: their buttons turn green.
                Assert.Equal(System.Drawing.Color.Green, buttons.Single(b => b.Name == "ElmScan5BT").BackColor);
                Assert.NotEqual(System.Drawing.Color.Green, buttons.Single(b => b.Name == "Tactrix20BT").BackColor);
                Assert.IsType<InterfacePanel>(((PanelTreeNode)tree.Nodes[nodes.IndexOf("Serial Port device ELM and Compatible.")]).userControl);
                Assert.IsType<PreferencesPanel>(((PanelTreeNode)tree.Nodes[nodes.Count - 1]).userControl);
                // This shows that the window took the data folder prepared by start.
                Assert.Equal(dataDir, app.dataFileDir.Replace('\\', '/'));
                // The vehicles come from the AppData copy; at least two are expected.
                Assert.True(app.dataSource.vehicles.Count >= 2);
            }
        }

        [Fact]
        public void Help_shows_the_first_page_info_or_the_not_found_text()
        {
            string dataDir;
            using (var app = start(out dataDir))
            {
                var firstPage = (FirstPagePanel)((PanelTreeNode)find<TreeView>(app).Nodes[0]).userControl;
                var help = firstPage.Controls.OfType<Button>().Single(b => b.Name == "helpButton");

                // The first click shows the text of Texts/FirstPageInfo.rtf from the live data
                // folder.
                help.PerformClick();
                // Single fails if no InfoForm or more than one is open, so each box must be closed
                // before the next click.
                var info = Application.OpenForms.OfType<InfoForm>().Single();
                Assert.Contains("Each button is an adapter type", find<RichTextBox>(info).Text);
                info.Close();

                // The file is deleted after the first box closes, and the second click then shows
                // the not-found text, which shows the file is read again on each click.
                File.Delete(dataDir + "Texts/FirstPageInfo.rtf");
                help.PerformClick();
                info = Application.OpenForms.OfType<InfoForm>().Single();
                Assert.Contains("was not found!", find<RichTextBox>(info).Text);
                info.Close();
            }
        }

        [Fact]
        public void Preferences_are_saved_and_loaded_back_and_a_bad_timeout_is_replaced()
        {
            // The panel is built directly on its own copy, with no window; the path ends with a
            // separator.
            string dir = TestData.copy();
            var log = new TestLogging();
            var prefs = new PreferencesPanel(log, dir);
            prefs.setPreference("default_timeout", "2500");
            prefs.setPreference("units", "2");

            // A second panel over the same folder reads the file, so these values prove that
            // setPreference wrote them.
            var reloaded = new PreferencesPanel(log, dir);
            Assert.Equal(2500, reloaded.defaultTimeout);
            Assert.Equal(2, reloaded.selectedUnitCategory);

            // A timeout of 5 is stored, but the next load reports 1000 instead, and the file then
            // holds a value of 1000.
            reloaded.setPreference("default_timeout", "5");
            Assert.Equal(1000, new PreferencesPanel(log, dir).defaultTimeout);
            Assert.Contains("<value>1000</value>", File.ReadAllText(dir + "preferences.xml"));
        }

        [Fact]
        public void A_hint_is_shown_only_while_advanced_mode_is_off()
        {
            string dataDir;
            using (var app = start(out dataDir))
            {
                // The hint file is named after the panel's type, UserControl, and is written into
                // the live data folder after the start.
                File.WriteAllText(dataDir + "Texts/Hint_UserControl.rtf", @"{\rtf1\ansi A hint.\par}");
                var panel = new UserControl();
                app.Controls.Add(panel);
                // The advanced-mode box sits on the panel of the last node, the preferences.
                var advancedMode = find<CheckBox>((Control)((PanelTreeNode)find<TreeView>(app).Nodes.Cast<TreeNode>().Last()).userControl, "advancedModeCB");

                // With advanced mode off, exactly one balloon opens.
                app.hintEngine.showHints(panel);
                Assert.Single(Application.OpenForms.OfType<SpeakBalloon>());

                // Checking the box closes the open balloon, and further showHints calls open none.
                advancedMode.Checked = true;
                Assert.Empty(Application.OpenForms.OfType<SpeakBalloon>());
                app.hintEngine.showHints(panel);
                Assert.Empty(Application.OpenForms.OfType<SpeakBalloon>());

                // Unchecking allows hints again.
                advancedMode.Checked = false;
                app.hintEngine.showHints(panel);
                Assert.Single(Application.OpenForms.OfType<SpeakBalloon>());
            }
        }
    }
}
