/*
 * A Windows Forms panel that requests diagnostic trouble codes from ECUs, lists them in a grid,
 * clears them and saves them. Each request is queued on iMessaging and sent. Replies arrive
 * through parse: OBD replies go to displayDtcs and ISO 14229 replies to dispatchResponse, and both
 * use Invoke to reach the UI thread before touching controls. The ISO 14229 path is a chain: init
 * asks for the DTC count, the reply reaches parseNumDtc, which fills the status list, format and
 * count and then calls getDtcs, whose reply reaches parseDtc. Every row passes through addDtcRow,
 * which numbers it with dtcNum; a request resets dtcNum and empties the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using DataSource;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;

namespace UserInterface.GUI.OBD
{
    public partial class ObdIso14229DtcPanel : AbstractUserControl, IDataPanel
    {
        /// <summary>
        /// Used to queue and send every request; the replies come back through parse, not from
        /// these calls.
        /// </summary>
        IMessaging iMessaging;
        Protocols protocol;
        /// <summary>
        /// Maps a DTC string to its description; addDtcRow treats a missing key and a null value
        /// alike.
        /// </summary>
        SortedDictionary<string, string> obdcodes;
        IPreferences iPreferences;

        /// <summary>
        /// Status mask sent as the third byte of the 0x19 0x02 request in getDtcs. It starts at
        /// 0xff (all eight status bits) and is reassigned only in
        /// statusMaskClb_SelectedIndexChanged.
        /// </summary>
        uint iso14229Mask = 0xff;

        #region Constants

        /// <summary>
        /// Signatures that let dispatchResponse and displayDtcs pass themselves to Invoke and
        /// re-run on the UI thread.
        /// </summary>
        private delegate void dispatchResponseFunc( byte[] payload, uint srcAddress );
        private delegate void displayDtcsFunc( byte[] payload, uint srcAddress, uint detectedProtocol );

        /// <summary>Asked before the OBD and the ISO 14229 DTCs are cleared.</summary>
        private const string CLEAR_QUESTION = "Do you want to clear all DTC:s from the ECU?\r\nNotice that this is a permanent action and can't be reversed.\r\nYou may want to save the DTC:s first if you haven't done that already.";

        /// <summary>
        /// Report sub-function values read from the reply's second byte; only 0x01 and 0x02 lead to
        /// any parsing in selectReportType.
        /// </summary>
        private const byte REPORT_NUMBER_OF_DTC_BY_STATUS_MASK = 0x01;
        private const byte REPORT_DTC_BY_STATUS_MASK = 0x02;
        private const byte REPORT_DTC_SNAPSHOT_IDENTIFICATION = 0x03;
        private const byte REPORT_DTC_SNAPSHOT_RECORD_BY_DTC_NUMBER = 0x04;
        private const byte REPORT_DTC_SNAPSHOT_RECORD_BY_RECORD_NUMBER = 0x05;
        private const byte REPORT_DTC_EXTENDED_DATA_RECORD_BY_DTC_NUMBER = 0x06;
        private const byte REPORT_NUMBER_OF_DTC_BY_SEVERITY_MASK_RECORD = 0x07;
        private const byte REPORT_DTC_BY_SEVERITY_MASK_RECORD = 0x08;
        private const byte REPORT_SEVERITY_INFORMATION_OF_DTC = 0x09;
        private const byte REPORT_SUPPORTED_DTC = 0x0A;
        private const byte REPORT_FIRST_TEST_FAILED_DTC = 0x0B;
        private const byte REPORT_FIRST_CONFIRMED_DTC = 0x0C;
        private const byte REPORT_MOST_RECENT_TEST_FAILED_DTC = 0x0D;
        private const byte REPORT_MOST_RECENT_CONFIRMED_DTC = 0x0E;
        private const byte REPORT_MIRROR_MEMORY_DTC_BY_STATUS_MASK = 0x0F;
        private const byte REPORT_MIRROR_MEMORY_DTC_EXTENDED_DATA_RECORD_BY_DTC_NUMBER = 0x10;
        private const byte REPORT_NUMBER_OF_MIRROR_MEMORY_DTC_BY_STATUS_MASK = 0x11;
        private const byte REPORT_NUMBER_OF_EMISSIONS_RELATED_OBD_DTC_BY_STATUS_MASK = 0x12;
        private const byte REPORT_EMISSIONS_RELATED_OBD_DTC_BY_STATUS_MASK = 0x13;
        private const byte REPORT_DTC_FAULT_DETECTION_COUNTER = 0x14;
        private const byte REPORT_DTC_WITH_PERMANENT_STATUS = 0x15;


        /// <summary>
        /// Each entry pairs a bit position of the DTC status byte with its label; parseNumDtc and
        /// manualMaskButton_Click add these objects to statusMaskClb, and getMaskBits reads the bit
        /// back.
        /// </summary>
        private static readonly StatusItem[] statusItems = new StatusItem[] {
            new StatusItem(0, "Test Failed"),
            new StatusItem(1, "Test Failed This Operation Cycle"),
            new StatusItem(2, "Pending DTC"),
            new StatusItem(3, "Confirmed DTC"),
            new StatusItem(4, "Test Not Completed Since Last Clear"),
            new StatusItem(5, "Test Failed Since Last Clear"),
            new StatusItem(6, "Test Not Completed This Operation Cycle"),
            new StatusItem(7, "Warning Indicator Requested")
        };

        /// <summary>
        /// Indexed directly by the format byte of a count reply, so format 1 shows "ISO 14229-1";
        /// values 4 and above are shown as hex instead.
        /// </summary>
        private static readonly string[] dtcFormats = new string[] {
            "ISO 15031-6",
            "ISO 14229-1",
            "SAE J1939-73",
            "ISO 11992-4"
        };

        #endregion

        #region Construction

        public ObdIso14229DtcPanel( ILogging iLogging, IPreferences iPreferences, IApplicationTree applicationTree, IMessaging iMessaging, Protocols protocol, SortedDictionary<string, string> obdcodes )
            : base( iLogging, null, applicationTree )
        {
            this.iPreferences = iPreferences;
            this.iMessaging = iMessaging;
            this.protocol = protocol;
            this.obdcodes = obdcodes;
            InitializeComponent();
            this.Anchor = ( (AnchorStyles)( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );

            // Shows the starting mask, so the box reads "0xff" before any status item is checked.
            maskByteTB.Text = "0x" + iso14229Mask.ToString( "x2" );
            // Mono's InvokeRequired is false for a control without a handle, so it is made here, on the UI thread, while the view is hidden.
            IntPtr handle = Handle;

            // Sends the first count request during construction, so iMessaging must already be
            // usable when the panel is built.
            init();

        }

        #endregion

        #region IDataPanel Members

        /// <summary>
        /// Claims the DTC replies: 0x43, 0x47 and 0x4A (stored, pending and permanent OBD DTCs),
        /// 0x44 (cleared) and 0x59 (ISO 14229). Every other mode returns false so another panel
        /// can handle it. popNext is left unchanged.
        /// </summary>
        public bool parse( uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol ) {
            bool handled = false;
			switch (mode) {

				// The three OBD replies share one path; the row format is chosen later in
				// displayDtcsImpl from the protocol.
				case 0x43:
				case 0x47:
				case 0x4A:
					displayDtcs(payload, srcAddress, detectedProtocol);
					handled = true;
					break;

				case 0x44:
					iLogging.appendText("DTCs cleared by 0x" + srcAddress.ToString("x2") + "\r\n");
					handled = true;
					break;

				// ISO 14229 replies take their own path, whose report type is read from the
				// payload itself.
				case 0x59:
					dispatchResponse(payload, srcAddress);
					handled = true;
					break;
			}
			return handled;
		}

        /// <summary>
        /// payload[0] is the status availability mask; then come records of three DTC bytes and
        /// one status byte. The first two DTC bytes give the code, the third (failure type) is
        /// skipped, and the status byte shows in the Mask column.
        /// </summary>
        private void parseDtc( byte[] payload, uint srcAddress ) {
            // The loop stops at the last complete four-byte record: with 9 bytes i takes 1 and 5;
            // with 8 bytes only 1, and the trailing bytes are ignored. Fewer than 5 bytes gives no
            // rows.
            for ( int i = 1; i <= ( payload.Length - 4 ); i += 4 ) {
                // getDtc moves only this copy, so the step of 4 in the loop, not getDtc, decides
                // where each record begins.
                int index = i;
                string dtcStr = Utils.getDtc( payload, ref index );
                addDtcRow( srcAddress, dtcStr, "0x" + payload[ i + 3 ].ToString( "x2" ) );
            }
        }

        #endregion


        /// <summary>
        /// Called from parse on whatever thread delivered the reply; when that is not the UI
        /// thread, Invoke runs this method again on it, where InvokeRequired is false and the reply
        /// reaches selectReportType.
        /// </summary>
        private void dispatchResponse( byte[] payload, uint srcAddress ) {
            if ( this.InvokeRequired ) {
                try {
					dispatchResponseFunc func = new dispatchResponseFunc(dispatchResponse);
					object[] objArray = new object[] { payload, srcAddress };
                    this.Invoke( func, objArray );
                }
                catch ( ThreadAbortException ) {
                    throw;
                }
                catch ( TargetParameterCountException e ) {
                    MessageBox.Show( "Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                }
                catch ( ObjectDisposedException ) {
                    // The panel has been disposed while the reply was in flight, so the reply is
                    // dropped without a message.
                    return;
                }
            }
            else {
                selectReportType(payload, srcAddress);
            }
        }


        private void selectReportType(byte[] payload, uint srcAddress) {
            // The byte after the service id selects the report. Any value outside the cases below
            // falls through and does nothing.
            byte reportType = payload[1];
            // Everything from offset 2 onward is passed down, so parseNumDtc and parseDtc index
            // their data from 0.
            byte[] data = Utils.extractData(payload, 2);
            switch (reportType) {
                case REPORT_NUMBER_OF_DTC_BY_STATUS_MASK:
                    parseNumDtc(data);
                    break;
                case REPORT_DTC_BY_STATUS_MASK:
                    parseDtc( data, srcAddress );
                    break;
                case REPORT_DTC_SNAPSHOT_IDENTIFICATION:
                case REPORT_DTC_SNAPSHOT_RECORD_BY_DTC_NUMBER:
                case REPORT_DTC_SNAPSHOT_RECORD_BY_RECORD_NUMBER:
                case REPORT_DTC_EXTENDED_DATA_RECORD_BY_DTC_NUMBER:
                case REPORT_NUMBER_OF_DTC_BY_SEVERITY_MASK_RECORD:
                case REPORT_DTC_BY_SEVERITY_MASK_RECORD:
                case REPORT_SEVERITY_INFORMATION_OF_DTC:
                case REPORT_SUPPORTED_DTC:
                case REPORT_FIRST_TEST_FAILED_DTC:
                case REPORT_FIRST_CONFIRMED_DTC:
                case REPORT_MOST_RECENT_TEST_FAILED_DTC:
                case REPORT_MOST_RECENT_CONFIRMED_DTC:
                case REPORT_MIRROR_MEMORY_DTC_BY_STATUS_MASK:
                case REPORT_MIRROR_MEMORY_DTC_EXTENDED_DATA_RECORD_BY_DTC_NUMBER:
                case REPORT_NUMBER_OF_MIRROR_MEMORY_DTC_BY_STATUS_MASK:
                case REPORT_NUMBER_OF_EMISSIONS_RELATED_OBD_DTC_BY_STATUS_MASK:
                case REPORT_EMISSIONS_RELATED_OBD_DTC_BY_STATUS_MASK:
                case REPORT_DTC_FAULT_DETECTION_COUNTER:
                case REPORT_DTC_WITH_PERMANENT_STATUS:
                    break;
            }
        }


        private void parseNumDtc(byte[] payload) {
            // Layout of the count reply data: availability mask, format byte, then a big-endian
            // 16-bit count, so 0x00 0x05 gives 5.
            byte statusMask = payload[0];
            byte dtcFormat = payload[1];
            uint numDtcs = (uint)(payload[2] << 8 | payload[3]);


            // Only bits the ECU reports as available become items, all checked: a mask of 0x09
            // adds "Test Failed" (bit 0) and "Confirmed DTC" (bit 3). Items are appended to
            // whatever the list already holds.
            for (int i = 0; i < statusItems.Length; i++) {
				if ((1 << i & statusMask) != 0 )
                {
                    int itemIndex = statusMaskClb.Items.Add(statusItems[i]);
					statusMaskClb.SetItemChecked( itemIndex, true );
				}
			}

			if ( dtcFormat < dtcFormats.Length ) {
				dtcFormatTextBox.Text = dtcFormats[ dtcFormat ];
			}
			else {
				dtcFormatTextBox.Text = "0x" + dtcFormat.ToString( "x2" );
			}
            numDtcsTextBox.Text = numDtcs.ToString();
            // Chains straight into the report request, using iso14229Mask as it stands at this
            // moment.
            getDtcs();
        }

        /// <summary>
        /// Same thread hop as dispatchResponse, for the OBD replies.
        /// </summary>
        private void displayDtcs( byte[] payload, uint srcAddress, uint detectedProtocol ) {
            if ( this.InvokeRequired ) {
                try {
					displayDtcsFunc func = new displayDtcsFunc(displayDtcs);
					object[] objArray = new object[] { payload, srcAddress, detectedProtocol };
                    this.Invoke( func, objArray );
                }
                catch ( ThreadAbortException ) {
                    throw;
                }
                catch ( TargetParameterCountException e ) {
                    MessageBox.Show( "Exception: " + e.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                }
                catch ( ObjectDisposedException ) {
                    return;
                }
            }
            else {
                displayDtcsImpl( payload, srcAddress, detectedProtocol );
            }
        }


        #region inner-classes

        /// <summary>
        /// ToString returns the label, which is what the CheckedListBox displays for each item.
        /// </summary>
        private class StatusItem {
            public StatusItem(int bit, string text)  {
                this.bit = bit;
                this.text = text;
            }

            public int bit {
                get;
                private set;
            }

            public string text {
                get;
                private set;
            }

            public override string ToString() {
                return text;
            }
        }


        #endregion

        /// <summary>
        /// Value shown in the "#" column of the next row; starts at 0 and is reset with the grid by
        /// each request.
        /// </summary>
        private int dtcNum = 0;

        private void init() {
            // Report-number-of-DTC request with every status bit set; its 0x59 0x01 reply starts
            // the chain through parseNumDtc.
            byte[] item = new byte[] { 0x19, 0x01, 0xff };
            dtcNum = 0;
            dtcDGV.Rows.Clear();
            iMessaging.queueMsg( null, new TxMsg( item ) );
            iMessaging.sendMsg();
        }


        private void dtcDGW_SizeChanged(object sender, System.EventArgs e) {
            DataGridView dataGridView = (DataGridView)sender;
            if ( dataGridView != null ) {
                // Gives the description column what the grid leaves after a fixed 260 pixels, so a
                // grid 814 pixels wide makes it 554.
                int width = dataGridView.Width - 260;
                DataGridViewColumn column = dataGridView.Columns[ "description" ];
                column.Width = width;
            }
        }

        /// <summary>
        /// The reply arrives later through parse, so here only the counter and grid are reset
        /// before sending.
        /// </summary>
        private void currentDtcsButton_Click( object sender, System.EventArgs e ) {
            dtcNum = 0;
            dtcDGV.Rows.Clear();
            iMessaging.queueMsg( null, new TxMsg( TxMsg.GET_DTCS ) );
            iMessaging.sendMsg();
        }

        private void pendingDtcsButton_Click( object sender, System.EventArgs e ) {
            dtcNum = 0;
            dtcDGV.Rows.Clear();
            iMessaging.queueMsg( null, new TxMsg( TxMsg.GET_PENDING_DTCS ) );
            iMessaging.sendMsg();
        }

        private void permanentDtcsButton_Click( object sender, System.EventArgs e ) {
            dtcNum = 0;
            dtcDGV.Rows.Clear();
            iMessaging.queueMsg( null, new TxMsg( TxMsg.GET_PERMANENT_DTCS ) );
            iMessaging.sendMsg();
        }

        private void clearDtcsButton_Click( object sender, System.EventArgs e ) {
            // Button2, Cancel, is the default, so pressing Enter does not clear.
            if ( MessageBox.Show( CLEAR_QUESTION, "Clear DTC:s", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.OK ) {
                iMessaging.queueMsg( null, new TxMsg( TxMsg.CLEAR_DTCS ) );
                iMessaging.sendMsg();
                // Blocks the UI thread for 600 ms after the clear before the grid is emptied and
                // the stored DTCs are asked for again. dtcNum is not reset here, so numbering
                // continues from the earlier count.
                Thread.Sleep( 600 );
                dtcDGV.Rows.Clear();
                iMessaging.queueMsg( null, new TxMsg( TxMsg.GET_DTCS ) );
                iMessaging.sendMsg();
            }
        }

        private void displayDtcsImpl( byte[] payload, uint srcAddress, uint detectedProtocol ) {
            iLogging.appendText( "this.protocol.id=" + this.protocol.id + "\r\n" );
            // protocol.id -1 and -2 defer to detectedProtocol: 6 to 9 use the counted layout of
            // displayDtcsImpl1, anything else the uncounted one of displayDtcsImpl2. id 6 is
            // always counted, id 3 and all other ids uncounted.
            switch ( this.protocol.id ) {
                case -2:
                case -1:
                    switch ( detectedProtocol ) {
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                            this.displayDtcsImpl1( payload, srcAddress );
                            break;
                        default:
                            this.displayDtcsImpl2( payload, srcAddress );
                            break;
                    }
                    break;
                case 3:
                    this.displayDtcsImpl2( payload, srcAddress );
                    break;
                case 6:
                    this.displayDtcsImpl1( payload, srcAddress );
                    break;
                default:
                    this.displayDtcsImpl2( payload, srcAddress );
                    break;
            }
        }

        private void displayDtcsImpl1( byte[] payload, uint srcAddress ) {
            // payload[1] holds the number of DTCs and the codes start at index 2; reading stops at
            // that count or at the end of the payload, whichever comes first.
            int numDtcs = payload[ 1 ];
            iLogging.appendText( "Expected DTCs=" + numDtcs + "\r\n" );
            if ( numDtcs == 0 ) {
                return;
            }
            int index = 2;
            while ( index < payload.Length && numDtcs-- > 0 ) {
                string dtcStr = Utils.getDtc( payload, ref index );
                addDtcRow( srcAddress, dtcStr );
            }
        }

        private void displayDtcsImpl2( byte[] payload, uint srcAddress ) {
            int index = 1;
            // index < Length - 1 keeps at least two bytes ahead of index, and the loop ends only
            // because getDtc moves index forward.
            while ( index < payload.Length - 1 ) {
                string dtcStr = Utils.getDtc( payload, ref index );
                // Entries decoding to "P0000" get no row and do not advance dtcNum.
                if ( dtcStr.Equals( "P0000" ) ) {
                    continue;
                }
                addDtcRow( srcAddress, dtcStr );
            }
        }

        private void addDtcRow( uint srcAddress, string dtcStr, string mask = null ) {
            bool isnull = true;
            String desc = String.Empty;
            if ( obdcodes.ContainsKey( dtcStr ) ) {
                desc = obdcodes[ dtcStr ];
                isnull = desc == null;
            }
            // Reached both when the key is absent and when it maps to null.
            if ( isnull ) {
                desc = " * Unknown * ";
            }
            iLogging.appendText( String.Concat( new string[] { "dtcstr='", dtcStr, "' ", desc, "\r\n" } ) );
            DataGridViewRowCollection rows = this.dtcDGV.Rows;
            int index = rows.Add( 1 );
            DataGridViewRow rowLast = rows[ index ];
            DataGridViewCellCollection cells = rowLast.Cells;
            DataGridViewCell cell = cells[ "count" ];
            int num;
            // The row gets the value before the increment, so the first row after a reset shows 0,
            // then 1, 2 and so on.
            this.dtcNum = ( num = this.dtcNum ) + 1;
            cell.Value = num.ToString();
            cells[ "ecu" ].Value = "0x" + srcAddress.ToString( "x2" );
            // OBD rows pass no mask, so their Mask cell stays empty; ISO 14229 rows show the
            // status byte.
            cells[ "col_mask" ].Value = mask;
            cells[ "dtc" ].Value = dtcStr;
            cells[ "description" ].Value = desc;
        }

        private void saveDtcsButton_Click(object sender, System.EventArgs e) {
            if ( dtcDGV.Rows.Count == 0 ) {
                MessageBox.Show( "Nothing to save", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                return;
            }
            saveFileDialog1.FileName = "DTCS";
            saveFileDialog1.DefaultExt = ".csv";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.Filter = "Excel CSV Format|*.csv";
            DialogResult result = saveFileDialog1.ShowDialog();
            if ( result == DialogResult.OK && !String.IsNullOrEmpty( saveFileDialog1.FileName ) ) {
                // The field separator avoids the culture's decimal separator: with "." the file
                // uses ",", otherwise ";".
                String separatorSign = ";";
                String decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                if ( decimalSeparator == "." ) {
                    separatorSign = ",";
                }

                try {
                    using ( FileStream fs = (FileStream)saveFileDialog1.OpenFile() ) {
                        using ( StreamWriter sw = new StreamWriter( fs ) ) {
                            // The header has no Mask column, and the Mask cells are not written to
                            // the file.
                            sw.WriteLine( "#" + separatorSign + "\"ECU\"" + separatorSign + "\"DTC\"" + separatorSign + "\"Description\"" );
                            DataGridViewRowCollection rows = dtcDGV.Rows;
                            for ( int i = 0; i < rows.Count; i++ ) {
                                DataGridViewRow row = rows[ i ];
                                DataGridViewCellCollection cells = row.Cells;
                                string eval = (string)cells[ "ecu" ].Value;
                                string dc = (string)cells[ "dtc" ].Value;
                                string desc = (string)cells[ "description" ].Value;
                                // Double quotes become two single quotes so a value cannot end its
                                // own quoted field early.
                                eval = eval.Replace( "\"", "''" );
                                dc = dc.Replace( "\"", "''" );
                                desc = desc.Replace( "\"", "''" );
                                // Only the count is left unquoted, giving lines such as
                                // 0,"0x7e8","P0301","..." under a "." decimal separator.
                                string scol = cells[ "count" ].Value + separatorSign + "\"" + eval + "\"" + separatorSign + "\"" + dc + "\"" + separatorSign + "\"" + desc + "\"";
                                sw.WriteLine( scol );
                            }
                        }
                    }
                }
                catch ( Exception e1 ) {
                    // Any failure opening or writing the file is shown with its stack trace;
                    // nothing is rethrown.
                    MessageBox.Show( e1.Message + "\r\n" + e1.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                }
            }
        }

        private void dtcDGV_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            int index = e.ColumnIndex;
            // Only clicks in the DTC link column open a page; other columns are ignored.
            if ( index == dtcDGV.Columns[ "dtc" ].Index ) {
                string dtc = (string)dtcDGV.CurrentCell.Value;
                string location = iPreferences.obdCodeDatabase;
                // An empty or blank preference falls back to the fixed default location, and the
                // DTC text is appended to whichever location is used.
                if ( location == null || location.Trim().Length == 0 ) {
                    location = "http://www.obd-codes.com/";
                }
                Process.Start( location + dtc );
            }
        }

        private void currentIso14229DtcsButton_Click(object sender, System.EventArgs e) {
            getDtcs();
        }

        private void getDtcs() {
            // Report-DTC-by-status-mask request; its 0x59 0x02 reply is turned into rows by
            // parseDtc. The mask holds only bits 0 to 7, so & 0xff keeps all of it.
            byte[] item = new byte[] { 0x19, 0x02, (byte)( iso14229Mask & 0xff ) };
			dtcNum = 0;
            dtcDGV.Rows.Clear();
            iMessaging.queueMsg( null, new TxMsg( item ) );
            iMessaging.sendMsg();
        }

        /// <summary>
        /// ORs 1 &lt;&lt; bit for each checked item: checking bits 0 and 3 gives 0x09, all eight
        /// give 0xff, none gives 0.
        /// </summary>
        private uint getMaskBits() {
            uint mask = 0;

            for ( int i = 0; i < statusMaskClb.Items.Count; i++ ) {
                StatusItem statusItem = (StatusItem)statusMaskClb.Items[ i ];
                bool isChecked = statusMaskClb.GetItemChecked( i );
                if ( isChecked ) {
                    mask |= ( 1u << statusItem.bit );
                }
            }
            return mask;
        }

        private void clearIso14229DtcsButton_Click(object sender, System.EventArgs e) {
            if ( MessageBox.Show( CLEAR_QUESTION, "Clear DTC:s", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.OK ) {
                // ClearDiagnosticInformation for all groups of DTCs.
                iMessaging.queueMsg( null, new TxMsg( new byte[] { 0x14, 0xff, 0xff, 0xff } ) );
                iMessaging.sendMsg();
                // Waits 600 ms on the UI thread between the clear and the new report request,
                // which also resets dtcNum and the grid.
                Thread.Sleep( 600 );
                getDtcs();
            }
        }

        private void statusMaskClb_SelectedIndexChanged( object sender, EventArgs e ) {
            // The mask is rebuilt from every checked item in the list and then shown in hex.
            iso14229Mask = getMaskBits();
            maskByteTB.Text = "0x" + iso14229Mask.ToString("x2");
        }

        private void refreshButton_Click( object sender, EventArgs e ) {
            // Re-runs the whole chain from the count request, which empties the grid and resets
            // the numbering.
            init();
        }

        private void manualMaskButton_Click( object sender, EventArgs e ) {
            // Adds all eight status items checked, whatever the ECU reported. SetItemChecked uses
            // i, which matches the new item's index only when the list started empty, and
            // iso14229Mask stays as it is until the selection changes.
            for ( int i = 0; i < statusItems.Length; i++ ) {
                statusMaskClb.Items.Add( statusItems[ i ] );
                statusMaskClb.SetItemChecked( i, true );
            }
        }
    }
}
