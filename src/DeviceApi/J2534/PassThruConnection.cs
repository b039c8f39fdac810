using SharedObjects.Api;
using System;

namespace DeviceApi.J2534
{
	/// <summary>
	/// Wraps one pass-through channel on a device. ChannelID is -1 until a connect succeeds and
	/// goes back to -1 on disconnect. Every call except ReadMsgs passes it to the driver as it is,
	/// so calls made before connecting go out with -1. Each wrapped call sets lastError either to
	/// the driver's error text or to "Success".
	/// </summary>
	public class PassThruConnection : IPassThruConnection
	{
		public string lastError { get; private set; }
		public IPassThruDevice passThruDevice { get; private set; }

		/// <summary>
		/// -1 means no open channel. Disconnect and ReadMsgs test for this value, so a real channel
		/// id must never be negative.
		/// </summary>
		int ChannelID = -1;

		public PassThruConnection(IPassThruDevice passThruDevice)
		{
			this.passThruDevice = passThruDevice;
		}

		public CanFlags[] getConnFlags()
		{
			return this.passThruDevice.passThruInterface.getConnFlags();
		}

		public CanFlags[] getMessageFlags()
		{
			return this.passThruDevice.passThruInterface.getMessageFlags();
		}

		public bool disconnectBug()
		{
			return this.passThruDevice.passThruInterface.disconnectBug();
		}

		/**
		 * Opens a communications session with the vehicle's control module (ECU),
		 * which allows passing IOCTL and Message commands.
		 * 
		 * @param ProtocolID  - the protocol to be used in this connection (most usualy ISO15765)
		 * @param Flags       - OR of various flags, depending on the actual needs (most usualy 0 for
		 *                      no special options
		 * @param Baudrate    - the bus speed (most usualy 500000)
		 *                    
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode Gl_PassThruConnect(int ProtocolID, uint Flags, uint Baudrate)
		{
			PassThruConstants.resultCode result = 0; // 0 equals success
			// The driver writes the new channel id straight into ChannelID. A failed connect may
			// still leave a value there, depending on the driver.
			result = passThruDevice.Gl_PassThruConnect(ProtocolID, Flags, Baudrate, out ChannelID);
			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}
			return result;
		}


		/**
		 * Closes communications with the control module (ECU).
		 * 
		 * @return - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode Gl_PassThruDisconnect()
		{
			// If no channel is open, no call is made and the result stays at success. lastError
			// then reads "Success".
			PassThruConstants.resultCode result = 0; // 0 equals success

			// Close communication
			if (ChannelID >= 0)
			{
				result = passThruDevice.passThruInterface.PassThruDisconnect(ChannelID);
			}

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			// This reset runs even when the driver reports a failure, so this object never retries
			// closing the same channel.
			ChannelID = -1;
			return result;
		}


		/**
		 * Sets the filters that will allow messages to be read later . Needed before trying to tx and rx
		 * 
		 * @param FilterType    - the filter type (pass, block, flow)
		 * 
		 * @param MaskMsg      - the mask for filtering, bitwised with the message IDs
		 *                       which will be received
		 *                       
		 * @param PatternMsg    - the pattern of filtering, which will be compared to
		 *                      filtered message IDs
		 *                      
		 * @param FlowCtrlMsg   - the message sent to the vehicle which tells where to send its responses 
		 *                      
		 * @param MsgID         - Returning the "id" of the applied filter. We could sets several filters at once!
		 * @return              - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode Gl_PassThruStartMsgFilter(uint FilterType, IPassThruMsg maskMsg, IPassThruMsg patternMsg, IPassThruMsg flowControlMsg, out int msgId)
		{
			PassThruConstants.resultCode result = 0; // 0 equals success
			// If the mask or pattern is null, nothing is sent to the driver. The method then
			// returns success with msgId 0, and lastError is left as it was.
			msgId = 0;

			if (maskMsg != null &&
				patternMsg != null)
			{
				// These structs live on the stack, so their addresses stay valid only until this
				// method returns. The driver must not keep these pointers.
				PASSTHRU_MSG mask = new PASSTHRU_MSG();
				PASSTHRU_MSG pattern = new PASSTHRU_MSG();
				PASSTHRU_MSG flowControl;

				PASSTHRU_MSG* maskPtr = &mask;
				PASSTHRU_MSG* patternPtr = &pattern;
				// A null flow-control pointer is passed through when no flow-control message is
				// given, which is the usual case for pass and block filters.
				PASSTHRU_MSG* flowControlPtr = null;

				maskMsg.toStruct(maskPtr);
				patternMsg.toStruct(patternPtr); 


				if (flowControlMsg != null)
				{
					flowControl = new PASSTHRU_MSG();
					flowControlPtr = &flowControl;
					flowControlMsg.toStruct(flowControlPtr);
				}


				// msgId is an out parameter, so it may point into the heap. It has to be pinned
				// before its address goes to native code.
				fixed (int* msgIdPtr = &msgId)
				{
					result = passThruDevice.passThruInterface.PassThruStartMsgFilter(ChannelID, (int)FilterType, maskPtr, patternPtr, flowControlPtr, msgIdPtr);
					if (result != PassThruConstants.resultCode.STATUS_NOERROR)
					{
						lastError = Gl_PassThruGetLastError();
					}
					else
					{
						lastError = "Success";
					}
				}
			}

			return result;
		}


		/**
		 * Stops the filtering
		 * 
		 * @param msgId   - the message's id to stop
		 *                      
		 * @return        - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode Gl_PassThruStopMsgFilter(int msgId)
		{
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruStopMsgFilter(ChannelID, msgId);
			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}
			return result;
		}


		/**
		 * Reads the messages the specified protocol
		 * 
		 * @param protocolId  - the protocol we want to read
		 * @param msg         - the container in which the received message will be placed
		 * @param numMsgs     - type int, number of massages
		 * 
		 * @param Timeout     - maximum time in ms this fn tolerates waiting for an incoming message; 0 is for call and return any currently available messages
		 * @return            - The result of the operation, which is SUCCESS if all right
		 * 
		 * This function will return senseless data if the device is in streaming mode - need to stop it first before reading
		 */
		public unsafe PassThruConstants.resultCode Gl_PassThruReadMsgs(int protocolId, out IPassThruMsg msg, ref int numMsgs, int Timeout)
		{
			PassThruConstants.resultCode result = 0; // Success

			msg = null;

			// With no open channel, this returns the empty-buffer code instead of calling the
			// driver. lastError is not updated, and msg stays null.
			if (ChannelID == -1)
				return PassThruConstants.resultCode.ERR_BUFFER_EMPTY; // No messages has yet been received/could possible be received.

			try
			{
				// Only one message struct is supplied. If numMsgs asks for more than one, the
				// driver could write past it, so callers should keep numMsgs at 1.
				PASSTHRU_MSG rxMsg = new PASSTHRU_MSG();

				rxMsg.ProtocolID = protocolId;
				PASSTHRU_MSG* rxMsgPtr = &rxMsg;

				fixed (int* numMsgsPtr = &numMsgs)
				{
					// On return, numMsgs holds the count the driver actually read.
					result = passThruDevice.passThruInterface.PassThruReadMsgs(ChannelID, rxMsgPtr, numMsgsPtr, Timeout);
				}

				// A message object is built even when the read failed or returned zero messages.
				// Check the result and numMsgs before using msg.
				msg = new PassThruMsg(rxMsgPtr);

				if (result != PassThruConstants.resultCode.STATUS_NOERROR)
				{
					lastError = Gl_PassThruGetLastError();
				}
				else
				{
					lastError = "Success";
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception e)
			{
				// Managed exceptions become ERR_FAILED, with the exception text kept in lastError
				// instead of the driver's text.
				lastError = e.Message + "\r\n" + e.StackTrace + "\r\n";
				result = PassThruConstants.resultCode.ERR_FAILED; // Generic Failure
			}

			return result;
		}


        /**
         * Transmit a message
         * 
         * @param msg        - the message we want to transmit
         * @param numMsgs    - number of messages to transmit - responses.
         *                   DLLs will set this to the number of messages read - Critical, has to be declared with ref when calling from C# code
         *               
         * @param Timeout    - maximum time in ms this fn tolerates waiting for
         *                      all outgoing messages to be sent
         * @return           - The result of the operation, which is SUCCESS if all right
         */
        public unsafe PassThruConstants.resultCode Gl_PassThruWriteMsgs(IPassThruMsg msg, ref int numMsgs, int Timeout)
        {
			PassThruConstants.resultCode result = 0; // Success

			// Only one message is marshalled, so numMsgs above 1 would let the driver read past
			// this struct. msg must not be null.
			PASSTHRU_MSG txMsg = new PASSTHRU_MSG();

			PASSTHRU_MSG* txMsgPtr = &txMsg;

			msg.toStruct(txMsgPtr);

			fixed (int* numMsgsPtr = &numMsgs)
			{
				result = passThruDevice.passThruInterface.PassThruWriteMsgs(ChannelID, txMsgPtr, numMsgsPtr, Timeout);
			}

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


        /** Begin transmitting the messages at regular intervals.
		 * 
		 * @param msgID        - returning the "number" of periodic msg started
		 * @param msg        - the message we want to transmit
		 * @param TimeInterval    - the time interval between send 2 messages (ms)
		 * @return                - The result of the operation, which is SUCCESS if all right
		 */		
		public unsafe PassThruConstants.resultCode Gl_PassThruStartPeriodicMsg(IPassThruMsg msg, out int msgID, int TimeInterval)
        {
			PassThruConstants.resultCode result = 0; // Success

			PASSTHRU_MSG txMsg = new PASSTHRU_MSG();

			PASSTHRU_MSG* txMsgPtr = &txMsg;

			msg.toStruct(txMsgPtr);

			// msgID is pinned while the driver writes the id that Gl_PassThruStopPeriodicMsg needs
			// later.
			fixed (int* msgIDPtr = &msgID)
			{
				result = passThruDevice.passThruInterface.PassThruStartPeriodicMsg(ChannelID, txMsgPtr, msgIDPtr, TimeInterval);
			}

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Stop transmitting a periodic message
		 * 
		 * @param MsgID        - your periodic msg "number"
		 * @return             - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode Gl_PassThruStopPeriodicMsg(int MsgID)
        {
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruStopPeriodicMsg(ChannelID, MsgID);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/** 
		 * Ioctl
		 * 
		 * @param IoctlID    - the ioctl number
		 * @param pInput     - input pointers
		 * @param pOutput    - output pointers
		 * @return           - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode Gl_PassThruIoctl(int IoctlID, void* pInput, void* pOutput)
		{
			// pInput and pOutput go to the driver untouched. The caller must size and pin them to
			// match what the given IoctlID expects.
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, IoctlID, pInput, pOutput);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}






		/**
		 * Sets the data rate
		 * 
		 * @param value   - new data rate
		 *               
		 * @return - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode IoctlSetDataRate(uint value)
		{
			return IoctlSetParameter((uint)IoctlParameter.DATA_RATE, value);
		}


		/**
		 * Sets the loopback state
		 * 
		 * @param state   - boolean loopback state
		 *               
		 * @return - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode IoctlSetLoopback(bool state)
		{
			return IoctlSetParameter((uint)IoctlParameter.LOOPBACK, (uint)(state ? 1 : 0));
		}


		/**
		 * Sets the node address
		 * 
		 * @param value   - node address
		 *               
		 * @return - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode IoctlSetNodeAddress(uint value)
		{
			// Only the low byte is sent. For example, 0x1F3 becomes 0xF3.
			return IoctlSetParameter((uint)IoctlParameter.NODE_ADDRESS, value & 0xFF);
		}



		/**
		 * Sets the network line
		 * 
		 * @param value   - the network line
		 *               
		 * @return - The result of the operation, which is SUCCESS if all right
		 */
		public PassThruConstants.resultCode IoctlSetNetworkLine(uint value)
		{
			// Only the low two bits are kept, so 5 becomes 1.
			return IoctlSetParameter((uint)IoctlParameter.NETWORK_LINE, value & 0x03);
		}


		/** 
		 * Sets a specific parameter
		 * 
		 * @param parameter   - the parameter id
		 * @param value       - the new value
		 *                    
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlSetParameter(uint parameter, uint value)
		{
			// SET_CONFIG takes a list. Here it holds exactly one entry that points to the stack
			// struct above.
			SCONFIG scParam = new SCONFIG();
			SCONFIG_LIST scParamList = new SCONFIG_LIST();
			SCONFIG* scParamPtr = &scParam;
			SCONFIG_LIST* scParamListPtr = &scParamList;

			scParam.Parameter = parameter;
			scParam.Value = value;
			scParamList.NumOfParams = 1;
			scParamList.ConfigPtr = scParamPtr;

			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.SET_CONFIG, scParamListPtr, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Gets a specific parameter
		 * 
		 * @param parameter    - the parameter id
		 * @param value         - the value
		 *                    
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlGetParameter(uint parameter, out uint value)
		{
			// These structs are left unassigned on purpose. Every field the driver reads is set
			// below before the call.
			SCONFIG scParam;
			SCONFIG_LIST scParamList;

			SCONFIG* scParamPtr = &scParam;
			SCONFIG_LIST* scParamListPtr = &scParamList;

			scParam.Parameter = parameter;
			scParam.Value = 0;
			scParamList.NumOfParams = 1;
			scParamList.ConfigPtr = scParamPtr;

			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.GET_CONFIG, scParamListPtr, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			// The value is copied out even on failure. In that case it may still be the 0 set
			// before the call.
			value = scParam.Value;

			return result;
		}


		/**
		 * Gets the battery level
		 * 
		 * @param value    - the battery level in mv
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlReadVbatt(out uint value)
		{
			uint value2;
			uint* valPtr = &value2;

			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.READ_VBATT, null, valPtr);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			// Like GetParameter, value is always assigned, even when the call failed.
			value = value2;

			return result;
		}

		/**
		 * Information on the function of this arcane Ioctl can be found on http://en.wikipedia.org/wiki/Five-baud_initialization
		 */
		public unsafe PassThruConstants.resultCode IoctlFiveBaudInit(uint target, out uint outBytes, out uint keyword1, out uint keyword2)
		{
			SBYTE_ARRAY pInput;
			SBYTE_ARRAY pOutput;

			PassThruConstants.resultCode result = PassThruConstants.resultCode.STATUS_NOERROR;
			// Unmanaged memory is used so the buffers stay at fixed addresses during the native
			// call. Only 4 bytes are allocated, so the driver must not report or write more than 4
			// key bytes.
			IntPtr pinta = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
			IntPtr pintb = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);

			// The target address is sent as a single byte, which is the low byte of target.
			pInput.bytes = 1;
			pInput.data = (byte*)pinta.ToPointer();
			*pInput.data = (byte)(target & 0xFF);

			// The try starts only after both buffers are allocated, so finally always frees both
			// of them, even if the driver throws.
			try
			{
				// Setting bytes to 0 means the driver reports how many bytes it filled. The two
				// key bytes are zeroed first so a failed call reads back 0.
				pOutput.bytes = 0;
				pOutput.data = (byte*)pintb.ToPointer();
				*pOutput.data = 0;
				*(pOutput.data + 1) = 0;

				result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.FIVE_BAUD_INIT, &pInput, &pOutput);

				if (result != PassThruConstants.resultCode.STATUS_NOERROR)
				{
					lastError = Gl_PassThruGetLastError();
				}
				else
				{
					lastError = "Success";
				}

				// These are read even on failure. The pre-zeroed bytes then make both keywords 0.
				outBytes = (uint)pOutput.bytes;
				keyword1 = (uint)((*pOutput.data) & 0xFF);
				keyword2 = (uint)((*(pOutput.data + 1)) & 0xFF);
			}

			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(pintb);
				System.Runtime.InteropServices.Marshal.FreeHGlobal(pinta);
			}
			return result;
		}

		/**
		 * Fast initialisation (ISO 14230): sends the StartCommunication request (0x81) from
		 * srcaddress to the functional target 0x33 and returns the ECU's response message.
		 */
		public unsafe PassThruConstants.resultCode IoctlFastInit(int protocol, uint srcaddress, out IPassThruMsg result)
		{
			PASSTHRU_MSG input = new PASSTHRU_MSG();
			PASSTHRU_MSG output = new PASSTHRU_MSG();
			IPassThruMsg request = new PassThruMsg(true, protocol, 0, 0, 0, 4, 0, new byte[] { 0xC1, 0x33, (byte)(srcaddress & 0xFF), 0x81 });
			request.toStruct(&input);
			output.ProtocolID = protocol;

			PassThruConstants.resultCode res = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, IoctlFunction.FAST_INIT, &input, &output);

			if (res != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			// Like IoctlFiveBaudInit, the output is read even on failure (then it is empty).
			result = new PassThruMsg(&output);
			return res;
		}

		/**
		 * Clears the device input buffer
		 * 
		 * @param none
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlClearTxBuffer()
		{
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.CLEAR_TX_BUFFER, null, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Clears the device output buffer
		 * 
		 * @param none
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlClearRxBuffer()
		{
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.CLEAR_RX_BUFFER, null, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Remove all periodic messages from lists
		 * 
		 * @param none
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlClearPeriodicMsgs()
		{
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.CLEAR_PERIODIC_MSGS, null, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Remove all messages from the filters list.
		 * 
		 * @param none
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlClearMsgFilters()
		{
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.CLEAR_MSG_FILTERS, null, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Clears the function message address lookup table.
		 * 
		 * @param none
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlClearFunctMsgLookupTable()
		{
			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.CLEAR_FUNCT_MSG_LOOKUP_TABLE, null, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Adds an address to the function message address lookup table.
		 * 
		 * @param address     - the address
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlAddToFunctMsgLookupTable(uint address)
		{
			SBYTE_ARRAY pInput;

			pInput.bytes = 1;
			// A stack byte is enough here because the driver uses it only for the length of the
			// call. Only the low byte of address is sent, so 0x1A7 becomes 0xA7.
			byte internalBuf = (byte)(address & 0xFF);
			pInput.data = &internalBuf;

			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.ADD_TO_FUNCT_MSG_LOOKUP_TABLE, &pInput, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Deletes an address from the function message address lookup table.
		 * 
		 * @param address     - the address
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlDeleteFromFunctMsgLookupTable(uint address)
		{
			SBYTE_ARRAY pInput;

			pInput.bytes = 1;
			// Same one-byte encoding as the add call. Only the low byte of address takes effect.
			byte internalBuf = (byte)(address & 0xFF);
			pInput.data = &internalBuf;

			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.DELETE_FROM_FUNCT_MSG_LOOKUP_TABLE, &pInput, null);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			return result;
		}


		/**
		 * Gets the programming voltage
		 * 
		 * @param value    - the voltage in mv
		 *                   
		 * @return            - The result of the operation, which is SUCCESS if all right
		 */
		public unsafe PassThruConstants.resultCode IoctlReadProgVoltage(out uint value)
		{
			uint value2;
			uint* valPtr = &value2;

			PassThruConstants.resultCode result = passThruDevice.passThruInterface.PassThruIoctl(ChannelID, (int)IoctlFunction.READ_PROG_VOLTAGE, null, valPtr);

			if (result != PassThruConstants.resultCode.STATUS_NOERROR)
			{
				lastError = Gl_PassThruGetLastError();
			}
			else
			{
				lastError = "Success";
			}

			// value is assigned whether or not the read succeeded.
			value = value2;

			return result;
		}


		/** Returns the last error! 
		 */
		private unsafe string Gl_PassThruGetLastError()
        {
            // A 512-byte buffer gives room for the driver's error text. The first byte is set to 0
            // so a driver that writes nothing yields an empty string.
            sbyte[] position = new sbyte[512];
            string errorText = string.Empty;

			fixed (sbyte* ptr = position)
			{
				*ptr = 0;

				PassThruConstants.resultCode result = 0; // 0 equals success

				try
				{
					// Fetching the error text must never throw, because every wrapped call relies
					// on it. Driver failures and exceptions are turned into text instead.
					result = passThruDevice.passThruInterface.PassThruGetLastError(ptr);
					if (result != PassThruConstants.resultCode.STATUS_NOERROR)
					{
						errorText = " * PassThruGetLastError() FAILED with error '" + result + "'! * ";
					}
					else
					{
						errorText = new string(ptr);
					}
				}
				catch (Exception ex)
				{
					errorText = ex.GetType().ToString() + ": " + ex.Message;
				}
			}
            return errorText;
        }
	}
}
