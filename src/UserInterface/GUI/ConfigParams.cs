/*
 * A WinForms control that shows pass-through ioctl configuration parameters in a grid. For each
 * parameter it shows the value read from the connection and lets the user type a new decimal or
 * hex value. Call init once after construction: it stores the services, builds rows from the data
 * source and creates the cell styles. After that, refreshActiveConfigParams shows only the rows
 * that apply to the current protocol and rereads their values. applyConfigParameters sends each
 * non-empty new value from a visible row through IoctlSetParameter. CellValidating checks typed
 * values against each parameter's min and max.
 */
using System;
using System.Collections.Generic;

namespace UserInterface.GUI
{
    public class ConfigParams : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Owns toolTip1, so disposing the container in Dispose also releases the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView configDgv;
        /// <summary>
        /// Hidden column that stores the parameteritem object itself, not text; refreshConfigParams
        /// uses it to match existing rows to data source entries.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn configItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn configParam;
        private System.Windows.Forms.DataGridViewTextBoxColumn currentValue;
        /// <summary>
        /// The only column users can edit; an empty cell means the parameter is skipped by
        /// applyConfigParameters.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn configValue;
        private System.Windows.Forms.GroupBox configParamsGB;
        private System.Windows.Forms.ToolTip toolTip1;
        private SharedObjects.ILogging iLogging;
        private SharedObjects.Api.IPassThruConnection passThruConnection;
        private SharedObjects.Protocol.Protocols protocol;
        /// <summary>
        /// Both styles are created in init and stay null before it, so setCellStyle must not run
        /// until init has finished.
        /// </summary>
        private System.Windows.Forms.DataGridViewCellStyle disabledCellStyle;
        private System.Windows.Forms.DataGridViewCellStyle normalCellStyle;
        private SharedObjects.DataMgmt.IDataSource iDataSource;
        private SharedObjects.DataMgmt.IPreferences iPreferences;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.configDgv = new System.Windows.Forms.DataGridView();
            this.configItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.configParam = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.currentValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.configValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.configParamsGB = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.configDgv)).BeginInit();
            this.configParamsGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // configDgv
            // 
            this.configDgv.AllowUserToAddRows = false;
            this.configDgv.AllowUserToDeleteRows = false;
            this.configDgv.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.configDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.configDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.configItem,
            this.configParam,
            this.currentValue,
            this.configValue});
            this.configDgv.Location = new System.Drawing.Point(6, 19);
            this.configDgv.Name = "configDgv";
            this.configDgv.Size = new System.Drawing.Size(310, 270);
            this.configDgv.TabIndex = 55;
            this.configDgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.configDgv_CellValidating);
            // 
            // configItem
            // 
            this.configItem.HeaderText = "Item";
            this.configItem.Name = "configItem";
            this.configItem.Visible = false;
            // 
            // configParam
            // 
            this.configParam.HeaderText = "Parameter";
            this.configParam.Name = "configParam";
            this.configParam.ReadOnly = true;
            this.configParam.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.configParam.Width = 130;
            // 
            // currentValue
            // 
            this.currentValue.HeaderText = "Current Value";
            this.currentValue.Name = "currentValue";
            this.currentValue.ReadOnly = true;
            this.currentValue.Width = 60;
            // 
            // configValue
            // 
            this.configValue.HeaderText = "New Value";
            this.configValue.Name = "configValue";
            this.configValue.Width = 60;
            // 
            // configParamsGB
            // 
            this.configParamsGB.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.configParamsGB.Controls.Add(this.configDgv);
            this.configParamsGB.Location = new System.Drawing.Point(3, 3);
            this.configParamsGB.Name = "configParamsGB";
            this.configParamsGB.Size = new System.Drawing.Size(323, 295);
            this.configParamsGB.TabIndex = 57;
            this.configParamsGB.TabStop = false;
            this.configParamsGB.Text = "Ioctl Configuration Parameters";
            // 
            // ConfigParams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.configParamsGB);
            this.Name = "ConfigParams";
            this.Size = new System.Drawing.Size(330, 301);
            ((System.ComponentModel.ISupportInitialize)(this.configDgv)).EndInit();
            this.configParamsGB.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Forwards to the grid as a whole; refreshActiveConfigParams also sets ReadOnly on each
        /// row separately.
        /// </summary>
        public bool ReadOnly
        {
            get { return configDgv.ReadOnly; }
            set { configDgv.ReadOnly = value; }
        }

        /// <summary>
        /// Only the designer layout is built here; the data source and connection stay null until
        /// init is called.
        /// </summary>
        public ConfigParams()
        {
            iPreferences = null;
            this.InitializeComponent();
        }

        /// <summary>
        /// The order matters: the services must be stored before refreshConfigParams, which reads
        /// iDataSource and the connection. The styles are created afterwards, so
        /// refreshConfigParams itself never touches them.
        /// </summary>
        public void init(SharedObjects.ILogging iLogging,
            SharedObjects.DataMgmt.IPreferences iPreferences,
            SharedObjects.DataMgmt.IDataSource iDataSource,
            SharedObjects.Api.IPassThruConnection passThruConnection,
            SharedObjects.Protocol.Protocols protocol)
        {
            this.iLogging = iLogging;
            this.iPreferences = iPreferences;
            this.iDataSource = iDataSource;
            this.passThruConnection = passThruConnection;
            this.protocol = protocol;
            this.refreshConfigParams();
            this.setToolTips();

            // Cloning gives separate style objects, so changing BackColor on them does not change
            // the grid's own default style.
            normalCellStyle = configDgv.RowsDefaultCellStyle.Clone();
            disabledCellStyle = configDgv.RowsDefaultCellStyle.Clone();
            normalCellStyle.BackColor = System.Drawing.Color.White;
            disabledCellStyle.BackColor = System.Drawing.Color.LightGray;
            // Every row starts grey until refreshActiveConfigParams assigns a style to each row.
            configDgv.RowsDefaultCellStyle = disabledCellStyle;

            this.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        }

        /// <summary>
        /// For each data source item, scans every row and matches on the displayed name rather than
        /// on the stored item. Rows matching no item keep their previous visibility and style.
        /// </summary>
        public void refreshActiveConfigParams(bool editable)
        {
            foreach (SharedObjects.Misc.XmlClass.parameteritem item in iDataSource.parameters)
            {
                foreach (System.Windows.Forms.DataGridViewRow row in configDgv.Rows)
                {
                    System.Windows.Forms.DataGridViewCellCollection configCells = row.Cells;
                    if (configCells["configParam"].Value.Equals(item.name))
                    {
                        // A missing or empty protocols list means the parameter applies to every
                        // protocol.
                        if ((item.protocols == null) || (item.protocols.Length == 0))
                        {
                            setCellStyle(editable, row);
                            row.ReadOnly = !editable;
                            row.Visible = true;
                            configCells["currentValue"].Value = getParamValue(item);
                        }
                        else
                        {
                            // The row is hidden first and shown again only if the current protocol
                            // id is listed; for example, with protocols {3, 4} and protocol.id 4,
                            // the row becomes visible.
                            row.Visible = false;
                            foreach (int pId in item.protocols)
                            {
                                if (protocol.id == pId)
                                {
                                    setCellStyle(editable, row);
                                    row.ReadOnly = !editable;
                                    row.Visible = true;
                                    configCells["currentValue"].Value = getParamValue(item);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hidden rows are skipped, so parameters that do not apply to the current protocol are
        /// never sent.
        /// </summary>
        public void applyConfigParameters()
        {
            foreach (System.Windows.Forms.DataGridViewRow row in configDgv.Rows)
            {
                if (row.Visible)
                {
                    System.Windows.Forms.DataGridViewCellCollection configCells = row.Cells;
                    String name = (String)(configCells["configParam"].Value);
                    foreach (SharedObjects.Misc.XmlClass.parameteritem item in iDataSource.parameters)
                    {
                        if (item.name.Equals(name))
                        {
                            String value = (String)(configCells["configValue"].Value);
                            // Null or empty input leaves the device parameter unchanged.
                            if ((value != null) && (value.Length > 0))
                            {
                                int iValue = parseValue(value);
                                iLogging.appendText("IoctlSetParameter(" + item.id + ", 0x" + iValue.ToString("x2") + ").\r\n", SharedObjects.LogLevel.LOG_DEBUG);
                                SharedObjects.Api.PassThruConstants.resultCode result = passThruConnection.IoctlSetParameter(item.id, (uint)iValue);
                                String errorMsg = string.Empty;
                                // errTestConnection decides from the result code whether to go on
                                // and fills errorMsg for the log and the message box.
                                bool cont = iLogging.errTestConnection(passThruConnection, result, out errorMsg);
                                iLogging.appendText("IoctlSetParameter() status=" + result + ": " + errorMsg + ", cont=" + cont + ".\r\n", SharedObjects.LogLevel.LOG_DEBUG);
                                if (!cont)
                                {
                                    System.Windows.Forms.MessageBox.Show("IoctlSetParameter(" + item.id + ", 0x" + iValue.ToString("x2") + ")\r\n" + errorMsg, "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                    // Throwing stops the loop, so rows that were already processed
                                    // stay applied and later rows are never sent.
                                    throw new System.Exception("Can't connect.");
                                }
                            }
                            // Stops at the first item whose name matches, so any later items with
                            // the same name are ignored.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries decimal first, so "500" gives 500. Convert.ToInt32 rejects "0x1F", which then goes
        /// to Utils.hexParse. If both throw, -1 is returned, and CellValidating treats any negative
        /// result, such as from "-5", as invalid.
        /// </summary>
        private static int parseValue(string val)
        {
            int iValue = -1;
            try
            {
                iValue = System.Convert.ToInt32(val);
            }
            catch
            {
                try
                {
                    iValue = (int)SharedObjects.Misc.Utils.hexParse(val);
                }
                catch { }
            }
            return iValue;
        }

        /// <summary>
        /// The tooltip covers the whole grid, not single cells; it is set once from init.
        /// </summary>
        private void setToolTips()
        {
            toolTip1.SetToolTip(this.configDgv, "Additional configuration parameters to be used when connecting\r\n" +
                "Empty field means that the parameter will be ignored.\r\n" +
                "\r\nSome useful parameters:\r\n" +
                "DATA_RATE: 5 to 1000000\r\n" +
                "LOOPBACK: 0(Off) or 1(On)\r\n" +
                "NODE_ADDRESS: 0x00 to 0xFF for protocol J1850PWM\r\n" +
                "NETWORK_LINE: 0(Bus Normal) 1(Bus Plus) 2(Bus Minus)\r\n" +
                "PARITY: 0(No Parity) 1(Odd Parity) 2(Even Parity)\r\n" +
                "DATA_BITS: 0(8 bits) 1(7 bits)\r\n" +
                "\r\nFor full description of values see SAE J2534");
        }

        /// <summary>
        /// Every cell gets the same shared style instance, so changing one of the two style objects
        /// later recolours all rows that use it.
        /// </summary>
        private void setCellStyle(bool editable, System.Windows.Forms.DataGridViewRow configRow)
        {
            foreach (System.Windows.Forms.DataGridViewCell cell in configRow.Cells)
            {
                if (editable)
                {
                    cell.Style = normalCellStyle;
                }
                else
                {
                    cell.Style = disabledCellStyle;
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the item or the connection is null, or when
        /// IoctlGetParameter reports anything other than STATUS_NOERROR. Otherwise it returns the
        /// value as unsigned decimal text.
        /// </summary>
        private String getParamValue(SharedObjects.Misc.XmlClass.parameteritem item)
        {
            uint value = 0;
            String valueStr = String.Empty;
            if ((item != null) && (passThruConnection != null))
            {
                if (passThruConnection.IoctlGetParameter(item.id, out value) == SharedObjects.Api.PassThruConstants.resultCode.STATUS_NOERROR)
                {
                    valueStr = value.ToString();
                }
            }
            return valueStr;
        }

        /// <summary>
        /// Brings the grid in line with iDataSource.parameters. Rows whose stored item is gone are
        /// removed, the remaining rows get their name and current value refreshed, and items
        /// without a row are appended. The New Value cells of existing rows are left as they are.
        /// </summary>
        private void refreshConfigParams()
        {
            System.Windows.Forms.DataGridViewRowCollection configRows = configDgv.Rows;
            List<SharedObjects.Misc.XmlClass.parameteritem> knownParams = new List<SharedObjects.Misc.XmlClass.parameteritem>();

            int pClr = 0;
            int pAdd = 0;
            int pSht = 0;
            // Iterating backwards keeps RemoveAt from shifting the indices of rows not yet
            // visited.
            for (int i = configRows.Count - 1; i >= 0; i--)
            {
                System.Windows.Forms.DataGridViewRow configRow = configRows[i];
                System.Windows.Forms.DataGridViewCellCollection configCells = configRow.Cells;
                SharedObjects.Misc.XmlClass.parameteritem item = (SharedObjects.Misc.XmlClass.parameteritem)configCells["configItem"].Value;
                // Uses the list's Contains, so matching depends on how parameteritem compares for
                // equality.
                if (!iDataSource.parameters.Contains(item))
                {
                    configRows.RemoveAt(i);
                    ++pClr;
                    continue;
                }

                // Collects the items that already have rows, so the second loop adds only the new
                // ones.
                knownParams.Add(item);
                configCells["configParam"].Value = item.name;
                configCells["currentValue"].Value = getParamValue(item);
                ++pSht;
            }

            foreach (SharedObjects.Misc.XmlClass.parameteritem item in iDataSource.parameters)
            {
                // On the first call the grid is empty, so every item is appended here.
                if (!knownParams.Contains(item))
                {
                    String value = getParamValue(item);
                    int idx = configRows.Add();
                    System.Windows.Forms.DataGridViewRow configRow = configRows[idx];
                    System.Windows.Forms.DataGridViewCellCollection configCells = configRow.Cells;
                    configCells["configItem"].Value = item;
                    configCells["configParam"].Value = item.name;
                    configCells["currentValue"].Value = value;
                    // Two ISO15765 parameters are prefilled from preferences. blockSize goes into
                    // ISO15765_BS and frameSpacing into ISO15765_STMIN. They are therefore applied
                    // on connect unless the user clears them.
                    if (iPreferences != null)
                    {
                        switch (item.name)
                        {
                            case "ISO15765_BS":
                                configCells["configValue"].Value = iPreferences.blockSize.ToString();
                                break;

                            case "ISO15765_STMIN":
                                configCells["configValue"].Value = iPreferences.frameSpacing.ToString();
                                break;

                            default:
                                configCells["configValue"].Value = string.Empty;
                                break;
                        }
                    }
                    else
                    {
                        configCells["configValue"].Value = string.Empty;
                    }
                    ++pAdd;
                }
            }
        }

        /// <summary>
        /// Runs before an edit is committed; setting e.Cancel keeps the user in the cell until the
        /// value is fixed or cleared.
        /// </summary>
        private void configDgv_CellValidating(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e)
        {
            System.Windows.Forms.DataGridView dgv = (System.Windows.Forms.DataGridView)sender;
            // Validation is skipped while the grid is hidden, so no message boxes appear for a
            // control that cannot be seen.
            if (dgv.Visible)
            {
                int row = e.RowIndex;
                int column = e.ColumnIndex;
                System.Windows.Forms.DataGridViewTextBoxCell cell = dgv[column, row] as System.Windows.Forms.DataGridViewTextBoxCell;
                // Only the New Value column is checked; the other columns are read-only or hidden.
                if ((cell != null) && (column == configValue.Index))
                {
                    String inputVal = e.FormattedValue.ToString();
                    // An empty value is always accepted, because it means the parameter will be
                    // ignored.
                    if (inputVal.Length > 0)
                    {
                        int iValue = parseValue(inputVal);
                        if (iValue >= 0)
                        {
                            System.Windows.Forms.DataGridViewRowCollection configRows = dgv.Rows;
                            System.Windows.Forms.DataGridViewRow configRow = configRows[row];
                            System.Windows.Forms.DataGridViewCellCollection configCells = configRow.Cells;
                            String name = (String)(configCells["configParam"].Value);
                            // The range comes from the first item whose name matches the row. If
                            // no item matches, any non-negative value is accepted.
                            foreach (SharedObjects.Misc.XmlClass.parameteritem item in iDataSource.parameters)
                            {
                                if (item.name.Equals(name))
                                {
                                    // Example: with min 5 and max 1000000, typing "3" is rejected
                                    // here, "2000000" is rejected by the next check, and "0x10"
                                    // parses to 16 and is accepted.
                                    if (iValue < item.min)
                                    {
                                        System.Windows.Forms.MessageBox.Show("'" + inputVal + "' is less than permitted minimum of " + item.min, "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        e.Cancel = true;
                                        break;
                                    }
                                    if (iValue > item.max)
                                    {
                                        System.Windows.Forms.MessageBox.Show("'" + inputVal + "' is greater than permitted maximum of " + item.max, "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        e.Cancel = true;
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A negative result from parseValue covers both text that cannot be
                            // parsed and negative numbers.
                            System.Windows.Forms.MessageBox.Show("'" + inputVal + "' is invalid - cell must be a decimal (NNNN) or hex (0xNNNN) value or be empty.", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            e.Cancel = true;
                        }
                    }
                }
            }
        }
    }
}
