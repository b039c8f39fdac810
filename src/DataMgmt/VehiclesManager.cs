/*
 * A Windows Forms editor for the vehicle records held by an IDataSource. The constructor fills the
 * fixed choice lists (protocols, flag names, capabilities, address bits, speeds, one row per
 * config parameter) and keeps a sorted local copy of the PID groups. Entering a row in the vehicle
 * grid clears the sub-grids and reloads every control from the vehicle object stored in that row's
 * hidden Item cell. Each edit handler finds that same object again through vehiclesDgv.CurrentRow,
 * changes it in place inside iDataSource.vehicles and sets the dirty flag. Saving calls
 * iDataSource.saveVehicles; closing while dirty asks whether to save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataSource.FileAccess;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.DataMgmt;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using vehicle = SharedObjects.Misc.XmlClass.vehicle;
using pidgroup = SharedObjects.Misc.XmlClass.vehicle.pidgroup;
using ecuData = SharedObjects.Misc.XmlClass.vehicle.ecuData;
using commspeed = SharedObjects.Misc.XmlClass.commspeed;
using parameteritem = SharedObjects.Misc.XmlClass.parameteritem;

namespace DataMgmt
{
    public partial class VehiclesManager : Form
    {
        /// <summary>
        /// Receives a "---" separator each time a vehicle row is entered, plus debug lines when a
        /// grid starts editing or a flag list is checked.
        /// </summary>
        private ILogging iLogging;
        /// <summary>
        /// Local copies of the data source's PID groups (id, name, mode only), sorted with
        /// Utils.pidgroups_sorter. refreshPidgroups reads names and modes from them, and the PID
        /// group selector dialog is given this list.
        /// </summary>
        private List<pidgroup> pidgroups;
        /// <summary>
        /// Set by the edit, delete, copy and file handlers. Only doSave clears it, and
        /// VehiclesManager_FormClosing reads it to decide whether to ask about saving.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Supplies the vehicles list that is edited in place, along with commspeeds, parameters
        /// and pidgroups, and performs the actual save.
        /// </summary>
        private IDataSource iDataSource;
        /// <summary>
        /// Used only as the starting folder of the OBD code file dialog.
        /// </summary>
        private string dataFileDir;

        /// <summary>
        /// The order matters: InitializeComponent must run first so the controls exist, and the
        /// address-bit items must be loaded before refreshData adds vehicle rows.
        /// </summary>
        public VehiclesManager(ILogging iLogging, IDataSource iDataSource, string dataFileDir)
        {
            this.iLogging = iLogging;
            this.iDataSource = iDataSource;
            this.dataFileDir = dataFileDir;

            InitializeComponent();

            // The designer gives this box two fixed entries, so index 0 selects the first one as a
            // default until a vehicle with an init procedure is shown.
            if (initProcedureCB.Items.Count > 0)
                initProcedureCB.SelectedIndex = 0;

            // addItemRow writes "11" or "29" into the Address Bits combo column, so those choices
            // are added before any vehicle rows exist.
            refreshAddrBits();

            // refreshData replaces the designer's placeholder filter items with "No Filter" plus
            // the brands. Selecting index 0 then picks "No Filter". The change handler only
            // reloads the grid while the box is visible, and refreshData has already filled it.
            refreshData();
            brandFilterCB.SelectedIndex = 0;

            // Names are added in Protocols.protocols order, so a protocolsCB index equals the
            // array index. refreshActiveConfigParams and the protocol handler depend on this.
            for (int i = 0; i < Protocols.protocols.Length; i++)
                protocolsCB.Items.Add(Protocols.protocols[i].name);

            // refreshConfigParams creates the fixed parameter rows. No protocol is selected yet
            // (index -1), so refreshActiveConfigParams changes nothing here. Row visibility is set
            // later, when a protocol gets selected.
            refreshConfigParams();
            refreshActiveConfigParams();

            loadSpeedComboBox();

            // The list boxes hold plain flag names. refreshFlags and the Validated handlers match
            // them, as exact strings, against vehicle.flags.flag.
            connectionFlagsLB.Items.Clear();
            messageFlagsLB.Items.Clear();

            foreach (var flg in connFlags)
                connectionFlagsLB.Items.Add(flg.name);
            foreach (var flg in filterFlags)
                messageFlagsLB.Items.Add(flg.name);
            // Each capability string is shown as is. refreshCapabilities matches entries by
            // prefix, and capabilitiesCLB_Validated keeps only the text before the first space as
            // the stored name.
            foreach (var cap in SharedObjects.Misc.XmlClass.capabilities)
                capabilitiesCLB.Items.Add(cap);

            // Only id, name and mode_int are copied into new objects, so edits made through this
            // form never touch the data source's own pidgroup entries.
            pidgroups = new List<pidgroup>();
            foreach (XmlClass.pidgroup pg in this.iDataSource.pidgroups) {
                pidgroup newPg = new pidgroup();
                newPg.id = pg.id;
                newPg.name = pg.name;
                newPg.mode_int = pg.mode_int;
                pidgroups.Add(newPg);
            }
            pidgroups.Sort(SharedObjects.Misc.Utils.pidgroups_sorter);

            setToolTips();
        }

        #region Static readonlys
        /// <summary>
        /// Connection flags offered in connectionFlagsLB. Each entry carries a numeric value, a
        /// name and a boolean, but this class reads only the name.
        /// </summary>
        public static readonly CanFlags[] connFlags = new CanFlags[]
        { new CanFlags(0x10000000u, "SNIFF_MODE", true),
          new CanFlags(0x00000800u, "CAN_ID_BOTH", true),
          new CanFlags(0x00000100u, "CAN_29BIT_ID", false),
          new CanFlags(0x00001000u, "ISO9141_K_LINE_ONLY", false),
          new CanFlags(0x00000200u, "ISO9141_NO_CHECKSUM", false),
          new CanFlags(0x40000000u, "ISO9141_NO_CHECKSUM_DT", false),
          new CanFlags(0x20000000u, "ISO9141_FORD_HEADER", false)
        };

        /// <summary>
        /// Message flags offered in messageFlagsLB. As with connFlags, only the name is read here.
        /// </summary>
        public static readonly CanFlags[] filterFlags = new CanFlags[]
        { new CanFlags(0x00000100u, "CAN_29BIT_ID", false),
          new CanFlags(0x00000080u, "ISO15765_ADDR_TYPE", false),
          new CanFlags(0x00000040u, "ISO15765_FRAME_PAD", true),
          new CanFlags(0x00000200u, "WAIT_P3_MIN_ONLY", false),
          new CanFlags(0x00400000u, "SCI_MODE", false),
          new CanFlags(0x00800000u, "SCI_TX_VOLTAGE", false)
        };
        #endregion

        #region Load functions
        /// <summary>
        /// Adds every commspeed in data-source order, so a combo index equals a commspeeds index.
        /// It selects the last entry marked defaultval, or index 0 if none is. Example: speeds [a,
        /// b(default), c] gives SelectedIndex 1. The selection handler ignores this change because
        /// the box is not focused.
        /// </summary>
        public void loadSpeedComboBox()
        {
            speedCB.Items.Clear();
            int defaultIndex = 0, i = 0;
            foreach(commspeed speed in iDataSource.commspeeds)
            {
                speedCB.Items.Add(speed);
                if (speed.defaultval)
                    defaultIndex = i;
                i++;
            }
            speedCB.SelectedIndex = defaultIndex;
        }

        /// <summary>
        /// Concatenates each flag string followed by CRLF. Example: flags "A" and "B" give
        /// "A\r\nB\r\n"; an empty list gives an empty string.
        /// </summary>
        private static string listFlags(IList<vehicle.flags> flags)
        {
            string str = String.Empty;
            foreach (vehicle.flags flg in flags)
            {
                str += flg.flag + "\r\n";
            }
            return str;
        }

        #region static Load functions
        /// <summary>
        /// Appends one vehicle row and stores the vehicle object itself in the hidden vehicleItem
        /// cell. Every other handler finds the vehicle through that reference.
        /// </summary>
        private static void addItemRow(DataGridViewRowCollection vehicleRows, vehicle item)
        {
            int index = vehicleRows.Add(1);
            DataGridViewRow row = vehicleRows[index];
            DataGridViewCellCollection cells = row.Cells;
            int addressBits = item.addressbits;
            // This affects only what is shown: any value other than 11 or 29 (for example 0) is
            // displayed as "11". The vehicle keeps its value until vehiclesDgv_RowValidated writes
            // the cell back.
            if (addressBits != 11 && addressBits != 29) addressBits = 11;
            cells["vehicleItem"].Value = item;
            cells["vehicleName"].Value = item.name;
            cells["vehicleBrand"].Value = item.brand;
            cells["vehicleModel"].Value = item.model;
            cells["vehicleAddressbits"].Value = addressBits.ToString();
            cells["vehicleSecured"].Value = item.secured;
            // Once a vehicle is secured, its checkbox becomes read-only, so the flag cannot be
            // cleared in the grid. It also blocks deletion in vehiclesDgv_UserDeletingRow.
            cells["vehicleSecured"].ReadOnly = item.secured;
        }

        /// <summary>
        /// Selects the speed whose bps equals the vehicle's speed. The loop stops at the match, so
        /// i is the matching index. With no match, i ends at the count, which is out of range, and
        /// the default index is used instead. Example: speeds 250000, 500000(default), 1000000 and
        /// vehicle speed 1000000 give index 2, while 125000 gives i = 3, so index 1 is chosen.
        /// </summary>
        private static void setCommSpeedIndex(vehicle currentVehicle, IDataSource iDataSource, ComboBox box)
        {
            int i = 0, newIndex, defaultIndex = 0;
            foreach (commspeed speed in iDataSource.commspeeds)
            {
                if (speed.bps == currentVehicle.speed)
                    break;
                if (speed.defaultval)
                    defaultIndex = i;
                i++;
            }
            newIndex = i;
            if (newIndex < 0 || newIndex >= box.Items.Count)
                newIndex = defaultIndex;
            // Leaves the selection unchanged when the box has no items.
            if (box.Items.Count > newIndex)
                box.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Checks each list entry whose text exactly equals one of the vehicle's flag names. The
        /// inner loop stops at the first match. When the flag list is empty, SetItemChecked is
        /// never called, so clearSubLists must already have unchecked every entry.
        /// </summary>
        private static void refreshFlags(IList<vehicle.flags> flags, CheckedListBox listBox)
        {
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                string item = (string)listBox.Items[i];
                bool value = false;
                foreach (vehicle.flags flg in flags)
                {
                    value = item != null && item.Equals(flg.flag);
                    listBox.SetItemChecked(i, value);
                    if (value)
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the old group with the new one in the vehicle's list. When the old group is
        /// null or not in the list, the new one is simply appended, as happens for a newly added
        /// PID row.
        /// </summary>
        private static void updateVehiclePidData(vehicle vehicleItemValue, pidgroup item, pidgroup newItem)
        {
            if (item != null && vehicleItemValue.pidgroups.Contains(item))
                vehicleItemValue.pidgroups.Remove(item);
            vehicleItemValue.pidgroups.Add(newItem);
        }
        #endregion

        /// <summary>
        /// Shows or hides the fixed config rows for the selected protocol. A parameter with no
        /// protocol list is always shown. Otherwise its row is visible only if the selected
        /// protocol's id is in that list. Example: item.protocols {3, 5} with protocol id 5 is
        /// shown; with id 4 it is hidden. Hidden rows keep their values.
        /// </summary>
        private void refreshActiveConfigParams()
        {
            // Returns without changes when nothing is selected (-1), as during the constructor.
            if (protocolsCB.SelectedIndex >= 0 && protocolsCB.SelectedIndex < SharedObjects.Protocol.Protocols.protocols.Length)
            {
                Protocols protocol = Protocols.protocols[protocolsCB.SelectedIndex];
                DataGridViewRowCollection rows = configDgv.Rows;
                foreach(parameteritem item in iDataSource.parameters)
                {
                    foreach(DataGridViewRow row in rows)
                    {
                        var cells = row.Cells;
                        // Rows are matched to parameters by name, since the grid holds no
                        // reference to the parameter item.
                        if (cells["configParam"].Value.Equals(item.name))
                        {
                            if (item.protocols == null || item.protocols.Length == 0)
                            {
                                row.Visible = true;
                            }
                            else
                            {
                                row.Visible = false;
                                foreach (int protocolId in item.protocols)
                                {
                                    if (protocol.id == protocolId)
                                    {
                                        row.Visible = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one row per parameter, with no configpars attached and an empty value. The grid
        /// does not let users add or delete rows, so this row set stays fixed, and
        /// refreshConfigParameters only refills the values per vehicle.
        /// </summary>
        private void refreshConfigParams()
        {
            DataGridViewRowCollection rows = configDgv.Rows;
            foreach(parameteritem item in iDataSource.parameters)
            {
                int index = rows.Add(1);
                DataGridViewRow row = rows[index];
                DataGridViewCellCollection cells = row.Cells;
                cells["configItem"].Value = null;
                cells["configParam"].Value = item.name;
                cells["configValue"].Value = String.Empty;
            }
        }

        private void refreshAddrBits()
        {
            vehicleAddressbits.Items.Clear();
            vehicleAddressbits.Items.Add("11");
            vehicleAddressbits.Items.Add("29");
        }

        /// <summary>
        /// The filter is rebuilt first. Clearing its items leaves no selection, so the
        /// refreshVehicles call that follows lists every vehicle.
        /// </summary>
        private void refreshData()
        {
            refreshBrandFilter();
            refreshVehicles();
        }

        /// <summary>
        /// Index 0 is always "No Filter". After it comes each distinct non-blank brand, in vehicle
        /// order. Contains compares exact strings, so "VW" and "vw" become separate entries. The
        /// previous selection is not restored here.
        /// </summary>
        private void refreshBrandFilter()
        {
            brandFilterCB.Items.Clear();
            brandFilterCB.Items.Add("No Filter");
            foreach (vehicle v in iDataSource.vehicles)
            {
                if(v.brand != null && v.brand.Trim().Length > 0)
                    if (!brandFilterCB.Items.Contains(v.brand))
                        brandFilterCB.Items.Add(v.brand);
            }
        }

        /// <summary>
        /// Rebuilds the vehicle grid from iDataSource.vehicles, so rows always mirror the current
        /// list.
        /// </summary>
        private void refreshVehicles()
        {
            // Update Vehicles dgv
            DataGridViewRowCollection vehicleRows = vehiclesDgv.Rows;
            vehicleRows.Clear();
            foreach(vehicle v in iDataSource.vehicles)
            {
                // Index 0 ("No Filter") or -1 (nothing selected) shows all vehicles. Otherwise a
                // vehicle is shown only if its brand equals the selected text exactly.
                if (brandFilterCB == null || brandFilterCB.SelectedIndex <= 0 ||
                    brandFilterCB.Text == null || brandFilterCB.Text.Equals(v.brand))
                {
                    addItemRow(vehicleRows, v);
                }
            }
        }
        #endregion

        #region Interface methods
        private void brandFilterCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            // Skips reloading while the box is hidden, for example when the constructor sets
            // SelectedIndex before the form is shown.
            if (box.Visible)
                refreshVehicles();
        }

        /// <summary>
        /// Loads the entered vehicle into every detail control. The sub-grid refresh methods only
        /// append rows, so clearSubLists must run first. Entering the blank new row finds no
        /// vehicle, which leaves the sub-grids and flag lists empty and the other controls
        /// unchanged.
        /// </summary>
        private void vehiclesDgv_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            clearSubLists();
            DataGridView view = sender as DataGridView;
            int rowIndex = e.RowIndex;
            DataGridViewRowCollection rows = view.Rows;
            if (rowIndex < rows.Count)
            {
                DataGridViewRow row = rows[rowIndex];
                DataGridViewCellCollection cells = row.Cells;
                vehicle currentVehicle = (vehicle)cells["vehicleItem"].Value;
                if (currentVehicle != null)
                {
                    // Set in code, so protocolsCB_SelectedIndexChanged does not write it back (the
                    // box is not focused). It still updates the init-procedure visibility and the
                    // visible config rows for this protocol.
                    protocolsCB.Text = currentVehicle.protocol;
                    // The stored value is 1-based: 1 selects index 0 and 2 selects index 1,
                    // matching initProcedureCB_SelectedIndexChanged, which stores index + 1. A
                    // value of 0 or less keeps the previous selection.
                    if (currentVehicle.initprocedure > 0)
                    {
                        initProcedureCB.SelectedIndex = currentVehicle.initprocedure - 1;
                    }
                    setCommSpeedIndex(currentVehicle, iDataSource, speedCB);
                    obdCodesFile.Text = currentVehicle.obdcodefile;
                    checksumCB.Checked = currentVehicle.checksum;
                    testerAddrCB.Enabled = true;
                    // A blank tester address shows item 0, whose text starts with a space.
                    // testerAddrCB_SelectedIndexChanged turns such text back into an empty string.
                    if (currentVehicle.testeraddress == null || currentVehicle.testeraddress.Trim().Length == 0)
                        testerAddrCB.Text = (string)testerAddrCB.Items[0];
                    else
                        testerAddrCB.Text = currentVehicle.testeraddress;

                    refreshTxAddressList(currentVehicle);
                    refreshRxAddressList(currentVehicle);
                    refreshEcuList(currentVehicle);

                    iLogging.appendText("---\r\n");

                    // These only set checks and rely on clearSubLists having unchecked everything,
                    // as described at refreshFlags.
                    refreshFlags(currentVehicle.connflags, this.connectionFlagsLB);
                    refreshFlags(currentVehicle.msgflags, this.messageFlagsLB);

                    refreshConfigParameters(currentVehicle);
                    refreshPidgroups(currentVehicle);
                    refreshCapabilities(currentVehicle);
                }
            }
        }

        /// <summary>
        /// Unchecks every entry, then checks each entry whose text starts with one of the vehicle's
        /// capability names. This prefix rule pairs with capabilitiesCLB_Validated, which stores
        /// the text before the first space.
        /// </summary>
        private void refreshCapabilities(vehicle currentVehicle)
        {
            int count = capabilitiesCLB.Items.Count;
            for (int i = 0; i < count; i++)
                capabilitiesCLB.SetItemChecked(i, false);

            foreach (var capability in currentVehicle.capabilities)
            {
                for (int i = 0; i < count; i++)
                {
                    string capStr = (string)capabilitiesCLB.Items[i];
                    if (capStr.StartsWith(capability.name))
                        capabilitiesCLB.SetItemChecked(i, true);
                }
            }
        }

        /// <summary>
        /// Lists the vehicle's PID groups that have a match by id in the local pidgroups. The
        /// matching local group's name and mode are copied into the vehicle's own item, so the
        /// vehicle data changes here. Groups with an unknown id get no row but remain in the
        /// vehicle's list. If several local groups share an id, the last one wins.
        /// </summary>
        private void refreshPidgroups(vehicle currentVehicle)
        {
            DataGridViewRowCollection rows = pidgroupDgv.Rows;
            pidgroupDgv.Rows.Clear();
            foreach(pidgroup item in currentVehicle.pidgroups)
            {
                pidgroup tmpPidgroup = null;
                foreach (pidgroup lis in pidgroups) {
                    if (lis.id.Equals(item.id))
                    {
                        item.name = lis.name;
                        item.mode_int = lis.mode_int;
                        tmpPidgroup = lis;
                    }
                }
                if (tmpPidgroup != null) {
                    int index = rows.Add(1);
                    DataGridViewRow row = rows[index];
                    DataGridViewCellCollection cells = row.Cells;
                    cells["vehiclePidgroupItem"].Value = item;
                    cells["vehiclePidGroupNumber"].Value = item.id;
                    cells["vehiclePidgroup"].Value = item.name;
                    // The mode is shown as "0x" plus at least two lowercase hex digits. Example: 1
                    // gives "0x01" and 34 gives "0x22".
                    cells["vehicleMode"].Value = String.Format("0x{0:x2}", item.mode_int);
                }
            }
        }

        /// <summary>
        /// Resets every fixed parameter row, then links each of the vehicle's configpars to the row
        /// with the same name. If two configpars share a name, the last one is linked. A configpars
        /// whose name matches no row is not shown. Rows left unlinked have an empty value, which
        /// configDgv_RowValidated treats as "not set".
        /// </summary>
        private void refreshConfigParameters(vehicle currentVehicle)
        {
            DataGridViewRowCollection rows = configDgv.Rows;
            foreach(DataGridViewRow row in rows)
            {
                DataGridViewCellCollection cells = row.Cells;
                cells["configItem"].Value = null;
                cells["configValue"].Value = String.Empty;
                // With no config list there is nothing to attach, but the reset above still runs
                // for every row.
                if (currentVehicle.config == null)
                    continue;
                foreach(vehicle.configpars item in currentVehicle.config)
                {
                    if(cells["configParam"].Value.Equals(item.name))
                    {
                        cells["configItem"].Value = item;
                        if (item.value == null || item.value.Trim().Length == 0)
                            cells["configValue"].Value = String.Empty;
                        else
                            cells["configValue"].Value = item.value;
                    }
                }
            }
        }

        /// <summary>
        /// Calls sortEcuList on the vehicle before listing, so the rows follow that order. Rows are
        /// appended, relying on clearSubLists.
        /// </summary>
        private void refreshEcuList(vehicle currentVehicle)
        {
            DataGridViewRowCollection rows = ecusDgv.Rows;
            currentVehicle.sortEcuList();
            foreach(ecuData data in currentVehicle.ecus)
            {
                int index = rows.Add(1);
                DataGridViewRow row = rows[index];
                DataGridViewCellCollection cells = row.Cells;
                cells["ecuItem"].Value = data;
                cells["ecuId"].Value = data.id;
                cells["ecuName"].Value = data.name;
            }
        }

        /// <summary>
        /// Same pattern as the ECU list, for receive addresses, after sortRxAddrList.
        /// </summary>
        private void refreshRxAddressList(vehicle currentVehicle)
        {
            DataGridViewRowCollection rows = rxaddressDgv.Rows;
            currentVehicle.sortRxAddrList();
            foreach(vehicle.addrlist addr in currentVehicle.rxaddrlist)
            {
                int index = rows.Add(1);
                DataGridViewRow row = rows[index];
                DataGridViewCellCollection cells = row.Cells;
                cells["rxAddressItem"].Value = addr;
                cells["rxAddress"].Value = addr.address;
            }
        }

        /// <summary>
        /// Same pattern for transmit addresses, which also carry the broadcast checkbox value.
        /// </summary>
        private void refreshTxAddressList(vehicle currentVehicle)
        {
            DataGridViewRowCollection rows = txaddressDgv.Rows;
            currentVehicle.sortTxAddrList();
            foreach(vehicle.addrlist addr in currentVehicle.txaddrlist)
            {
                int index = rows.Add(1);
                DataGridViewRow row = rows[index];
                DataGridViewCellCollection cells = row.Cells;
                cells["txAddressItem"].Value = addr;
                cells["txAddress"].Value = addr.address;
                cells["txBroadcastCB"].Value = addr.broadcast;
            }
        }

        /// <summary>
        /// The config grid is not cleared because its rows are fixed; refreshConfigParameters
        /// resets their values. The capabilities list is reset by refreshCapabilities itself.
        /// </summary>
        private void clearSubLists()
        {
            txaddressDgv.Rows.Clear();
            rxaddressDgv.Rows.Clear();
            ecusDgv.Rows.Clear();
            pidgroupDgv.Rows.Clear();
            // Clear checked ListBoxes
            this.connectionFlagsLB.ClearSelected();
            // Unchecking is required because refreshFlags only checks matches. SetItemChecked here
            // raises ItemCheck, but that handler sets dirty only when the box has focus.
            for (int i = 0; i < this.connectionFlagsLB.Items.Count; i++)
                this.connectionFlagsLB.SetItemChecked(i, false);
            this.messageFlagsLB.ClearSelected();
            for (int i = 0; i < this.messageFlagsLB.Items.Count; i++)
                this.messageFlagsLB.SetItemChecked(i, false);
        }

        /// <summary>
        /// Writes the vehicle grid row back into its vehicle object. A row is written only when its
        /// Name cell has a value. dirty is not set here, because vehiclesDgv_CellBeginEdit already
        /// set it when editing began.
        /// </summary>
        private void vehiclesDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                int rowIndex = e.RowIndex;
                DataGridViewRowCollection rows = view.Rows;
                if (rowIndex < rows.Count)
                {
                    DataGridViewRow row = rows[rowIndex];
                    DataGridViewCellCollection cells = row.Cells;
                    if (cells["vehicleName"].Value != null && cells["vehicleName"].Value.ToString().Trim() != null)
                    {
                        vehicle currentVehicle = (vehicle)cells["vehicleItem"].Value;
                        if (currentVehicle == null)
                        {
                            // New row added... Add dummy value and track it. This will also help detect
                            // if a new row (with all fields set, except brand and model) is to be deleted by user.
                            int value = VehiclesFileAccess.getHighestVehicleId(iDataSource.vehicles);
                            // The new id is one above the highest existing id. Example: highest 41
                            // gives 42. Linking the object to the row makes later validations
                            // update it instead of adding another vehicle.
                            value++;
                            currentVehicle = new vehicle();
                            currentVehicle.id = value;
                            iDataSource.vehicles.Add(currentVehicle);
                            cells["vehicleItem"].Value = currentVehicle;
                        }
                        // Before this place vehicle variable can be null, that means new row
                        // After this place, we can always assume that vehicle != null
                        currentVehicle.name = ((string)cells["vehicleName"].Value);
                        currentVehicle.brand = ((string)cells["vehicleBrand"].Value);
                        currentVehicle.model = ((string)cells["vehicleModel"].Value);
                        try {
                            // Converts the combo text "11" or "29" to a number. An empty cell
                            // converts to 0 without throwing. Text that cannot be converted falls
                            // back to 11 and also clears the tester address.
                            currentVehicle.addressbits = Convert.ToInt32(cells["vehicleAddressbits"].Value);
                        } catch {
                            currentVehicle.addressbits = 11;
                            currentVehicle.testeraddress = null;
                        }
                        try {
                            // The checkbox cell of a never-clicked new row holds null. Casting it
                            // throws, and the catch records false.
                            currentVehicle.secured = (bool)cells["vehicleSecured"].Value;
                        } catch {
                            currentVehicle.secured = false;
                        }
                        // Rebuilt so that a new or changed brand appears in the filter.
                        refreshBrandFilter();
                    }
                }
            }
        }

        /// <summary>
        /// Secured vehicles cannot be deleted. Other vehicles need a confirmation that defaults to
        /// No (Button2). Only on Yes is the vehicle removed from iDataSource.vehicles. A row never
        /// validated has no vehicle attached, so it is removed without asking.
        /// </summary>
        private void vehiclesDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow row = e.Row;
            DataGridViewCellCollection cells = row.Cells;
            vehicle v = (vehicle)cells["vehicleItem"].Value;
            if (v != null)
            {
                if (v.secured)
                {
                    MessageBox.Show ("You are not permitted to delete a secured record.", "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
                else
                {
                    if (MessageBox.Show("Do you want to delete '" + v.name + " " + v.brand + " " + v.model + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        e.Cancel = true;
                    else {
                        dirty = true;
                        iDataSource.vehicles.Remove(v);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a transmit-address row into the current vehicle's txaddrlist. A blank address is
        /// skipped. Utils.hexParse is called only to reject text it cannot parse, and the text
        /// itself is what gets stored.
        /// </summary>
        private void txaddressDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    int rowIndex = e.RowIndex;
                    DataGridViewRowCollection rows = view.Rows;
                    if (rowIndex < rows.Count)
                    {
                        DataGridViewRow row = rows[rowIndex];
                        DataGridViewCellCollection cells = row.Cells;
                        vehicle.addrlist data = (vehicle.addrlist)cells["txAddressItem"].Value;
                        string addr = (string)cells["txAddress"].Value;
                        if (addr != null && addr.Trim().Length > 0)
                        {
                            try
                            {
                                Utils.hexParse(addr);
                                // A row without a linked addrlist is new. The object is created,
                                // added to the vehicle (the list is created if missing) and linked
                                // to the row, so later validations update it in place.
                                if (data == null)
                                {
                                    data = new vehicle.addrlist();
                                    if (currentVehicle.txaddrlist == null)
                                        currentVehicle.txaddrlist = new List<vehicle.addrlist>();
                                    currentVehicle.txaddrlist.Add(data);
                                    cells["txAddressItem"].Value = data;
                                }
                                data.address = addr;
                                // Broadcast is reset first, so an unset checkbox cell (null)
                                // stores false.
                                data.broadcast = false;
                                if (cells["txBroadcastCB"] != null && cells["txBroadcastCB"].Value != null)
                                    data.broadcast = (bool)cells["txBroadcastCB"].Value;
                            }
                            catch
                            {
                                // After an invalid address the vehicle is left unchanged, while
                                // the row keeps the typed text.
                                MessageBox.Show("Invalid Address: '" + addr + "'", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the transmit address from the current vehicle only after a Yes answer; the
        /// prompt defaults to No. A row with no linked addrlist was never stored, so it is removed
        /// without asking.
        /// </summary>
        private void txaddressDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
            vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
            DataGridViewRow row = e.Row;
            DataGridViewCellCollection cells = row.Cells;
            vehicle.addrlist data = (vehicle.addrlist)cells["txAddressItem"].Value;
            if (data != null)
            {
                if (MessageBox.Show("Do you want to delete '" + data.address + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    e.Cancel = true;
                else {
                    dirty = true;
                    currentVehicle.txaddrlist.Remove(data);
                }
            }
        }

        /// <summary>
        /// Same as the transmit version, for receive addresses, which have no broadcast flag.
        /// </summary>
        private void rxaddressDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    int rowIndex = e.RowIndex;
                    DataGridViewRowCollection rows = view.Rows;
                    if (rowIndex < rows.Count)
                    {
                        DataGridViewRow row = rows[rowIndex];
                        DataGridViewCellCollection cells = row.Cells;
                        vehicle.addrlist data = (vehicle.addrlist)cells["rxAddressItem"].Value;
                        string addr = (string)cells["rxAddress"].Value;
                        if (addr != null && addr.Trim().Length > 0)
                        {
                            try
                            {
                                SharedObjects.Misc.Utils.hexParse(addr);
                                if (data == null)
                                {
                                    data = new vehicle.addrlist();
                                    if (currentVehicle.rxaddrlist == null)
                                        currentVehicle.rxaddrlist = new List<vehicle.addrlist>();
                                    currentVehicle.rxaddrlist.Add(data);
                                    cells["rxAddressItem"].Value = data;
                                }
                                data.address = addr;
                            }
                            catch
                            {
                                MessageBox.Show("Invalid Address: '" + addr + "'", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the receive address from the current vehicle only after confirmation, which
        /// defaults to No.
        /// </summary>
        private void rxaddressDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            if (vehicleRow != null)
            {
                DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                DataGridViewRow row = e.Row;
                DataGridViewCellCollection cells = row.Cells;
                vehicle.addrlist data = (vehicle.addrlist)cells["rxAddressItem"].Value;
                if (data != null)
                {
                    if (MessageBox.Show("Do you want to delete '" + data.address + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        e.Cancel = true;
                    else {
                        dirty = true;
                        currentVehicle.rxaddrlist.Remove(data);
                    }
                }
            }
        }

        /// <summary>
        /// Writes an ECU row into the current vehicle. The ID must pass Utils.hexParse and is
        /// stored as the typed text. The name is copied as is and may be null.
        /// </summary>
        private void ecusDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    int rowIndex = e.RowIndex;
                    DataGridViewRowCollection rows = view.Rows;
                    if (rowIndex < rows.Count)
                    {
                        DataGridViewRow row = rows[rowIndex];
                        DataGridViewCellCollection cells = row.Cells;
                        ecuData data = (ecuData)cells["ecuItem"].Value;
                        string addr = (string)cells["ecuId"].Value;
                        if (addr != null && addr.Trim().Length > 0)
                        {
                            try
                            {
                                SharedObjects.Misc.Utils.hexParse(addr);
                                if (data == null)
                                {
                                    data = new ecuData();
                                    if (currentVehicle.ecus == null)
                                        currentVehicle.ecus = new List<ecuData>();
                                    currentVehicle.ecus.Add(data);
                                    cells["ecuItem"].Value = data;
                                }
                                data.id = addr;
                                data.name = (string)cells["ecuName"].Value;
                            }
                            catch
                            {
                                MessageBox.Show("Invalid ECU ID: '" + addr + "'", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the ECU from the current vehicle after confirmation, which defaults to No.
        /// </summary>
        private void ecusDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            if (vehicleRow != null)
            {
                DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                DataGridViewRow row = e.Row;
                DataGridViewCellCollection cells = row.Cells;
                ecuData data = (ecuData)cells["ecuItem"].Value;
                if (data != null)
                {
                    if (MessageBox.Show("Do you want to delete '" + data.name + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        e.Cancel = true;
                    else {
                        dirty = true;
                        currentVehicle.ecus.Remove(data);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns a PID group to a row through the PidgroupSelector dialog. Double-clicks on the
        /// visible columns 1 to 3 are handled; the hidden item column is 0.
        /// </summary>
        private void pidgroupDgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                int columnIndex = e.ColumnIndex;
                int rowIndex = e.RowIndex;
                DataGridViewRowCollection rows = view.Rows;
                if (rowIndex >= 0 && rowIndex < rows.Count)
                {
                    DataGridViewRow row = rows[rowIndex];
                    DataGridViewCellCollection cells = row.Cells;
                    if (columnIndex == 1 || columnIndex == 2 || columnIndex == 3)
                    {
                        // The new-row placeholder cannot hold a value, so a real row is added and
                        // made current. If the dialog is cancelled or a duplicate is found, that
                        // added row is removed again.
                        bool newRow = row.IsNewRow;
                        if (newRow)
                        {
                            int index = rows.Add(1);
                            row = rows[index];
                            cells = row.Cells;
                            view.CurrentCell = cells["vehiclePidgroup"];
                        }
                        pidgroup currentPidgroup = (pidgroup)cells["vehiclePidgroupItem"].Value;
                        PidgroupSelector selector = new PidgroupSelector(iDataSource, pidgroups, currentPidgroup);
                        if (selector.ShowDialog(this) == DialogResult.OK)
                        {
                            pidgroup item = selector.selectedItem;
                            if (item != null)
                            {
                                bool duplicate = false;
                                DataGridViewRowCollection dRows = view.Rows;
                                // A duplicate is another row with the same id and mode. Rows whose
                                // id equals the group being replaced are skipped, so picking the
                                // same group again is not reported. Example: a row holds 7/0x01,
                                // and choosing 7/0x01 for a different row is rejected.
                                foreach (DataGridViewRow dRow in dRows)
                                {
                                    var dCells = dRow.Cells;
                                    pidgroup ddItem = (pidgroup)dCells["vehiclePidgroupItem"].Value;
                                    if (ddItem != null)
                                    {
                                        if (currentPidgroup == null || currentPidgroup.id != ddItem.id)
                                        {
                                            if (ddItem.id == item.id && ddItem.mode_int == item.mode_int)
                                            {
                                                duplicate = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (duplicate)
                                {
                                    MessageBox.Show("Item already in list!", "Duplicate Item", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    if (newRow)
                                        dRows.Remove(row);
                                }
                                else
                                {
                                    // The row shows the chosen group, and the vehicle's list swaps
                                    // the old group for it through updateVehiclePidData.
                                    cells["vehiclePidgroupItem"].Value = item;
                                    cells["vehiclePidGroupNumber"].Value = item.id;
                                    cells["vehiclePidgroup"].Value = item.name;
                                    cells["vehicleMode"].Value = String.Format("0x{0:x2}", item.mode_int);
                                    dirty = true;
                                    DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                                    if (vehicleRow != null)
                                    {
                                        var vehicleCells = vehicleRow.Cells;
                                        vehicle vehicleItemValue = (vehicle)vehicleCells["vehicleItem"].Value;
                                        updateVehiclePidData(vehicleItemValue, currentPidgroup, item);
                                    }
                                }
                            }
                        }
                        else if (newRow)
                        {
                            rows.Remove(row);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PID rows are written to the vehicle by the double-click handler, so validation has
        /// nothing to store.
        /// </summary>
        private void pidgroupDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Removes the group from the current vehicle's list after confirmation, which shows the
        /// group id and defaults to No.
        /// </summary>
        private void pidgroupDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            if (vehicleRow != null)
            {
                DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                DataGridViewRow row = e.Row;
                DataGridViewCellCollection cells = row.Cells;
                pidgroup data = (pidgroup)cells["vehiclePidgroupItem"].Value;
                if (data != null)
                {
                    if (MessageBox.Show("Do you want to delete '" + data.id + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        e.Cancel = true;
                    else {
                        dirty = true;
                        currentVehicle.pidgroups.Remove(data);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a config value back into the current vehicle. Blank text removes the linked
        /// configpars. Other text is stored unconverted: for example "0x10" stays the string
        /// "0x10". configDgv_CellValidating has already checked its range.
        /// </summary>
        private void configDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    int rowIndex = e.RowIndex;
                    DataGridViewRowCollection rows = view.Rows;
                    if (rowIndex < rows.Count)
                    {
                        DataGridViewRow row = rows[rowIndex];
                        DataGridViewCellCollection cells = row.Cells;
                        string data = (string)cells["configValue"].Value;
                        vehicle.configpars item = (vehicle.configpars)cells["configItem"].Value;
                        if (data == null || data.Trim().Length == 0)
                        {
                            if (item != null)
                                currentVehicle.config.Remove(item);
                        }
                        else
                        {
                            // The first value for a parameter creates a configpars named after the
                            // row, adds it to the vehicle (the list is created if missing) and
                            // links it to the row.
                            if(item == null)
                            {
                                item = new vehicle.configpars();
                                if (currentVehicle.config == null)
                                    currentVehicle.config = new List<vehicle.configpars>();
                                currentVehicle.config.Add(item);
                                cells["configItem"].Value = item;
                            }
                            item.name = (string)cells["configParam"].Value;
                            item.value = data;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the Value column (index 2) before an edit is accepted. Empty text is allowed and
        /// later means "parameter not set". Setting e.Cancel keeps the cell in edit mode.
        /// </summary>
        private void configDgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView view = sender as DataGridView;
            if (view.Visible)
            {
                int rowIndex = e.RowIndex;
                int colIndex = e.ColumnIndex;
                DataGridViewTextBoxCell cell = view[colIndex, rowIndex] as DataGridViewTextBoxCell;
                if (cell != null && colIndex == 2)
                {
                    string val = e.FormattedValue.ToString();
                    if (val.Length > 0)
                    {
                        int enteredValue = -1;
                        try
                        {
                            // Decimal is tried first; if that fails, Utils.hexParse is tried. A
                            // negative result, or text neither can parse, keeps enteredValue below
                            // 0 and ends in the invalid-value message.
                            enteredValue = Convert.ToInt32(val);
                        }
                        catch
                        {
                            try
                            {
                                enteredValue = (int)Utils.hexParse(val);
                            }
                            catch {}
                        }
                        if (enteredValue >= 0)
                        {
                            DataGridViewRowCollection rows = view.Rows;
                            DataGridViewRow row = rows[rowIndex];
                            DataGridViewCellCollection cells = row.Cells;
                            string name = (string)cells["configParam"].Value;
                            // Compares against the named parameter's min and max. Example: with
                            // min 5 and max 1000000, "3" is rejected as too low, "500" is accepted
                            // and "2000000" is rejected as too high. A name found in no parameter
                            // is accepted without a range check.
                            foreach (parameteritem item in iDataSource.parameters)
                            {
                                if (item.name.Equals(name))
                                {
                                    if (enteredValue < item.min)
                                    {
                                        MessageBox.Show("'" + val + "' is less than permitted minimum of " + item.min, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        e.Cancel = true;
                                    }
                                    else if (enteredValue <= item.max)
                                        break;
                                    else
                                    {
                                        MessageBox.Show("'" + val + "' is greater than permitted maximum of " + item.max, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        e.Cancel = true;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("'" + val + "' is invalid - cell must be a decimal (NNNN) or hex (0xNNNN) value or be empty.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the form dirty when an edit starts, even if the edit is later cancelled or changes
        /// nothing.
        /// </summary>
        private void pidgroupDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            iLogging.appendText("pidgroupDgv dirty.\r\n", LogLevel.LOG_DEBUG);
            dirty = true;
        }

        private void vehiclesDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            iLogging.appendText("vehiclesDgv dirty.\r\n", LogLevel.LOG_DEBUG);
            this.dirty = true;
        }

        private void txaddressDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            iLogging.appendText("txaddressDgv dirty.\r\n", LogLevel.LOG_DEBUG);
            this.dirty = true;
        }

        private void rxaddressDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            iLogging.appendText("rxaddressDgv dirty.\r\n", LogLevel.LOG_DEBUG);
            this.dirty = true;
        }

        private void ecusDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            iLogging.appendText("ecusDgv dirty.\r\n", LogLevel.LOG_DEBUG);
            dirty = true;
        }

        /// <summary>
        /// Same rule as the other grids, without the debug log line.
        /// </summary>
        private void configDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            dirty = true;
        }

        /// <summary>
        /// ItemCheck also fires for the SetItemChecked calls made while loading a vehicle.
        /// Requiring focus means only user clicks set dirty. The new check state is stored later,
        /// in connectionFlagsLB_Validated.
        /// </summary>
        private void connectionFlagsLB_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            iLogging.appendText("connectionFlagsLB may be dirty, focus=" + this.connectionFlagsLB.Focused + ".\r\n", LogLevel.LOG_DEBUG);
            CheckedListBox box = sender as CheckedListBox;
            if (box.Visible && box.Focused)
                this.dirty = true;
        }

        /// <summary>
        /// Same focus rule as the flag lists; the checked capabilities are stored in
        /// capabilitiesCLB_Validated.
        /// </summary>
        private void capabilitiesCLB_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            CheckedListBox box = sender as CheckedListBox;
            if (box.Visible && box.Focused)
                this.dirty = true;
        }

        private void messageFlagsLB_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            iLogging.appendText("messageFlagsLB may be dirty, focus=" + this.messageFlagsLB.Focused + ".\r\n", LogLevel.LOG_DEBUG);
            CheckedListBox box = sender as CheckedListBox;
            if (box.Visible && box.Focused)
                this.dirty = true;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            doSave();
        }

        /// <summary>
        /// dirty is cleared only after saveVehicles returns. If it throws, the form stays dirty.
        /// </summary>
        private void doSave()
        {
            iDataSource.saveVehicles();
            dirty = false;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Cancel keeps the form open and Yes saves before closing. No closes without saving, but
        /// edits have already changed the objects in iDataSource.vehicles, because every handler
        /// works on them in place.
        /// </summary>
        private void VehiclesManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dirty)
            {
                DialogResult answer = MessageBox.Show("Do you want to save updated data?", "Confirm", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                switch (answer)
                {
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    case DialogResult.Yes:
                        doSave();
                        break;
                    case DialogResult.No:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when the list loses focus. It rebuilds the vehicle's connection flags from the
        /// checked entries, storing each entry's name as a flag string. The list is created if the
        /// vehicle has none.
        /// </summary>
        private void connectionFlagsLB_Validated(object sender, EventArgs e)
        {
            CheckedListBox box = sender as CheckedListBox;
            if (box.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    if (currentVehicle.connflags == null)
                        currentVehicle.connflags = new List<vehicle.flags>();
                    else
                        currentVehicle.connflags.Clear();
                    for (int i = 0; i < box.Items.Count; i++)
                    {
                        string str = (string)box.Items[i];
                        if (box.GetItemChecked(i))
                        {
                            vehicle.flags item = new vehicle.flags();
                            item.flag = str;
                            currentVehicle.connflags.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rebuild as connectionFlagsLB_Validated, for the vehicle's message flags.
        /// </summary>
        private void messageFlagsLB_Validated(object sender, EventArgs e)
        {
            CheckedListBox box = sender as CheckedListBox;
            if (box.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    if (currentVehicle.msgflags == null)
                        currentVehicle.msgflags = new List<vehicle.flags>();
                    else
                        currentVehicle.msgflags.Clear();
                    for (int i = 0; i < box.Items.Count; i++)
                    {
                        string str = (string)box.Items[i];
                        if (box.GetItemChecked(i))
                        {
                            vehicle.flags item = new vehicle.flags();
                            item.flag = str;
                            currentVehicle.msgflags.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the OBD code file in a dialog that starts in dataFileDir. With no file set, it
        /// proposes "obdcodes_" plus the vehicle name plus ".txt"; for example "Golf" gives
        /// "obdcodes_Golf.txt". Only the file name is stored; the chosen folder is dropped.
        /// </summary>
        private void pickObdCodeFile_Click(object sender, EventArgs e)
        {
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            if (vehicleRow != null)
            {
                DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                string current = currentVehicle.obdcodefile;
                if (currentVehicle.obdcodefile == null || currentVehicle.obdcodefile.Trim().Length == 0)
                    current = "obdcodes_" + currentVehicle.name + ".txt";
                this.openFileDialog1.InitialDirectory = dataFileDir;
                this.openFileDialog1.FileName = current;
                this.openFileDialog1.DefaultExt = ".txt";
                this.openFileDialog1.AddExtension = true;
                this.openFileDialog1.ValidateNames = true;
                this.openFileDialog1.Filter = "Text file with DTC declarations|*.txt";
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    currentVehicle.obdcodefile = Path.GetFileName(openFileDialog1.FileName);
                    obdCodesFile.Text = currentVehicle.obdcodefile;
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Copies the text box into the vehicle every time focus leaves it, and marks the form
        /// dirty even when the text did not change.
        /// </summary>
        private void obdCodesFile_Leave(object sender, EventArgs e)
        {
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            if (vehicleRow != null)
            {
                DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                currentVehicle.obdcodefile = obdCodesFile.Text;
                dirty = true;
            }
        }

        /// <summary>
        /// Reacts only to user changes (focus), so the selection made while loading a vehicle is
        /// not written back. The 0-based index is stored 1-based, to match vehiclesDgv_RowEnter.
        /// </summary>
        private void initProcedureCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.Focused)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    currentVehicle.initprocedure = box.SelectedIndex + 1;
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Stores the protocol name only when the user changed it. The rest runs for every change,
        /// including the one made while loading a vehicle: the init-procedure controls are shown
        /// only for indexes 2 and 3, and the config rows are filtered for the new protocol.
        /// </summary>
        private void protocolsCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.Focused)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    currentVehicle.protocol = protocolsCB.Text;
                    dirty = true;
                }
            }
            initProcedureCB.Visible = box.SelectedIndex == 2 || box.SelectedIndex == 3;
            initProcedureLbl.Visible = initProcedureCB.Visible;
            refreshActiveConfigParams();
        }

        /// <summary>
        /// The combo index is also a commspeeds index, since loadSpeedComboBox added the speeds in
        /// that order, so the matching bps is stored. dirty is set even when the index is out of
        /// range.
        /// </summary>
        private void speedCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.Focused)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    if (speedCB.SelectedIndex >= 0 && speedCB.SelectedIndex < iDataSource.commspeeds.Count())
                    {
                        currentVehicle.speed = iDataSource.commspeeds[speedCB.SelectedIndex].bps;
                    }
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Blank text, or text starting with a space such as the " N/A " item, is stored as an
        /// empty string. Any other text is stored as typed. vehiclesDgv_RowEnter sets Enabled,
        /// which this handler requires.
        /// </summary>
        private void testerAddrCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.Focused)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null && testerAddrCB.Enabled)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    if (testerAddrCB.Text.Trim().Length == 0 || testerAddrCB.Text.StartsWith(" "))
                        currentVehicle.testeraddress = String.Empty;
                    else
                        currentVehicle.testeraddress = testerAddrCB.Text;
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Stores the checkbox state only for user clicks, so loading a vehicle does not mark the
        /// form dirty.
        /// </summary>
        private void checksumCB_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox box = sender as CheckBox;
            if (box.Focused)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    currentVehicle.checksum = checksumCB.Checked;
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// After a confirmation that defaults to No, copies the current vehicle with
        /// VehiclesFileAccess.duplicate and prefixes its name; for example "Golf" becomes "Copy of
        /// Golf". The copy is added to the data source and appended to the grid, whatever the brand
        /// filter is.
        /// </summary>
        private void copyButton_Click(object sender, EventArgs e)
        {
            DataGridViewRowCollection vehicleRows = vehiclesDgv.Rows;
            DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
            if (vehicleRow != null && vehicleRows != null)
            {
                DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                if (MessageBox.Show("Do you want to copy " + currentVehicle.name + " [" + currentVehicle.brand + 
                ", " + currentVehicle.model + "] to a new vehicle?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    vehicle item = VehiclesFileAccess.duplicate(currentVehicle);
                    item.name = "Copy of " + currentVehicle.name;
                    iDataSource.vehicles.Add(item);
                    addItemRow(vehicleRows, item);
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the vehicle's capabilities from the checked entries, storing for each the text
        /// before its first space. Example: "ABC Some text" stores "ABC". Every entry needs that
        /// space, because with none IndexOf returns -1 and Substring(0, -1) throws.
        /// </summary>
        private void capabilitiesCLB_Validated(object sender, EventArgs e)
        {
            CheckedListBox box = sender as CheckedListBox;
            if (box.Visible)
            {
                DataGridViewRow vehicleRow = vehiclesDgv.CurrentRow;
                if (vehicleRow != null)
                {
                    DataGridViewCellCollection vehicleCells = vehicleRow.Cells;
                    vehicle currentVehicle = (vehicle)vehicleCells["vehicleItem"].Value;
                    if (currentVehicle.capabilities == null)
                        currentVehicle.capabilities = new List<vehicle.capability>();
                    else
                        currentVehicle.capabilities.Clear();
                    for (int i = 0; i < box.Items.Count; i++)
                    {
                        string str = (string)box.Items[i];
                        if (str != null && str.Length > 0)
                        {
                            int endIndex = str.IndexOf(' ');
                            str = str.Substring(0, endIndex);
                            if (box.GetItemChecked(i))
                            {
                                vehicle.capability item = new vehicle.capability();
                                item.name = str;
                                currentVehicle.capabilities.Add(item);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Tool Tips
        /// <summary>
        /// Attaches help text to the tester address, checksum, OBD code file and config grid
        /// controls.
        /// </summary>
        private void setToolTips()
        {
            this.toolTip1.SetToolTip(this.testerAddrCB, "The address of the tool (this program) when using 29-bit\r\naddressing on CAN and in some other cases too.");
            this.toolTip1.SetToolTip(this.checksumCB, "Calculate and add checksum on packets to be sent.\r\nThis is for data sent via serial protocols, for data via CAN this is ignored.");
            this.toolTip1.SetToolTip(this.obdCodesFile, "File with additional OBD codes to be loaded for the vehicle.\r\nThe file shall be formatted with the OBD code, a space and the text for the code.\r\nExample: 'P0420 Catalyst below efficiency'");
            this.toolTip1.SetToolTip(this.configDgv, "Additional configuration parameters to be used when connecting\r\nEmpty field means that the parameter will be ignored.\r\n\r\nSome useful parameters:\r\nDATA_RATE: 5 to 1000000\r\nLOOPBACK: 0(Off) or 1(On)\r\nNODE_ADDRESS: 0x00 to 0xFF for protocol J1850PWM\r\nNETWORK_LINE: 0(Bus Normal) 1(Bus Plus) 2(Bus Minus)\r\nPARITY: 0(No Parity) 1(Odd Parity) 2(Even Parity)\r\nDATA_BITS: 0(8 bits) 1(7 bits)\r\n\r\nFor full description of values see SAE J2534");
        }
        #endregion
    }
}
