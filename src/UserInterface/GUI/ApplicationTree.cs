/*
 * Builds the main window and wires its parts: a menu, a tree of pages beside a content area, and a
 * log box under both. The constructor creates the window first so the logger has its box, then
 * loads data, preferences and hints. It then fills the tree with the first page, one node per
 * adapter and the Preferences node, which stays last because adapter nodes are inserted before it.
 * Selecting a tree node swaps that node's control into the content area. The Logging menu's checks
 * open and close the log files, and closing the window closes every adapter's device and both
 * logs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DataMgmt;
using DataSource;
using DeviceApi.J2534;
using DynamicApiLoading.Api.Dynamic.J2534;
using SharedObjects.Api;
using SharedObjects.GUI;
using SharedObjects.Misc;
using UserInterface.GUI.Objects;
using UserInterface.GUI.Popup;

namespace UserInterface.GUI
{
    /// <summary>
    /// The main window: a tree of the first page, the adapters with their connections and views,
    /// and the preferences; the selected node's control fills the content area; the log box
    /// below shows what the program logs.
    /// </summary>
    public class ApplicationTree : Form, IApplicationTree, IMiscFunc
    {
        /// <summary>Every image key the tree's nodes use; each is Icons\KEY in the data folder.</summary>
        private static readonly string[] IMAGE_KEYS = {
            "connect_green.png", "disconnect_yellow.png", "cog.png", "cog_edit.png", "cog_go.png",
            "car.png", "car_yellow.png", "car_red.png", "SubaruIcon.png", "eye.png",
            "application_form_magnify.png", "application_cascade.png"
        };

        /// <summary>
        /// Set when this window is constructed; getSecondsStr measures from here in 100 ns ticks.
        /// </summary>
        private readonly long startTicks = DateTime.Now.Ticks;

        /// <summary>
        /// The J2534 driver libraries added to PassThruDevice's interfaces; that list lives as long
        /// as the process, so each driver is added once.
        /// </summary>
        private static readonly HashSet<string> dynamicLibraries = new HashSet<string>();
        /// <summary>
        /// Set only after the Vector driver was added, so a later window tries again after a
        /// failure.
        /// </summary>
        private static bool vectorAdded;

        private TreeView treeView;
        private Panel contentPanel;
        private TextBox logBox;
        private MenuStrip menuStrip;
        private ToolStripMenuItem logValuesItem;
        private ToolStripMenuItem logCanItem;

        private ApplicationLogging iLogging;
        private PreferencesPanel preferencesPanel;
        private PanelTreeNode preferencesNode;
        private FirstPagePanel firstPagePanel;
        private List<IInterfacePanel> interfacePanels = new List<IInterfacePanel>();

        public string dataFileDir { get; private set; }
        public DataSourceImplementation dataSource { get; private set; }
        public HintEngine hintEngine { get; private set; }

        public ApplicationTree()
        {
            // The log box has to exist before the logger is created around it.
            buildWindow();
            iLogging = new ApplicationLogging(logBox);

            // The data folder is needed before the images are loaded and before anything below is
            // built from it.
            dataFileDir = DataSourceImplementation.locateDataFiles();
            iLogging.setDataFileDir(dataFileDir);
            loadImages();

            preferencesPanel = new PreferencesPanel(iLogging, dataFileDir);
            // The data source takes the preferences panel, so the panel is created first; the
            // panel is handed the data source once that exists.
            dataSource = new DataSourceImplementation(iLogging, preferencesPanel, dataFileDir);
            dataSource.load();
            hintEngine = new HintEngine(dataFileDir);
            preferencesPanel.setDataSource(dataSource);
            preferencesPanel.registerHintEngine(hintEngine);
            hintEngine.activate(!preferencesPanel.advancedMode);
            // The Preferences node goes in before any adapter node, so addInterfaceNode places
            // each adapter above it.
            setPreferencesNode(preferencesPanel);

            firstPagePanel = new FirstPagePanel(this, dataFileDir);
            PanelTreeNode firstNode = new PanelTreeNode("Adapters", "connect_green.png", "connect_green.png", firstPagePanel);
            treeView.Nodes.Insert(0, firstNode);

            // Drivers are added before getInterfaces is read, so the installed adapters show up in
            // the list it returns.
            addDynamicInterfaces();
            foreach (IPassThru iPassThru in PassThruDevice.getInterfaces(iLogging))
            {
                // addInterfaceNode registers each node with firstPagePanel, which is created
                // above.
                addInterfaceNode(iPassThru.name, new InterfacePanel(this, dataSource, iLogging, iPassThru, preferencesPanel, this, hintEngine, dataFileDir));
            }
            // Selecting the node raises AfterSelect, which puts the first page into the content
            // area.
            selectNode(firstNode);
        }

        /// <summary>
        /// Adds the J2534 adapters installed on this machine whose driver loads, and the Vector
        /// CAN case when its driver answers.
        /// </summary>
        private void addDynamicInterfaces()
        {
            foreach (DynamicAdapter adapter in DynamicAdapter.findAdapters())
            {
                // Adapters that share a driver library, in this scan or in an earlier window's,
                // are added once.
                if (dynamicLibraries.Contains(adapter.FunctionLibrary))
                    continue;
                try
                {
                    // A library is recorded only after its interface is added; on
                    // DllNotFoundException it is logged and a later window tries again, while any
                    // other exception leaves the constructor.
                    PassThruDevice.addDynamicInterface(new DynPassthru(adapter));
                    dynamicLibraries.Add(adapter.FunctionLibrary);
                }
                catch (DllNotFoundException e)
                {
                    iLogging.appendTextLn("No driver for " + adapter.Vendor + " " + adapter.Name + ": " + e.Message);
                }
            }
            if (!vectorAdded)
            {
                try
                {
                    // Any exception here, not only a missing library, is logged, and the window
                    // goes on without the Vector case.
                    PassThruDevice.addDynamicInterface(new VectorPassthru(iLogging, preferencesPanel));
                    vectorAdded = true;
                }
                catch (Exception e)
                {
                    iLogging.appendTextLn("No Vector CAN case: " + e.Message);
                }
            }
        }

        private void buildWindow()
        {
            Text = "CanApp - vehicle diagnostics";
            ClientSize = new Size(1100, 760);

            menuStrip = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("E&xit", null, (s, e) => Close());
            ToolStripMenuItem logMenu = new ToolStripMenuItem("&Logging");
            logValuesItem = new ToolStripMenuItem("Log &values to CSV");
            logValuesItem.CheckOnClick = true;
            // CheckOnClick flips Checked on each click, so the same handler opens a new log when
            // checked and closes the open one when cleared.
            logValuesItem.CheckedChanged += (s, e) => iLogging.logValueData(logValuesItem.Checked);
            logCanItem = new ToolStripMenuItem("Log &CAN trace");
            logCanItem.CheckOnClick = true;
            logCanItem.CheckedChanged += (s, e) => iLogging.logCanData(logCanItem.Checked);
            logMenu.DropDownItems.Add(logValuesItem);
            logMenu.DropDownItems.Add(logCanItem);
            ToolStripMenuItem dataMenu = new ToolStripMenuItem("&Data");
            dataMenu.DropDownItems.Add("&Vehicles...", null, (s, e) => editVehicles());
            dataMenu.DropDownItems.Add("&PID Groups...", null, (s, e) => edit(new PidGroupManager(iLogging, preferencesPanel, dataSource)));
            dataMenu.DropDownItems.Add("&Comm Speeds...", null, (s, e) => edit(new CommSpeedManager(dataSource)));
            dataMenu.DropDownItems.Add("&Icons...", null, (s, e) => edit(new IconsManager(dataSource, dataFileDir)));
            dataMenu.DropDownItems.Add("&OBD Codes...", null, (s, e) => edit(new ObdCodeManager(iLogging, dataSource, dataFileDir)));
            menuStrip.Items.Add(fileMenu);
            menuStrip.Items.Add(dataMenu);
            menuStrip.Items.Add(logMenu);

            treeView = new TreeView();
            treeView.Dock = DockStyle.Fill;
            treeView.HideSelection = false;
            treeView.ImageList = new ImageList();
            treeView.AfterSelect += treeView_AfterSelect;

            contentPanel = new Panel();
            contentPanel.Dock = DockStyle.Fill;

            logBox = new TextBox();
            logBox.Multiline = true;
            logBox.ReadOnly = true;
            logBox.ScrollBars = ScrollBars.Both;
            logBox.WordWrap = false;
            logBox.Dock = DockStyle.Fill;
            logBox.Font = new Font(FontFamily.GenericMonospace, 8.25F);

            SplitContainer treeSplit = new SplitContainer();
            treeSplit.Dock = DockStyle.Fill;
            treeSplit.Panel1.Controls.Add(treeView);
            treeSplit.Panel2.Controls.Add(contentPanel);

            SplitContainer logSplit = new SplitContainer();
            logSplit.Dock = DockStyle.Fill;
            logSplit.Orientation = Orientation.Horizontal;
            logSplit.Panel1.Controls.Add(treeSplit);
            logSplit.Panel2.Controls.Add(logBox);

            Controls.Add(logSplit);
            // Docking claims edges from the last-added control first, so the menu, added after the
            // split, takes the top edge and the split fills the rest.
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            // Set once the splits have the window's size, or they are clamped to their default one.
            treeSplit.SplitterDistance = 240;
            logSplit.SplitterDistance = 560;
            FormClosing += ApplicationTree_FormClosing;
        }

        /// <summary>Each key's image is Icons\KEY of the data folder; a missing one is left blank.</summary>
        private void loadImages()
        {
            foreach (string key in IMAGE_KEYS)
            {
                // Image.FromFile takes no backslashes under Mono, so the folder's are turned into
                // the system's separator.
                string fileName = Path.Combine(Path.Combine(dataFileDir.Replace('\\', Path.DirectorySeparatorChar), "Icons"), key);
                // A missing file gets a blank 16x16 bitmap, so the key still resolves for the
                // nodes that use it; Image.FromFile keeps the file open while the image lives.
                treeView.ImageList.Images.Add(key, File.Exists(fileName) ? Image.FromFile(fileName) : new Bitmap(16, 16));
            }
        }

        private void edit(Form editor)
        {
            // ShowDialog does not dispose a form when it closes, so using disposes each editor
            // once the dialog returns.
            using (editor)
            {
                editor.ShowDialog(this);
            }
        }

        /// <summary>The adapters' vehicle lists are reloaded once the vehicles editor closes.</summary>
        private void editVehicles()
        {
            edit(new VehiclesManager(iLogging, dataSource, dataFileDir));
            // The reload runs however the editor was closed, because its dialog result is not
            // checked.
            foreach (IInterfacePanel interfacePanel in interfacePanels)
            {
                interfacePanel.reloadVehicles();
            }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            PanelTreeNode node = e.Node as PanelTreeNode;
            // Nodes that are not PanelTreeNode, or that carry no control, leave the content area
            // as it is.
            if (node == null || node.userControl == null)
                return;
            // Layout is held until the new page is in, so the area is not laid out while empty.
            contentPanel.SuspendLayout();
            // Clear removes the previous page without disposing it, so that page can be shown
            // again when its node is reselected.
            contentPanel.Controls.Clear();
            node.userControl.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(node.userControl);
            contentPanel.ResumeLayout();
        }

        private void ApplicationTree_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Each adapter's device is closed first, then both logs; the menu checks keep whatever
            // state they had.
            foreach (IInterfacePanel interfacePanel in interfacePanels)
            {
                interfacePanel.closeDevice();
            }
            iLogging.logValueData(false);
            iLogging.logCanData(false);
        }

        public void addInterfaceNode(string name, IInterfacePanel interfacePanel)
        {
            // interfacePanel has to be a Control, or this cast throws InvalidCastException.
            PanelTreeNode node = new PanelTreeNode(name, "disconnect_yellow.png", "disconnect_yellow.png", (Control)interfacePanel);
            // Before Preferences when it exists, else last: with Adapters, X, Preferences the
            // index is 2, so the new node lands between X and Preferences.
            int index = preferencesNode != null ? treeView.Nodes.IndexOf(preferencesNode) : treeView.Nodes.Count;
            treeView.Nodes.Insert(index, node);
            interfacePanel.setPanelTreeNode(node);
            // The first page keeps each node under its adapter's code.
            firstPagePanel.registerNode(interfacePanel.iPassThru.code, node);
            interfacePanels.Add(interfacePanel);
        }

        public void selectNode(TreeNode node)
        {
            // A node that is not in a tree is ignored; otherwise setting SelectedNode raises
            // AfterSelect, which shows the node's page.
            if (node.TreeView == null)
                return;
            node.EnsureVisible();
            treeView.SelectedNode = node;
        }

        public void setPreferencesNode(UserControl preferencesPanel)
        {
            // A second call adds another node and points preferencesNode at it; adapters then go
            // above the newer one.
            preferencesNode = new PanelTreeNode("Preferences", "cog.png", "cog.png", preferencesPanel);
            treeView.Nodes.Add(preferencesNode);
        }

        /// <summary>Seconds since the program started, with three decimals.</summary>
        public string getSecondsStr(long t1)
        {
            // For example, 12,345,678 ticks after the start is 1.2345678 s, written "1.235"; the
            // decimal mark follows the current culture.
            return ((t1 - startTicks) / (double)TimeSpan.TicksPerSecond).ToString("0.000");
        }
    }
}
