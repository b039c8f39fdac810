/*
 * Shows the results of OBD service 0x06 in a panel. init sends the GET_SUPPORTED_OBDMIDS message,
 * and parse accepts each 0x46 response, looks up its pid in the ModeParser and routes it. Pids
 * that are multiples of 0x20 up to 0xC0 are support pages. Each becomes a 32-bit bitmap added to
 * the ObdDataPanel, and while a page's lowest bit is set the next page is requested, so the
 * responses form a chain that ends in displayFields. Other pids go to genericHandler, which
 * converts their values with scaleValue, and the refresh button restarts the chain through init.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.Misc;
using SharedObjects.Misc.Objects;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using UserInterface.GUI.OBD;
using Protocol.OBD;

namespace UserInterface.GUI.OBD
{
	public class OnBoardDiagTestPanel : AbstractUserControl, IDataPanel 
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button refreshButton;
		private ObdDataPanel obdDataPanel1;
		/// <summary>
		/// Shared by init and pidParser, so the first request and every follow-up page request go
		/// out on the same channel.
		/// </summary>
		private IMessaging iMessaging;
		/// <summary>
		/// Gives the pid definitions; a pid it does not know is dropped in parsePid without any
		/// output.
		/// </summary>
		private ModeParser modeParser;

		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
				components.Dispose();
			base.Dispose( disposing );
		}

		//=====================================================================
		private void InitializeComponent() 
		{
			this.refreshButton = new System.Windows.Forms.Button();
			this.obdDataPanel1 = new UserInterface.GUI.OBD.ObdDataPanel();
			this.SuspendLayout();
			// 
			// refreshButton
			// 
			this.refreshButton.Image = global::UserInterface.Properties.Resources.arrow_refresh;
			this.refreshButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.refreshButton.Location = new System.Drawing.Point( 3, 3 );
			this.refreshButton.Name = "refreshButton";
			this.refreshButton.Size = new System.Drawing.Size( 70, 23 );
			this.refreshButton.TabIndex = 9;
			this.refreshButton.Text = "Refresh";
			this.refreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.refreshButton.UseVisualStyleBackColor = true;
			this.refreshButton.Click += new System.EventHandler( this.refreshButton_Click );
			// 
			// obdDataPanel1
			// 
			this.obdDataPanel1.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right );
			this.obdDataPanel1.Location = new System.Drawing.Point( 3, 32 );
			this.obdDataPanel1.Name = "obdDataPanel1";
			this.obdDataPanel1.Size = new System.Drawing.Size( 664, 465 );
			this.obdDataPanel1.TabIndex = 10;
			// 
			// OnBoardDiagTestPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.obdDataPanel1 );
			this.Controls.Add( this.refreshButton );
			this.Name = "OnBoardDiagTestPanel";
			this.Size = new System.Drawing.Size( 670, 500 );
			this.ResumeLayout( false );

		}
		#region Custom Code ===================================================

		/// <summary>
		/// This constructor leaves iMessaging and modeParser null and never calls
		/// obdDataPanel1.init, so init, parse and the refresh button need the other constructor.
		/// </summary>
		public OnBoardDiagTestPanel()
		{
			iMessaging = null;
			modeParser = null;
			this.InitializeComponent();
			this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}

		// --------------------------------------------------------------------
		public OnBoardDiagTestPanel( 
				ILogging iLogging,
				IApplicationTree applicationTree,
				IMessaging iMessaging, 
				IDataSource iDataSource, 
				vehicle vehicle, 
				ModeParser modeParser,
				string dataFileDir
			) : base( iLogging, vehicle, applicationTree )
		{
			this.iMessaging = iMessaging;
			this.modeParser = modeParser;
			// Must come before obdDataPanel1.init, because InitializeComponent is what creates
			// obdDataPanel1.
			this.InitializeComponent();
			obdDataPanel1.init( iLogging, iMessaging, applicationTree, 6, iDataSource, vehicle, dataFileDir );
			// Set after InitializeComponent so the control stretches with its parent on every
			// side.
			this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}

		// post request handler --------------------------------------------------------
		/// <summary>
		/// The protocol component pops the PANEL_FILTER, and calls parse for all the registered IDataPanels
		/// This method will peek at the payload of all future responses and return TRUE if the mode and pid
		/// are proper.  The return value indicates if the DataPanel knows how to process the data.
		/// </summary>
		public bool parse( uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol )
		{
			// A null payload or any mode other than 0x46 returns false, so the data is left for
			// other panels.
			bool retVal = false;
			if( payload != null )
			{
				switch( mode )
				{
					case 0x46:
						// The payload must hold at least two bytes, or this index throws.
						uint pid = (uint)(payload[ 1 ] & 0xFF);
						byte[] pidPayload = Utils.extractData( payload, 1 );
						parsePid( srcAddress, mode, pid, pidPayload );
						retVal = true;
						break;
				}
			}
			return retVal;
		}


		public void init()
		{
			// Starts the chain: every response to this request comes back through parse, and
			// pidParser then asks for the following pages itself.
			IRequestData requestData = new RequestData( null, 1, null, new TxMsg( TxMsg.GET_SUPPORTED_OBDMIDS ) );
			iMessaging.queueMsg( requestData );
			iMessaging.sendMsg();
		}
		

		private static double scaleValue( byte unitScalingId, int value, out string unit )
		{
			// Unit ids 0x01 to 0x39 read value as unsigned, while most cases from 0x81 on cast it
			// to short so that it becomes signed. For example, 0xFFF6 (65526) with id 0x16 gives
			// 6552.6 °C, but with id 0x96 it gives -10 / 10 = -1.0 °C.
			double result = 0;
			unit = string.Empty;
			switch( unitScalingId )
			{
				#region unitId = 1 to 57
				// Ids 0x01 to 0x06 only scale the value and leave unit empty.
				case 0x01:
					result = value;
					break;

				case 0x02:
					result = value / 10.0;
					break;

				case 0x03:
					result = value / 100.0;
					break;

				case 0x04:
					result = value / 1000.0;
					break;

				case 0x05:
					result = value / 32768.0;
					break;

				case 0x06:
					result = value / 3276.8;
					break;

				case 0x07:
					// Example: a raw value of 3200 gives 3200 / 4 = 800 rpm.
					result = value / 4.0;
					unit = "rpm";
					break;

				case 0x08:
					result = value / 100.0;
					unit = "km/h";
					break;

				case 0x09:
					result = value;
					unit = "km/h";
					break;

				case 0x0A:
					result = value / 8192.0;
					unit = "V";
					break;

				case 0x0B:
					result = value / 1000.0;
					unit = "V";
					break;

				case 0x0C:
					result = value / 100.0;
					unit = "V";
					break;

				case 0x0D:
					result = value / 256.0;
					unit = "mA";
					break;

				case 0x0E:
					result = value / 1000.0;
					unit = "A";
					break;

				case 0x0F:
					result = value / 100.0;
					unit = "A";
					break;

				case 0x10:
					result = value;
					unit = "ms";
					break;

				case 0x11:
					result = value / 10.0;
					unit = "ms";
					break;

				case 0x12:
					result = value;
					unit = "s";
					break;

				case 0x13:
					result = value;
					unit = "mOhm";
					break;

				case 0x14:
					result = value;
					unit = "Ohm";
					break;

				case 0x15:
					result = value;
					unit = "kOhm";
					break;

				case 0x16:
					result = value / 10.0;
					unit = "°C";
					break;

				case 0x17:
					result = value / 100.0;
					unit = "kPa";
					break;

				case 0x18:
					result = value / 85.47;
					unit = "kPa";
					break;

				case 0x19:
					result = value * 0.079;
					unit = "kPa";
					break;

				case 0x1A:
					result = value;
					unit = "kPa";
					break;

				case 0x1B:
					result = value * 10.0;
					unit = "kPa";
					break;

				case 0x1C:
					result = value / 100.0;
					unit = "°";
					break;

				case 0x1D:
					result = value / 2.0;
					unit = "°";
					break;

				case 0x1E:
					result = value / 32768.0;
					unit = "lambda";
					break;

				case 0x1F:
					result = value / 20.0;
					unit = "Air/Fuel ratio.";
					break;

				case 0x20:
					result = value / 256.0;
					unit = string.Empty;
					break;

				case 0x21:
					result = value / 1000.0;
					unit = "Hz";
					break;

				case 0x22:
					result = value;
					unit = "Hz";
					break;

				case 0x23:
					result = value;
					unit = "kHz";
					break;

				case 0x24:
					result = value;
					unit = "counts";
					break;

				case 0x25:
					result = value;
					unit = "km";
					break;

				case 0x26:
					result = value / 10000.0;
					unit = "V/ms";
					break;

				case 0x27:
					result = value / 100.0;
					unit = "g/s";
					break;

				case 0x28:
					result = value;
					unit = "g/s";
					break;

				case 0x29:
					result = value / 4.0;
					unit = "Pa/s";
					break;

				case 0x2A:
					result = value / 1000.0;
					unit = "kg/h";
					break;

				case 0x2B:
					result = value;
					unit = string.Empty;
					break;

				case 0x2C:
					result = value / 100.0;
					unit = "g/cyl";
					break;

				case 0x2D:
					result = value / 100.0;
					unit = "mg/stroke";
					break;

				case 0x2E:
					result = value;
					unit = string.Empty;
					break;

				case 0x2F:
					result = value / 100.0;
					unit = "%";
					break;

				case 0x30:
					result = value / 655.36;
					unit = "%";
					break;

				case 0x31:
					result = value / 1000.0;
					unit = "l";
					break;

				case 0x32:
					result = value / 32768.0;
					unit = "inch/bit";
					break;

				case 0x33:
					result = value / 4096.0;
					unit = "Air/Fuel ratio";
					break;

				case 0x34:
					result = value;
					unit = "min";
					break;

				case 0x35:
					result = value / 100.0;
					unit = "%";
					break;

				case 0x36:
					result = value / 100.0;
					unit = "g";
					break;

				case 0x37:
					result = value / 10.0;
					unit = "g";
					break;

				case 0x38:
					result = value;
					unit = "g";
					break;

				case 0x39:
					// Offset by 0x8000 so that the midpoint reads as zero: 0x8000 gives 0.00 %,
					// 0x8064 (32868) gives 1.00 % and 0x7F9C gives -1.00 %.
					result = (value - 0x8000) / 100.0;
					unit = "%";
					break;
				#endregion

				#region unitId = 129 to 157
				case 0x81:
					// The short cast keeps the low 16 bits as a signed number, so 0x8000 reads as
					// -32768.
					result = (short)value;
					unit = string.Empty;
					break;

				case 0x82:
					result = (double)((short)value) / 10;
					unit = string.Empty;
					break;

				case 0x83:
					result = (double)((short)value) / 100;
					unit = string.Empty;
					break;

				case 0x84:
					result = (double)((short)value) / 1000;
					unit = string.Empty;
					break;

				case 0x85:
					result = (double)((short)value) / (double)32768;
					unit = string.Empty;
					break;

				case 0x86:
					result = (double)((short)value) / (double)3276.8;
					unit = string.Empty;
					break;

				case 0x8A:
					result = (double)((short)value) / (double)8192;
					unit = "V";
					break;

				case 0x8B:
					result = (double)((short)value) / (double)1000;
					unit = "V";
					break;

				case 0x8C:
					result = (double)((short)value) / (double)100;
					unit = "V";
					break;

				case 0x8D:
					result = (double)((short)value) / (double)256;
					unit = "mA";
					break;

				case 0x8E:
					result = (double)((short)value) / (double)1000;
					unit = "A";
					break;

				case 0x90:
					result = (double)((short)value) / (double)1000;
					unit = "s";
					break;

				case 0x96:
					result = (double)((short)value) / (double)10;
					unit = "°C";
					break;

				case 0x9C:
					result = (double)((short)value) / (double)100;
					unit = "°";
					break;

				case 0x9D:
					result = (double)((short)value) / (double)2;
					unit = "°";
					break;

				#endregion unitId = 129-157

				#region unitId = 168-195
				case 0xA8:
					result = ((short)value);
					unit = "g/s";
					break;

				case 0xA9:
					result = ((short)value / (double)4);
					unit = "Pa/s";
					break;

				case 0xAF:
					result = ((short)value / (double)100);
					unit = "%";
					break;

				case 0xB0:
					result = ((short)value / (double)327.68);
					unit = "%";
					break;

				case 0xB1:
					result = ((short)value * (double)2);
					unit = "mV";
					break;
				#endregion

				#region unitId = 253-257
				case 0xFD:
					result = (((short)value) / (double)1000);
					unit = "kPa";
					break;

				case 0xFE:
					result = (((short)value) / (double)4);
					unit = "Pa";
					break;

				default:
					// An unknown id returns the raw value unscaled, with "N/A" as the unit, so the
					// caller still gets a number.
					result = value;
					unit = "N/A";
					break;
				#endregion
			}
			return result;
		}

		#endregion
		private void parsePid( uint srcAddress, uint mode_int, uint pid, byte[] pidPayload )
		{
			// The lookup uses the mode as received (0x46), not the request service 0x06.
			pidgroup.pidlist pidItem = modeParser.findPidItem( mode_int, pid );
			if( pidItem != null )
			{
				iLogging.appendText( "OnBoardDiagTestPanel: pidItem=" + pidItem.name + "\r\n" );

				switch( pid )
				{
					// These pids are the support pages, each holding a bitmap of 0x20 ids; the
					// first byte is stripped before pidParser reads the bitmap.
					case 0x00 :
					case 0x20 :
					case 0x40 :
					case 0x60 :
					case 0x80 :
					case 0xA0 :
					case 0xC0 :
						byte[] payload = Utils.extractData( pidPayload, 1 );
						pidParser( srcAddress, mode_int, pid, payload );
						break;
					default :
						genericHandler( srcAddress, pidPayload );
						break;
				}
			}
		}

		private void genericHandler( uint srcAddress, byte[] pidPayload )
		{
			byte[] payload = pidPayload;
			// The payload is read by position: mode, pid, unit id, then three big-endian 16-bit
			// words, with all three scaled by the same unit id.
			var dataPanel = getDataPanelByAddress( srcAddress, -1 );
			// A payload shorter than 9 bytes is ignored.
			if( payload.Length >= 9 )
			{
				byte mode = payload[ 0 ];
				byte pid = payload[ 1 ];
				byte unitId = payload[ 2 ];
				// Example: payload[3] = 0x01 and payload[4] = 0x2C give 0x012C = 300.
				int value1 = payload[ 3 ] << 8 | payload[ 4 ];
				int value2 = payload[ 5 ] << 8 | payload[ 6 ];
				int value3 = payload[ 7 ] << 8 | payload[ 8 ];
				string unit1;
				double dValue1 = scaleValue( unitId, value1, out unit1 );
				string unit2;
				double dValue2 = scaleValue( unitId, value2, out unit2 );
				string unit3;
				double dValue3 = scaleValue( unitId, value3, out unit3 );
				payload = Utils.extractData( payload, 9 );
			}
		}

		private bool pidParser( uint srcAddress, uint mode_int, uint pid, byte[] pidPayload )
		{
			// Stays true when the payload is too short or the chain ends, and is false only when
			// another page has been requested.
			bool bPayloadProcessed = true;
			// Fewer than 4 bytes gives no bitmap, so nothing is added and no request is sent.
			if( pidPayload.Length >= 4 )
			{
				int bitmap = 0;
				uint i = 0;
				for( i = 0; i < 4; i++ )
				{
					// Shift binds before & and & before |, so each step is (bitmap << 8) | byte.
					// Example: bytes 80 00 00 01 give 0x80000001, which is negative as an int, but
					// the bit 0 test still works.
					bitmap = bitmap << 8 | pidPayload[ (int)i ] & 0xFF;
				}
				// Each support page covers 0x20 ids, so each page names the next one up to 0xE0.
				// Any other pid leaves nextPid at 0, which ends the chain, and so does a clear lowest
				// bit, which says the next page is not supported.
				byte nextPid = 0x00;
				switch( pid )
				{
					case 0x00:
						nextPid = 0x20;
						break;
					case 0x20:
						nextPid = 0x40;
						break;
					case 0x40:
						nextPid = 0x60;
						break;
					case 0x60:
						nextPid = 0x80;
						break;
					case 0x80:
						nextPid = 0xA0;
						break;
					case 0xA0:
						nextPid = 0xC0;
						break;
					case 0xC0:
						nextPid = 0xE0;
						break;
				}
				if( ( bitmap & 0x01 ) == 0 )
					nextPid = 0x00;
				// Called before the next request goes out, so each page is added once, and the
				// panel is redrawn only on the last page.
				updateObdDataPanels( srcAddress, mode_int, pid, bitmap, nextPid );

				if( nextPid != 0 )
				{
					// The reply comes back as mode 0x46 through parse, which runs this method
					// again for the next page until one clears its lowest bit or 0xE0 is reached.
					iMessaging.queueMsg( null, new TxMsg( new byte[] { 0x06, nextPid } ) );
					iMessaging.sendMsg();
					bPayloadProcessed = false;
				}

			}
			return bPayloadProcessed;
		}

		private void updateObdDataPanels( uint srcAddress, uint mode_int, uint pid, int bitmap, byte nextPid )
		{
			// Every support page, including the last, is recorded with its bitmap against the
			// sending address.
			obdDataPanel1.addDataItem( srcAddress, (byte)mode_int, pid, bitmap );
			// displayFields runs only when the chain ends, so the panel is drawn once after all
			// pages are in rather than after each one.
			if( nextPid == 0x00 )
				obdDataPanel1.displayFields();
		}

		private void refreshButton_Click( object sender, EventArgs e )
		{
			// Sends the first request again, so the whole page chain is queried and added to the
			// panel again.
			this.init();
		}
	}
}
