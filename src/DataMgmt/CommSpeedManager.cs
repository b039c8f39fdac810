/*
 * Edits the data source's list of communication speed entries in a grid. refreshData fills one row
 * per entry and keeps the entry object itself in the hidden speedItem cell. RowValidated writes a
 * row's contents back to that object, and creates and adds a new entry when the cell is empty.
 * UserDeletingRow removes an entry after the user confirms. The dirty flag is set when any cell
 * edit begins or a stored row is deleted, and saveCommspeeds is called only from the Save button
 * or the closing prompt.
 */
using System;
using System.Windows.Forms;
using SharedObjects.Misc;
using SharedObjects.DataMgmt;


namespace DataMgmt
{
    public partial class CommSpeedManager : Form
    {

        /// <summary>
        /// Set when any cell edit begins or a stored row is deleted, and cleared only after
        /// saveCommspeeds runs, so opening a cell without changing it still counts as a change.
        /// </summary>
        bool dirty;
        IDataSource iDataSource;

        public CommSpeedManager(IDataSource iDataSource)
        {
            this.iDataSource = iDataSource;
            InitializeComponent();
            // Must follow InitializeComponent, because the grid and its named columns are created
            // there.
            refreshData();
        }

        private void refreshData()
        {
            DataGridViewRowCollection rows = comspeedsDgv.Rows;
            // Clearing first keeps repeated calls from duplicating rows.
            rows.Clear();

            foreach (XmlClass.commspeed cs in iDataSource.commspeeds)
            {
                int ridx = rows.Add();
                DataGridViewRow dgvr = rows[ridx];
                DataGridViewCellCollection cells = dgvr.Cells;

                // Holding the entry instance lets the other handlers update or remove that same
                // object; a row the user adds has null here.
                cells["speedItem"].Value = cs;
                cells["speedName"].Value = cs.name;
                // Shown as text; RowValidated parses it back with Convert.ToUInt32.
                cells["speedValue"].Value = cs.bps.ToString();
                cells["commspeedDefaultval"].Value = cs.defaultval;
                cells["defaultJ1850"].Value = cs.defaultJ1850;
                cells["defaultISO9141"].Value = cs.defaultISO9141;
                cells["defaultISO15765"].Value = cs.defaultISO15765;
                cells["validJ1850"].Value = cs.validJ1850;
                cells["validISO9141"].Value = cs.validISO9141;
                cells["validISO15765"].Value = cs.validISO15765;
            }


        }

        private void comspeedsDgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

            DataGridView dgv = (DataGridView)sender;
            // Returns early while the grid is not visible.
            if (!dgv.Visible) // if it's not visible not going to be handling any other events
                return;


            int rowIndex = e.RowIndex;
            int columnIndex = e.ColumnIndex;
            DataGridViewCell cell = dgv[columnIndex, rowIndex];


            // only interested in textbox columns
            DataGridViewTextBoxCell tbCell = cell as DataGridViewTextBoxCell;
            if (tbCell != null)
            {
                // validate the values as they are leaving the cell
                // if it fails validation do:  e.Cancel = true;   to prevent the cell from loosing focus.
                string val = e.FormattedValue.ToString();

                // Index 2 is speedValue because of the designer's column order (speedItem,
                // speedName, speedValue), so reordering columns changes which column is checked.
                if (columnIndex == 2)  // cell is value column
                {

                    // Empty text is allowed here; RowValidated then skips the row instead of
                    // saving it.
                    if (val.Length > 0) // zero length etc is OK so skip
                    {
                        // check for validity..
                        try
                        {
                            // Throws on text that is not an unsigned 32-bit integer, so "9600"
                            // passes while "-5", "12a" or "4294967296" keep focus in the cell.
                            Convert.ToUInt32(val);
                        }
                        catch
                        {
                            MessageBox.Show("'" + val + "' is invalid - cell must contain a numeric value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // prevent it from leaving with invalid data...
                            e.Cancel = true;
                        }


                    }



                }

            }
        }

        private void comspeedsDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            // get rid of extra calls that we dont care about.. this gets called even if the grid was not visible
            if (!dgv.Visible)
                return;

            int rowIndex = e.RowIndex;

            // check that the row actually exists just in case..
            DataGridViewRowCollection rows = dgv.Rows;
            // Returns early when the index is past the last row.
            if (rowIndex >= rows.Count)
                return;

            DataGridViewRow item = rows[rowIndex];
            DataGridViewCellCollection cells = item.Cells;



            // A row with a blank name or speed is not written back, so a new row creates no entry
            // until both are filled.
            if ((cells["speedName"].Value != null) &&
                (cells["speedValue"].Value != null) &&
                cells["speedName"].Value.ToString().Trim().Length > 0 &&
                cells["speedValue"].Value.ToString().Trim().Length > 0)
            {


                // Null means the row was added in the grid; the new entry is stored in the cell so
                // later validations of the row update it instead of adding it again.
                XmlClass.commspeed cs = (XmlClass.commspeed)cells["speedItem"].Value;
                if (cs == null) //new row
                {
                    cs = new XmlClass.commspeed();
                    iDataSource.commspeeds.Add(cs);
                    cells["speedItem"].Value = cs;
                }


                cs.name = cells["speedName"].Value.ToString().Trim();
                cs.bps = Convert.ToUInt32(cells["speedValue"].Value.ToString());
                // Checkbox cells of a new row hold null until ticked, so null is read as false.
                cs.defaultval = cells["commspeedDefaultval"].Value != null ? (bool)cells["commspeedDefaultval"].Value : false;
                cs.defaultJ1850 = cells["defaultJ1850"].Value != null ? (bool)cells["defaultJ1850"].Value : false;
                cs.defaultISO9141 = cells["defaultISO9141"].Value != null ? (bool)cells["defaultISO9141"].Value : false;
                cs.defaultISO15765 = cells["defaultISO15765"].Value != null ? (bool)cells["defaultISO15765"].Value : false;
                cs.validJ1850 = cells["validJ1850"].Value != null ? (bool)cells["validJ1850"].Value : false;
                cs.validISO9141 = cells["validISO9141"].Value != null ? (bool)cells["validISO9141"].Value : false;
                cs.validISO15765 = cells["validISO15765"].Value != null ? (bool)cells["validISO15765"].Value : false;

            }

        }

        private void comspeedsDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow row = e.Row;
            DataGridViewCellCollection cells = row.Cells;

            XmlClass.commspeed cs = (XmlClass.commspeed)cells["speedItem"].Value;

            // A row with no stored entry was never validated, so it is dropped with no prompt and
            // nothing to remove.
            if (cs != null)
            {
                string itemName = cells["speedName"].Value.ToString();
                if (MessageBox.Show("Do you want to delete '" + itemName + "'?", "Confirm",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    // Cancelling keeps both the row and the entry and leaves dirty as it was.
                    e.Cancel = true;
                    return;
                }
                dirty = true;
                iDataSource.commspeeds.Remove(cs);
            }
        }


        private void comspeedsDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            dirty = true;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Clears dirty only after saveCommspeeds returns.
            iDataSource.saveCommspeeds();
            dirty = false;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CommSpeedManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dirty)
            {
                DialogResult res = MessageBox.Show("Do you want to save updated data?",
                                                   "Confirm",
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Question,
                                                    MessageBoxDefaultButton.Button1);
                switch (res)
                {
                    case DialogResult.Cancel:
                        // Cancel keeps the form open with its edits.
                        e.Cancel = true;
                        break;

                    // Closes without saving, though edits already applied to the data source's
                    // list objects stay in that list.
                    case DialogResult.No:
                        // do nothing whatever happens on exit
                        break;

                    case DialogResult.Yes:
                        iDataSource.saveCommspeeds();
                        dirty = false;
                        break;
                }
            }
        }
    }
}
