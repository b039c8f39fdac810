/*
 * Shows and edits OBD diagnostic code lists in a Windows Forms dialog: a global list and one list
 * per vehicle from the data source. The combo box picks the list, selectVehicle builds a new
 * ObdCodeFileAccess for it, and refreshData copies that object's obdcodes dictionary into the
 * grid. Adding, importing, copying, grid edits and row deletions all write into that same
 * dictionary and set dirty. saveCodes writes the dictionary back and asks for a new file name when
 * the vehicle has no file on disk. The dirty flag decides whether switching entries or closing
 * first asks to save, and shownIndex lets a cancelled switch return to the entry still on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SharedObjects;
using DataSource.FileAccess;
using SharedObjects.DataMgmt;
using static SharedObjects.Misc.XmlClass;
using Utils = SharedObjects.Misc.Utils;

namespace DataMgmt
{
    public class ObdCodeManager : Form
    {
        private readonly ILogging iLogging;
        /// <summary>
        /// The list being edited. It is replaced on every switch of combo entry and after a save
        /// through the file dialog, so handlers must read the field each time instead of keeping a
        /// reference.
        /// </summary>
        private ObdCodeFileAccess obdCodeFileAccess;
        /// <summary>
        /// Set by each edit path. While true, switching entries or closing the form asks whether to
        /// save first.
        /// </summary>
        private bool dirty;
        // The vehicle box entry whose codes the grid shows.
        private int shownIndex;
        /// <summary>
        /// Source of the vehicles list. Combo index i above 0 maps to vehicles[i - 1], because
        /// index 0 is the global entry.
        /// </summary>
        private readonly IDataSource iDataSource;
        /// <summary>
        /// Joined to bare file names by plain string concatenation in the existence checks, so
        /// those checks only match when this ends with a path separator.
        /// </summary>
        private readonly string dataFileDir;

        private IContainer components;
        private DataGridView codesDgv;
        private Button closeButton;
        private Button saveButton;
        private ComboBox vehicleCB;
        private Label label1;
        private Button copyButton;
        private TextBox codeTB;
        private TextBox descriptionTB;
        private Button addButton;
        private Label label2;
        private Label label3;
        private TextBox filenameTB;
        private Label label4;
        private Button importButton;
        private OpenFileDialog openFileDialog1;
        private DataGridViewTextBoxColumn obdCode;
        private DataGridViewTextBoxColumn obdDescription;
        private Button refreshButton;
        private SaveFileDialog saveFileDialog1;

        /// <summary>
        /// InitializeComponent must run before the combo is filled. Setting SelectedIndex to 0
        /// fires the change handler, which ignores it because the box is not focused, so the global
        /// list is loaded explicitly afterwards.
        /// </summary>
        public ObdCodeManager(ILogging iLogging, IDataSource iDataSource, string dataFileDir)
        {
            this.iLogging = iLogging;
            this.iDataSource = iDataSource;
            this.dataFileDir = dataFileDir;
            InitializeComponent();

            // Placed first so every vehicle sits one index above its position in the vehicles
            // list.
            vehicleCB.Items.Add(" Global OBD List ");
            foreach (var vehicle in this.iDataSource.vehicles)
            {
                vehicleCB.Items.Add(vehicle.name);
            }
            vehicleCB.SelectedIndex = 0;

            obdCodeFileAccess = selectVehicle();
            refreshData();
        }

        /// <summary>
        /// Cells are addressed by the column Names set in InitializeComponent. The new row's index
        /// is returned so addButton_Click can scroll to it.
        /// </summary>
        private static int addRow(DataGridViewRowCollection rowCollection, string key, string item)
        {
            var index = rowCollection.Add();

            var row = rowCollection[index];
            var cells = row.Cells;
            cells["obdCode"].Value = key;
            cells["obdDescription"].Value = item;
            return index;
        }

        /// <summary>
        /// Rebuilds the grid from scratch in the dictionary's key order. A null dictionary leaves
        /// the grid empty.
        /// </summary>
        private void refreshData()
        {
            var rows = codesDgv.Rows;
            rows.Clear();
            var obdcodes = obdCodeFileAccess.obdcodes;
            if (null != obdcodes)
            {
                foreach (var key in obdcodes.Keys)
                {
                    var item = obdCodeFileAccess.obdcodes[key];
                    addRow(rows, key, item);
                }
            }
        }

        /// <summary>
        /// Returns a new accessor without storing it, so callers must assign it to the field. For
        /// the global entry, obdcodes.txt is loaded, the file name box is locked and empty, and the
        /// code and description boxes are editable.
        /// </summary>
        private ObdCodeFileAccess selectVehicle()
        {
            ObdCodeFileAccess obdCodeFileAccess = new ObdCodeFileAccess(iLogging, false, dataFileDir);
            if (0 == vehicleCB.SelectedIndex)
            {
                obdCodeFileAccess.loadObdCodes("obdcodes.txt", false);
                filenameTB.ReadOnly = true;
                filenameTB.Text = string.Empty;
                // The code and description boxes are editable exactly when the file name box is
                // locked, so a vehicle must have a file name before codes can be typed.
                codeTB.ReadOnly = filenameTB.ReadOnly == false;
                descriptionTB.ReadOnly = filenameTB.ReadOnly == false;
            }
            else
            {
                var vehicle = iDataSource.vehicles[vehicleCB.SelectedIndex - 1];
                filenameTB.Text = string.Empty;
                try
                {
                    obdCodeFileAccess.loadObdCodes(vehicle.obdcodefile, false);
                }
                catch
                {
                    // Any load failure leaves an accessor constructed with the flag set to true
                    // instead of the partly loaded one.
                    obdCodeFileAccess = new ObdCodeFileAccess(iLogging, true, dataFileDir);
                }

                if (null != vehicle && null != vehicle.obdcodefile)
                {
                    filenameTB.Text = vehicle.obdcodefile;
                    // Example: a vehicle whose obdcodefile is an empty string leaves this box
                    // editable. The code and description boxes then stay read-only until
                    // filenameTB_Validating stores a name.
                    filenameTB.ReadOnly = vehicle.obdcodefile.Trim().Length > 0;
                }

                codeTB.ReadOnly = filenameTB.ReadOnly == false;
                descriptionTB.ReadOnly = filenameTB.ReadOnly == false;
            }

            return obdCodeFileAccess;
        }

        private void vehicleCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            // Reacts only to user choices. The constructor's programmatic selection fails the
            // focus test, and the revert at Cancel re-enters with SelectedIndex equal to
            // shownIndex, so neither reloads the list.
            if (cb.Focused && cb.Visible && cb.SelectedIndex != shownIndex)
            {
                // Unsaved edits belong to the entry shown so far: as on closing, Yes saves them
                // there, No drops them and Cancel goes back to that entry.
                var dlgRes = DialogResult.No;
                if (dirty)
                {
                    dlgRes = MessageBox.Show("Do you want to save updated data?", "Confirm", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    // The box took the focus, which the next choice in this box needs.
                    cb.Focus();
                }
                // shownIndex still holds the previous entry here, because it is updated last, so
                // saveCodes writes to the list being left and not to the one just chosen.
                if (dlgRes == DialogResult.Yes)
                    saveCodes();
                if (dlgRes == DialogResult.Cancel)
                {
                    cb.SelectedIndex = shownIndex;
                    return;
                }
                obdCodeFileAccess = selectVehicle();
                refreshData();
                dirty = false;
                // Updated only after the reload, so this field always names the entry whose list
                // the grid holds.
                shownIndex = cb.SelectedIndex;
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // A blank code adds nothing, but both boxes are still cleared. Duplicate and format
            // checks already ran in codeTB_Validating when focus moved to this button.
            if (codeTB.Text.Trim().Length > 0)
            {
                // The code is upper-cased with the invariant culture both for the dictionary key
                // and for the grid row, so the two stay identical.
                obdCodeFileAccess.add(codeTB.Text.ToUpper(System.Globalization.CultureInfo.InvariantCulture), descriptionTB.Text);
                var rows = codesDgv.Rows;
                // Scrolls the grid so the newly appended row is visible.
                codesDgv.FirstDisplayedScrollingRowIndex = addRow(rows, codeTB.Text.ToUpper(System.Globalization.CultureInfo.InvariantCulture), descriptionTB.Text);
                dirty = true;
            }
            codeTB.Text = string.Empty;
            descriptionTB.Text = string.Empty;
            codeTB.Focus();
        }

        /// <summary>
        /// Loads the chosen vehicle's file into a temporary accessor and merges its codes into the
        /// current list. If loading or merging throws, the message and file name are shown and
        /// dirty is not set.
        /// </summary>
        private void copyButton_Click(object sender, EventArgs e)
        {
            using (var dlg = new VehicleSelector(iDataSource.vehicles))
            {
                var dlgResult = dlg.ShowDialog();

                if (dlgResult == System.Windows.Forms.DialogResult.OK)
                {
                    // Load obd codes file selected
                    try
                    {
                        ObdCodeFileAccess exchangeObdCodes = new ObdCodeFileAccess(iLogging, false, dataFileDir);
                        exchangeObdCodes.loadObdCodes(dlg.vehicle.obdcodefile, true);

                        // Add all loaded codes
                        obdCodeFileAccess.addCodes(exchangeObdCodes.obdcodes);
                        dirty = true;
                        refreshData();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + "\r\n" + dlg.vehicle.obdcodefile, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            saveCodes();
        }

        /// <summary>
        /// Cancel keeps the form open by cancelling the close. Yes saves first, and No closes
        /// without saving.
        /// </summary>
        private void ObdCodeManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dirty)
            {
                var dlgRes = MessageBox.Show("Do you want to save updated data?", "Confirm", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                switch (dlgRes)
                {
                    case DialogResult.Yes:
                        saveCodes();
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Saves in place when the accessor's file exists in dataFileDir under its bare name.
        /// Otherwise the save dialog repeats while the user presses OK and the shown vehicle has no
        /// existing file.
        /// </summary>
        private void saveCodes()
        {
            if (obdCodeFileAccess.fileName != null && obdCodeFileAccess.fileName.Trim().Length > 0 && System.IO.File.Exists(dataFileDir + Path.GetFileName(obdCodeFileAccess.fileName)))
            {
                obdCodeFileAccess.save();
            }
            else
            {
                var vehicle = iDataSource.vehicles[shownIndex - 1];

                var dlgRes = DialogResult.OK;
                // Example: obdcodefile is null and the user picks a new x.txt. The full path is
                // stored, and the list is saved as x.txt in dataFileDir, after which this
                // condition finds the file and the loop ends.
                while (DialogResult.OK == dlgRes && (null == vehicle.obdcodefile || vehicle.obdcodefile.Trim().Length == 0 || !File.Exists(dataFileDir + Path.GetFileName(vehicle.obdcodefile))))
                {
                    saveFileDialog1.RestoreDirectory = true;
                    saveFileDialog1.InitialDirectory = dataFileDir;
                    saveFileDialog1.FileName = null != vehicle.obdcodefile ? Path.GetFileName(vehicle.obdcodefile) : string.Empty;
                    saveFileDialog1.DefaultExt = ".txt";
                    saveFileDialog1.AddExtension = true;
                    saveFileDialog1.ValidateNames = true;
                    saveFileDialog1.Filter = @"Text file with DTC declarations|*.txt";
                    dlgRes = saveFileDialog1.ShowDialog();
                    if (dlgRes == DialogResult.OK)
                    {
                        if (!File.Exists(saveFileDialog1.FileName))
                        {
                            vehicle.obdcodefile = saveFileDialog1.FileName;
                            obdCodeFileAccess.save(Path.GetFileName(vehicle.obdcodefile));
                        }
                        else
                        {
                            // Picking a file that already exists asks again: OK repeats the
                            // dialog, and Cancel leaves the loop with nothing saved and dirty
                            // unchanged.
                            dlgRes = MessageBox.Show(@"The file must not already exist - try again and enter a new file name!", @"Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
                if (dlgRes == DialogResult.OK)
                {
                    // Keeps only the bare name, since the file lives in dataFileDir. Reloading
                    // from it lets later saves take the first branch.
                    vehicle.obdcodefile = Path.GetFileName(vehicle.obdcodefile);
                    obdCodeFileAccess.save(vehicle.obdcodefile);
                    obdCodeFileAccess = new ObdCodeFileAccess(iLogging, false, dataFileDir);
                    obdCodeFileAccess.loadObdCodes(vehicle.obdcodefile, false);

                    // Persists the vehicle's new obdcodefile entry together with the rest of the
                    // vehicles.
                    iDataSource.saveVehicles();
                    refreshData();
                    dirty = false;
                }
            }
        }

        /// <summary>
        /// Works like copyButton_Click but merges codes from any file chosen in the open dialog.
        /// The grid is refreshed even when loading fails.
        /// </summary>
        private void importButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Load obd codes file selected
                try
                {
                    ObdCodeFileAccess exchangeObdCodes = new ObdCodeFileAccess(iLogging, false, dataFileDir);
                    exchangeObdCodes.loadObdCodes(openFileDialog1.FileName, true);

                    // Add all loaded codes
                    obdCodeFileAccess.addCodes(exchangeObdCodes.obdcodes);
                    dirty = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\r\n" + openFileDialog1.FileName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                refreshData();
            }
        }

        /// <summary>
        /// Trims and upper-cases the entry, so p0420 is checked as P0420. Cancelling keeps the
        /// focus in the box, which also blocks the Add click.
        /// </summary>
        private void codeTB_Validating(object sender, CancelEventArgs e)
        {
            var tb = (TextBox)sender;
            if (tb.Text.Trim().Length > 0)
            {
                var mode1Pid = tb.Text.Trim();
                mode1Pid = mode1Pid.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                // A code already in the list is rejected. The format check below still runs
                // afterwards, so a bad duplicate shows two messages.
                if (null != obdCodeFileAccess.obdcodes && obdCodeFileAccess.obdcodes.Keys.Contains(mode1Pid))
                {
                    var currentDefinition = obdCodeFileAccess.obdcodes[mode1Pid];
                    MessageBox.Show("OBD Code '" + mode1Pid + "' already exists.\r\n" + currentDefinition, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }

                try
                {
                    // Only the exception matters here: the parse result is discarded, and its
                    // message tells the user why the code is rejected.
                    Utils.parseDtcCodeExtension(mode1Pid); // Dummy execution to detect exception
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }

            }
        }

        /// <summary>
        /// Runs only while the box is editable, which happens only for a vehicle entry whose file
        /// name is blank, so SelectedIndex is at least 1 here.
        /// </summary>
        private void filenameTB_Validating(object sender, CancelEventArgs e)
        {
            var tb = (TextBox)sender;
            if (tb.Text.Trim().Length > 0 && !tb.ReadOnly)
            {
                var fileName = tb.Text.Trim();
                var exists = false;
                foreach (var vehicle in iDataSource.vehicles)
                {
                    // The comparison ignores case, so Ford.TXT matches another vehicle's ford.txt
                    // and is rejected.
                    if (null != vehicle.obdcodefile && fileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(vehicle.obdcodefile.ToUpper(System.Globalization.CultureInfo.InvariantCulture)))
                    {
                        exists = true;
                        break;
                    }
                }
                if (exists)
                {
                    MessageBox.Show("A vehicle is already using the file with the name '" + fileName + "'", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }

                var vehicle1 = iDataSource.vehicles[vehicleCB.SelectedIndex - 1];
                // A name is stored only when the vehicle has none. The vehicles are saved at once,
                // and the box is locked, which unlocks the code and description boxes.
                if (null == vehicle1.obdcodefile || vehicle1.obdcodefile.Trim().Length == 0)
                {
                    vehicle1.obdcodefile = fileName;
                    iDataSource.saveVehicles();
                    tb.ReadOnly = true;
                    codeTB.ReadOnly = tb.ReadOnly == false;
                    descriptionTB.ReadOnly = tb.ReadOnly == false;
                }

            }
        }

        /// <summary>
        /// Asks before deleting, with No as the default. Yes removes the key from the dictionary
        /// and sets dirty. A row with a null code is deleted without a prompt and leaves the
        /// dictionary untouched.
        /// </summary>
        private void codesDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            var row = e.Row;
            var cells = row.Cells;
            var key = (string)cells["obdCode"].Value;
            if (null != key)
            {
                var dlgRes = MessageBox.Show("Do you want to delete '" + key + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (dlgRes == DialogResult.No)
                {
                    e.Cancel = true;
                }
                else
                {
                    obdCodeFileAccess.obdcodes.Remove(key);
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Acts only while the user works in the grid. It writes the row's description back under
        /// its code and sets dirty whenever a row is left, even without an edit.
        /// </summary>
        private void codesDgv_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if (dgv.Visible && dgv.Focused)
            {
                var row = codesDgv.Rows[e.RowIndex];
                var cells = row.Cells;
                var key = (string)cells["obdCode"].Value;
                // The Code column is read-only, so the key always matches the one the row was
                // created with, and this overwrites an existing entry.
                obdCodeFileAccess.obdcodes[key] = (string)cells["obdDescription"].Value;
                dirty = true;
            }
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            refreshData();
        }

        /// <summary>
        /// Disposes the components container created with the form's designer code before disposing
        /// the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires all controls. The Code column is read-only and user-added rows are off,
        /// so grid rows only come from addRow and can change only their descriptions.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ObdCodeManager));
            this.codesDgv = new DataGridView();
            this.obdCode = new DataGridViewTextBoxColumn();
            this.obdDescription = new DataGridViewTextBoxColumn();
            this.closeButton = new Button();
            this.saveButton = new Button();
            this.vehicleCB = new ComboBox();
            this.label1 = new Label();
            this.copyButton = new Button();
            this.codeTB = new TextBox();
            this.descriptionTB = new TextBox();
            this.addButton = new Button();
            this.label2 = new Label();
            this.label3 = new Label();
            this.filenameTB = new TextBox();
            this.label4 = new Label();
            this.importButton = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.refreshButton = new Button();
            this.saveFileDialog1 = new SaveFileDialog();
            ((ISupportInitialize)(this.codesDgv)).BeginInit();
            this.SuspendLayout();

            // codesDgv
            this.codesDgv.AllowUserToAddRows = false;
            this.codesDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.codesDgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.codesDgv.Columns.AddRange(new DataGridViewColumn[] { this.obdCode, this.obdDescription });
            this.codesDgv.Location = new Point(12, 39);
            this.codesDgv.Name = "codesDgv";
            this.codesDgv.Size = new Size(510, 244);
            this.codesDgv.TabIndex = 2;
            this.codesDgv.RowValidating += new DataGridViewCellCancelEventHandler(this.codesDgv_RowValidating);
            this.codesDgv.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.codesDgv_UserDeletingRow);

            // obdCode
            this.obdCode.HeaderText = "Code";
            this.obdCode.Name = "obdCode";
            this.obdCode.ReadOnly = true;
            this.obdCode.Width = 50;

            // obdDescription
            this.obdDescription.HeaderText = "Description";
            this.obdDescription.Name = "obdDescription";
            this.obdDescription.Width = 400;

            // closeButton
            this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.closeButton.Location = new Point(533, 97);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(127, 23);
            this.closeButton.TabIndex = 10;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);

            // saveButton
            this.saveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.saveButton.Location = new Point(533, 68);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(127, 23);
            this.saveButton.TabIndex = 9;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new EventHandler(this.saveButton_Click);

            // vehicleCB
            this.vehicleCB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.vehicleCB.FormattingEnabled = true;
            this.vehicleCB.Location = new Point(212, 12);
            this.vehicleCB.Name = "vehicleCB";
            this.vehicleCB.Size = new Size(204, 21);
            this.vehicleCB.TabIndex = 1;
            this.vehicleCB.SelectedIndexChanged += new EventHandler(this.vehicleCB_SelectedIndexChanged);

            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new Point(164, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(42, 13);
            this.label1.TabIndex = 47;
            this.label1.Text = "Vehicle";

            // copyButton
            this.copyButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.copyButton.Location = new Point(533, 39);
            this.copyButton.Name = "copyButton";
            this.copyButton.Size = new Size(127, 23);
            this.copyButton.TabIndex = 8;
            this.copyButton.Text = "Copy From...";
            this.copyButton.UseVisualStyleBackColor = true;
            this.copyButton.Click += new EventHandler(this.copyButton_Click);

            // codeTB
            this.codeTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.codeTB.Location = new Point(12, 341);
            this.codeTB.Name = "codeTB";
            this.codeTB.Size = new Size(100, 20);
            this.codeTB.TabIndex = 4;
            this.codeTB.Validating += new CancelEventHandler(this.codeTB_Validating);

            // descriptionTB
            this.descriptionTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.descriptionTB.Location = new Point(118, 341);
            this.descriptionTB.Name = "descriptionTB";
            this.descriptionTB.Size = new Size(404, 20);
            this.descriptionTB.TabIndex = 5;

            // addButton
            this.addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.addButton.Location = new Point(533, 339);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(127, 23);
            this.addButton.TabIndex = 6;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.addButton_Click);

            // label2
            this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(9, 325);
            this.label2.Name = "label2";
            this.label2.Size = new Size(32, 13);
            this.label2.TabIndex = 52;
            this.label2.Text = "Code";

            // label3
            this.label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(115, 325);
            this.label3.Name = "label3";
            this.label3.Size = new Size(60, 13);
            this.label3.TabIndex = 53;
            this.label3.Text = "Description";

            // filenameTB
            this.filenameTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.filenameTB.Location = new Point(12, 302);
            this.filenameTB.Name = "filenameTB";
            this.filenameTB.Size = new Size(510, 20);
            this.filenameTB.TabIndex = 3;
            this.filenameTB.Validating += new CancelEventHandler(this.filenameTB_Validating);

            // label4
            this.label4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 286);
            this.label4.Name = "label4";
            this.label4.Size = new Size(46, 13);
            this.label4.TabIndex = 55;
            this.label4.Text = "OBD-file";

            // importButton
            this.importButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.importButton.Location = new Point(533, 10);
            this.importButton.Name = "importButton";
            this.importButton.Size = new Size(127, 23);
            this.importButton.TabIndex = 7;
            this.importButton.Text = "Import...";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new EventHandler(this.importButton_Click);

            // openFileDialog1
            this.openFileDialog1.FileName = "openFileDialog1";

            // refreshButton
            this.refreshButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.refreshButton.Location = new Point(533, 126);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new Size(127, 23);
            this.refreshButton.TabIndex = 56;
            this.refreshButton.Text = "Refresh";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new EventHandler(this.refreshButton_Click);

            // ObdCodeManager
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(672, 373);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.importButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.filenameTB);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.descriptionTB);
            this.Controls.Add(this.codeTB);
            this.Controls.Add(this.copyButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.vehicleCB);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.codesDgv);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(680, 220);
            this.Name = "ObdCodeManager";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "OBD Codes";
            this.FormClosing += new FormClosingEventHandler(this.ObdCodeManager_FormClosing);
            ((ISupportInitialize)(this.codesDgv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
