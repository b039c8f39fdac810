/*
 * Wraps one channel on a device, so its methods take no channel ID and pass IPassThruMsg objects
 * instead of raw PASSTHRU_MSG pointers. Gl_PassThruConnect and Gl_PassThruDisconnect bound the
 * channel, and the read, write, filter, periodic and Ioctl calls act on it in between. The Ioctl*
 * methods give typed forms of single Ioctl operations, with read values returned through out
 * parameters. Every call reports a resultCode.
 */
using System;

namespace SharedObjects.Api
{
	public interface IPassThruConnection
	{
		string lastError { get; }
		IPassThruDevice passThruDevice { get; }
		bool disconnectBug();
		CanFlags[] getConnFlags();
		CanFlags[] getMessageFlags();
		PassThruConstants.resultCode Gl_PassThruConnect(int ProtocolID, uint Flags, uint Baudrate);
		PassThruConstants.resultCode Gl_PassThruDisconnect();
		unsafe PassThruConstants.resultCode Gl_PassThruIoctl(int IoctlID, void* pInput, void* pOutput);
		/// <summary>
		/// numMsgs is ref, matching the in-out pNumMsgs of the raw call, yet only one message
		/// object comes back through msg.
		/// </summary>
		PassThruConstants.resultCode Gl_PassThruReadMsgs(int protocolId, out IPassThruMsg msg, ref int numMsgs, int Timeout);
		/// <summary>
		/// FilterType takes one of the filters ids such as PASS_FILTER; msgId returns the handle
		/// that Gl_PassThruStopMsgFilter later takes.
		/// </summary>
		PassThruConstants.resultCode Gl_PassThruStartMsgFilter(uint FilterType, IPassThruMsg maskMsg, IPassThruMsg patternMsg, IPassThruMsg flowControlMsg, out int msgId);
		/// <summary>
		/// msgID returns the handle that Gl_PassThruStopPeriodicMsg later takes.
		/// </summary>
		PassThruConstants.resultCode Gl_PassThruStartPeriodicMsg(IPassThruMsg msg, out int msgID, int TimeInterval);
		PassThruConstants.resultCode Gl_PassThruStopMsgFilter(int msgId);
		PassThruConstants.resultCode Gl_PassThruStopPeriodicMsg(int MsgID);
		PassThruConstants.resultCode Gl_PassThruWriteMsgs(IPassThruMsg msg, ref int numMsgs, int Timeout);
		PassThruConstants.resultCode IoctlAddToFunctMsgLookupTable(uint address);
		PassThruConstants.resultCode IoctlClearFunctMsgLookupTable();
		PassThruConstants.resultCode IoctlClearMsgFilters();
		PassThruConstants.resultCode IoctlClearPeriodicMsgs();
		PassThruConstants.resultCode IoctlClearRxBuffer();
		PassThruConstants.resultCode IoctlClearTxBuffer();
		PassThruConstants.resultCode IoctlDeleteFromFunctMsgLookupTable(uint address);
		PassThruConstants.resultCode IoctlFastInit(int protocol, uint srcaddress, out IPassThruMsg result);
		PassThruConstants.resultCode IoctlFiveBaudInit(uint target, out uint outBytes, out uint keyword1, out uint keyword2);
		PassThruConstants.resultCode IoctlGetParameter(uint parameter, out uint value);
		PassThruConstants.resultCode IoctlReadProgVoltage(out uint value);
		PassThruConstants.resultCode IoctlReadVbatt(out uint value);
		PassThruConstants.resultCode IoctlSetDataRate(uint value);
		PassThruConstants.resultCode IoctlSetLoopback(bool state);
		PassThruConstants.resultCode IoctlSetNetworkLine(uint value);
		PassThruConstants.resultCode IoctlSetNodeAddress(uint value);
		PassThruConstants.resultCode IoctlSetParameter(uint parameter, uint value);
	}
}
