/*
 * Lets the user edit a three-level data model in place: PID groups from iDataSource.pidgroups, the
 * PID list of the selected group, and the sensor fields of the selected PID. Entering a group row
 * fills the PID grid, and entering a PID row fills the sensor grid. Each grid row keeps its model
 * object in a hidden "Item" cell, and RowValidated copies the cells back into that object, or
 * creates a new object, attaches it to the parent and stores it in the cell. Child grids are kept
 * read-only until the parent row has a model object. Edits, deletes and renumbering set dirty;
 * Save and closing both go through savePidgroups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Misc;
using SharedObjects.DataMgmt;

namespace DataMgmt
{
    public partial class PidGroupManager : System.Windows.Forms.Form
    {
		/// <summary>
		/// These are the only two entries of the Plot combo column. NO_PLOT has a leading space,
		/// which refreshSensorTable's StartsWith(" ") test reads as "no plot".
		/// </summary>
		private const string NO_PLOT = " No ";
		private const string DO_PLOT = "Yes";

		/// <summary>
		/// Set when any cell edit begins, when a model row is deleted, or when renumbering assigns
		/// ids. Cleared only by a save, and checked in FormClosing to decide whether to prompt.
		/// </summary>
		private bool dirty;

		/// <summary>
		/// The grids edit the objects in this source's pidgroups and units lists directly; nothing
		/// is copied, so changes stay in memory until savePidgroups is called.
		/// </summary>
		IDataSource iDataSource;
		SharedObjects.ILogging iLogging;

        /// <summary>
        /// InitializeComponent has to run first because initUnits, initPlotColors and refreshData
        /// all fill columns and grids that it creates.
        /// </summary>
        public PidGroupManager(SharedObjects.ILogging  iLogging,SharedObjects.DataMgmt.IPreferences iPreferences, SharedObjects.DataMgmt.IDataSource iDataSource) 
        {
			this.iLogging = iLogging;
            this.iDataSource = iDataSource;
            InitializeComponent();
			initUnits();
			initPlotColors();
            // With no preferences the Refresh combo gets no items at all.
            if(iPreferences != null)
            {
                foreach (string val in iPreferences.refreshIntervals)
                {
                    col_refresh.Items.Add(val);
                }
            }
            col_refresh.DropDownWidth = 120;
			// Only the group grid is filled here; the PID and sensor grids stay empty until a
			// group row is entered.
			refreshData();

			// For 'controlbit' sensors these four numeric columns carry field-matching data
			// instead of scaling and presentation values.
			sensorScaleoffset.ToolTipText = "For 'controlbit' this is the Offset value of the matched field.";
			sensorScalefactor.ToolTipText = "For 'controlbit' this is the Byte Count value of the matched field.";
			sensorPresentation_min.ToolTipText = "For 'controlbit' this is the start bit number for the matched field.\r\nSet to zero for blank fields.";
			sensorPresentation_max.ToolTipText = "For 'controlbit' this is the end bit number for the matched field.\r\nSet to zero for blank fields.";
		}

		/// <summary>
		/// Rebuilds the group grid with one row per entry of iDataSource.pidgroups, in list order.
		/// The group object itself goes into the hidden pidGroupItem cell so that later handlers
		/// update that same object. Group ids of loaded rows are read-only; a row the user adds
		/// keeps an editable id.
		/// </summary>
		private void refreshData()
		{
			pidGroupDgv.Rows.Clear();
			DataGridViewRowCollection rows = pidGroupDgv.Rows;

			foreach (pidgroup pidgroup in iDataSource.pidgroups)
			{
				int ix = rows.Add(1);
				DataGridViewRow row = rows[ix];
				DataGridViewCellCollection cells = row.Cells;

				cells["pidGroupItem"].Value = pidgroup;

				cells["groupId"].Value = pidgroup.id;
				cells["groupId"].ReadOnly = true;
				cells["groupName"].Value = pidgroup.name;
				cells["pidgroupHasMap"].Value = pidgroup.hasMap;
				// Mode is shown as lowercase hex with at least two digits, e.g. 3 becomes "0x03"
				// and 0x1a0 stays "0x1a0"; RowValidated parses it back with Utils.hexParse.
				cells["pidgroupMode"].Value = string.Format("0x{0:x2}",pidgroup.mode_int);

			}
		}

		private void initPlotColors()
		{
			sensorPlotColor.Items.Add(NO_PLOT);
			sensorPlotColor.Items.Add(DO_PLOT);
			
		}

		private void initUnits()
		{
            // Clearing first means a repeated call does not list any unit twice.
            sensorUnits.Items.Clear();
			foreach (unititem unit in iDataSource.units)
			{
				sensorUnits.Items.Add(unit.name);
			}
		}

		/// <summary>
		/// Empties and locks both child grids, then refills the PID grid from the entered group's
		/// pids. A row without a group object, such as a new row, leaves the PID grid empty and
		/// read-only, so no PIDs can be added under a group that has not been validated yet.
		/// </summary>
		private void pidGroupDgv_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			pidListDgv.Enabled = true;
			sensorDataDgv.Enabled = true;

			pidListDgv.ReadOnly = true;
			sensorDataDgv.ReadOnly = true;

			pidListDgv.Rows.Clear();
			sensorDataDgv.Rows.Clear();

			DataGridView dgv = (DataGridView)sender;
			int ix = e.RowIndex;
			DataGridViewRowCollection rows = dgv.Rows;

			if (ix < rows.Count)
			{
				DataGridViewRow row = rows[ix];
				DataGridViewCellCollection cells = row.Cells;

				pidgroup pidgroupItem = (pidgroup)cells["pidGroupItem"].Value;

				if (pidgroupItem != null)
				{
					pidgroup pidgroupRow = (pidgroup)cells["pidGroupItem"].Value;

					IList<pidgroup.pidlist> pidList = pidgroupRow.pids;

					DataGridViewRowCollection pidListRows = pidListDgv.Rows;

					foreach (pidgroup.pidlist pid in pidList)
					{
						int pidIx = pidListRows.Add(1);
						DataGridViewRow pidListRow = pidListRows[pidIx];
						DataGridViewCellCollection pidCells = pidListRow.Cells;

						// A byte count of 0 is raised to 1 in the model itself, so just entering a
						// group can change loaded data.
						if (pid.pid_bytes < 1)
						{
							pid.pid_bytes = 1;
						}

						pidCells["pidItem"].Value = pid;

						// E.g. pid_int 12 is shown as "0x0c".
						pidCells["pid"].Value = string.Format("0x{0:x2}",pid.pid_int);
						pidCells["pid_bytes"].Value = (uint)(pid.pid_bytes > 1 ? pid.pid_bytes : 1);
						pidCells["col_pid_name"].Value = pid.name;
						pidCells["canPlot"].Value = pid.canPlot;
						pidCells["plotHeight"].Value = pid.plotHeight.ToString();
						pidCells["pidIsMap"].Value = pid.pidIsMap;
						// A missing refresh value is shown as "1:1", the same default that
						// pidListDgv_RowValidated writes back.
						pidCells["col_refresh"].Value = pid.refresh != null ? pid.refresh : "1:1";
                        
					}

					// Shows the sensors of the first PID row right away. If the group has no PIDs,
					// row 0 is the grid's new row; its pid cell is null, so the sensor grid stays
					// empty and locked.
					refreshSensorTable(pidListDgv, 0, ix);
					
					pidListDgv.ReadOnly = false;
				}
			}


		}

		/// <summary>
		/// Column 0 (group id) must parse as an unsigned decimal, though it may be left empty.
		/// Column 4 (mode) must be accepted by Utils.hexParse, with no exemption for empty text.
		/// Setting e.Cancel keeps the focus in the cell until the value is corrected.
		/// </summary>
		private void pidGroupDgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;

			// Validation runs only while the grid is visible.
			if (dgv.Visible)
			{
				int rowIx = e.RowIndex;
				int colIx = e.ColumnIndex;

				DataGridViewTextBoxCell c = dgv[colIx, rowIx] as DataGridViewTextBoxCell;


				if (c != null)
				{// This validator only applies to textbox cells.

					if (colIx == 0)
					{
						string val = e.FormattedValue.ToString();
						if (val.Length > 0)
						{
							try
							{
								// Only the parse matters: "12" passes, while "-1" and "abc" throw
								// and are rejected.
								uint n = Convert.ToUInt32(val);
							}
							catch
							{
								MessageBox.Show("'" + val + "' is invalid - cell must contain a numeric value", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

								e.Cancel = true;
							}
						}

					}

					if (colIx == 4)
					{
						string val = e.FormattedValue.ToString();
						try
						{
							uint n = Utils.hexParse(val);
						}
						catch
						{
							MessageBox.Show("'" + val + "' is invalid - cell must contain a hex value (0xNN).", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

							e.Cancel = true;
						}
					}

				}
			}
		}

		/// <summary>
		/// Locks both child grids and writes the row back only when id and name are both non-empty.
		/// The first time a new row validates, a pidgroup with an empty pids list is appended to
		/// iDataSource.pidgroups and stored in the row. Later validations find it there and update
		/// it rather than adding it again.
		/// </summary>
		private void pidGroupDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
		{
			pidListDgv.ReadOnly = true;
			sensorDataDgv.ReadOnly = true;

			DataGridView dgv = (DataGridView)sender;
			if (dgv.Visible)
			{
				int rowIx = e.RowIndex;

				DataGridViewRowCollection rows = dgv.Rows;
				if (rowIx < rows.Count)
				{
					DataGridViewRow row = rows[rowIx];
					DataGridViewCellCollection cells = row.Cells;

					if (cells["groupId"].Value != null && cells["groupName"].Value != null
						&& cells["groupId"].Value.ToString().Length > 0
						&& cells["groupName"].Value.ToString().Length > 0
						)
					{ // Only update on complete data.

						pidgroup pidgroupRow = (pidgroup)cells["pidGroupItem"].Value;

						if (pidgroupRow == null)
						{
							pidgroupRow = new pidgroup();
							pidgroupRow.pids = new List<pidgroup.pidlist>();
							iDataSource.pidgroups.Add(pidgroupRow);

							cells["pidGroupItem"].Value = pidgroupRow;
						}

                        pidgroupRow.name = (string)cells["groupName"].Value;
                        // Column 0 validation has already limited the id to an unsigned decimal,
                        // so this conversion does not see arbitrary text.
                        pidgroupRow.id = Convert.ToInt32(cells["groupId"].Value.ToString());
                        pidgroupRow.hasMap = cells["pidgroupHasMap"].Value != null ? (bool)cells["pidgroupHasMap"].Value : false;
                        try {
                            // Any exception while parsing the mode, including for a cell that was
                            // never typed into, stores mode 0.
                            pidgroupRow.mode_int = Utils.hexParse((string)cells["pidgroupMode"].Value);
                        }
                        catch { pidgroupRow.mode_int = 0; }

						// The PID grid is unlocked only once the group row is complete and has a
						// model object.
						pidListDgv.ReadOnly = false;
					}
				}
			}

		}

		/// <summary>
		/// Rows with a model object ask for confirmation, with No as the default button, before
		/// they are removed from iDataSource.pidgroups. Rows without one are dropped from the grid
		/// without a prompt and without setting dirty.
		/// </summary>
		private void pidGroupDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
            DataGridViewRow row = e.Row;
			DataGridViewCellCollection cells = row.Cells;

			pidgroup pidgroupItem = (pidgroup)cells["pidGroupItem"].Value;

			if (pidgroupItem != null)
			{
				DialogResult dr = MessageBox.Show("Do you want to delete '" + cells["groupName"].Value.ToString() + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (dr == System.Windows.Forms.DialogResult.No)
				{
					e.Cancel = true;
					return;
				}

				iDataSource.pidgroups.Remove(pidgroupItem);
				dirty = true;
			}
		}

		private void pidListDgv_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			int ix = e.RowIndex;
			// The group index is the row of the group grid's current cell, which
			// refreshSensorTable checks against iDataSource.pidgroups.
			refreshSensorTable(sender, ix, pidGroupDgv.CurrentCellAddress.Y);
		}

		/// <summary>
		/// Clears and locks the sensor grid, then refills it from the PID object in row pidIx of
		/// the sender grid. This happens only when that row has pid text, a PID object, and a group
		/// index that is in range with a pids list. A null sensors list is shown as empty and is
		/// not assigned back to the model. The grid is unlocked only when it has been refilled.
		/// </summary>
		private void refreshSensorTable(object sender, int pidIx, int pidGroupIx)
		{
			sensorDataDgv.ReadOnly = true;
			sensorDataDgv.Rows.Clear();

			DataGridView dgv = (DataGridView)sender;
			DataGridViewRowCollection rows = dgv.Rows;

			if (pidIx < rows.Count)
			{
				DataGridViewRow row = null;

				if (row == null)
				{
					row = rows[pidIx];
				}
				
				if (row != null)
				{
					DataGridViewCellCollection cells = row.Cells;

					string pid = (string)cells["pid"].Value;
					pidgroup.pidlist pidRow = (pidgroup.pidlist)cells["pidItem"].Value;

					if (pid != null 
						&& pidGroupIx >= 0 && pidGroupIx < iDataSource.pidgroups.Count
						&& iDataSource.pidgroups[pidGroupIx].pids != null
						&& pidRow != null
						)
					{
						IList<pidgroup.pidlist.sensordata> sensorList = pidRow.sensors ?? new List<pidgroup.pidlist.sensordata>();

						DataGridViewRowCollection sensorRows = sensorDataDgv.Rows;

						foreach (pidgroup.pidlist.sensordata sensor in sensorList)
						{
							int sensorIx = sensorRows.Add(1);
							DataGridViewRow sensorRow = sensorRows[sensorIx];
							DataGridViewCellCollection sensorCells = sensorRow.Cells;

							sensorCells["sensorItem"].Value = sensor;

							sensorCells["col_sensor_id"].Value = sensor.id;
							sensorCells["sensorName"].Value = sensor.name;
							sensorCells["sensorUnits"].Value = sensor.unit;
							// E.g. offset 10 is shown as "0x0a".
							sensorCells["sensorOffset"].Value = "0x" + sensor.offset.ToString("x2");
							sensorCells["sensorBytecount"].Value = sensor.count;
							sensorCells["sensorStartBit"].Value = sensor.startbit;
							sensorCells["sensorEndBit"].Value = sensor.endbit;
							sensorCells["sensorScaleoffset"].Value = sensor.scaleoffset;
							sensorCells["sensorScalefactor"].Value = sensor.scalefactor;
							sensorCells["sensorPresentation_min"].Value = sensor.presentation_min;
							sensorCells["sensorPresentation_max"].Value = sensor.presentation_max;
                            sensorCells["sensorPresentation_format"].Value = sensor.sensorPresentation_format != null ? sensor.sensorPresentation_format : String.Empty;

							sensorCells["sensorRed_zone_min"].Value = sensor.red_zone_min;
							sensorCells["sensorRed_zone_max"].Value = sensor.red_zone_max;
							sensorCells["sensorRed2_zone_min"].Value = sensor.red2_zone_min;
							sensorCells["sensorRed2_zone_max"].Value = sensor.red2_zone_max;
							sensorCells["sensorYellow_zone_min"].Value = sensor.yellow_zone_min;
							sensorCells["sensorYellow_zone_max"].Value = sensor.yellow_zone_max;
							sensorCells["sensorBlue_zone_min"].Value = sensor.blue_zone_min;
							sensorCells["sensorBlue_zone_max"].Value = sensor.blue_zone_max;
							sensorCells["sensorGreen_zone_min"].Value = sensor.green_zone_min;
							sensorCells["sensorGreen_zone_max"].Value = sensor.green_zone_max;

							// Null, blank, or text starting with a space shows as NO_PLOT, and
							// anything else as DO_PLOT; e.g. " No " maps to No and "Red" maps to
							// Yes.
							if (sensor.plotColor == null || sensor.plotColor.Trim().Length == 0 || sensor.plotColor.StartsWith(" "))
							{
								sensorCells["sensorPlotColor"].Value = NO_PLOT;
							}
							else
							{
								sensorCells["sensorPlotColor"].Value = DO_PLOT;
							}

							
						}

						sensorDataDgv.ReadOnly = false;

						// The id column stays read-only even after the grid is unlocked, because
						// ids are set by code here and in renumberButton_Click.
						col_sensor_id.ReadOnly = true;
					}
				}
			}


		}

		/// <summary>
		/// Column 0 (PID) must be hex; column 1 (bytes) must be a decimal from 1 to 16, so "0",
		/// "17" and "abc" are rejected. Empty text passes in both columns.
		/// </summary>
		private void pidListDgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;

			if (dgv.Visible)
			{
				int rowIx = e.RowIndex;
				int colIx = e.ColumnIndex;

				if (colIx == 0)
				{
					DataGridViewTextBoxCell c = dgv[colIx, rowIx] as DataGridViewTextBoxCell;

					if (c != null)
					{
						string val = e.FormattedValue.ToString();

						if (val.Length > 0)
						{
							try
							{
								uint n = Utils.hexParse(val);
							}
							catch
							{
								MessageBox.Show("'" + val + "' is invalid - cell must contain hex value in the form '0xNN'", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

								e.Cancel = true;
							}
						}
					}
				}

				if (colIx == 1)
				{
					DataGridViewTextBoxCell c = dgv[colIx, rowIx] as DataGridViewTextBoxCell;

					if (c != null)
					{
						string val = e.FormattedValue.ToString();
						if (val.Length > 0)
						{
							try
							{
								uint x = Convert.ToUInt32(val);

								if (x < 1 || x > 16)
								{
									MessageBox.Show("'" + val + "' is not in the permitted range of 1 to 16.\r\n", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

									e.Cancel = true;
								}
							}
							catch
							{
								MessageBox.Show("'" + val + "' is invalid - cell must contain numeric value.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

								e.Cancel = true;
							}
						}
					}
				}

			}
		}

		/// <summary>
		/// Writes a complete PID row (pid and name non-empty) back into its pidlist object. A new
		/// row gets a pidlist with an empty sensors list, added to the group found by the group
		/// grid's current row index in iDataSource.pidgroups. That works only while the grid rows
		/// are in the same order as that list.
		/// </summary>
		private void pidListDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
		{
			sensorDataDgv.ReadOnly = true;

            DataGridView dgv = (DataGridView)sender;
			if (dgv.Visible && pidGroupDgv.CurrentRow != null) // Only take action when making a "real" selection - e.g. when user hits delete row.
			{
				pidgroup pidgroupItem = (pidgroup)pidGroupDgv.CurrentRow.Cells["pidGroupItem"].Value;

				if (pidgroupItem != null)
				{



					int curGroupIx = pidGroupDgv.CurrentCellAddress.Y;

					int rowIx = e.RowIndex;

					DataGridViewRowCollection rows = dgv.Rows;
					if (rowIx < rows.Count)
					{
						DataGridViewRow row = rows[rowIx];
						DataGridViewCellCollection cells = row.Cells;

						if (cells["pid"].Value != null && cells["col_pid_name"].Value != null
							&& cells["pid"].Value.ToString().Length > 0
							&& cells["col_pid_name"].Value.ToString().Length > 0
							&& curGroupIx >= 0 && curGroupIx < iDataSource.pidgroups.Count
							)
						{ // Only update on complete data.


							pidgroup.pidlist pidRow = (pidgroup.pidlist)cells["pidItem"].Value;

							if (pidRow == null)
							{
								pidRow = new pidgroup.pidlist();
								pidRow.sensors = new List<pidgroup.pidlist.sensordata>();
								iDataSource.pidgroups[curGroupIx].pids.Add(pidRow);

								cells["pidItem"].Value = pidRow;
							}

							// A missing or unparsable byte count is stored as 1.
							if (cells["pid_bytes"].Value != null)
							{
								try
								{
									pidRow.pid_bytes = Convert.ToUInt32(cells["pid_bytes"].Value);
								}
								catch
								{
									pidRow.pid_bytes = 1;
								}
							}
							else
							{
								pidRow.pid_bytes = 1;
							}

							pidRow.name = (string)cells["col_pid_name"].Value;
							// This parse is unguarded; column 0 validation has already accepted
							// the text as hex, and the check above ensures it is not empty.
							pidRow.pid_int = Utils.hexParse((string)cells["pid"].Value);
							pidRow.canPlot = cells["canPlot"].Value != null ? (bool)cells["canPlot"].Value : false;
                            // Unparsable text or 0 becomes 150, e.g. "abc" → 150, "0" → 150, "200"
                            // → 200. A null cell leaves the stored plotHeight unchanged.
                            if (cells["plotHeight"].Value != null)
                            {
								uint plotHeightValue = 150;
                                try
                                {
                                    plotHeightValue = Convert.ToUInt32(cells["plotHeight"].Value);
                                }
                                catch { }
                                if (plotHeightValue == 0)
                                {
                                    plotHeightValue = 150;
                                }
                                pidRow.plotHeight = plotHeightValue;
                            }

							pidRow.pidIsMap = cells["pidIsMap"].Value != null ? (bool)cells["pidIsMap"].Value : false;
							pidRow.refresh = cells["col_refresh"].Value != null ? cells["col_refresh"].Value.ToString() : "1:1";
							// Once the PID is in the model, sensors can be edited under it.
							sensorDataDgv.ReadOnly = false;

							col_sensor_id.ReadOnly = true;
						}
					}
				}
			}
		}

		private void pidListDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			// The group comes from the group grid's current row, not from the deleted PID row.
			pidgroup pidgroupItem = (pidgroup)pidGroupDgv.CurrentRow.Cells["pidGroupItem"].Value;

			if (pidgroupItem != null)
			{
				DataGridViewRow row = e.Row;
				DataGridViewCellCollection cells = row.Cells;

				pidgroup.pidlist pidRow = (pidgroup.pidlist)cells["pidItem"].Value;

				if (pidRow != null)
				{
					// The prompt reads like "[0x0c] 'Name'"; No is the default button.
					DialogResult dr = MessageBox.Show("Do you want to delete [" + cells["pid"].Value.ToString() + "] '" + cells["col_pid_name"].Value.ToString() + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					if (dr == System.Windows.Forms.DialogResult.No)
					{
						e.Cancel = true;
						return;
					}

					dirty = true;
					pidgroupItem.pids.Remove(pidRow);
				}
			}
			else
			{ // No current PID Group selected.
				// Only a message is shown here; e.Cancel is not set, so the row still leaves the
				// grid.
				MessageBox.Show("No current PID Group selected.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Only column 3, the address offset, is checked, as hex with empty allowed. The other
		/// sensor columns are parsed leniently in sensorDataDgv_RowValidated.
		/// </summary>
		private void sensorDataDgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;

			if (dgv.Visible)
			{
				int rowIx = e.RowIndex;
				int colIx = e.ColumnIndex;

				if (colIx == 3)
				{
					DataGridViewTextBoxCell c = dgv[colIx, rowIx] as DataGridViewTextBoxCell;

					if (c != null)
					{
						string val = e.FormattedValue.ToString();

						if (val.Length > 0)
						{
							try
							{
								uint n = Utils.hexParse(val);
							}
							catch
							{
								MessageBox.Show("'" + val + "' is invalid - cell must contain hex value in the form '0xNN'", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

								e.Cancel = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes a sensor row back into the sensors list of the PID in the PID grid's current row,
		/// creating that list on the model when it is null. Rows are saved only when their offset
		/// cell has text.
		/// </summary>
		private void sensorDataDgv_RowValidated(object sender, DataGridViewCellEventArgs e)
		{
            DataGridView dgv = (DataGridView)sender;
            if (dgv.Visible && pidListDgv.CurrentRow != null)// Only take action when making a "real" selection - e.g. when user hits delete row.
            {
				pidgroup.pidlist pidRow = (pidgroup.pidlist)pidListDgv.CurrentRow.Cells["pidItem"].Value;

				if (pidRow != null)
				{
					IList<pidgroup.pidlist.sensordata> sensorList = pidRow.sensors;

					if (sensorList == null)
					{
						sensorList = new List<pidgroup.pidlist.sensordata>();
						pidRow.sensors = (List<pidgroup.pidlist.sensordata>)sensorList;
					}

					int rowIx = e.RowIndex;

					DataGridViewRowCollection rows = dgv.Rows;
					if (rowIx < rows.Count)
					{
						DataGridViewRow row = rows[rowIx];
						DataGridViewCellCollection cells = row.Cells;

						if (cells["sensorOffset"].Value != null
							&& cells["sensorOffset"].Value.ToString().Length > 0
							)
						{ // Only update when there's something to update to.
							pidgroup.pidlist.sensordata sensorItem = (pidgroup.pidlist.sensordata)cells["sensorItem"].Value;

							if (sensorItem == null)
							{
								sensorItem = new pidgroup.pidlist.sensordata();
								sensorList.Add(sensorItem);

								cells["sensorItem"].Value = sensorItem;

								// A new sensor's id is the list count after the add, e.g. the
								// third sensor gets 3, both in the model and in the id cell.
								cells["col_sensor_id"].Value = sensorList.Count;
                                sensorItem.id = (uint)sensorList.Count;
							}

							// This should be a decent validator - but we just accept what's there and will revert to zero if error... we're being lazy!!!
							uint offset = 0;
							try
							{
								// Text that hexParse rejects leaves the offset at 0.
								offset = Utils.hexParse((string)cells["sensorOffset"].Value);
							}
							catch { }



							sensorItem.name = (string)cells["sensorName"].Value;
							sensorItem.unit = (string)cells["sensorUnits"].Value;
							sensorItem.offset = offset;
							// An unparsable byte count keeps the sensor's previous count; for a
							// new sensor that is the default.
							try { sensorItem.count = Convert.ToUInt32(cells["sensorBytecount"].Value); } catch { }
							sensorItem.startbit = (string)cells["sensorStartBit"].Value;
							sensorItem.endbit = (string)cells["sensorEndBit"].Value;

							object sensorScaleOffsetObj = cells["sensorScaleoffset"].Value;

							// All numeric scaling, presentation and zone values go through
							// Utils.getDouble, which reads the cell value objects.
							sensorItem.scaleoffset = Utils.getDouble(sensorScaleOffsetObj);
							sensorItem.scalefactor = Utils.getDouble(cells["sensorScalefactor"].Value);
							sensorItem.presentation_min = Utils.getDouble(cells["sensorPresentation_min"].Value); ;
							sensorItem.presentation_max = Utils.getDouble(cells["sensorPresentation_max"].Value);
                            sensorItem.sensorPresentation_format = cells["sensorPresentation_format"].Value != null ? (string)cells["sensorPresentation_format"].Value : String.Empty;

							sensorItem.red_zone_min = Utils.getDouble(cells["sensorRed_zone_min"].Value);
							sensorItem.red_zone_max = Utils.getDouble(cells["sensorRed_zone_max"].Value); ;
							sensorItem.red2_zone_min = Utils.getDouble(cells["sensorRed2_zone_min"].Value); ;
							sensorItem.red2_zone_max = Utils.getDouble(cells["sensorRed2_zone_max"].Value);
							sensorItem.yellow_zone_min = Utils.getDouble(cells["sensorYellow_zone_min"].Value);
							sensorItem.yellow_zone_max = Utils.getDouble(cells["sensorYellow_zone_max"].Value);
							sensorItem.blue_zone_min = Utils.getDouble(cells["sensorBlue_zone_min"].Value); ;
							sensorItem.blue_zone_max = Utils.getDouble(cells["sensorBlue_zone_max"].Value); ;
							sensorItem.green_zone_min = Utils.getDouble(cells["sensorGreen_zone_min"].Value); ;
							sensorItem.green_zone_max = Utils.getDouble(cells["sensorGreen_zone_max"].Value); ;

							// The stored plotColor is the combo text, or NO_PLOT if nothing is
							// chosen.
							if (cells["sensorPlotColor"].Value != null)
							{
								sensorItem.plotColor = cells["sensorPlotColor"].Value.ToString();
							}
							else
							{
								sensorItem.plotColor = NO_PLOT;
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// The PID is taken from the PID grid's current row. A sensor with a model object needs
		/// confirmation before it is removed from that PID's sensors list.
		/// </summary>
		private void sensorDataDgv_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			pidgroup.pidlist pidRow = (pidgroup.pidlist)pidListDgv.CurrentRow.Cells["pidItem"].Value;

			if (pidRow != null)
			{
				DataGridViewRow row = e.Row;
				DataGridViewCellCollection cells = row.Cells;

				pidgroup.pidlist.sensordata sensorRow = (pidgroup.pidlist.sensordata)cells["sensorItem"].Value;

				if (sensorRow != null)
				{
					DataGridViewRow delrow = e.Row;
					DataGridViewCellCollection delcells = delrow.Cells;

					string sensorDescr = delcells["sensorName"].Value != null ? delcells["sensorName"].Value.ToString() : string.Empty;
					// The prompt shows e.g. "Boost (psi)"; with no unit, "N/A" is appended without
					// a space, giving "BoostN/A".
					sensorDescr += delcells["sensorUnits"].Value != null ? " (" + delcells["sensorUnits"].Value + ")" : "N/A";

					DialogResult dr = MessageBox.Show("Do you want to delete '" + sensorDescr + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					if (dr == System.Windows.Forms.DialogResult.No)
					{
						e.Cancel = true;
						return;
					}

					pidRow.sensors.Remove(sensorRow);
					dirty = true;
				}
			}
			else
			{// No current PID selected.
				// Only a message is shown here; the deletion is not cancelled.
				MessageBox.Show("No current PID selected.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// dirty is set as soon as an edit starts, even if the value ends up unchanged or the edit
		/// is cancelled.
		/// </summary>
		private void pidGroupDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			dirty = true;
		}

		private void pidListDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			dirty = true;
		}

		private void sensorDataDgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			dirty = true;
		}

		/// <summary>
		/// Saves the whole in-memory model, including every grid's edits, in one call.
		/// </summary>
		private void saveButton_Click(object sender, EventArgs e)
		{
			iDataSource.savePidgroups();
			dirty = false;
		}

		
		/// <summary>
		/// Prompts only when dirty, with Yes as the default. Yes saves, No closes without saving
		/// and keeps the edited in-memory model, and Cancel keeps the form open.
		/// </summary>
		private void SensorManager_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (dirty)
			{
				DialogResult r = MessageBox.Show("Do you want to save updated data?", "Confirm", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				switch (r)
				{
					case DialogResult.No:
						break;
					case DialogResult.Yes:
						iDataSource.savePidgroups(); 
						dirty = false;
						break;
					case DialogResult.Cancel:
						e.Cancel = true;
						break;
				}
			}
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void pidListDgv_SizeChanged(object sender, EventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;
			int w = dgv.Width;
			// The name column takes what is left after the other columns, e.g. a 664-pixel grid
			// gives 314.
			col_pid_name.Width = w - (350);
		}

		private void sensorDataDgv_SizeChanged(object sender, EventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;
			int w = dgv.Width;
			// E.g. the 1230-pixel grid gives 1230 − 1027 = 203, the column width set in the
			// designer.
			sensorName.Width = w - (850+177);
		}

		/// <summary>
		/// Gives sensors ids 1..n in the order the rows are currently displayed, skipping the new
		/// row and rows without a sensor object. Sort by offset first to number by address. dirty
		/// is set only if at least one id was assigned.
		/// </summary>
		private void renumberButton_Click(object sender, EventArgs e)
		{
			uint ix = 1;
			foreach (DataGridViewRow row in sensorDataDgv.Rows)
			{
				if (!row.IsNewRow)
				{
					DataGridViewCellCollection cells = row.Cells;

					pidgroup.pidlist.sensordata sensorItem = (pidgroup.pidlist.sensordata)cells["sensorItem"].Value;

					if (sensorItem != null)
					{
						sensorItem.id = ix++;

						cells["col_sensor_id"].Value = sensorItem.id;
					}
				}
			}
			if (ix > 1) dirty = true;
		}

		/// <summary>
		/// Sorts null cells after non-null ones. If both values parse as non-negative numbers they
		/// are compared numerically, otherwise as strings. Equal offsets are then ordered by start
		/// bit and after that by presentation_min. Handled tells the grid to use this result
		/// instead of its own comparison.
		/// </summary>
		private void sensorDataDgv_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			if (e != null)
			{
				if (e.CellValue1 == null && e.CellValue2 != null){e.SortResult = +1;}
				if (e.CellValue1 != null && e.CellValue2 == null){e.SortResult = -1;}

				if (e.CellValue1 != null && e.CellValue2 != null)
				{
					int c1 = safeGetNumVal(e.CellValue1.ToString());
					int c2 = safeGetNumVal(e.CellValue2.ToString());

					// A result of -1 means the value is not numeric, so negative numbers also fall
					// back to string comparison. E.g. "0x10" vs "9" compares 16 with 9 and sorts
					// "9" first.
					if (c1 >= 0 && c2 >= 0)
					{
						e.SortResult = c1.CompareTo(c2);
					}
					else
					{
						e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
					}

					if (e.SortResult == 0 && e.Column.Name == "sensorOffset")
					{
						compareOnColumn(e, "sensorStartBit");
						
						if (e.SortResult == 0)
						{
							compareOnColumn(e, "sensorPresentation_min");
						}

					}
				}
				e.Handled = true;
			}
		}

		/// <summary>
		/// Applies the same null, numeric and string rules to another column of the same two rows
		/// and overwrites SortResult with the outcome.
		/// </summary>
		private void compareOnColumn(DataGridViewSortCompareEventArgs e, string compareColumn)
		{
			object cObj1 = sensorDataDgv.Rows[e.RowIndex1].Cells[compareColumn].Value;
			object cObj2 = sensorDataDgv.Rows[e.RowIndex2].Cells[compareColumn].Value;

			if (cObj1 == null && cObj2 != null){e.SortResult = +1;}
			if (cObj1 != null && cObj2 == null){e.SortResult = -1;}

			if (cObj1 != null && cObj2 != null)
			{
				string cs1 = cObj1.ToString();
				string cs2 = cObj2.ToString();

				int c1 = safeGetNumVal(cs1);
				int c2 = safeGetNumVal(cs2);

				if (c1 >= 0 && c2 >= 0)
				{
					e.SortResult = c1.CompareTo(c2);
				}
				else
				{
					e.SortResult = cs1.CompareTo(cs2);
				}

				
			}
		}

		/// <summary>
		/// Reads "0x"-prefixed text as hex, and anything else as an Int32, first in the current
		/// culture and then in the invariant culture. If a parse fails, the error is logged and -1
		/// is returned, e.g. "12.5" gives -1.
		/// </summary>
		private int safeGetNumVal(string strVal)
		{
			int x = -1;
			if (strVal != null)
			{
				if (strVal.StartsWith("0x"))
				{
					try
					{
						// A hex value above int.MaxValue turns negative in this cast and so counts
						// as non-numeric.
						x = (int)Utils.hexParse(strVal);
					}
					catch (Exception ex)
					{
						iLogging.appendText(ex.Message + "\r\n'" + strVal + "'\r\n");
					}
				}
				else
				{
					try
					{
						x = Convert.ToInt32(strVal, System.Globalization.CultureInfo.CurrentCulture);
					}
					catch
					{
						try
						{
							x = Convert.ToInt32(strVal, System.Globalization.CultureInfo.InvariantCulture);
						}
						catch (Exception ex)
						{
							iLogging.appendText(ex.Message + "\r\n'" + strVal + "'\r\n");
						}
					}					
				}
			}

			return x;
		}

    }
}
