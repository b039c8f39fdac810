/*
 * Puts two single-channel CAN ports of the same named application behind ICanCommunicator: channel
 * 0 sends and channel 1 receives. The constructor checks the transmit port and reads the driver
 * DLL version. startCan activates both ports and starts a thread that waits on the receive port's
 * event handle and drains its queue, handing each frame to the registered IDataReceivers. send
 * spaces outgoing frames at least frameSpacing milliseconds apart and packs up to eight bytes into
 * one 64-bit word. stopCan or Dispose clears doRun, and the thread then leaves its loop after its
 * current wait.
 */
using System;
using SharedObjects.CAN;
using System.Collections.Generic;
using SharedObjects;
using SharedObjects.Misc;
using System.Threading;

namespace VectorComm
{
    public class VectorCanCommunicator : ICanCommunicator, IDisposable
    {
        /// <summary>
        /// Set true by startCan and false by stopCan and Dispose; the receive loop tests it once
        /// per wait of up to one second.
        /// </summary>
        private bool doRun;
        private IList<IDataReceiver> iDataReceiverList = new List<IDataReceiver>();
        private vxlapi_NET20.xlSingleChannelCAN_Port CANDemo_TxChannel;
        private vxlapi_NET20.xlSingleChannelCAN_Port CANDemo_RxChannel;
        /// <summary>
        /// Makes concurrent send calls run one at a time, so the spacing check and the t0 update
        /// for one frame are not interleaved with another's.
        /// </summary>
        private object lockObject = new object();
        private ILogging iAppender;

        public long frameSpacing { get; set; }
        public string dllVersion { get; private set; }
        private Thread rxDataThread;
        /// <summary>
        /// Tick count when the last frame went out; at 0 the first send sees a huge elapsed time,
        /// so it never sleeps.
        /// </summary>
        private long t0;

        public VectorCanCommunicator(String name, ILogging iAppender, Int64 frameSpacing)
        {
            this.iAppender = iAppender;
            this.dllVersion = String.Empty;
            this.frameSpacing = frameSpacing;

            iAppender.appendTextLn(">>> VectorCanCommunicator initializing, name='" + name + "'");
            this.CANDemo_TxChannel = new vxlapi_NET20.xlSingleChannelCAN_Port(name, 0u);
            this.CANDemo_RxChannel = new vxlapi_NET20.xlSingleChannelCAN_Port(name, 1u);

            // Only the transmit port is checked here; the receive port is checked in startCan.
            if (!CANDemo_TxChannel.xlCheckPort())
            {
                throw new Exception("CheckPort failed. (Application not configured? You may need to restart after config.)");
            }

            // Get DLL Version
            vxlapi_NET20.XLDriver MyXLDriver = new vxlapi_NET20.XLDriver();
            vxlapi_NET20.XLClass.xl_driver_config m_xlDrvConfig = new vxlapi_NET20.XLClass.xl_driver_config();

            // Fills the driver config struct; only its dllVersion field is read, and it is turned
            // into text for the log.
            MyXLDriver.XL_GetDriverConfig(ref m_xlDrvConfig);
            this.dllVersion = MyXLDriver.VersionToString(m_xlDrvConfig.dllVersion);

            iAppender.appendTextLn("VectorCanCommunicator initialized, dllVersion=" + this.dllVersion);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not used; both paths stop the receive thread the same way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            this.doRun = false;
            this.stopCan();
        }

        public void addDataReceiver(IDataReceiver iDataReceiver)
        {
            lock (iDataReceiverList)
            {
                iDataReceiverList.Add(iDataReceiver);
            }
        }

        public void removeDataReceiver(IDataReceiver iDataReceiver)
        {
            lock (iDataReceiverList)
            {
                iDataReceiverList.Remove(iDataReceiver);
            }
        }

        public void startCan()
        {
            // If the receive port check fails, neither port is activated and no thread starts,
            // with no error reported.
            if (CANDemo_RxChannel.xlCheckPort())
            {
                // Activate channels
                CANDemo_TxChannel.xlActivate();
                CANDemo_RxChannel.xlActivate();

                // Start up the thread for reception of messages
                doRun = true;
                rxDataThread = new Thread(new ThreadStart(rxDataThreadImpl));
                rxDataThread.Start();
            }
        }

        public void stopCan()
        {
            this.doRun = false;
            if (rxDataThread != null)
            {
                // It ends by itself after its one second wait; Mono may crash aborting a waiting thread.
                rxDataThread.Join(1000 + 500);
                rxDataThread.Abort();
                rxDataThread.Interrupt();
            }
        }

        public void send(uint id, byte[] bytes)
        {
            if (bytes != null)
            {
                lock (lockObject)
                {
                    long now;
                    long delay;
                    now = DateTime.Now.Ticks;
                    // Elapsed time is cut to whole milliseconds; with frameSpacing 10, a send 3 ms
                    // after the last one sleeps 7 ms, and a send 15 ms after gives -5 and does not
                    // sleep.
                    delay = frameSpacing - ((now - t0) / Utils.TICKS_PER_MILLISECOND);
                    if (delay > 0 && delay < 1000) // possibly negative if we're falling behind, possibly over 1000 if a long pause since last update
                    {
                        // wait a little bit between sends, so we don't overwhelm the "can channel"
                        Thread.Sleep((int)delay);
                    }
                    // The time is taken after the sleep, so the next send measures its spacing
                    // from when this frame goes out.
                    t0 = DateTime.Now.Ticks;

                    // Byte i goes into bits 8*i to 8*i+7, so { 0x11, 0x22 } gives data 0x2211 and
                    // dlc 2; an empty array sends a frame with dlc 0.
                    UInt64 data = 0x0000000000000000;
                    if (bytes.Length <= 8)
                    {
                        ushort dlc = (ushort)(bytes.Length);
                        for (int i = 0; i < dlc; i++)
                        {
                            data |= ((ulong)bytes[i]) << (i * 8);
                        }
                        if (id >= 0x800)
                        {
                            // for CAN bus, need to construct object id using
                            // extended format for anything >= 0x800
                            id |= 0x80000000;
                        }
                        this.CANDemo_TxChannel.xlTransmit(id, dlc, data);
                    }
                    else
                    {
                        // A frame longer than eight bytes is only logged with a stack trace and is
                        // not sent, but the sleep and the t0 update above have already happened.
                        iAppender.appendTextLn("Trying to send more data (" + bytes.Length + " bytes) than can fit in a CAN frame.");
                        System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
                        iAppender.appendTextLn(stackTrace.ToString());
                    }
                }
            }
            else
            {
                iAppender.appendTextLn("<null> data, nothing sent.");
            }
        }

        private void rxDataThreadImpl()
        {
            vxlapi_NET20.XLClass.xl_event receivedEvent = new vxlapi_NET20.XLClass.xl_event();
            vxlapi_NET20.XLClass.XLstatus result = 0;

            // Just background processing, no display output needed
            while (this.doRun)
            {
                // The one-second timeout lets the loop see doRun cleared even when no frames
                // arrive.
                WaitResult wait = (WaitResult)NativeMethods.WaitForSingleObject((IntPtr)this.CANDemo_RxChannel.eventHandle, 1000);

                // Any result other than a timeout, including a failed wait, leads into the drain
                // loop.
                if (wait != WaitResult.WAIT_TIMEOUT)
                {
                    // Something was received before the timeout :
                    // Try to receive events...
                    result = 0;

                    // While Rx Queue is not empty
                    while (result != vxlapi_NET20.XLClass.XLstatus.XL_ERR_QUEUE_IS_EMPTY)
                    {
                        // Statuses other than success and queue-empty are skipped, and the loop
                        // keeps calling xlReceive.
                        result = this.CANDemo_RxChannel.xlReceive(ref receivedEvent);

                        // If no error
                        if (result == 0)
                        {
                            sendReceivedData(ref receivedEvent);
                        }
                    }
                }
            }

            iAppender.appendTextLn("Thread end");
        }

        private void sendReceivedData(ref vxlapi_NET20.XLClass.xl_event receivedEvent)
        {
            // One copy of the payload, sized by dlc, is shared by every receiver of this frame.
            byte[] buffer = new byte[receivedEvent.tagData.can_Msg.dlc];
            Array.Copy(receivedEvent.tagData.can_Msg.data, buffer, receivedEvent.tagData.can_Msg.dlc);
            IList<IDataReceiver> receivers;
            lock (iDataReceiverList)
            {
                // A snapshot lets receivers be added or removed, even from inside a callback,
                // without changing the list being enumerated, and callbacks run without the lock
                // held.
                receivers = new List<IDataReceiver>(iDataReceiverList);
            }
            foreach (IDataReceiver iDataReceiver in receivers)
            {
                ushort flags = receivedEvent.tagData.can_Msg.flags;
                UInt64 res1 = receivedEvent.tagData.can_Msg.res1;
                UInt64 res2 = receivedEvent.tagData.can_Msg.res2;
                // The mask clears the top bit that send sets for extended ids, so 0x80000800
                // reaches receivers as 0x800.
                iDataReceiver.receiveData(
                    (receivedEvent.tagData.can_Msg.id & 0x7FFFFFFF),
                    buffer,
                    flags,
                    res1,
                    res2);
            }
        }
    }

    public static class NativeMethods
    {
        /// <summary>
        /// Windows kernel32 call that blocks until the handle is signalled or the timeout in
        /// milliseconds passes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern Int32 WaitForSingleObject(IntPtr hHandle, Int32 dwMilliseconds);
    }

    /// <summary>
    /// Only WAIT_TIMEOUT is tested by the receive loop; every other value is treated the same way.
    /// </summary>
    public enum WaitResult : int
    {
        WAIT_OBJECT_0 = 0x00000000,
        WAIT_ABANDONED = 0x00000080,
        WAIT_TIMEOUT = 0x00000102,
        INFINITE = 0xFFFF,
        WAIT_FAILED = 0x0FFFFFFF
    }
}
