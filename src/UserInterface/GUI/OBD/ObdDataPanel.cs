#region using
using SharedObjects.GUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Protocol.OBD;
using SharedObjects.DataMgmt;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Misc;
using SharedObjects;
using SharedObjects.Protocol;
#endregion

namespace UserInterface.GUI.OBD {
    public partial class ObdDataPanel : AbstractUserControl, IObdDataPanel {
        /// <summary>
        /// Number of ECU columns added so far, and the suffix the next one gets.
        /// </summary>
        private int                               ecuInfoColumnPos;
        private List<uint>                        sourceAddresses       = new List<uint>();                                            // the source address for all the ECUs in the order they appear
        private IDataSource                       iDataSource;
        private uint                              expectedMode;
        private DataGridViewColumnCollection      cols;
        private DataGridViewRowCollection         rows;
        
        /// <summary>
        /// The key is the mode, the value is a SortedDictionary containing the PIDs.  This is done because when selecting
        /// from the table, we need the item selected mode and we need to add more items that were not displayed, but belong
        /// to the same mode group.
        /// </summary>
        private SortedDictionary<uint, SortedDictionary<uint, PidItemWrapper>> modeData      = new SortedDictionary<uint, SortedDictionary<uint, PidItemWrapper>>();
        
        private List<vehicle.ecuData>             ecus;
        private Image                             iconPlot;
        private Image                             iconNoplot;
        private string                            dataFileDir;
        
        //  key:    'ecu_##' column name
        //  value:  the destination address of the ecu
        // used to keep track of what column each ECU is in, for later reference
        private Dictionary<int, uint>             ecuAddressList        = new Dictionary<int, uint>();
        
        private IMessaging                        iMessaging;
        /// <summary>
        /// Stays -1 until the first mouse down on a cell.
        /// </summary>
        private int                               clickRow              = -1;
        private int                               clickCol              = -1;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public ObdDataPanel(){
            InitializeComponent();
            
            cols = this.dataGridView1.Columns;
            rows = this.dataGridView1.Rows;
            
            // Wired here, while the other grid events are wired in the designer. Without it the
            // custom comparers never run.
            this.dataGridView1.SortCompare += new DataGridViewSortCompareEventHandler(dataGridView1_SortCompare);
            // Mono's InvokeRequired is false without a handle, so it is made here, on the UI thread, before the view is registered.
            IntPtr handle = Handle;
            
            this.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        }
        
        public void init(ILogging iLogging, IMessaging iMessaging, IApplicationTree applicationTree, uint expectedMode, IDataSource iDataSource, vehicle vehicle, string dataFileDir){
            this.iLogging       = iLogging;
            this.iMessaging     = iMessaging;
            this.expectedMode   = expectedMode;
            this.iDataSource    = iDataSource;
            this.ecus           = vehicle.ecus;
            this.dataFileDir    = dataFileDir;
            setApplicationTree(applicationTree);
            
            iconPlot    = getImage("chart_curve.png");
            // An empty 16x16 bitmap leaves non-plottable rows blank. It is created here and
            // disposed in Dispose.
            iconNoplot  = new Bitmap(16, 16);
            
            // iDataSource must be set before this call, since refreshModeData reads its restricted
            // groups.
            refreshModeData(vehicle);
            
            // "-" stands for no group, and getSelectedItems turns it into 0.
            col_plotgroup.Items.Add("-");
            col_plotgroup.Items.Add("1");
            col_plotgroup.Items.Add("2");
            col_plotgroup.Items.Add("3");
            col_plotgroup.Items.Add("4");
            col_plotgroup.Items.Add("5");
            col_plotgroup.Items.Add("6");
            col_plotgroup.Items.Add("7");
            col_plotgroup.Items.Add("8");
            col_plotgroup.Items.Add("9");
        }
        
        /// <summary>
        /// Finds all PIDs with 'isRestricted' set to true and adds them to the modeData.
        /// </summary>
        public void refreshModeData(vehicle vehicle){
            //populate with all the restricted PIDs
            if(vehicle != null){
                // modeData is replaced, so PIDs added by addDataItem before this call are dropped.
                // A null vehicle keeps the current data.
                modeData = new SortedDictionary<uint, SortedDictionary<uint, PidItemWrapper>>();
                
                foreach(vehicle.pidgroup pidgroupRetrieved in vehicle.pidgroups){
                    foreach(pidgroup currentPidgroup in iDataSource.restrictedPidgroups){
                        // Only groups the vehicle lists that have no map are added up front. They
                        // are marked default-checked, so every ECU column accepts them.
                        if(currentPidgroup.id == pidgroupRetrieved.id && !currentPidgroup.hasMap){
                            //this is a pid from vehicle_.xml that is fixed, we can populate it here
                            SortedDictionary<uint, PidItemWrapper> pidList   = getPidList(currentPidgroup.mode_int);
                            
                            foreach(pidgroup.pidlist pid in currentPidgroup.pids){
                                // When two groups define the same PID for a mode, the first one
                                // seen is kept.
                                if(!pidList.ContainsKey(pid.pid_int)){
                                    PidItemWrapper pi = new PidItemWrapper(currentPidgroup.mode_int, currentPidgroup.mode_int, pid, true);
                                    pidList.Add(pid.pid_int, pi);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>Clears the data grid view rows.</summary>
        public void clear(){
            rows.Clear();
        }
        
        /// <summary>
        /// Used by other code to add to the list of visible columns which ECUs can be selected.
        /// </summary>
        public void addDataItem(uint srcAddress, byte mode0, uint pid, int bitmap){
            // Clearing bit 0x40 folds a positive response mode onto its request mode, e.g. 0x41 &
            // 0xBF = 0x01 and 0x42 & 0xBF = 0x02, so replies compare equal to expectedMode.
            byte mode = (byte)(mode0 & 0xBF);
            
            if(mode == expectedMode){
                byte inputMode  = mode;
                
                // Mode 0x02 rows are looked up in the mode 0x01 definitions but stored under mode
                // 0x02, so each mode keeps its own rows for the same PID.
                if(mode == 0x02){
                    inputMode = (byte)0x01;
                }
                
                // addColumn uses ecuInfoColumnPos as the new column's suffix, so it must run
                // before the increment. Appending the address in the same step keeps its index in
                // sourceAddresses equal to the "ecu_" suffix of its column.
                if(!sourceAddresses.Contains(srcAddress)){
                    //we see a new ECU, add a column
                    addColumn(srcAddress);
                    ecuInfoColumnPos++;
                    
                    sourceAddresses.Add(srcAddress);
                }
                
                // displayFields matches this index against the "ecu_" suffix.
                int             addressIndex    = sourceAddresses.IndexOf(srcAddress);
                SortedDictionary<uint, PidItemWrapper> pidList  = getPidList(mode);

                // Only 31 of the 32 bitmap bits are read. The lowest bit, which would stand for
                // PID pid + 32, never becomes a row.
                for(int bit = 0; bit < 0x1F; bit ++){
                    // Bit 0 is the most significant bit. With pid 0x00 and bitmap 0x80000000 only
                    // PID 0x01 is added, and bit 30 gives PID 0x1F. The & 0x01 keeps the sign fill
                    // of a negative int out of the test.
                    bool    available   = (((bitmap >> (31 - bit)) & 0x01) == 1);
                    
                    if(available){
                        uint    currentPidNumber    = (uint)(pid + bit + 1);
                        
                        pidgroup.pidlist    pi          = findPidItem(inputMode, currentPidNumber);
                        
                        if(pi != null){
                            
                            PidItemWrapper  piw;
                            
                            if(pidList.ContainsKey(pi.pid_int)){
                                //we need this so we can update it
                                piw = pidList[pi.pid_int];
                            } else {
                                //need to instantiate
                                piw = new PidItemWrapper(mode, inputMode, pi, false);
                                pidList.Add(pi.pid_int, piw);
                            }
                            
                            // The same bitmap can arrive more than once, and this check keeps each
                            // column listed once.
                            if(!piw.checkedColumns.Contains(addressIndex)){
                                piw.checkedColumns.Add(addressIndex);
                            }
                        }
                    }
                }
            }
        }
        
        private delegate void displayFieldsFunc();
        
        public void displayFields(){
            if(dataGridView1.InvokeRequired){
                try{
                    // Calls from other threads run on the UI thread and block until done. A
                    // disposed panel just drops the update.
                    Invoke(new displayFieldsFunc(this.displayFields), new object[] {});
                } catch(ThreadAbortException){
                    throw;
                } catch(System.Reflection.TargetParameterCountException ex) {
                    MessageBox.Show("Exception: " + ex.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                } catch(ObjectDisposedException){
                    //nop, the window was probably closed during this update
                }
            } else {
                // Rows are rebuilt in mode then PID order, since both levels of modeData are
                // sorted dictionaries.
                rows.Clear();
                
                foreach(KeyValuePair<uint, SortedDictionary<uint, PidItemWrapper>> pair in modeData){
                    foreach(KeyValuePair<uint, PidItemWrapper> pair2 in pair.Value){
                        PidItemWrapper  piw = pair2.Value;
                        int             row = rows.Add();
                        DataGridViewRow thisRow = rows[row];
                        
                        DataGridViewCellCollection  c   = thisRow.Cells;
                        
                        // This hidden column holds the wrapper itself, and getSelectedItems and
                        // selectItems read it back from here.
                        c["col_item"].Value         = piw;
                        c["col_mode"].Value         = "0x" + pair.Key.ToString("x2");
                        c["col_pid"].Value          = "0x" + piw.pidItem.pid_int.ToString("x2");
                        c["col_freq"].Value         = String.IsNullOrEmpty(piw.pidItem.refresh) ? "1:1" : piw.pidItem.refresh;
                        c["col_description"].Value  = piw.pidItem.name;
                        c["col_plottable"].Value    = piw.pidItem.canPlot ? iconPlot : iconNoplot;
                        
                        // Covers every ECU column, including ones with no destination address.
                        for(int i = 0; i < ecuInfoColumnPos; i ++){
                            bool flag = piw.checkedColumns.Contains(i);
                            
                            // A cell is editable when this ECU reported the PID, and for a fixed
                            // restricted item it is editable in every ECU column.
                            c["ecu_" + i].ReadOnly          = !flag && piw.defaultChecked == false;
                            
                            if(!c["ecu_" + i].ReadOnly){
                                //allow right click
                                c["ecu_" + i].ContextMenuStrip = contextMenuStrip1;
                            }
                            
                            // Fixed items are yellow in every column. Otherwise green marks a
                            // reported PID and gray one that was not reported.
                            if(piw.defaultChecked){
                                c["ecu_" + i].Style.BackColor = Color.Yellow;
                            } else {
                                c["ecu_" + i].Style.BackColor = flag ? Color.LightGreen : Color.Gray;
                            }
                        }
                        
                        // The value must be one of the combo items added in init, or the grid
                        // raises DataError. Each rebuild drops earlier plot group choices.
                        c["col_plotgroup"].Value        = "-";
                    }
                }
            }
        }
        
        public IList<IPidItemWrapper> getSelectedItems(){
            //this is used for fetching the items to add as tabs in the chart control
            
            List<IPidItemWrapper> ret = new List<IPidItemWrapper>();
            
            foreach(DataGridViewRow row in rows){
                DataGridViewCellCollection c = row.Cells;
                
                if(c != null){
                    List<uint>  list    = new List<uint>();
                    
                    // Only columns with a destination address are read, and the list collects
                    // destination addresses, not source ones. A tick box never touched holds null
                    // and counts as unticked.
                    foreach(int column in ecuAddressList.Keys){
                        if(!c["ecu_" + column].ReadOnly && c["ecu_" + column] != null && c["ecu_" + column].Value != null && ((bool)c["ecu_" + column].Value)){
                            //this column is selected, add it to the address list
                            list.Add(ecuAddressList[column]);
                        }
                    }
                    
                    if(list.Count > 0){
                        //only use those with selections, otherwise it's just a table row and not a PID
                        
                        String  groupString = (String)c["col_plotgroup"].Value;
                        int     group       = 0;
                        
                        try {
                            // "-" is not a number, so the exception is swallowed and group stays
                            // 0, meaning no plot group.
                            group = Convert.ToInt32(groupString);
                        } catch {}
                            
                        PidItemWrapper  info    = (PidItemWrapper)c["col_item"].Value;
                        
                        // The wrapper stored in the row is changed in place. The returned items
                        // share state with the grid, and each call overwrites the previous address
                        // list and group.
                        info.addrList   = list;
                        info.plotGroup  = group;
                        
                        ret.Add(info);
                    }
                }
            }
            
            return ret;
        }
        
        /// <summary>
        /// Restores check boxes and plotGroups which were previously selected.
        /// </summary>
        public void selectItems(IList<selectionModePid> restoredItems){
            if(restoredItems != null){
                // The reverse map assumes no two columns share a destination address, since
                // Dictionary.Add throws on a repeat.
                Dictionary<uint, int>  ecuColumnMap            = new Dictionary<uint, int>();
                
                foreach(KeyValuePair<int, uint> p in ecuAddressList){
                    ecuColumnMap.Add(p.Value, p.Key);
                }
                
                foreach(DataGridViewRow row in rows){
                    DataGridViewCellCollection c = row.Cells;
                    
                    // Every row is reset first, so items absent from restoredItems end up unticked
                    // with no group.
                    c["col_plotgroup"].Value = "-";
                    
                    foreach(int column in ecuAddressList.Keys){
                        c["ecu_" + column].Value = false;
                    }
                    
                    PidItemWrapper  piw = (PidItemWrapper)c["col_item"].Value;
                    
                    foreach(selectionModePid smp in restoredItems){
                        if(piw.pidMode == smp.mode_int && piw.pidItem.pid_int == smp.pid_int){
                            //we have a match, there may be multiple matches though, so we have to check the addresses as well
                            foreach(selectionModePid.addressItem ai in smp.addrList){
                                if(ecuColumnMap.ContainsKey(ai.address)){
                                    int ecuIndex = ecuColumnMap[ai.address];
                                    
                                    // A group of 0 or less leaves "-" in place. With several
                                    // matches the last positive group wins.
                                    if(smp.plotGroup > 0){
                                        c["col_plotgroup"].Value = smp.plotGroup.ToString();
                                    }
                                    
                                    //fine, we have an address which shows up in our list, but may not have a column for
                                    c["ecu_" + ecuIndex].Value = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        private static DataGridViewColumn getColumn(string header, string name){
            DataGridViewCellStyle cellHeaderStyle = new DataGridViewCellStyle();
            cellHeaderStyle.Alignment    = DataGridViewContentAlignment.MiddleCenter;
            cellHeaderStyle.BackColor    = Color.LightGray;
            
            DataGridViewColumn col = new DataGridViewCheckBoxColumn();
            col.Width                   = 60;
            col.HeaderText              = header;
            // Not read-only as a column: displayFields sets every cell's ReadOnly, and Mono's
            // grid keeps cells of a read-only column from being edited whatever their own setting.
            col.Name                    = name;
            col.Visible                 = true;
            col.SortMode                = DataGridViewColumnSortMode.Automatic;
            
            return col;
        }
        
        private Image getImage(string filename){
            // dataFileDir is joined without a separator, so it must end with one.
            Image  ret    = Image.FromFile((dataFileDir + "Icons\\" + filename).Replace('\\', System.IO.Path.DirectorySeparatorChar));
            return ret;
        }

        private delegate void addColumnFunc(uint srcAddress);
        
        private void addColumn(uint srcAddress){
            if(dataGridView1.InvokeRequired){
                try{
                    // Invoke blocks, so the caller increments ecuInfoColumnPos only after the
                    // column is inserted.
                    Invoke(new addColumnFunc(this.addColumn), new object[] {srcAddress});
                } catch(ThreadAbortException){
                    throw;
                } catch(System.Reflection.TargetParameterCountException ex) {
                    MessageBox.Show("Exception: " + ex.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                } catch(ObjectDisposedException){
                    //nop, the window was probably closed during this update
                }
            } else {
                string  ecuName         = "ECU";
                string  ecuAddress      = string.Empty;
                uint    mask;
                
                // 0x100 to 0x7FF is treated as an 11-bit identifier and matched on its low three
                // bits, e.g. 0x7E8 & 0x07 = 0 matches an id of 0x7E0. Anything else, 0xFF and
                // below included, prints as two 16-bit halves and is matched on its low byte.
                if(srcAddress < 0x800 && srcAddress > 0xFF){
                    //this address can only happen with 11 bit addressing OBD messages
                    //note that the ecu address is the source address or the 3rd byte of the header
                    mask        = 0x07;
                    ecuAddress  = srcAddress.ToString("x4");
                } else {
                    //this address can only happen with non-11 bit addressing, such as TP 2.0
                    mask        = 0xFF;
                    ushort  sa  = (ushort)((srcAddress >> 16) & 0xFFFF);
                    ecuAddress  = sa.ToString("x4") + " " + ((ushort)(srcAddress & 0xFFFF)).ToString("x4");
                }
                
                foreach(vehicle.ecuData info in ecus){
                    uint    addr    = Utils.hexParse(info.id);
                    
                    // The first ECU whose masked id matches names the column. With no match the
                    // name stays "ECU".
                    if((addr & mask) == (srcAddress & mask)){
                        ecuName = info.name;
                        break;
                    }
                }
                
                uint?    addr2   = DataRequester.getDestinationAddress(iMessaging.protocolHandler, srcAddress);
                
                // With no destination address the column is still added, but it has no
                // ecuAddressList entry. getSelectedItems, selectItems and the row-right toggle
                // then never read it.
                if(addr2 != null){
                    ecuAddressList.Add(ecuInfoColumnPos, (uint)addr2);
                }
                
                // Designer columns sit at indexes 0 to 6. Inserting at 5 + n places ECU columns
                // between Description and Plot, and the row-right toggle relies on ECU n being at
                // index 5 + n.
                cols.Insert(5 + ecuInfoColumnPos, getColumn(ecuName + " 0x" + ecuAddress, "ecu_" + ecuInfoColumnPos));
                calcColumnSize();
            }
        }
          
        /// <summary>
        /// Returns the list of PIDs supported by this mode.
        /// </summary>
        private SortedDictionary<uint, PidItemWrapper> getPidList(uint mode){
            SortedDictionary<uint, PidItemWrapper>    pidList;
            
            if(modeData.ContainsKey(mode)){
                pidList = modeData[mode];
            } else {
                pidList = new SortedDictionary<uint, PidItemWrapper>();
                modeData.Add(mode, pidList);
            }
            return pidList;
        }
        
        /// <summary>
        /// This method looks in pidgroup.xml for the current PID from the ECU.  It's possible for the OBD tool stated
        /// support for a PID, but is not supported in pidgroup.xml, or it's possible that pidgroup.xml states it is 
        /// supported but the OBD tool doesn't support it.  Either way, we have to ignore it.
        /// </summary>
        private pidgroup.pidlist findPidItem(byte mode, uint pidNum){
            pidgroup.pidlist    ret     = null;
            
            // The first matching group and PID wins. Null means the PID is not defined, and the
            // caller skips it.
            foreach(pidgroup pidgroup in iDataSource.restrictedPidgroups){
                if(pidgroup.mode_int == mode){
                    foreach(pidgroup.pidlist pidItem in pidgroup.pids){
                        if(pidItem.pid_int == pidNum){
                            ret = pidItem;
                            break;
                        }
                    }
                    
                    if(ret != null){
                        break;
                    }
                }
            }
            
            return ret;
        }
            
        #region Column sizing
        private void dataGridView1_SizeChanged(object sender, EventArgs e){
            calcColumnSize();
        }
        
        private void calcColumnSize(){
            int     w       = dataGridView1.Width - 60; // 60 is the width of the odd right side column with the sizing handle
            // The grid's own collection: under Mono the grid is resized during InitializeComponent,
            // before the constructor sets cols.
            DataGridViewColumnCollection cols = dataGridView1.Columns;
            
            foreach(DataGridViewColumn col in cols){
                if(col.Visible){
                    w -= col.Width;
                }
            }
            
            // Description's own width was subtracted along with the rest, so it is added back as
            // the space it may fill.
            w += cols["col_description"].Width;
            
            // Example: a 559-wide grid gives 499, and the visible designer columns total 492,
            // leaving 7. Adding back 240 gives 247. Two 60-wide ECU columns would give 127, and
            // anything under 100 is held at 100.
            if(w < 100){
                w = 100;
            }
            
            cols["col_description"].Width = w;
        }
        #endregion
        
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e) {
            if(MessageBox.Show(@"col=" + e.ColumnIndex + ", row=" + e.RowIndex + "\r\n" + e.Exception.Message + "\r\nContext=" + 
                               e.Context + "\r\n" + e.Exception.StackTrace, "Error",
                               MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel) {
                
                // Choosing Cancel rethrows the grid's exception after the handler returns.
                e.ThrowException = true;
            }

            if(e.Exception.InnerException != null){
                MessageBox.Show(@"InnerException=" + e.Exception.InnerException.Message + "\r\n" + e.Exception.InnerException.StackTrace, "Error", 
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            e.Cancel = true;
        }
        
        #region Column sorting
        /// <summary>
        /// This method categorizes the table columns and sends off the event to the column comparer
        /// </summary>
        private void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e){
            // An exception is logged instead of escaping the sort, and that pair keeps whatever
            // result was set before it.
            try{
                switch(e.Column.Name) {
                    case "col_mode":
                        modeColumnComparer(e);
                        break;
                    case "col_plottable":
                        plottableColumnComparer(e);
                        break;
                    // Columns not named here leave Handled false, so the grid's own comparison
                    // applies.
                    default:
                        if(e.Column.Name.StartsWith("ecu_")){
                            ecuColumnComparer(e);
                        }
                        
                        break;
                }
            } catch(Exception ex){
                iLogging.appendText(ex.GetType().ToString() + ": " + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
            }
        }
        
        /// <summary>
        /// This method sorts the ECU columns.  It bumps all the true values to the top for each ECU column
        /// </summary>
        private void ecuColumnComparer(DataGridViewSortCompareEventArgs e){
            int result = 0;
            
            //first, force everything selected to the top, blank values to the bottom

            int colIndex    = e.Column.Index;
            int row1        = e.RowIndex1;
            int row2        = e.RowIndex2;

            // Editable cells sort before read-only ones, then ticked before unticked, then set
            // values before null. Ties fall back to mode and PID.
            if(!dataGridView1[colIndex, row1].ReadOnly && dataGridView1[colIndex, row2].ReadOnly){
                result = -1;
            } else if(dataGridView1[colIndex, row1].ReadOnly && !dataGridView1[colIndex, row2].ReadOnly){
                result = 1;
            } else if(e.CellValue1 != null && e.CellValue2 != null) {
                if((bool)e.CellValue1 && !((bool)e.CellValue2)){
                    result = -1;
                } else if(!((bool)e.CellValue1) && ((bool)e.CellValue2)){
                    result = 1;
                }
            } else if(e.CellValue1 != null && e.CellValue2 == null){
                result = -1;
            } else if(e.CellValue1 == null && e.CellValue2 != null){
                result = 1;
            }
            
            // if the ecu columns match, sort from there
            if(result == 0){
                result = modeColumnComparer(e);
            }
        
            e.SortResult    = result;
            e.Handled       = true;
        }

        private void plottableColumnComparer(DataGridViewSortCompareEventArgs e){
            int result  = 0;
                                
            if(e.CellValue1 != null && e.CellValue2 != null) {
                // Rows are grouped by the image instance they hold, so rows sharing iconPlot or
                // iconNoplot stay together. Which group comes first follows the hash codes.
                int h1  = e.CellValue1.GetHashCode();
                int h2  = e.CellValue2.GetHashCode();
                
                if(h1 > h2){
                    result  = 1;
                } else if(h1 < h2){
                    result  = -1;
                }
            } else if(e.CellValue1 != null && e.CellValue2 == null){
                result  = 1;
            } else if(e.CellValue1 == null && e.CellValue2 != null){
                result  = -1;
            }

            // if equal go to the next column
            if(result == 0){
                result = modeColumnComparer(e);
            }
            
            e.SortResult    = result;
            e.Handled       = true;
        }
    
        /// <summary>
        /// Sorts by mode, then PID, both ascending. It sets Handled itself, so it serves both as
        /// the mode column comparer and as the tie-break for the others.
        /// </summary>
        private int modeColumnComparer(DataGridViewSortCompareEventArgs e){
            int             result  = 0;
            DataGridViewRow dgrv1   = dataGridView1.Rows[e.RowIndex1];
            DataGridViewRow dgrv2   = dataGridView1.Rows[e.RowIndex2];
    
            string  modeStr1  = (string)dgrv1.Cells["col_mode"].Value;
            string  modeStr2  = (string)dgrv2.Cells["col_mode"].Value;
            uint    mode1     = Utils.hexParse(modeStr1);
            uint    mode2     = Utils.hexParse(modeStr2);
                            
            result = (mode1.Equals(mode2)) ? 0 : (mode1 > mode2 ? 1 : -1);
                            
            if(result == 0){
                string  pidStr1   = (string)dgrv1.Cells["col_pid"].Value;
                string  pidStr2   = (string)dgrv2.Cells["col_pid"].Value;
                uint    pid1      = Utils.hexParse(pidStr1);
                uint    pid2      = Utils.hexParse(pidStr2);
                
                result  = (pid1.Equals(pid2)) ? 0 : (pid1 > pid2 ? 1 : -1);
            }

            e.SortResult    = result;
            e.Handled       = true;
            
            return result;
        }

        #endregion
        
        #region ECU column color
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e){
            if(e.ColumnIndex >= 0 && e.RowIndex >= 0){
                DataGridView    dgv     = (DataGridView)sender;
                DataGridViewColumn  col     = dgv.Columns[e.ColumnIndex];
                
                if(col.Name.StartsWith("ecu_")){
                    DataGridViewCell    cell    = dgv[e.ColumnIndex, e.RowIndex];
                    
                    // Read-only ECU cells paint only their background colour, with no tick box.
                    if(cell.ReadOnly){
                        e.PaintBackground(e.ClipBounds, true);
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion
        #region Right-click select stuff
        private void selectRightToolStripMenuItem_Click(object sender, EventArgs e){
            // clickRow and clickCol come from CellMouseDown, which fires before the menu opens.
            // The menu is only attached to editable ECU cells, so they point at one.
            DataGridViewCell    cell    = dataGridView1[clickCol, clickRow];
            
            if(!cell.ReadOnly){
                bool    value   = (cell.Value != null) ? (bool)cell.Value : false;
                // The new value comes from the clicked cell. Every editable ECU column from the
                // clicked one rightward gets that same value rather than each being flipped.
                bool    newVal  = !value;
                
                foreach(int i in ecuAddressList.Keys){
                    // Relies on ECU n sitting at column index 5 + n, as addColumn inserts it.
                    int col = 5 + i;
                    
                    if(col >= clickCol && !dataGridView1[col, clickRow].ReadOnly){
                        dataGridView1[col, clickRow].Value    = newVal;
                    }
                }
            }
        }
        
        private void selectColumnDownToolStripMenuItem_Click(object sender, EventArgs e){
            DataGridViewCell    cell    = dataGridView1[clickCol, clickRow];
            DataGridViewCell    clickCell     = dataGridView1.Rows[clickRow].Cells["col_plottable"];
            // Equality is by reference against iconPlot, which is the instance displayFields
            // stores.
            bool                clickPlot     = (clickCell.Value != null && iconPlot.Equals(clickCell.Value));
            
            if(!cell.ReadOnly){
                bool    value   = (cell.Value != null) ? (bool)cell.Value : false;
                bool    newVal  = !value;
                
                // Walks from the clicked row to the end in current display order, so a prior sort
                // changes which rows are affected. Rows whose plottability differs from the
                // clicked row are left alone.
                for(int i = dataGridView1.Rows.Count, j = clickRow; j < i; j ++){
                    DataGridViewCell    cell2   = dataGridView1.Rows[j].Cells["col_plottable"];
                    bool                plot    = (cell2.Value != null && iconPlot.Equals(cell2.Value));
                    
                    if(!dataGridView1[clickCol, j].ReadOnly && plot == clickPlot){
                        // need to verify that it's plottable, and different rows have a different canPlot value
                        dataGridView1[clickCol, j].Value    = newVal;
                    }
                }
            }
        }
        
        private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e){
            clickRow    = e.RowIndex;
            clickCol    = e.ColumnIndex;
        }
        #endregion
            
            
        #region IDispose
        protected override void Dispose(bool disposing) {
            // InitializeComponent always creates components, so this runs on every disposing call.
            if (disposing && (components != null)) {
                iconNoplot.Dispose();
                
                components.Dispose();
            }
            base.Dispose(disposing);
        }
            
        #endregion
    }
}
