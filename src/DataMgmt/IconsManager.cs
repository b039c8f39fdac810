/*
 * Windows Forms editor for the icon list held by an IDataSource. The constructor scans the Icons
 * folder under dataFileDir for PNG files and fills the grid with the existing icon entries. Any
 * PNG that no entry references gets a new entry with a generated key and a description built from
 * its file name. Grid edits flow back into the shared icons list: the filename cell loads a
 * preview when validated, and each validated row is copied into the icon object stored in its
 * hidden iconItem cell. Edits, deletions and auto-added icons set the dirty flag, which the Save
 * button and a confirmed save on closing clear after calling saveIcons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using SharedObjects.Misc;
using SharedObjects.DataMgmt;

namespace DataMgmt
{
    /// <summary>
    /// Form to manage table from XML file 
    /// </summary>
    public partial class IconsManager : Form
    {
        /// <summary>
        /// Prefix for generated keys; a key is this prefix followed by a decimal counter, e.g.
        /// "_A6".
        /// </summary>
        private const string    KEY_BASE = "_A";

        /// <summary>
        /// Set by cell edits, row deletions and auto-added icons; cleared only after saveIcons;
        /// checked when the form closes.
        /// </summary>
        private bool            dirty    = false;
        private IDataSource     iDataSource;
        /// <summary>
        /// Joined directly to "Icons\" with no separator added, so it is expected to end with one.
        /// </summary>
        private string          dataFileDir;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iDataSource">object provides data sourcing methods</param>
        public IconsManager(IDataSource iDataSource, string dataFileDir)
        {
            this.iDataSource = iDataSource;
            this.dataFileDir = dataFileDir;

            // Must run before refreshIconList, which fills the grid this call creates.
            InitializeComponent();
            refreshIconList();
        }

        /// <summary>
        /// Add an item row to the form's DataGridView
        /// </summary>
        private void addItemRow(DataGridViewRowCollection rows, SharedObjects.Misc.XmlClass.icon item)
        {
            // Add(1) appends a single row and returns its index.
            int rowIndex = rows.Add(1);
            DataGridViewRow row = rows[rowIndex];
            DataGridViewCellCollection cells = row.Cells;
            // The hidden iconItem cell holds the icon object itself, so RowValidated and
            // UserDeletingRow can update or remove the matching list entry.
            cells["iconItem"].Value = item;
            cells["iconId"].Value = item.key;
            cells["fileName"].Value = item.file;
            cells["iconDescription"].Value = item.description;

            // If the image cannot be loaded, the row still shows its text but has no preview.
            try
            {
                string filename = item.file;
                setImage(cells, filename);
            } catch { }
        }

        /// <summary>
        /// Set cell's image icon (judging by filename) - center it and
        /// keep correct aspect ratio. Image is read from directory
        /// containing icon PNG files
        /// </summary>
        private void setImage(DataGridViewCellCollection dgvcc, string filename)
        {
            // Image.FromFile throws for a missing or unreadable file; both callers catch this.
            Image image = Image.FromFile((dataFileDir + @"Icons\" + filename).Replace('\\', System.IO.Path.DirectorySeparatorChar));

            // Fits the image inside a 90x50 box while keeping its shape. A 100x50 image gives
            // aspect 0.5, maxWidth 100 and maxHeight 45; 45 is not over 50, so the size is 90x45.
            // A 50x100 image gives aspect 2, maxWidth 25 and maxHeight 180; 180 is over 50, so the
            // size is 25x50.
            float aspect = (float)image.Height / (float)image.Width;
            float maxWidth = 50.0f / aspect;
            float maxHeight = 90.0f * aspect;
            if (maxHeight > 50.0f)
                 maxHeight = 50.0f; // too big - scale by width instead...
            else maxWidth = 90.0f;

            int sizeX = (int)maxWidth;
            int sizeY = (int)maxHeight;

            Bitmap bm = new Bitmap(sizeX, sizeY);

            using (Graphics gr = Graphics.FromImage(bm))
            {
                // Draws at offset 5,5 into an area 5 pixels smaller in each dimension, leaving a
                // margin at the top and left.
                gr.DrawImage(image, new Rectangle(5, 5, bm.Width - 5, bm.Height - 5));
            }
            // Disposing the source releases the lock Image.FromFile keeps on the file; the bitmap
            // copy stays in the cell.
            image.Dispose();

            dgvcc["iconImage"].Value = bm;
        }

        /// <summary>
        /// Refresh data grid view from XML file
        /// </summary>
        private void refreshIconList()
        {
            string[] files = Directory.GetFiles(dataFileDir + @"Icons\", "*.png");
            // Keyed by file name, so the unreferenced files left at the end are added in sorted
            // name order.
            SortedList<string, string> iconFiles = new SortedList<string, string>();
            string filename;

            foreach (string file in files)
            {
                filename = Path.GetFileName(file);
                iconFiles.Add(filename, file);
            }

            // build up grid with existing icons..
            int key = 1;
            DataGridViewRowCollection rows = iconsDataGridView.Rows;
            rows.Clear();

            foreach (SharedObjects.Misc.XmlClass.icon item in iDataSource.icons)
            {
                // The next generated key is one more than the highest numbered KEY_BASE key.
                // With keys "_A1" and "_A5", the first new icon gets "_A6".
                int n;
                if (item.key.StartsWith(KEY_BASE) && int.TryParse(item.key.Substring(KEY_BASE.Length), out n) && n >= key)
                    key = n + 1;

                // Files already referenced by an entry are dropped, so only unreferenced PNGs
                // remain to be added.
                if (iconFiles.ContainsKey(item.file))
                    iconFiles.Remove(item.file);

                addItemRow(rows, item);
            }

            // add new bespoke icons to grid and data set...
            int newIcons = 0;

            foreach (string newFile in iconFiles.Keys)
            {
                SharedObjects.Misc.XmlClass.icon icon = new SharedObjects.Misc.XmlClass.icon();
                // Description is the text before the first dot, e.g. "red_flag.png" gives "red
                // flag" and then "Red flag".
                int p = newFile.IndexOf('.');
                // Each new icon takes the next counter value, so after "_A5" the new icons get
                // "_A6", "_A7" and so on.
                icon.key = KEY_BASE + (key++);
                icon.file = newFile;

                string desc = newFile.Substring(0, p).Replace('_', ' ');
                desc = desc.Trim();

                // A trimmed name of one character or less skips capitalisation and uses the
                // untrimmed text.
                if (desc.Length > 1)
                {
                    string first = desc.Substring(0, 1).ToUpperInvariant();
                    icon.description = first + desc.Substring(1);

                }
                else
                    icon.description = newFile.Substring(0, p).Replace('_', ' ');

                iDataSource.icons.Add(icon);
                addItemRow(rows, icon);
                newIcons++;
            }

            // Auto-added icons are already in the data source but not yet saved, so the form is
            // marked dirty.
            if (newIcons > 0)
            {
                dirty = true;
                MessageBox.Show("New icons were added.", "Notice", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Editting a data cell, so flag the form as dirty
        /// </summary>
        private void iconsDataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            dirty = true;
        }

        /// <summary>
        /// validate cell during data entry
        /// </summary>
        private void iconsDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            DataGridViewRowCollection rows = grid.Rows;

            // Validation runs only while the grid is visible.
            if (grid.Visible)
            {
                int rowIndex = e.RowIndex;
                int colIndex = e.ColumnIndex;

                DataGridViewTextBoxCell cell =
                    grid[colIndex, rowIndex] as DataGridViewTextBoxCell;
                if (cell != null)
                {
                    // Index 3 is the fileName column, given the AddRange order iconItem, iconId,
                    // iconImage, fileName, iconDescription.
                    if (colIndex == 3) // filename
                    {
                        string filename = e.FormattedValue.ToString();
                        
                        // An empty filename skips the preview without a warning, and any earlier
                        // image stays in the cell.
                        if (filename.Length > 0)
                        try
                        {
                            setImage(rows[rowIndex].Cells, filename);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("'" + filename + "' is invalid - " +
                                            "cell must contain a valid file.\r\n" + ex.Message,
                                            "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // Cancelling keeps the user in the cell until a loadable file is
                            // entered or the edit is abandoned.
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Change has just been saved - validate row..
        /// </summary>
        private void iconsDataGridView_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;

            if (grid.Visible)
            {
                int rowIdx = e.RowIndex;
                DataGridViewRowCollection rows = grid.Rows;

                // refreshing grid will trigger cell validation - but
                // it will not have any access to grid data
                if (rowIdx < rows.Count)
                {
                    DataGridViewRow row = rows[rowIdx];
                    DataGridViewCellCollection cells = row.Cells;

                    // Rows lacking either an ID or a filename are not copied into the icons list.
                    if (cells["iconId"].Value != null    && 
                        cells["fileName"].Value != null  &&
                        cells["iconId"].Value.ToString().Length > 0 &&
                        cells["fileName"].Value.ToString().Length > 0)
                    {
                        SharedObjects.Misc.XmlClass.icon icon = (SharedObjects.Misc.XmlClass.icon)cells["iconItem"].Value;

                        // A null item means the user typed this row in; a new icon is added to the
                        // list and stored in the row, so later validations update the same object.
                        if (icon == null)
                        {
                            icon = new SharedObjects.Misc.XmlClass.icon();
                            iDataSource.icons.Add(icon);
                            cells["iconItem"].Value = icon;
                        }

                        icon.key = cells["iconId"].Value.ToString();
                        icon.file = cells["fileName"].Value.ToString();
                        icon.description = cells["iconDescription"].Value != null ?
                                            cells["iconDescription"].Value.ToString() : string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Check the user is really sure they want to delete this row..
        /// </summary>
        private void iconsDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DataGridViewRow row = e.Row;
            DataGridViewCellCollection cells = row.Cells;
            SharedObjects.Misc.XmlClass.icon icon = (SharedObjects.Misc.XmlClass.icon)cells["iconItem"].Value;

            // Rows with no icon object were never added to the list, so they are deleted without a
            // prompt or a list change.
            if (icon != null) 
            {
                string item = cells["iconId"].Value.ToString();

                // The default button is No, so pressing Enter keeps the row.
                if (MessageBox.Show("Do you want to delete '" + item + "'?", "Confirm",
                                     MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                     MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }

                // Icons DataGridView webuild from XML lits in memory... flag as dirty
                dirty = true;
                iDataSource.icons.Remove(icon);
            }
        }

        private void IconsManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dirty)
            {
                DialogResult result = 
                    MessageBox.Show("Do you want to save updated data?", "Confirm", 
                                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, 
                                     MessageBoxDefaultButton.Button1);

                // Cancel keeps the form open, Yes saves before closing, and No closes without
                // saving.
                switch (result)
                {
                    case DialogResult.Cancel: e.Cancel = true; break;
                    case DialogResult.Yes: iDataSource.saveIcons();      
                                           dirty = false; 
                                           break;
                    case DialogResult.No: break;
                }
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Saves whether or not anything has changed.
            iDataSource.saveIcons();
            dirty = false;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so unsaved changes still prompt for a save.
            Close();
        }
    }
}
