/*
 * Splits outgoing payloads into CAN frames and reassembles incoming ones. It uses single, first,
 * consecutive and flow-control frames, with the frame type in the high nibble of the first byte.
 * sendData builds the frames and enqueues them under the sendQueue lock; a background thread
 * started by the constructor dequeues them, holds consecutive frames until the peer's
 * clear-to-send grants a block, and spaces sends by the peer's separation time. receiveData
 * filters by address mask, dispatches on frame type, keeps one reassembly buffer per sender and
 * hands finished payloads to every registered presentation layer. Flow-control replies go straight
 * to the communicator, bypassing the queue, and setCanCommunicator must be called before anything
 * is sent because sendDataCan uses the communicator without a check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedObjects.DataMgmt;
using System.Threading;
using SharedObjects.Misc;

namespace SharedObjects.CAN.Objects
{
	public class SessionLayer : IDataReceiver, ISessionLayerToPresentation, IDisposable
	{
		/// <summary>
		/// Number of blocked send-thread cycles a consecutive frame waits for a clear-to-send
		/// before it is sent anyway.
		/// </summary>
		private const int TIMEOUT_CYCLES = 10;
		private const byte BLOCK_SIZE = 1;
		private const byte FRAME_SPACING = 20;

		/// <summary>
		/// Reassembly buffers keyed by incoming CAN id, so each sender has at most one message in
		/// progress.
		/// </summary>
		private Dictionary<uint, MultiFrameData> multiFrameDataDictionary = new Dictionary<uint, MultiFrameData>();
		private IList<IPresentationLayer> presentationLayerList = new List<IPresentationLayer>();

		private ILogging iLogging;
		private ICanCommunicator iCanCommunicator;
		/// <summary>
		/// Frames waiting for the send thread; the same object is the monitor that wakes the thread
		/// and guards block-size updates from clear-to-send frames.
		/// </summary>
		private Queue<QueueItem> sendQueue = new Queue<QueueItem>();
		uint addressMask;
		uint physAddr;
		bool doRun;
		Thread sendThread;
		bool padData;

		/// <summary>
		/// Consecutive frames the send thread may still send before it needs another clear-to-send.
		/// </summary>
		private uint txBlockSize = BLOCK_SIZE;
		/// <summary>
		/// Consecutive frames still expected before this side sends its next clear-to-send;
		/// reloaded from preferences whenever one is sent.
		/// </summary>
		private uint rxBlockSize = BLOCK_SIZE;
		/// <summary>
		/// Minimum milliseconds between sent frames, replaced by the peer's value on each
		/// clear-to-send.
		/// </summary>
		private uint separationTime = 4;

		private object lockObject = new object();
		private IPreferences iPreferences;

		/// <summary>
		/// payload is the finished, possibly padded frame; the send thread uses frameType to decide
		/// whether the frame must wait for flow control.
		/// </summary>
		private class QueueItem
		{
			public uint outAddress { get; private set; }
			public byte frameType { get; private set; }
			public byte[] payload { get; private set; }
			public QueueItem( uint outAddress, byte frameType, byte[] payload )
			{
				this.outAddress = outAddress;
				this.frameType = frameType;
				this.payload = payload;
			}
		}

		public SessionLayer( ILogging iLogging, IPreferences iPreferences, uint physAddr, uint addressMask, bool padData )
		{
			this.iLogging = iLogging;
			this.iPreferences = iPreferences;

			this.addressMask = addressMask;
			this.physAddr = physAddr;
			this.padData = padData;
			//Create thread and start it
			this.doRun = true;
			// The thread runs from construction until Dispose clears doRun; its name is the
			// physical address in hex, e.g. 0x7E0 gives "0x7E0".
			this.sendThread = new Thread( sendThreadImpl );
			this.sendThread.Name = "0x" + physAddr.ToString( "X2" );
			this.sendThread.Start();
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		public void addPresentationLayer( IPresentationLayer iPresentationLayer )
		{
			// Duplicates are ignored, so each layer receives each payload once.
			if( !this.presentationLayerList.Contains( iPresentationLayer ) )
			{
				this.presentationLayerList.Add( iPresentationLayer );
			}
		}
		public void removePresentationLayer( IPresentationLayer iPresentationLayer )
		{
			if( this.presentationLayerList.Contains( iPresentationLayer ) )
			{
				this.presentationLayerList.Remove( iPresentationLayer );
			}
		}
		/// <summary>
		/// A null argument unregisters this layer from the current communicator; a non-null one is
		/// stored and registered as a receiver.
		/// </summary>
		public void setCanCommunicator( ICanCommunicator iCanCommunicator )
		{
			//Remove old, if any
			if( iCanCommunicator == null && this.iCanCommunicator != null )
			{
				this.iCanCommunicator.removeDataReceiver( this );
			}
			this.iCanCommunicator = iCanCommunicator;
			//Add new, if any.
			if( iCanCommunicator != null )
			{
				this.iCanCommunicator.addDataReceiver( this );
			}
		}
		/// <summary>
		/// response is changed in place: header bytes are inserted at its front and padding may be
		/// appended.
		/// </summary>
		public void sendData( uint outAddress, IList<byte> response, uint dataLen )
		{
			if( response != null )
			{
				iLogging.addRow( rowMode.session_out, outAddress, 0, 0, 0, Utils.listToHexString( response ) );
				// Up to 7 bytes fit in one frame after the one-byte length header, which is
				// dataLen cast to a byte.
				if( response.Count <= 7 )
				{
					//Single
					response.Insert( 0, (byte)dataLen );
					lock( sendQueue )
					{
						this.queueData( outAddress, 0, response );
						Monitor.PulseAll( sendQueue );
					}
				}
				else
				{
					//Multi
					uint dataField = dataLen & 0xFFF;
					// The first-frame length field is 12 bits, so a dataLen above 0xFFF fails this
					// check and is dropped with a log line.
					if( dataLen == dataField )
					{
						// The upper 4 bits of the length go into the first byte beside the type
						// nibble 1, and the lower 8 bits into the second byte.
						byte low = (byte)( ( ( dataField >> 8 ) & 0x0F ) );
						byte high = (byte)( ( dataField ) & 0xFF );
						byte frameType = 1;

						low |= (byte)( ( ( frameType << 4 ) & 0x0F0 ) );
						response.Insert( 0, low );
						response.Insert( 1, high );
						int frameCounter = 0;
						IList<byte> tempList = response;
						lock( sendQueue )
						{

							// Worked example: 20 bytes give the header 0x10 0x14. The first frame
							// takes 8 list bytes (2 header bytes and 6 data bytes), and each later
							// pass prepends a sequence byte, 0x21 then 0x22, so the frames carry
							// 6, 7 and 7 data bytes.
							while( tempList.Count > 0 )
							{
								int takeLen = ( tempList.Count < 8 ) ? tempList.Count : 8;
								List<byte> tempList2 = new List<byte>( tempList.Take( takeLen ) );
								this.queueData( outAddress, frameType, tempList2 );
								frameCounter++;
								frameType = 2;

								tempList = new List<byte>( tempList.Skip( takeLen ) );
								if( tempList.Count > 0 )
								{
									// Consecutive frames carry type 2 and a 4-bit counter that
									// starts at 1 and wraps from 15 to 0.
									byte sn = (byte)( ( ( frameType << 4 ) & 0x0F0 ) | ( frameCounter & 0x0F ) );
									tempList.Insert( 0, sn );
								}
							}
							// All frames are queued under one lock before a single pulse, so
							// another sendData call cannot interleave its frames.
							Monitor.PulseAll( sendQueue );
						}
					}
					else
					{
						iLogging.appendTextLn( "Trying to send more data than protocol supports." );
						return;
					}
				}
			}
			else
			{
				iLogging.appendTextLn( "Trying to send 'null' data." );
			}
		}

		/**
		 *	IDataReceiver
		 */
		public void receiveData( uint inAddress, byte[] data0, ushort flags, ulong res1, ulong res2 )
		{
			if( data0 != null )
			{
				// Frames whose id differs from physAddr in any masked bit are ignored without
				// logging.
				if( matchAddress( inAddress ) )
				{
					uint outAddress = getRespAddr( inAddress );
					iLogging.addRow( rowMode.session_in, inAddress, 0, 0, 0, Utils.arrayToString( data0 ) + ", flags=0x" + flags.ToString( "X2" ) + ", res1=0x" + res1.ToString( "X2" ) + ", res2=0x" + res2.ToString( "X2" ) );
					if( data0.Length >= 3 )
					{
						uint p0 = 0;
						uint zLen = data0[p0++];
						// zLen keeps the whole first byte; each handler reads its low nibble as
						// the length, sequence number or flow status.
						uint frameType = ( zLen >> 4 ) & 0x0F;

						switch( frameType )
						{
							case 0://SF
								singleFrameHandler( inAddress, zLen, data0 );
								break;
							case 1://FF
								firstFrameHandler( outAddress, inAddress, zLen, data0, p0 );
								break;
							case 2://CF
								multiFrameHandler( outAddress, inAddress, zLen, data0, p0 );
								break;
							case 3://FC
								handleFcFrame( zLen, data0, p0 );
								break;
							default://Invalid
								break;
						}
					}
					else
					{
						if( iLogging != null ) iLogging.appendTextLn( "Received less than 2 bytes of data, ignoring." );
					}
				}
			}
			else
			{
				if( iLogging != null ) iLogging.appendTextLn( "'null' data received!" );
			}
		}

		/**
			Private methods
		*/
		protected virtual void Dispose( bool disposing )
		{
			doRun = false;
			// Woken, the idle thread sees doRun cleared and ends by itself; Mono may crash when a
			// thread waiting on a monitor is aborted.
			lock( sendQueue )
			{
				Monitor.PulseAll( sendQueue );
			}
			// If the thread has not ended within 500 ms, it is aborted and interrupted.
			sendThread.Join( 500 );
			sendThread.Abort();
			sendThread.Interrupt();
		}

		/// <summary>
		/// For standard ids, clearing bit 3 gives the reply address, e.g. 0x7E8 gives 0x7E0. For
		/// extended ids, the two low bytes are swapped and the upper 16 bits are kept, e.g.
		/// 0x18DAF110 gives 0x18DA10F1.
		/// </summary>
		private static uint getRespAddr( uint address )
		{
			if( address < 0x800 )
			{
				//Standard address
				return address & 0x7F7;
			}
			else
			{
				//Extended address
				return ( ( address & 0xFFFF0000 ) | ( ( address & 0xFF ) << 8 ) | ( ( address & 0xFF00 ) >> 8 ) );
			}
		}
		/// <summary>
		/// Padding happens here, so every queued payload is final before the send thread sees it.
		/// </summary>
		private void queueData( uint outAddress, byte frameType, IList<byte> response )
		{
			byte[] responseV = prepareResponse( response );
			QueueItem qi = new QueueItem( outAddress, frameType, responseV );
			this.sendQueue.Enqueue( qi );
		}
		private void sendThreadImpl()
		{
			DateTime dt = DateTime.Now;
			long lastTick = dt.Ticks;
			int cycleCounter = 0;
			while( this.doRun )
			{
				QueueItem qi = null;
				lock( sendQueue )
				{
					if( sendQueue.Count == 0 )
					{
						// With an empty queue the thread waits up to 4 s for a pulse; a timeout
						// just falls through and loops again while doRun is set.
						if( !Monitor.Wait( sendQueue, 4000 ) )
						{
							//We've timed out
							if( ( sendQueue.Count ) > 0 )
							{
								this.iLogging.appendTextLn( "SessionLayer.sendThreadImpl(): Timeout with data present. this.sendQueue.Count=" + this.sendQueue.Count );
							}
						}
					}
					if( sendQueue.Count > 0 )
					{
						// The head frame is only peeked, so a blocked consecutive frame stays at
						// the head and holds back everything behind it.
						qi = sendQueue.First();
						if( cycleCounter > TIMEOUT_CYCLES )
						{
							this.iLogging.appendTextLn( TIMEOUT_CYCLES + " cycles of " + separationTime + "ms waiting for CTS, sending anyway." );
						}
						// Single, first and flow-control frames always go. Consecutive frames need
						// txBlockSize above zero, or more than TIMEOUT_CYCLES blocked cycles.
						if( (qi.frameType == 0) || (qi.frameType == 1) || ( qi.frameType == 3 ) || ( ( qi.frameType == 2 ) && ( txBlockSize > 0 ) ) || ( cycleCounter > TIMEOUT_CYCLES ) )
						{
							// After a first frame, setting the count to 1 and decrementing it
							// below leaves 0, so the next consecutive frame waits for the peer's
							// clear-to-send.
							if( qi.frameType == 1 ) txBlockSize = 1;
							qi = sendQueue.Dequeue();
							cycleCounter = 0;
							if( ( txBlockSize > 0 ) && ( ( qi.frameType == 1 ) || ( qi.frameType == 2 ) ) )
							{
								txBlockSize--;
							}
						}
						else
						{
							qi = null;
						}
					}
				}
				if( qi != null )
				{
					long tick = DateTime.Now.Ticks;
					// The thread sleeps only for what is left of separationTime since the last
					// send, e.g. 4 ms spacing with 1 ms elapsed gives a 3 ms sleep.
					long diff = this.separationTime - ( ( tick - lastTick ) / Utils.TICKS_PER_MILLISECOND );
					if( diff > 0 )
					{
						System.Threading.Thread.Sleep( (int)(diff) );
					}
					lastTick = tick;
					uint sOut = qi.outAddress;
					byte[] sData = qi.payload;

					sendDataCan( sOut, sData );
				}
				else
				{
					// Counts cycles in which a frame waits but is blocked; an empty queue resets
					// the count, so with 4 ms spacing a forced send follows after 11 blocked
					// cycles of at least 4 ms each.
					if( sendQueue.Count > 0 )
					{
						cycleCounter++;
					}
					else
					{
						cycleCounter = 0;
					}
					// A spacing of 0 would make this loop spin, so it sleeps 30 ms instead.
					if( this.separationTime == 0 )
					{
						System.Threading.Thread.Sleep( 30 );
					}
					else
					{
						System.Threading.Thread.Sleep( (int)( this.separationTime ) );
					}
				}
			}
		}
		private void sendDataCan( uint outAddress, byte[] payload )
		{
			// lockObject serializes frames from the send thread with flow-control replies from the
			// receive path.
			lock( lockObject )
			{
				iLogging.addRow( rowMode.transport_out, outAddress, 0, 0, 0, Utils.arrayToString( payload ) );
				iCanCommunicator.send( outAddress, payload );
			}
		}
		private void sendFlowCTS( uint outAddress )
		{
			// With a block size of 0, the later decrement wraps rxBlockSize to uint.MaxValue, so
			// no further clear-to-send follows.
			rxBlockSize = iPreferences.blockSize;

			List<byte> fcResponse = new List<byte>();
			// 0x30 is frame type 3 with status 0 (clear to send), followed by the block size and
			// the separation time.
			fcResponse.Add( 0x30 );
			fcResponse.Add( iPreferences.blockSize );
			fcResponse.Add( iPreferences.frameSpacing );
			this.sendDataCan( outAddress, this.prepareResponse( fcResponse ) );
		}
		private void sendFlowAbort( uint outAddress )
		{
			rxBlockSize = iPreferences.blockSize;

			List<byte> fcResponse = new List<byte>();
			// 0x32 is frame type 3 with status 2, telling the sender to abort.
			fcResponse.Add( 0x32 );
			fcResponse.Add( iPreferences.blockSize );
			fcResponse.Add( iPreferences.frameSpacing );
			this.sendDataCan( outAddress, this.prepareResponse( fcResponse ) );
		} 

		private byte[] prepareResponse( IList<byte> response )
		{
			//Padding
			if( padData == true )
			{
				// When padData is set, the frame is padded with zeros to the full 8-byte CAN data
				// length.
				while( response.Count < 8 )
				{
					response.Add( (byte)0 );
				}
			}

			//To array
			byte[] responseV = response.ToArray();
			return responseV;
		}
		private bool matchAddress( uint id )
		{
			// For example, mask 0x7F0 with physAddr 0x7E0 accepts ids 0x7E0 through 0x7EF.
			return ( ( id & addressMask ) == ( physAddr & addressMask ) );
		}
		private void handleFcFrame( uint zLen, byte[] data0, uint p0 )
		{
			// The low nibble is the flow status: 0 clear to send, 1 wait, 2 overflow/abort.
			uint mode = ( zLen & 0x0F );
			switch( mode )
			{
				case 0:	//ClearToSend
					{
						lock( sendQueue )
						{
							// Byte 1 is the block size and byte 2 the separation time in ms. A
							// block size of zero lets every remaining frame go without another CTS.
							txBlockSize = data0[p0++];
							this.separationTime = data0[p0++];
							if( txBlockSize == 0 )
							{
								txBlockSize = uint.MaxValue;
							}
							// Wakes the send thread so it retries a held consecutive frame at
							// once.
							Monitor.PulseAll( sendQueue );
						}
					}
					break;
				case 1://Wait
					// Wait holds further consecutive frames until another clear-to-send arrives or
					// the cycle timeout passes.
					txBlockSize = 0;
					break;
				case 2://OverflowAbort
					{
						lock( sendQueue )
						{
							// Drops everything queued, including frames of other messages, and
							// restores the block size of 1.
							this.sendQueue.Clear();
							txBlockSize = BLOCK_SIZE;
						}
					}
					break;
				default://Invalid, but ignore it.
					break;
			}
		}
		private void firstFrameHandler( uint outAddress, uint inAddress, uint zLen, byte[] data0, uint p0 )
		{
			// A new first frame replaces any reassembly in progress from the same sender, and the
			// immediate clear-to-send lets the sender continue.
			if( multiFrameDataDictionary.ContainsKey( inAddress ) )
			{
				multiFrameDataDictionary.Remove( inAddress );
			}
			multiFrameDataDictionary.Add( inAddress, new MultiFrameData( zLen, data0, p0 ) );
			//Acknowledge
			this.sendFlowCTS( outAddress );
		}
		private void multiFrameHandler( uint outAddress, uint inAddress, uint zLen, byte[] data0, uint p0 )
		{
			// Consecutive frames from a sender with no first frame in progress are ignored.
			if( multiFrameDataDictionary.ContainsKey( inAddress ) )
			{
				multiFrameDataDictionary[inAddress].addData( zLen & 0x0F, data0, p0 );
				if( multiFrameDataDictionary[inAddress].error )
				{
					iLogging.appendTextLn( "Multiframe data error, discarding rest." );
					multiFrameDataDictionary.Remove( inAddress );
					//Acknowledge
					this.sendFlowAbort( outAddress );
				}
				else if( multiFrameDataDictionary[inAddress].complete )
				{
					// The buffer is removed after delivery, so later consecutive frames are
					// ignored until a new first frame arrives.
					invokePresentation( inAddress, multiFrameDataDictionary[inAddress].length, multiFrameDataDictionary[inAddress].data );
					multiFrameDataDictionary.Remove( inAddress );
				}
				else
				{
					//Check if we should ack
					rxBlockSize--;
					// rxBlockSize is unsigned, so this fires only when the count reaches exactly
					// 0.
					if( rxBlockSize <= 0 )
					{
						//Acknowledge
						this.sendFlowCTS( outAddress );
					}
				}
			}
		}
		private void singleFrameHandler( uint inAddress, uint zLen, byte[] data0 )
		{
			//Delete data in multiframe buffer, if present.
			if( multiFrameDataDictionary.ContainsKey( inAddress ) )
			{
				multiFrameDataDictionary.Remove( inAddress );
			}
			//Handle received complete data
			if( zLen > (uint)( data0.Length - 1 ) )
			{
				if( iLogging != null ) iLogging.appendTextLn( "Single frame length exceeds received data, ignoring." );
				return;
			}
			// Copies the payload that follows the length byte; a zLen of 0 delivers an empty
			// array.
			byte[] data = new byte[zLen];
			Array.Copy( data0, 1, data, 0, zLen );
			invokePresentation( inAddress, zLen, data );
		}
		private void invokePresentation( uint id, uint zLen, byte[] data )
		{
			string s = Utils.arrayToString( data );
			this.iLogging.addRow( rowMode.session_in, id, 0, 0, zLen, s );
			// Every registered layer receives the same array instance.
			foreach( IPresentationLayer l in presentationLayerList )
			{
				l.processPayload( id, zLen, data );
			}
		}
	}
}
