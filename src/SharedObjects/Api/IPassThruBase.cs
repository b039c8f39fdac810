/*
 * Mirrors the J2534 pass-thru entry points one to one, taking raw pointers and unsafe structs in
 * the shape of a native C interface. Each call returns a resultCode instead of throwing, and
 * outputs come back through pointer arguments such as pDeviceID, pChannelID and pMsgID. Handles
 * chain: PassThruOpen yields the device ID that PassThruConnect, PassThruSetProgrammingVoltage and
 * PassThruReadVersion take, and PassThruConnect yields the channel ID that the read, write,
 * filter, periodic and Ioctl calls take.
 */
using System;

namespace SharedObjects.Api
{
	public interface IPassThruBase
	{
		unsafe PassThruConstants.resultCode PassThruOpen(void* pName, int* pDeviceID);
		PassThruConstants.resultCode PassThruClose(int DeviceID);
		unsafe PassThruConstants.resultCode PassThruConnect(int DeviceID, int ProtocolID, uint Flags, uint Baudrate, int* pChannelID);
		PassThruConstants.resultCode PassThruDisconnect(int ChannelID);
		unsafe PassThruConstants.resultCode PassThruReadMsgs(int ChannelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int Timeout);
		unsafe PassThruConstants.resultCode PassThruWriteMsgs(int ChannelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int Timeout);
		unsafe PassThruConstants.resultCode PassThruStartPeriodicMsg(int ChannelID, PASSTHRU_MSG* pMsg, int* pMsgID, int TimeInterval);
		PassThruConstants.resultCode PassThruStopPeriodicMsg(int ChannelID, int MsgID);
		unsafe PassThruConstants.resultCode PassThruStartMsgFilter(int ChannelID, int FilterType, PASSTHRU_MSG* pMaskMsg, PASSTHRU_MSG* pPatternMsg, PASSTHRU_MSG* pFlowControlMsg, int* pMsgID);
		PassThruConstants.resultCode PassThruStopMsgFilter(int ChannelID, int MsgID);
		PassThruConstants.resultCode PassThruSetProgrammingVoltage(int DeviceID, int Pin, int Voltage);
		unsafe PassThruConstants.resultCode PassThruReadVersion(int DeviceID, byte* pFirmwareVersion, byte* pDllVersion, byte* pApiVersion);
		unsafe PassThruConstants.resultCode PassThruGetLastError(sbyte* pErrorDescription);
		unsafe PassThruConstants.resultCode PassThruIoctl(int ChannelID, int IoctlID, void* pInput, void* pOutput);
	}
}
