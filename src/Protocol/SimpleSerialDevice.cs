/*
 * Talks to a device over either an FTDI port or a SerialPort, chosen in open() by whether an FTDI
 * device node was given, and gives both the same view of modem lines, break and baud rate. init()
 * starts a thread that calibrates bit timing, then sends the 0x33 address byte at five baud by
 * toggling the break line (and DTR when lLine is set). It then matches the reply against known key
 * byte pairs, acknowledges with the inverted second key byte and waits for 0xCC. Received bytes
 * reach handleChar either from the FTDI background worker or from the SerialPort DataReceived
 * event; handleChar fills rxBytes and pulses lockObject to wake the init thread waiting on it.
 * Once connected, the thread writes a keepalive frame every three seconds until close() clears
 * doRun, so open() must be called before init().
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

using FtdiApi;
using FtdiApi.Exceptions;

using SharedObjects;

namespace Protocol
{
	/// <summary>
	/// Owns whichever port open() created, plus the init thread, the FTDI reader worker and its
	/// wait handle; Dispose closes the port and then disposes the worker and the handle.
	/// </summary>
	public sealed class SimpleSerialDevice : IDisposable
	{
		#region Static variables
		private FTDI ftdi = null;
		private FtdiPort ftdiPort = null;
		/// <summary>
		/// Used only when no FTDI node was given; every property and write branches on ftdiPort
		/// being null to pick this instead.
		/// </summary>
		private SerialPort serialPort1 = null;
		private string comPort;
		
		private static readonly byte[] START_COMM_REQ = new byte[] { 0xC1, 0x33, 0xF1, 0x81, 0x66 };
		
		/// <summary>
		/// Sent when the matched key pair is index 0 or 1 of EXPECT_BYTE_PAIRS; KEEPALIVE_REQ_2 is
		/// sent for every other index.
		/// </summary>
		private static readonly byte[] KEEPALIVE_REQ_1 = new byte[] { 0x68, 0x6A, 0xF1, 0x01, 0x00, 0xC4 };
      	private static readonly byte[] KEEPALIVE_REQ_2 = new byte[] { 0xC1, 0x33, 0xF1, 0x3E, 0x23 };
		
		/// <summary>
		/// Candidate key byte pairs; the position of the matched pair becomes keyWordIndex, which
		/// selects both the protocol label in displayInfo and the keepalive frame.
		/// </summary>
		private static readonly byte[][] EXPECT_BYTE_PAIRS = new byte[6][] 
		{
			new byte[0x02] { 0x08, 0x08 }, new byte[0x02] { 0x94, 0x94 }, 
			new byte[0x02] { 0xE9, 0x8F }, new byte[0x02] { 0x6B, 0x8F },
			new byte[0x02] { 0x6D, 0x8F }, new byte[0x02] { 0xEF, 0x8F }
		};
      	/// <summary>
      	/// After the acknowledgement, the single byte 0xCC is the only reply accepted.
      	/// </summary>
      	private static readonly byte[][] EXPECT_BYTE2 = new byte[1][] { new byte[1] { 0xCC } };
		
		/// <summary>
		/// The set handleChar currently matches against; while it is null, bytes are only logged.
		/// </summary>
		private byte[][] expectByteSet;
		/// <summary>
		/// Allocated lazily by handleChar at the length of the longest candidate; initThreadImpl
		/// nulls it before each wait, so null after the wait means no byte arrived at all.
		/// </summary>
		private byte[] rxBytes;
		private Thread initThread;
      	
		/// <summary>
		/// When true, setLineState drives DTR together with break.
		/// </summary>
		public bool lLine { get; set; }
		private int speed = 10400;
		
		public bool calibrate { get; set; }
		
		private SerialDataReceivedEventHandler serialDataReceivedEventHandler = null;
      	/// <summary>
      	/// Ticks of the previous FTDI read; sendInitPacket resets it after the last bit, so the
      	/// first delta measures the gap from the end of the address byte.
      	/// </summary>
      	private long lastReadTs = 0;
      	/// <summary>
      	/// rxIx is the next slot in rxBytes; expectByteLength is the longest candidate length, zero
      	/// until handleChar computes it.
      	/// </summary>
      	private int rxIx = 0, expectByteLength = 0;
      	private ILogging iTextLogging;
      	/// <summary>
      	/// 0 until 0x55 has been seen, 1 while key bytes are awaited, 3 after the second key byte.
      	/// </summary>
      	private int wIndex = 0;
      	/// <summary>
      	/// Milliseconds between the two latest FTDI reads, set only in readData and copied into w1,
      	/// w2 and w3.
      	/// </summary>
      	private long delta = 0;
      	/// <summary>
      	/// Number of received bytes to drop without logging after each keepalive write; set to the
      	/// frame length before every write.
      	/// </summary>
      	private int discardChars = 0;
      	private AutoResetEvent receivedDataEvent = null;
      	private System.ComponentModel.BackgroundWorker dataReceivedHandler;
      	/// <summary>
      	/// These flags hold the last value set, because the FTDI getters return the cached value
      	/// rather than reading the line back.
      	/// </summary>
      	private bool breakFlag;
      	private bool rtsFlag;
      	private bool dtrFlag;
		#endregion Static variables

		#region Public common interface
		/// <summary>
		/// FTDI path tests bit 0x80 of the modem status byte, the same bit handleModemStatus logs
		/// as DCD.
		/// </summary>
		public bool cdState
		{
            get 
            {
				if (ftdiPort != null)
				{
					byte stat = 0x00;
					ftdiPort.GetModemStatus(ref stat);
					return ((stat & 0x80) != 0);
				}
				else
				{
					return serialPort1.CDHolding;
				}
            }
		}

		public bool ctsState
		{
            get 
            {
				if (ftdiPort != null)
				{
					byte stat = 0x00;
					ftdiPort.GetModemStatus(ref stat);
					return ((stat & 0x10) != 0);
				}
				else
				{
					return serialPort1.CtsHolding;
				}
            }
		}

		public bool dsrState
		{
            get 
            {
				if (ftdiPort != null)
				{
					byte stat = 0x00;
					ftdiPort.GetModemStatus(ref stat);
					return ((stat & 0x20) != 0);
				}
				else
				{
					return serialPort1.DsrHolding;
				}
            }
		}

		public bool rtsState
        {
            get 
            {
				if (ftdiPort != null)
				{
					return rtsFlag;
				}
				else
				{
					return serialPort1.RtsEnable;
				}
            }
            set 
            {
				rtsFlag = value;
				if (ftdiPort != null)
				{
					ftdiPort.SetRTS(rtsFlag);
				}
				else
				{
					serialPort1.RtsEnable = rtsFlag;
				}
            }
        }

		public bool dtrState
		{
            get 
            {
				if (ftdiPort != null)
				{
					return dtrFlag;
				}
				else
				{
					return serialPort1.DtrEnable;
				}
            }
            set 
            {
				dtrFlag = value;
				if (ftdiPort != null)
				{
					ftdiPort.SetDTR(dtrFlag);
				}
				else
				{
					serialPort1.DtrEnable = dtrFlag;
				}
            }
		}

		/// <summary>
		/// Setting true holds the line in break; txData uses this to send each bit.
		/// </summary>
		public bool breakState
		{
            get 
            {
				if (ftdiPort != null)
				{
					return breakFlag;
				}
				else
				{
					return serialPort1.BreakState;
				}
            }
            set 
            {
				breakFlag = value;
				if (ftdiPort != null)
				{
					ftdiPort.SetBreak(breakFlag);
				}
				else
				{
					serialPort1.BreakState = breakFlag;
				}
            }
		}
		
		/// <summary>
		/// Millisecond timings: w1 is the gap before 0x55, w2 and w3 the gaps before the first and
		/// second key bytes, and w4 the pause before the acknowledgement (25 by default).
		/// </summary>
		public int w1 { get; private set; }
		public int w2 { get; private set; }
		public int w3 { get; private set; }
		public int w4 { get; private set; }

		/// <summary>
		/// Serializes write so the bytes of a keepalive and an acknowledgement never interleave.
		/// </summary>
		private object lockObject2 = new object();
		
		/// <summary>
		/// With no port open, the setter only stores speed, which open() then uses.
		/// </summary>
		public int baudRate
		{
			get { return speed; }
			set
			{
				speed = value;
				if (ftdiPort != null)
				{
					ftdiPort.SetBaudRate((uint)(speed));
				}
				else
				{
					if (serialPort1 != null)
					{
						serialPort1.BaudRate = speed;
					}
				}
			}
		}
		
		public bool echoLine { get; set; }
		public bool echoModem { get; set; }

		/// <summary>
		/// Milliseconds per bit for the five-baud byte; it stays 200 unless calibrateDelay replaces
		/// it.
		/// </summary>
		private int newDelay = 200;

		/// <summary>
		/// Monitor that handleChar and close pulse to wake initThreadImpl from its Monitor.Wait.
		/// </summary>
		private object lockObject = new object();
		private bool doRun = true;
      	/// <summary>
      	/// While false, readData leaves received bytes in the driver, so nothing is handled while
      	/// the address byte is being sent.
      	/// </summary>
      	private bool ftdiValidData = true;
		private FT_DEVICE_INFO_NODE selectedFtdiPort;

		/// <summary>
		/// Only stores settings; nothing is opened until open(), and a null selectedFtdiPort
		/// selects the COM port path.
		/// </summary>
		public SimpleSerialDevice(FTDI ftdi, string comPort, FT_DEVICE_INFO_NODE selectedFtdiPort, int speed,
		    					  ILogging iTextLogging)
		{
			this.ftdi = ftdi;
			this.comPort = comPort;
			this.selectedFtdiPort = selectedFtdiPort;
			this.speed = speed;
			this.iTextLogging = iTextLogging;
			
			echoLine = false;
			echoModem = false;
			calibrate = true;
			
			lLine = false;
			
			w1 = 0;
			w2 = 0;
			w3 = 0;
			w4 = 25;
		}

		/// <summary>
		/// Keeps only nodes with a non-empty description; on an FT_EXCEPTION it shows a message
		/// box, and the finally block still returns whatever was collected, possibly an empty
		/// array.
		/// </summary>
		public static FT_DEVICE_INFO_NODE[] ftdiDevices()
		{
			FT_DEVICE_INFO_NODE[] ftdiDevsArray = null;
			List<FT_DEVICE_INFO_NODE> ftdiDevList = new List<FT_DEVICE_INFO_NODE>();
			
            FTDI ftdi = new FTDI();
			try
			{
                // Determine the number of FTDI devices connected to the machine
                uint ftdiDeviceCount = 0;
                ftdi.GetNumberOfDevices(ref ftdiDeviceCount);

                // Allocate storage for device info list
                FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FT_DEVICE_INFO_NODE[ftdiDeviceCount];

                // Populate our device list
                ftdi.GetDeviceList(ftdiDeviceList);
                foreach (FT_DEVICE_INFO_NODE node in ftdiDeviceList)
                {
                	if (node != null && !String.IsNullOrEmpty(node.Description))
                	{
                		ftdiDevList.Add(node);
                	}
                }
			}
			catch (FT_EXCEPTION e)
			{
                // Report condition and stop execution
                System.Windows.Forms.MessageBox.Show(e.GetType().ToString() + "\r\n" + e.Message);
			}
			finally
			{
				ftdiDevsArray = ftdiDevList.ToArray();
			}
			
			
			return ftdiDevsArray;
		}
		
		/// <summary>
		/// Runs the handshake off the caller's thread; the port must already be open because the
		/// thread writes to it.
		/// </summary>
		public void init()
		{
			initThread = new Thread(initThreadImpl);
			initThread.Start();
		}
		
		public void Dispose()
		{
			close();
			if (dataReceivedHandler != null)
			{
				dataReceivedHandler.Dispose();
			}
			if (receivedDataEvent != null)
			{
				receivedDataEvent.Dispose();
			}
		}

		#endregion Public common interface

		#region Public port commands

      	/// <summary>
      	/// The FTDI path sets 8N1, a 2 ms latency and no flow control, then starts a worker that
      	/// waits on receivedDataEvent; the COM path opens the SerialPort and subscribes the error,
      	/// pin and data handlers.
      	/// </summary>
      	public void open()
      	{
			if (selectedFtdiPort != null)
			{
				ftdiPort = new FtdiPort(ftdi);
				
				ftdiValidData = true;

				ftdiPort.OpenByLocation(selectedFtdiPort.LocId);
				ftdiPort.SetBaudRate((uint) speed);
					                
	        	// Set the Data Characteristics
	        	// Bits = 8, Stop Bits = 1, Parity = None
	        	ftdiPort.SetDataCharacteristics( (byte) 8, (byte) 0, (byte) 0 );

	        	// Set the latency (IN timeout).  This is how long the driver waits after receiving
	        	//  a character before it considers the buffer complete and sends it to the host
	        	ftdiPort.SetLatency((byte) 2);

	        	// Set flow control
	        	// No flow control
	        	// No XON XOFF characters
	        	ftdiPort.SetFlowControl( (ushort) 0, (byte)0, (byte)0 );

	        	// Hook up an event handler for handling data received event
				receivedDataEvent = new AutoResetEvent(false);
				ftdiPort.SetEventNotification((uint) 7, receivedDataEvent);
				
				// Kick off background worker to handle data waiting
				dataReceivedHandler = new System.ComponentModel.BackgroundWorker();
                dataReceivedHandler.DoWork += new System.ComponentModel.DoWorkEventHandler(ReadData);
                if (!dataReceivedHandler.IsBusy)
                    dataReceivedHandler.RunWorkerAsync();
			}
			else
			{
	            serialPort1 = new SerialPort(comPort, speed, Parity.None, 8, StopBits.One);
	            serialPort1.Handshake = Handshake.None;
	            serialPort1.Open();
	            serialPort1.ErrorReceived += serialPort1_ErrorReceived;
				serialPort1.PinChanged += serialPort1_PinChanged;
	            serialDataReceivedEventHandler = serialPort1_DataReceived;
	            serialPort1.DataReceived += serialDataReceivedEventHandler;
	            iTextLogging.appendText("Encoding=" + serialPort1.Encoding.EncodingName + "\r\n");
			}
      	}

      	/// <summary>
      	/// doRun and connected are cleared first so the keepalive loop stops at its next check.
      	/// </summary>
      	public void close()
      	{
      		doRun = false;
      		connected = false;
      		if (initThread != null)
      		{
      			// Woken, it ends by itself within a keep-alive pause; Mono may crash aborting a waiting thread.
      			lock (lockObject)
      			{
      				Monitor.PulseAll(lockObject);
      			}
      			// 3500 ms is longer than the 3000 ms keepalive sleep, so a looping thread has time
      			// to see doRun false before Abort is tried.
      			initThread.Join(3000 + 500);
      			initThread.Abort();
      			initThread.Interrupt();
      			initThread.Join(4000);
      		}
      		if (ftdiPort != null)
      		{
      			try
      			{
      				ftdiPort.Close();
      			}
      			catch (Exception e)
      			{
      				iTextLogging.appendText("ftdi; Close failed: " + e.Message + "\r\n");
      			}
      			finally
      			{
      				// The reference is dropped even when Close throws, so later calls take the
      				// other branch or do nothing.
      				ftdiPort = null;
      			}
      		}
      		if (serialPort1 != null)
      		{
      			try
      			{
      				serialPort1.Close();
      			}
      			catch (Exception e)
      			{
      				iTextLogging.appendText("serialPort1; Close failed: " + e.Message + "\r\n");
      			}
      			finally
      			{
      				serialPort1 = null;
      			}
      		}
      	}
		
		/// <summary>
		/// Sends one byte at a time with a 10 ms pause after each, so a 6-byte keepalive takes at
		/// least 60 ms; short FTDI writes are logged, not retried.
		/// </summary>
		public void write(byte[] ba0)
		{
			if (ba0 != null)
			{
				lock (lockObject2)
				{
					foreach (byte b0 in ba0)
					{
						byte[] ba = new byte[] { b0 };
						if (ftdiPort != null)
						{
							uint written = 0;
							ftdiPort.Write(ba, ba.Length, ref written);
							if (written != ba.Length)
							{
								iTextLogging.appendText("\r\nWritten less than provided! (written=" + written + ", requested=" + ba.Length + ")\r\n");
							}
						}
						else
						{
							serialPort1.Write(ba, 0, ba.Length);
						}
						Thread.Sleep(10);
					}
				}
			}
		}
		
		#endregion Public port commands

		#region Private iterfaces

		/// <summary>
		/// Builds a 10-bit frame sent LSB first: start bit 0 at bit 0, the data at bits 1 to 8 and
		/// the stop bit at bit 9. Trace: (1 &lt;&lt; 8) | 0x33 = 0x133, shifted left once to 0x266,
		/// OR 0 stays 0x266.
		/// </summary>
		private static uint buildInitPacket()
		{
            byte start = 0x00;			/* Start Bit = Low = 0 */
            byte data  = 0x33;			/* Data Bits = 0x33 00110011 */
            byte stop  = 0xFF;			/* Stop Bits = High = 1 */
            
            UInt32 packet = (((UInt32)(stop & 0x01)) << 8) | (UInt32)(data & 0xFF);
            packet = (packet << 1) | ((UInt32)(start & 0x01));
            return packet;
		}

		private void portEvent()
		{
			if (ftdiPort != null)
			{
				handleModemStatus();
				handleLineStatus();
				
				readData();
			}
		}

		/// <summary>
		/// Loops until an exception is thrown; the exception is logged and the worker then ends.
		/// </summary>
		private void ReadData(object pSender, System.ComponentModel.DoWorkEventArgs pEventArgs)
		{
			try
			{
                while (true)
                {
                    // Wait for a signal that data is available in the reveive buffer
                    receivedDataEvent.WaitOne();

                    portEvent();
                }
            }
            catch (Exception err)
            {
            	iTextLogging.appendText("ReadData failed: " + err.Message + "\r\n" + err.StackTrace + "\r\n");
            }
		}
		
		/// <summary>
		/// Reads all available bytes, logs the gap since the previous read in brackets and the
		/// count in braces, and starts a new log line when the gap exceeds 200 ms. It returns the
		/// available count even when ftdiValidData caused the read to be skipped.
		/// </summary>
		private uint readData()
		{
			uint nBytes = 0;
			ftdiPort.GetRxBytesAvailable(ref nBytes);
			if (ftdiValidData && nBytes > 0)
			{
				byte[] readBytes = new byte[nBytes];
				uint bytesRead = 0;
				ftdiPort.Read(readBytes, nBytes, ref bytesRead);
				
				long ts = DateTime.Now.Ticks;
				delta = (ts - lastReadTs) / SharedObjects.Misc.Utils.TICKS_PER_MILLISECOND;
		        if (delta > 200) 
		        {
		          iTextLogging.appendText("\r\n");
		        }
		        iTextLogging.appendText(" [" + delta + "]");
		        lastReadTs = ts;

		        iTextLogging.appendText(" {" + bytesRead + "}");
		        for (int ix = 0; ix < bytesRead && ix < nBytes; ix++)
				{
					handleChar(readBytes[ix]);
				}
			}
			return nBytes;
		}

		/// <summary>
		/// Last modem status seen, so only lines that changed are logged.
		/// </summary>
		private byte oldModemStatus = 0x00;
		/// <summary>
		/// Logs CTS, DCD, DSR and RI transitions, and only when echoLine is set.
		/// </summary>
		private void handleModemStatus()
		{
			if (echoLine)
			{
				byte stat = 0x00;
				ftdiPort.GetModemStatus(ref stat);
				if (stat != oldModemStatus)
				{
					if ((stat & 0x10) != (oldModemStatus & 0x10))
					{
						if ((stat & 0x10) != 0)
						{
							iTextLogging.appendText("◅CTS+▻");
						}
						else
						{
							iTextLogging.appendText("◅CTS-▻");
						}
					}
					if ((stat & 0x80) != (oldModemStatus & 0x80))
					{
						if ((stat & 0x80) != 0)
						{
							iTextLogging.appendText("◅DCD+▻");
						}
						else
						{
							iTextLogging.appendText("◅DCD-▻");
						}
					}
					if ((stat & 0x20) != (oldModemStatus & 0x20))
					{
						if ((stat & 0x20) != 0)
						{
							iTextLogging.appendText("◅DSR+▻");
						}
						else
						{
							iTextLogging.appendText("◅DSR-▻");
						}
					}
					if ((stat & 0x40) != (oldModemStatus & 0x40))
					{
						if ((stat & 0x40) != 0)
						{
							iTextLogging.appendText("◅RI+▻");
						}
						else
						{
							iTextLogging.appendText("◅RI-▻");
						}
					}
					oldModemStatus = stat;
				}
			}
		}
		
		/// <summary>
		/// Line status bits are logged each time any is set, and only when echoModem is set.
		/// </summary>
		private void handleLineStatus()
		{
			if (echoModem)
			{
				byte stat = 0x00;
				ftdiPort.GetLineStatus(ref stat);
				if (stat > 0)
				{
					if ((stat & 0x10) != 0)
					{
						iTextLogging.appendText("⌦BREAK⌫");
					}
					if ((stat & 0x08) != 0)
					{
						iTextLogging.appendText("⌦Framing Error⌫");
					}
					if ((stat & 0x02) != 0)
					{
						iTextLogging.appendText("⌦Overrun Error⌫");
					}
					if ((stat & 0x04) != 0)
					{
						iTextLogging.appendText("⌦Parity Error⌫");
					}
				}
			}
		}
		
		/// <summary>
		/// Drains the SerialPort on the DataReceived thread until no bytes remain.
		/// </summary>
		private void readChars()
      	{
        	while (serialPort1.BytesToRead > 0) 
        	{
    			readChar();
        	}
		}
		
		private void readChar()
		{
			int ch = serialPort1.ReadByte();
			handleChar(ch);
      	}

		private bool connected = false;
      	/// <summary>
      	/// 1 while key bytes are awaited, 2 after the acknowledgement has been sent.
      	/// </summary>
      	private int expectStage = 1;
      
		/// <summary>
		/// While connected, bytes are dropped or logged and never matched. Otherwise the first 0x55
		/// records w1, and each byte is tested against position rxIx of every candidate. Trace for
		/// the reply 0x55, 0x08, 0x08: 0x55 matches no candidate, so rxIx stays 0; the first 0x08
		/// records w2 and moves rxIx to 1; the second 0x08 records w3, sends ack 0xF7 and moves to
		/// stage 2, rxIx reaches 2 and the waiting thread is woken.
		/// </summary>
		private void handleChar(int ch)
      	{
        	if (connected)
        	{
        		if (discardChars > 0)
        		{
        			discardChars--;
        			return;
        		}
        		else
        		{
		        	// Received char while connected
		        	iTextLogging.appendText(" " + ch.ToString("x2"));
		        	return;
        		}
        	}
        	else
        	{
        		if (ch == 0x55 && wIndex == 0)
        		{
        			w1 = (int) delta;
        			wIndex++;

		        	iTextLogging.appendText("!"); // KW Marker
        		}
				
		        iTextLogging.appendText(" " + ch.ToString("x2"));
	        }
	        if (expectByteSet != null)
	        {
	        	// Sizing happens on the first byte of each stage, because initThreadImpl resets
	        	// rxBytes and expectByteLength when it switches candidate sets.
	        	if (rxBytes == null)
	        	{
	        		foreach (byte[] expectByteArray in expectByteSet)
	        		{
	        			expectByteLength = expectByteLength < expectByteArray.Length ? expectByteArray.Length : expectByteLength;
	        		}
	        		rxBytes = new byte[expectByteLength];
		            rxIx = 0;
	        	}
	        	bool foundMatch = false;
	        	foreach (byte[] expectByteArray in expectByteSet)
	        	{
	        		if (rxIx < expectByteArray.Length && expectByteArray[rxIx] == (byte) ch)
	        		{
	        			foundMatch = true;
		        		rxBytes[rxIx] = (byte) ch;
			            break;
	        		}
	        	}
	        	if (foundMatch && expectStage == 1)
	        	{
			        if (wIndex == 1 && rxIx == 0)
			        {
			          w2 = (int) delta;
			        }
			        if (wIndex == 1 && rxIx == 1)
			        {
			          w3 = (int) delta;
			          wIndex += 2;

				      // Sleep here for W4
			          Thread.Sleep(w4);

		              ackKeyBytes(rxBytes[rxIx]);
		              expectStage = 2;
			        }
			        rxIx++;
		        } 
		        else if (foundMatch && expectStage == 2)
		        {
			        rxIx++;
		        }
		        else 
		        {
		          // A byte that fits no candidate at rxIx restarts matching from the first
		          // position.
		          rxIx = 0;
		        }
		        // Wakes the init thread only once a full candidate length has been received.
		        if (rxIx == expectByteLength)
		        {
		          lock (lockObject) {
		            System.Threading.Monitor.PulseAll(lockObject);
		          }
		        }
	        }
      	}

      /// <summary>
      /// Each stage waits up to 4 s for handleChar's pulse and gives up if nothing arrived; a
      /// timed-out wait with partial bytes still goes to verifyResponse. An
      /// InvalidOperationException ends the thread without logging.
      /// </summary>
      private void initThreadImpl()
      {	
      		doRun = true;
      		
            try
            {
				iTextLogging.appendText("5 baud init.\r\n");
				calibrateDelay();
				
    	        UInt32 dataPacket = buildInitPacket();

		        // All matching state is reset before sending, so bytes from earlier attempts
		        // cannot complete a match.
		        rxBytes = null;
		        rxIx = 0;
		        expectByteSet = EXPECT_BYTE_PAIRS;
		        expectByteLength = 0;
		        expectStage = 1;
			        wIndex = 0;

		        sendInitPacket(dataPacket);

		        iTextLogging.appendText("\r\nExpect data...\r\n");
		        lock (lockObject)
		        {
		        	Monitor.Wait(lockObject, 4000);
		        }
		        if (rxBytes == null)
		        {
		        	iTextLogging.appendText("\r\nNo data 1...\r\n");
		        	return;
		        }
		        
		        int keyWordIndex;
		        bool match;
		        byte keyByte2;
		        
		        verifyResponse(out keyWordIndex, out match, out keyByte2);
		        
		        // Switches to expecting 0xCC; expectByteLength goes back to 0 so handleChar
		        // recomputes it as 1.
		        rxBytes = null;
		        rxIx = 0;
		        expectByteSet = EXPECT_BYTE2;
		        expectByteLength = 0;
		        if (!match)
		        {
		        	iTextLogging.appendText("\r\nNo Match 1! - Exiting!\r\n");
		        	return;
		        }
		        iTextLogging.appendText("\r\nMatch 1!\r\n");

		        lock (lockObject)
		        {
		        	Monitor.Wait(lockObject, 4000);
		        }
		        if (rxBytes == null)
		        {
		        	iTextLogging.appendText("\r\nNo data 2...\r\n");
		        	return;
		        }
		        
		        int keyWordIndex2 = 0;
		        
		        verifyResponse(out keyWordIndex2, out match, out keyByte2);

		        if (!match)
		        {
		        	iTextLogging.appendText("\r\nNo Match 2! - Exiting!\r\n");
		        	return;
		        }
		        
		        iTextLogging.appendText("\r\nMatch 2! keyWordIndex=" + keyWordIndex + "\r\n");
				
				displayInfo(keyWordIndex);
				
		        byte[] keepaliveBytes;
		        if (keyWordIndex <= 1)
		        {
		          keepaliveBytes = KEEPALIVE_REQ_1;
		        }
		        else
		        {
		          keepaliveBytes = KEEPALIVE_REQ_2;
		        }
		        
		        // From here on handleChar only logs or drops bytes, so the keepalive replies are
		        // never matched.
		        connected = true;
                Thread.Sleep(100);
		        
		        while (doRun)
		        {
			        // Set before every write, so the count of bytes to drop covers the frame just
			        // sent.
			        discardChars = keepaliveBytes.Length;
		          	write(keepaliveBytes);
		          	Thread.Sleep(3000);
		        }
            }
            catch (System.InvalidOperationException)
        	{
        	}
      }
      
      /// <summary>
      /// Index values outside 0 to 5, such as the not-found value 6, print only the timing line.
      /// </summary>
      private void displayInfo(int ix)
      {
	        switch (ix)
	        {
	          case 0:
				iTextLogging.appendText("Protocol ISO9141 [0x0808]\r\n");
	            break;
	          case 1:
				iTextLogging.appendText("Protocol ISO9141 [0x9494]\r\n");
	            break;
	          case 2:
				iTextLogging.appendText("Protocol ISO14230 [0x8fe9]\r\n");
	            break;
	          case 3:
				iTextLogging.appendText("Protocol ISO14230 [0x8f6b]\r\n");
	            break;
	          case 4:
				iTextLogging.appendText("Protocol ISO14230 [0x8f6d]\r\n");
	            break;
	          case 5:
				iTextLogging.appendText("Protocol ISO14230 [0x8fef]\r\n");
	            break;
	        }
	        iTextLogging.appendText("W1=" + w1 + ", W2=" + w2 + ", W3=" + w3 + 
	                    ", W4=" + w4 + "\r\n");
      }

      /// <summary>
      /// Sends the bitwise complement of the key byte, for example 0x8F gives 0x70.
      /// </summary>
      private void ackKeyBytes(byte keyByte2)
      {
		byte[] ba = new byte[1];
        ba[0] = (byte) (~keyByte2 & 0xFF);
		iTextLogging.appendText("<ACK: 0x" + ba[0].ToString("x2") + ">");

        write(ba);
      }
      
      /// <summary>
      /// Picks the first candidate whose bytes equal rxBytes over their shared length; ix is its
      /// position, or the candidate count when none matches. Trace: rxBytes {0x6B, 0x8F} fails
      /// pairs 0 to 2 on the first byte and matches pair 3, giving ix 3 and keyByte2 0x8F.
      /// </summary>
      private void verifyResponse(out int ix, out bool match, out byte keyByte2) {
        ix = 0;
        keyByte2 = 0;
        match = false;
        foreach (byte[] expectByteArray in expectByteSet) 
        {
    		string expBa = string.Empty;
    		for (int n = 0; n < expectByteArray.Length; n++)
    		{
    			expBa += ", 0x" + expectByteArray[n].ToString("x2");
    		}

	        match = true;
    		for (int ix1 = 0; ix1 < rxBytes.Length && ix1 < expectByteArray.Length; ix1++)
    		{
    			if (expectByteArray[ix1] != rxBytes[ix1])
    			{
    				match = false;
    				break;
    			}
    		}
	        if (match)
	        {
	          if (rxBytes.Length < 2)
	          {
	            break;
	          }
	          keyByte2 = rxBytes[1];
	          break;
	        }
	        ix++;
        }
        iTextLogging.appendText("ix=" + ix + "\r\n");
      }

      /// <summary>
      /// Receiving is suspended and the input cleared before the 10 bits are sent, then resumed, so
      /// bytes arriving while the address byte goes out are not matched.
      /// </summary>
      private void sendInitPacket(uint dataPacket)
      {
      	if (ftdiPort != null)
      	{
      		ftdiValidData = false;
      	}
      	else
      	{
      		serialPort1.DataReceived -= serialDataReceivedEventHandler;
      	}
      	if (ftdiPort != null)
      	{
      		ftdiPort.Purge((uint) 1);
      	}
      	else
      	{
        	serialPort1.DiscardInBuffer();
      	}
        txData(10, newDelay, dataPacket);
        
        // Releases break after the last bit so the line rests idle while the reply arrives.
        breakState = false;
        lastReadTs = DateTime.Now.Ticks;

      	if (ftdiPort != null)
      	{
      		ftdiValidData = true;
      	}
      	else
      	{
      		serialPort1.DataReceived += serialDataReceivedEventHandler;
      	}
      }
      
      /// <summary>
      /// Throws when calibration yields a negative delay, which ends the handshake before any
      /// address byte is sent.
      /// </summary>
      private void calibrateDelay()
      {
      		if (calibrate)
      		{
				iTextLogging.appendText("Calibrating for 5 baud tx.\r\n");
				newDelay = calibrateFiveBaud();
				if (newDelay < 0) 
				{
					iTextLogging.appendText("Error! Negative delay calculated!\r\n");
					throw new Exception("Negative delay calculated!");
				}
      		}
			iTextLogging.appendText("\r\nnewDelay=" + newDelay + "\r\n");
      }

      /// <summary>
      /// Sends 32 bits of 0xFF0000FF at a nominal 200 ms each, measures the real time per bit and
      /// subtracts the overshoot.
      /// </summary>
      private int calibrateFiveBaud()
      {
        int bitCount = 32;
        long t0, t1;
        int delay = 200;
        txData(bitCount, delay, 0xFF0000FF, out t0, out t1);

		long fiveBaudBitLength = (t1 - t0) / bitCount;
        long fmtFullPeriodMillis = fiveBaudBitLength / SharedObjects.Misc.Utils.TICKS_PER_MILLISECOND;
        // Example: 32 bits taking 6720 ms give 210 ms per bit, so the delay becomes 200 - (210 -
        // 200) = 190.
        int newDelay = (int) (delay - (fmtFullPeriodMillis - delay));
		iTextLogging.appendText("Calibrated!\r\n");

        breakState = false;
        Thread.Sleep(300);

        return newDelay;
      }

      private void txData(int bits, int delay, uint dataPacket)
      {
      	long t0, t1;
      	txData(bits, delay, dataPacket, out t0, out t1);
      }
      /// <summary>
      /// Sends bits LSB first: a 1 releases break, a 0 asserts it, and each bit is held for delay
      /// ms. The thread runs at highest priority to steady the timing and is restored in finally;
      /// t0 and t1 are the ticks at the start and end of the loop.
      /// </summary>
      private void txData(int bits, int delay, uint dataPacket, out long t0, out long t1)
      {
      	ThreadPriority tp = System.Threading.Thread.CurrentThread.Priority;
      	try
      	{
      		System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;

	        t0 = DateTime.Now.Ticks;
	        for (int ix = 0; ix < bits; ix++)
	        {
	
	          	if ((dataPacket & (1 << ix)) != 0)
	          	{
		            setLineState(false);
				iTextLogging.appendText("1");
	          	}
	          	else
	          	{
		            setLineState(true);
					iTextLogging.appendText("0");
	          	}
	          	Thread.Sleep(delay);
	        }
	        t1 = DateTime.Now.Ticks;
	    }
	    finally
	    {
      		System.Threading.Thread.CurrentThread.Priority = tp;
	    }
      }
      
      /// <summary>
      /// Always sets break to state, and also sets DTR to the same value when lLine is set.
      /// </summary>
      private void setLineState(bool state)
      {
        if (lLine)
        {
          	dtrState = state;
        }
        breakState = state;
      }
      
      /// <summary>
      /// Logs the port name and the error type for each error the SerialPort reports.
      /// </summary>
      private void serialPort1_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
      {
        if (serialPort1 != null) {
        	SerialError se = e.EventType;
			iTextLogging.appendText("Error Received :" + 
				                        serialPort1.PortName + ", error=" + 
				                        se + "\r\n");
        }
      }
      
      /// <summary>
      /// Each event drains every pending byte through readChars.
      /// </summary>
      private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
      {
        if (serialPort1 != null) {
        	SerialData sd = e.EventType;
        	readChars();
        }
      }
      
      private void serialPort1_PinChanged(object sender, SerialPinChangedEventArgs e)
      {
      	return;
      }

		#endregion Private iterfaces
    }
}
