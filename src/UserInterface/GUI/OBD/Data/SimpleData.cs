/*
 * Shows read-only OBD values in a four-column grid (PID, description, unit, data) inside a titled
 * group box, and lets them be exported for printing or saved to a text file. Rows come in through
 * add, which can be called from any thread because it re-enters itself on the grid's UI thread
 * before touching rows. The control grows by one row height per added row until it reaches about
 * 445 pixels. addPrintControls copies the rows into fresh SimpleData controls of at most 67 rows
 * each. saveData writes the description, unit and data columns as separator-delimited lines. The
 * grid's SizeChanged handler shares out the leftover width between the description and data
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SharedObjects.Protocol.OBD;
using SharedObjects;
using SharedObjects.GUI.OBD;
using System.Reflection;
using System.IO;
using SharedObjects.Misc;
using System.Drawing.Printing;
using System.Drawing;
using System.Threading;
using System.Globalization;

namespace UserInterface.GUI.OBD.Data
{
    public partial class SimpleData : UserControl, ISimpleData
    {
        private ILogging iLogging;
        private DataGridViewColumnCollection cols;

        public DataGridView simpleDataDgv
        {
            get { return this.simpleDataDgv1; }
        }
       
        /// <summary>
        /// The logger is kept so that add can report ignored calls, and so that print copies made
        /// by addPrintControls can pass it on.
        /// </summary>
        public SimpleData(ILogging iLogging, string boxTitle) {
            this.iLogging = iLogging;
            InitializeComponent();
            cols = this.simpleDataDgv1.Columns;
            this.groupBox1.Text = boxTitle;
        }
        public void clearTable()
        {
            this.simpleDataDgv1.Rows.Clear();
       }
        /// <summary>
        /// Add all data in this Simple data view to 'printControls'
        /// </summary>
        /// <param name="printControls"></param>
        public void addPrintControls(IList<Control> printControls)
        {
            // A null list is ignored. An empty grid adds nothing, because rows stays 0.
            if (printControls != null)
            {
                SimpleData newSimpleData = new SimpleData(this.iLogging, string.Empty);
                DataGridView newSimpleDataDgv = newSimpleData.simpleDataDgv1;
                int rows = 0;
                foreach (DataGridViewRow oldRow in this.simpleDataDgv1.Rows)
                {
                    // The check runs before each row is added, so every print control holds 67
                    // rows. The 68th source row sees rows == 67 and flushes the first control. It
                    // then becomes row 1 of the next one, and that control takes 66 more.
                    if (rows++ > 66)
                    {
                        rows = 1;
                        printControls.Add(newSimpleData);
                        newSimpleData = new SimpleData(this.iLogging, string.Empty);
                        newSimpleDataDgv = newSimpleData.simpleDataDgv1;
                    }
                    int rowIdx = newSimpleDataDgv.Rows.Add(1);
                    DataGridViewRow newRow = newSimpleDataDgv.Rows[rowIdx];
                    DataGridViewCellCollection newCells = newRow.Cells;
                    // Each copy starts at the designer height and grows by one row height per
                    // copied row, so the whole block is visible when printed.
                    newSimpleData.Height += newRow.Height;
                    foreach (DataGridViewCell oldCell in oldRow.Cells)
                    {
                        // Cells are matched by column index, which works because both grids come
                        // from the same InitializeComponent layout.
                        newCells[oldCell.ColumnIndex].Value = oldCell.Value;
                    }
                }
                if (rows > 0)
                {
                    printControls.Add(newSimpleData);
                }
            }
        }
        private delegate void addFunc(IPresentationData presentationData);
        public void add(IPresentationData presentationData)
        {
            if (presentationData != null)
            {
                // Calls from a worker thread are marshalled onto the grid's UI thread by invoking
                // this same method there.
                if (this.simpleDataDgv1.InvokeRequired)
                {
                    try
                    {
                        this.simpleDataDgv1.Invoke(new addFunc(this.add), new object[] { presentationData });
                    }
                    catch (ThreadAbortException) { /* Expected on "Stop" */ throw; }
                    catch (TargetParameterCountException x)
                    {
                        MessageBox.Show("Exception: " + x.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (ObjectDisposedException) { /* Expected on "Stop" */ ; }
                }
                else if (this.simpleDataDgv1.ColumnCount > 0)
                {
                    DataGridViewRowCollection rows = this.simpleDataDgv1.Rows;
                    int rowIdx = rows.Add(1);
                    DataGridViewRow row = rows[rowIdx];
                    DataGridViewCellCollection cells = row.Cells;
                    // Formats the PID as at least two uppercase hex digits, e.g. pid 12 becomes
                    // "0x0C".
                    cells["col_pid"].Value = "0x" + presentationData.pid.ToString("X2");
                    cells["description"].Value = presentationData.label;
                    cells["unit"].Value = presentationData.unit;
                    cells["data"].Value = presentationData.valueStr;
                    if (presentationData.naFlag)
                    {  // This one was not available from the ECU - highlight it
                        cells["data"].Style.BackColor = Color.LightGoldenrodYellow;
                    }
                    // The check comes before growing, so the final height can pass 445 by one row.
                    // After that, new rows no longer enlarge the control.
                    if (this.Height < 445)
                    {
                        this.Height += row.Height;
                        this.simpleDataDgv1.Height += row.Height;
                    }
                }
                else
                {
                    this.iLogging.appendText("this.simpleDataDgv.ColumnCount=" + this.simpleDataDgv1.ColumnCount +
                        ", this.simpleDataDgv.CanFocus=" + this.simpleDataDgv1.CanFocus + "\r\n");
                }
            }
            else
            {
                this.iLogging.appendText("presentationData was 'null' - nothing to do.\r\n");
            }
        }

        public void saveData(String fileName)
        {
            try
            {
                // CreateNew makes opening fail if the file already exists. That exception, like
                // any write error, ends up in the message box below.
                using (FileStream fos = new FileStream(fileName, FileMode.CreateNew))
                {
                    using (StreamWriter sw = new StreamWriter(fos, Utils.iso_8859_1))
                    {
                        // write header
                        String separator = ";";
                        // A comma is used as the separator only when the culture's decimal
                        // separator is a period. Otherwise a semicolon is used, so decimal commas
                        // in values cannot split fields.
                        if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                        {
                            separator = ",";
                        }
                        sw.WriteLine("\"Name\"" + separator + "\"Unit\"" + separator + "\"Value\"");
                        DataGridViewRowCollection rows = this.simpleDataDgv1.Rows;
                        foreach (DataGridViewRow row in rows)
                        {
                            DataGridViewCellCollection cells = row.Cells;
                            // Rows with an empty description, unit or data cell are left out of
                            // the file, and the PID column is never written.
                            if (cells["description"].Value != null &&
                                cells["unit"].Value != null &&
                                cells["data"].Value != null)
                            {
                                String name = (String)cells["description"].Value;
                                sw.Write("\"");
                                sw.Write(name);
                                sw.Write("\"" + separator + "\"");
                                String unit = (String)cells["unit"].Value;
                                sw.Write(unit);
                                sw.Write("\"" + separator);
                                String data = cells["data"].Value.ToString();
                                try
                                {
                                    // Values that parse as a number under the current culture are
                                    // written bare, and anything else is quoted. For example, 12.5
                                    // stays bare and "N/A" gets quotes.
                                    Convert.ToDouble(data);
                                    sw.Write(data);
                                }
                                catch
                                {
                                    sw.Write("\"");
                                    sw.Write(data);
                                    sw.Write("\"");
                                }

                                sw.WriteLine();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open file '" + fileName + "'\r\n\r\n" + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the control's own Width.
        /// </summary>
        int ISimpleData.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        private void simpleDataDgv_SizeChanged(object sender, EventArgs e)
        {
            if (this.simpleDataDgv1 != null)
            {
                Size gridSize = this.simpleDataDgv1.Size;
                int width = gridSize.Width;
                // Takes a fixed 159 pixels off the grid width. Two parts in 1.3 go to description
                // and the rest to data, each at least 100. For a 660-pixel grid: 501 is left,
                // description gets 385 and data gets 116. For a 300-pixel grid: 141 is left,
                // giving 108 and 33, so data is raised to 100.
                width -= 159;
                int descriptionWidth = (int)(width / 1.3);
                int dataWidth = width - descriptionWidth;
                descriptionWidth = descriptionWidth < 100 ? 100 : descriptionWidth;
                dataWidth = dataWidth < 100 ? 100 : dataWidth;
                // The grid's own collection: under Mono the grid is resized during
                // InitializeComponent, before the constructor sets cols.
                DataGridViewColumnCollection cols = this.simpleDataDgv1.Columns;
                cols["description"].Width = descriptionWidth;
                cols["data"].Width = dataWidth;
            }
        }
    }
}
