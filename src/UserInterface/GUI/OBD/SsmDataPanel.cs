/*
 * A WinForms panel that sends an SSM init request and lists the ECU's reply in a read-only grid.
 * Clicking the init button takes the first pid group with mode 0xaa, queues a request built from
 * its first PID and TxMsg.SSM_INIT, and sends it. handleSsmInitResponse can be called from another
 * thread; it re-invokes itself on the UI thread and only appends rows. Each row holds ECU address,
 * name, unit and value. The save button writes name, unit and value to a CSV file, the clear
 * button empties the grid, and resizing the grid shares the spare width between the name and value
 * columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.GUI.SSM;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;

namespace UserInterface.GUI.OBD
{
    public class SsmDataPanel : AbstractUserControl, ISsmPanel
    {
        #region callback --------------------------------------------

        /// <summary>
        /// Same signature as handleSsmInitResponse, so the call can be handed to Invoke and
        /// repeated on the UI thread.
        /// </summary>
        private delegate void handleSsmInitResponseFunc(uint srcAddress, uint ssmid, string romid, byte[] capBytes);
        
        /// <summary>
        /// Appends SSM-Id and Rom-Id rows and, when capBytes is not null, a count row plus eight
        /// bit rows per capability byte, lowest bit first. A null capBytes yields only the two id
        /// rows.
        /// </summary>
        public void handleSsmInitResponse(uint srcAddress, uint ssmid, string romid, byte[] capBytes)
        {
            // Off the UI thread the method runs itself again synchronously through Invoke with the
            // same arguments, and that second call takes the else branch.
            if (initRespDgv.InvokeRequired)
            {
                // A ThreadAbortException is rethrown. An ObjectDisposedException is swallowed, so
                // a reply that arrives after the panel is disposed is dropped. A parameter count
                // mismatch is shown in a message box.
                try
                {
                    handleSsmInitResponseFunc d = new handleSsmInitResponseFunc(handleSsmInitResponse);
                    Invoke(d, new object[] { srcAddress, ssmid, romid, capBytes });
                }
                catch (ThreadAbortException)
                { throw; }
                catch (System.Reflection.TargetParameterCountException e)
                { MessageBox.Show("Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);}
                catch (ObjectDisposedException)
                {}
            }
            else
            {
                DataGridViewRowCollection initRespDgvRows = initRespDgv.Rows;
                            
                // Six lowercase hex digits, padded with zeros: ssmid 0x123 shows as "0x000123".
                addRow(initRespDgvRows, srcAddress, "SSM-Id", string.Empty, "0x" + ssmid.ToString("x6"));
                addRow(initRespDgvRows, srcAddress, "Rom-Id", string.Empty, romid);
                        
                if (capBytes != null)
                {
                    addRow(initRespDgvRows, srcAddress, "Number of Capability Bytes", string.Empty, capBytes.Length.ToString());
                    for (int i = 0; i < capBytes.Length; i++)
                    {
                        int capByte = capBytes[i] & 0xff;
                        
                        for (int j = 0; j < 8; j++ )
                        {
                            string capName = Utils.getCapability(i, j);
                            // Bit j of the byte. For capByte 0x05, bits 0 and 2 give "True" and
                            // bits 1 and 3–7 give "False".
                            string capValue = ((capByte >> j) & 0x1) != 0 ? "True" : "False";
                            addRow(initRespDgvRows, srcAddress, "Capability [" + i + ":" + j + "] " + capName, "bit", capValue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one blank row and fills its cells by column name, so these names must match the
        /// Name values set in InitializeComponent. The address has at least two hex digits: 7
        /// becomes "0x07" and 0x7e0 becomes "0x7e0".
        /// </summary>
        private static void addRow(DataGridViewRowCollection dgvrc, uint srcAddress, string header, string unit, string value)
        {
            int row = dgvrc.Add(1);
            DataGridViewRow dgvr = dgvrc[row];
            DataGridViewCellCollection cells = dgvr.Cells;
            cells["ecuAddress"].Value = "0x" + srcAddress.ToString("x2");
            cells["valueName"].Value = header;
            cells["valueUnit"].Value = unit;
            cells["valueValue"].Value = value;
        }

        #endregion callback -----------------------------------------
        
        #region dispose / setVarData --------------------------------
        
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
                components.Dispose();
            
            base.Dispose(disposing);
        }

        #endregion dispose / setVarData -----------------------------

        #region constructor, Windows Form Designer generated code ---
        
        private IContainer components;

        private DataGridView initRespDgv;
        private Button saveButton;
        private Button clearButton;
        private Button ssmInitButton;
        private SaveFileDialog saveFileDialog1;
        private DataGridViewTextBoxColumn ecuAddress;
        private DataGridViewTextBoxColumn valueName;
        private DataGridViewTextBoxColumn valueUnit;
        private DataGridViewTextBoxColumn valueValue;
        
        /// <summary>
        /// Designer layout. It also hooks the grid's SizeChanged handler, so the column widths
        /// follow resizing.
        /// </summary>
        private void InitializeComponent()
        {
            initRespDgv = new DataGridView();
            saveButton = new Button();
            clearButton = new Button();
            ssmInitButton = new Button();
            saveFileDialog1 = new SaveFileDialog();
            ecuAddress = new DataGridViewTextBoxColumn();
            valueName = new DataGridViewTextBoxColumn();
            valueUnit = new DataGridViewTextBoxColumn();
            valueValue = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)initRespDgv).BeginInit();
            SuspendLayout();
            // 
            // initRespDgv
            // 
            initRespDgv.AllowUserToAddRows = false;
            initRespDgv.AllowUserToDeleteRows = false;
            initRespDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            initRespDgv.ColumnHeadersHeightSizeMode =
                DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            initRespDgv.Columns.AddRange(new DataGridViewColumn[] { ecuAddress, valueName, valueUnit, valueValue });
            initRespDgv.Location = new Point(3, 32);
            initRespDgv.Name = "initRespDgv";
            initRespDgv.ReadOnly = true;
            initRespDgv.Size = new Size(568, 356);
            initRespDgv.TabIndex = 1;
            initRespDgv.SizeChanged += new EventHandler(initRespDgv_SizeChanged);
            // 
            // saveButton
            // 
            saveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            saveButton.Location = new Point(349, 3);
            saveButton.Name = "saveButton";
            saveButton.Size = new Size(108, 23);
            saveButton.TabIndex = 13;
            saveButton.Text = "Save...";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += new EventHandler(saveButton_Click);
            // 
            // clearButton
            // 
            clearButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            clearButton.Location = new Point(463, 3);
            clearButton.Name = "clearButton";
            clearButton.Size = new Size(108, 23);
            clearButton.TabIndex = 12;
            clearButton.Text = "Clear";
            clearButton.UseVisualStyleBackColor = true;
            clearButton.Click += new EventHandler(clearButton_Click);
            // 
            // ssmInitButton
            // 
            ssmInitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ssmInitButton.Location = new Point(235, 3);
            ssmInitButton.Name = "ssmInitButton";
            ssmInitButton.Size = new Size(108, 23);
            ssmInitButton.TabIndex = 11;
            ssmInitButton.Text = "SSM Init";
            ssmInitButton.UseVisualStyleBackColor = true;
            ssmInitButton.Click += new EventHandler(ssmInitButton_Click);
            // 
            // ecuAddress
            // 
            ecuAddress.HeaderText = "ECU";
            ecuAddress.Name = "ecuAddress";
            ecuAddress.ReadOnly = true;
            ecuAddress.Width = 80;
            // 
            // valueName
            // 
            valueName.HeaderText = "Name";
            valueName.Name = "valueName";
            valueName.ReadOnly = true;
            valueName.Width = 200;
            // 
            // valueUnit
            // 
            valueUnit.HeaderText = "Unit";
            valueUnit.Name = "valueUnit";
            valueUnit.ReadOnly = true;
            valueUnit.Width = 40;
            // 
            // valueValue
            // 
            valueValue.HeaderText = "Value";
            valueValue.Name = "valueValue";
            valueValue.ReadOnly = true;
            valueValue.Width = 200;
            // 
            // SsmDataPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(saveButton);
            Controls.Add(clearButton);
            Controls.Add(ssmInitButton);
            Controls.Add(initRespDgv);
            Name = "SsmDataPanel";
            Size = new Size(574, 391);
            ((ISupportInitialize)initRespDgv).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// pidgroups are read from the data source. Requests go out through the messaging service.
        /// </summary>
        private readonly IDataSource iDataSource;
        private readonly IMessaging iMessaging;

        public SsmDataPanel(ILogging iLogging, IDataSource iDataSource, IMessaging iMessaging, vehicle vehicle, IApplicationTree applicationTree)
            : base(iLogging, vehicle, applicationTree)
        {
            this.iDataSource = iDataSource;
            this.iMessaging = iMessaging;

            // The grid exists only after InitializeComponent, so cols is assigned afterwards.
            // Until then, initRespDgv_SizeChanged skips its work.
            InitializeComponent();
            cols = initRespDgv.Columns;
            
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void ssmInitButton_Click(object sender, EventArgs e)
        {
            pidgroup pg = null;
            // Takes the first group with mode 0xaa and ignores any later ones.
            foreach (pidgroup p in iDataSource.pidgroups)
            {
                if (p.mode_int == 0xaa)
                {
                    pg = p;
                    break;
                }
            }
            if (pg != null)
            {
                if (pg.pids.Count > 0)
                {
                    // Built from the first byte of TxMsg.SSM_INIT and the group's first PID, then
                    // queued and sent at once.
                    IRequestData rd = new SharedObjects.Misc.Objects.RequestData(null, TxMsg.SSM_INIT[0], pg.pids[0], new TxMsg(TxMsg.SSM_INIT));
                    iMessaging.queueMsg(rd);
                    iMessaging.sendMsg();
                }
                else
                {
                    MessageBox.Show(
                        "Pid Group [" + pg.id + "] - '" + pg.name + "' does not declare any PID." +
                        "\r\nAt least one placeholder PID needed.",
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show("No PID group defined for mode 0xaa", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Column collection cached from initRespDgv after InitializeComponent; null before that.
        /// </summary>
        private DataGridViewColumnCollection cols;

        private void initRespDgv_SizeChanged(object sender, EventArgs e)
        {
            if (initRespDgv != null && cols != null)
            {
                Size s = initRespDgv.Size;
                int width = s.Width;

                // Example: width 568 leaves 468, so w = 234 and v = 234.
                width = width - 100; // 40 units,  80 ECU, 200 name, 200 value
                int w = width / 2;
                // v takes the remainder so an odd width is not lost: 201 gives w = 100 and v =
                // 101.
                int v = width - w;

                // Each column is at least 100 wide. For width 200, the remainder 100 splits into
                // 50 and 50, and both are raised to 100.
                w = (w < 100 ? 100 : w);
                v = (v < 100 ? 100 : v);

                cols["valueName"].Width = w;
                cols["valueValue"].Width = v;
            }
        }
        private void saveButton_Click(object sender, EventArgs e)
        {
            // The dialog is reset before each use so an earlier file name or filter is not carried
            // over.
            saveFileDialog1.FileName = string.Empty;
            saveFileDialog1.DefaultExt = ".csv";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.Filter = "Excel CSV Format|*.csv";

            DialogResult result = saveFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                Stream outputStream = null;
                StreamWriter sw = null;

                try
                {
                    outputStream = (FileStream)saveFileDialog1.OpenFile();
                    sw = new StreamWriter(outputStream, Utils.iso_8859_1);

                    // The field separator is ',' when the current culture's decimal separator is
                    // '.', and ';' otherwise, so numbers with decimal commas don't split fields.
                    string nfs = ";";
                    if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                    { nfs = ","; }
                    
                    DataGridViewRowCollection initRespDgvRows = initRespDgv.Rows;
                    // The header and rows hold only name, unit and value; the ECU address column
                    // is not exported.
                    sw.WriteLine("\"Name\"" + nfs + "\"Unit\"" + nfs + "\"Value\"");
                    
                    foreach (DataGridViewRow dgvr in initRespDgvRows)
                    {
                        DataGridViewCellCollection cells = dgvr.Cells;

                        // A row with any null cell among the three exported ones is skipped.
                        if (cells["valueName"].Value == null)
                            continue;
                        if (cells["valueUnit"].Value == null)
                            continue;
                        if (cells["valueValue"].Value == null)
                            continue;

                        sw.Write("\"");
                        sw.Write(cells["valueName"].Value.ToString());
                        sw.Write("\"" + nfs + "\"");
                        sw.Write(cells["valueUnit"].Value.ToString());
                        sw.Write("\"" + nfs);

                        string s = cells["valueValue"].Value.ToString();

                        try
                        {
                            // Values that parse as numbers under the current culture are written
                            // unquoted so they read as numbers. For example, "12" is written bare,
                            // while "True" and "0x000123" fail to parse and are quoted.
                            Convert.ToDouble(s); 
                            sw.Write(s); //double or integer value, represented as a non-text format in the csv file.
                        }
                        catch
                        {
                            sw.Write("\"");
                            sw.Write(s);
                            sw.Write("\"");
                        }
                        sw.WriteLine();
                    }
                }
                finally
                {
                    // The writer is closed first to flush buffered text. Each close has its own
                    // try, so a failure in one is swallowed and the other still runs.
                    if (sw != null)
                    {
                        try { sw.Close(); }
                        catch { }
                    }

                    if (outputStream != null)
                    {
                        try { outputStream.Close(); }
                        catch { }
                    }
                }
            }
        }
        
        private void clearButton_Click(object sender, EventArgs e)
        {
            DataGridViewRowCollection initRespDgvRows = initRespDgv.Rows;
            // Removes all rows. Because the response handler only appends, rows from repeated init
            // replies pile up until cleared.
            initRespDgvRows.Clear();
        }
        #endregion constructor, Windows Form Designer generated code -
    }
}
