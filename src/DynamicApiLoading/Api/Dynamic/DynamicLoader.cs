/*
 * Binds the PassThru functions exported by an adapter's driver library and exposes them through
 * IPassThruBase. The constructor loads the library named by the adapter's FunctionLibrary and
 * resolves each export into a StdCall delegate. Every public method forwards its arguments
 * unchanged to its delegate and casts the returned int to resultCode. Loading or binding fails as
 * a whole with DllNotFoundException thrown by NativeLibrary, so a constructed loader has every
 * function bound.
 */
using System;
using System.Runtime.InteropServices;
using DynamicApiLoading.Api.Dynamic.J2534;
using SharedObjects.Api;

namespace DynamicApiLoading.Api.Dynamic
{
    /// <summary>
    /// The pass-thru calls of a J2534 adapter's driver: its FunctionLibrary is loaded and each of
    /// the 14 PassThru functions is bound to a delegate. A driver that can't be loaded, or lacks
    /// a function, throws DllNotFoundException.
    /// </summary>
    public unsafe class DynamicLoader : IPassThruBase
    {
        /// <summary>
        /// The delegate types mirror the native signatures, with pointers passed straight through;
        /// StdCall is the calling convention these exports are invoked with.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int OpenFunc(void* pName, int* pDeviceID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int CloseFunc(int deviceID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int ConnectFunc(int deviceID, int protocolID, uint flags, uint baudrate, int* pChannelID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int DisconnectFunc(int channelID);
        /// <summary>
        /// One signature serves both reading and writing: the message buffer and the count pointer,
        /// through which the driver can write back a count.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int MsgsFunc(int channelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int timeout);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StartPeriodicFunc(int channelID, PASSTHRU_MSG* pMsg, int* pMsgID, int timeInterval);
        /// <summary>
        /// Stopping a periodic message and stopping a filter take the same arguments, so both use
        /// this type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StopFunc(int channelID, int msgID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StartFilterFunc(int channelID, int filterType, PASSTHRU_MSG* pMaskMsg, PASSTHRU_MSG* pPatternMsg, PASSTHRU_MSG* pFlowControlMsg, int* pMsgID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int VoltageFunc(int deviceID, int pin, int voltage);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int VersionFunc(int deviceID, byte* pFirmwareVersion, byte* pDllVersion, byte* pApiVersion);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int LastErrorFunc(sbyte* pErrorDescription);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int IoctlFunc(int channelID, int ioctlID, void* pInput, void* pOutput);

        /// <summary>
        /// The adapter this loader was built for, readable by subclasses.
        /// </summary>
        protected DynamicAdapter dynamicAdapter { get; private set; }

        private readonly OpenFunc open;
        private readonly CloseFunc close;
        private readonly ConnectFunc connect;
        private readonly DisconnectFunc disconnect;
        private readonly MsgsFunc readMsgs;
        private readonly MsgsFunc writeMsgs;
        private readonly StartPeriodicFunc startPeriodicMsg;
        private readonly StopFunc stopPeriodicMsg;
        private readonly StartFilterFunc startMsgFilter;
        private readonly StopFunc stopMsgFilter;
        private readonly VoltageFunc setProgrammingVoltage;
        private readonly VersionFunc readVersion;
        private readonly LastErrorFunc getLastError;
        private readonly IoctlFunc ioctl;

        /// <summary>
        /// Exports are resolved in order, and the first one that is missing throws, so the later
        /// ones are never looked up.
        /// </summary>
        public DynamicLoader(DynamicAdapter dynamicAdapter)
        {
            this.dynamicAdapter = dynamicAdapter;
            // The handle is used only to resolve the exports.
            IntPtr module = NativeLibrary.load(dynamicAdapter.FunctionLibrary);
            open = NativeLibrary.function<OpenFunc>(module, "PassThruOpen");
            close = NativeLibrary.function<CloseFunc>(module, "PassThruClose");
            connect = NativeLibrary.function<ConnectFunc>(module, "PassThruConnect");
            disconnect = NativeLibrary.function<DisconnectFunc>(module, "PassThruDisconnect");
            readMsgs = NativeLibrary.function<MsgsFunc>(module, "PassThruReadMsgs");
            writeMsgs = NativeLibrary.function<MsgsFunc>(module, "PassThruWriteMsgs");
            startPeriodicMsg = NativeLibrary.function<StartPeriodicFunc>(module, "PassThruStartPeriodicMsg");
            stopPeriodicMsg = NativeLibrary.function<StopFunc>(module, "PassThruStopPeriodicMsg");
            startMsgFilter = NativeLibrary.function<StartFilterFunc>(module, "PassThruStartMsgFilter");
            stopMsgFilter = NativeLibrary.function<StopFunc>(module, "PassThruStopMsgFilter");
            setProgrammingVoltage = NativeLibrary.function<VoltageFunc>(module, "PassThruSetProgrammingVoltage");
            readVersion = NativeLibrary.function<VersionFunc>(module, "PassThruReadVersion");
            getLastError = NativeLibrary.function<LastErrorFunc>(module, "PassThruGetLastError");
            ioctl = NativeLibrary.function<IoctlFunc>(module, "PassThruIoctl");
        }

        /// <summary>
        /// Casting an int to an enum never checks the value, so a code outside resultCode still
        /// comes back as a number.
        /// </summary>
        public PassThruConstants.resultCode PassThruOpen(void* pName, int* pDeviceID) { return (PassThruConstants.resultCode)open(pName, pDeviceID); }
        public PassThruConstants.resultCode PassThruClose(int DeviceID) { return (PassThruConstants.resultCode)close(DeviceID); }
        public PassThruConstants.resultCode PassThruConnect(int DeviceID, int ProtocolID, uint Flags, uint Baudrate, int* pChannelID) { return (PassThruConstants.resultCode)connect(DeviceID, ProtocolID, Flags, Baudrate, pChannelID); }
        public PassThruConstants.resultCode PassThruDisconnect(int ChannelID) { return (PassThruConstants.resultCode)disconnect(ChannelID); }
        /// <summary>
        /// The pointers go to native code as they are, so the memory behind them must stay in place
        /// for the whole call.
        /// </summary>
        public PassThruConstants.resultCode PassThruReadMsgs(int ChannelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int Timeout) { return (PassThruConstants.resultCode)readMsgs(ChannelID, pMsg, pNumMsgs, Timeout); }
        public PassThruConstants.resultCode PassThruWriteMsgs(int ChannelID, PASSTHRU_MSG* pMsg, int* pNumMsgs, int Timeout) { return (PassThruConstants.resultCode)writeMsgs(ChannelID, pMsg, pNumMsgs, Timeout); }
        public PassThruConstants.resultCode PassThruStartPeriodicMsg(int ChannelID, PASSTHRU_MSG* pMsg, int* pMsgID, int TimeInterval) { return (PassThruConstants.resultCode)startPeriodicMsg(ChannelID, pMsg, pMsgID, TimeInterval); }
        public PassThruConstants.resultCode PassThruStopPeriodicMsg(int ChannelID, int MsgID) { return (PassThruConstants.resultCode)stopPeriodicMsg(ChannelID, MsgID); }
        public PassThruConstants.resultCode PassThruStartMsgFilter(int ChannelID, int FilterType, PASSTHRU_MSG* pMaskMsg, PASSTHRU_MSG* pPatternMsg, PASSTHRU_MSG* pFlowControlMsg, int* pMsgID) { return (PassThruConstants.resultCode)startMsgFilter(ChannelID, FilterType, pMaskMsg, pPatternMsg, pFlowControlMsg, pMsgID); }
        public PassThruConstants.resultCode PassThruStopMsgFilter(int ChannelID, int MsgID) { return (PassThruConstants.resultCode)stopMsgFilter(ChannelID, MsgID); }
        public PassThruConstants.resultCode PassThruSetProgrammingVoltage(int DeviceID, int Pin, int Voltage) { return (PassThruConstants.resultCode)setProgrammingVoltage(DeviceID, Pin, Voltage); }
        public PassThruConstants.resultCode PassThruReadVersion(int DeviceID, byte* pFirmwareVersion, byte* pDllVersion, byte* pApiVersion) { return (PassThruConstants.resultCode)readVersion(DeviceID, pFirmwareVersion, pDllVersion, pApiVersion); }
        /// <summary>
        /// The driver writes its error text into the caller's buffer.
        /// </summary>
        public PassThruConstants.resultCode PassThruGetLastError(sbyte* pErrorDescription) { return (PassThruConstants.resultCode)getLastError(pErrorDescription); }
        public PassThruConstants.resultCode PassThruIoctl(int ChannelID, int IoctlID, void* pInput, void* pOutput) { return (PassThruConstants.resultCode)ioctl(ChannelID, IoctlID, pInput, pOutput); }
    }
}
