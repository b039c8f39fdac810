/*
 * Wraps one pass-through device connection for a single protocol: writes, init requests and
 * periodic messages go straight to the connection, while a background thread polls it for incoming
 * messages. startThread launches receiverThread, which reads one message per loop using the shared
 * timeout. Each accepted message goes first to the raw receiver and then, if that receiver lets it
 * through, to the protocol callback. Both handlers are read again for every message, so setting
 * one later affects only later messages. The doRun flag is shared between the loop and stopThread,
 * and clearing it ends the loop.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DeviceApi;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.Misc;
using SharedObjects.Protocol;

namespace Protocol
{
    public class MessageHandler : IMessageHandler
    {
        /// <summary>
        /// Exposes the private lock instance so that callers can synchronize on one shared object.
        /// </summary>
        public object messageLockObject
        {
            get
            {
                return messageLockObjectInstance;
            }
        }

        public const int BUFFER_SIZE = 65536;

        private object messageLockObjectInstance = new object();

        /// <summary>
        /// Loop flag of the receiver thread: it is reset to true when the thread body starts and
        /// cleared by stopThread or by a fatal read result.
        /// </summary>
        private bool doRun = true;

        /// <summary>
        /// Serializes startThread and stopThread, so that creating and tearing down the thread
        /// never interleave.
        /// </summary>
        private object threadMgmtLockObject = new object();

        private ILogging iLogging;

        /// <summary>
        /// Timeout passed to every read and write on the connection; stopThread also derives its
        /// grace period from it.
        /// </summary>
        private int timeout;

        private IPassThruConnection passThruConnection;

        private IMsgCallback protocolHandler;

        private IRawReceiver rawReceiver;

        /// <summary>
        /// Counts loop iterations of the receiver thread, including reads that returned nothing; it
        /// is used only to tag error log lines.
        /// </summary>
        private uint msgNum;

        private Protocols protocol;

        private Thread msgReceiverThread;

        public MessageHandler (ILogging iLogging, int timeout, IPassThruConnection passThruConnection, Protocols protocol)
        {
            this.iLogging = iLogging;
            this.timeout = timeout;
            this.passThruConnection = passThruConnection;
            this.protocol = protocol;
        }

        public void setProtocolCallback(IMsgCallback protocolHandler) {
            this.protocolHandler = protocolHandler;
        }

        public void setTimeout(int timeout) {
            this.timeout = timeout;
        }

        public PassThruConstants.resultCode IoctlFiveBaudInit(uint target, out uint outBytes, out uint keyword1, out uint keyword2)
        {
            return passThruConnection.IoctlFiveBaudInit(target, out outBytes, out keyword1, out keyword2);
        }

        public PassThruConstants.resultCode IoctlFastInit(int protocolId, uint srcaddress, out IPassThruMsg result)
        {
            return passThruConnection.IoctlFastInit(protocolId, srcaddress, out result);
        }

        public void setRawReceiver(IRawReceiver rawReceiver) {
            this.rawReceiver = rawReceiver;
        }

        /// <summary>
        /// Writes exactly one message (numMsgs starts at 1 and the call may update it). If the
        /// connection check rejects the result, it logs the result, count and error text and dumps
        /// the message. The result is returned unchanged either way.
        /// </summary>
        public PassThruConstants.resultCode sendMessage(IPassThruMsg txmsg)
        {
            int numMsgs = 1;

            PassThruConstants.resultCode res = passThruConnection.Gl_PassThruWriteMsgs(txmsg, ref numMsgs, timeout);

            string errtext;
            if (!iLogging.errTestConnection(passThruConnection, res, out errtext))
            {
                iLogging.appendText("WriteMsgs res=" + res + ",  n=" + numMsgs + ",  errtxt=" + errtext + "\r\n");
                iLogging.dispMsg("TxErr", txmsg);
            }
            return res;
        }

        /// <summary>
        /// Creates and starts a new receiver thread on each call; the field keeps only the latest
        /// one.
        /// </summary>
        public void startThread()
        {
            lock (threadMgmtLockObject)
            {
                iLogging.appendText("CAN Msg Receiver Thread starting.\r\n");
                msgReceiverThread = new Thread(receiverThread);
                msgReceiverThread.Name = "Msg Receiver";
                msgReceiverThread.Start();
            }
        }

        /// <summary>
        /// Clears doRun first so the running loop ends at its next check. It then gives the thread
        /// time to finish on its own before falling back to Abort, Interrupt and a Join bounded at
        /// 4000.
        /// </summary>
        public void stopThread()
        {
            lock (threadMgmtLockObject)
            {
                doRun = false;
                iLogging.appendText("CAN Msg Receiver Thread stopping.\r\n");
                // A thread that has already finished needs no joining, so only its reference is
                // dropped.
                if (msgReceiverThread != null && !msgReceiverThread.IsAlive)
                {
                    msgReceiverThread = null;
                }
                if (msgReceiverThread != null)
                {
                    // It ends by itself after its read timeout, idle sleep and Invokes; Mono may crash aborting a waiting thread.
                    Utils.joinThread(msgReceiverThread, timeout + 200 + 500);
                    iLogging.appendText("CAN Msg Receiver Thread aborting...\r\n");
                    msgReceiverThread.Abort();
                    iLogging.appendText("CAN Msg Receiver Thread interrupted...\r\n");
                    msgReceiverThread.Interrupt();
                    iLogging.appendText("CAN Msg Receiver Thread joining...\r\n");
                    msgReceiverThread.Join(4000);
                    msgReceiverThread = null;
                    iLogging.appendText("CAN Msg Receiver Thread stopped.\r\n");
                }
            }
        }

        public byte[] getPayload(SharedObjects.Api.IPassThruMsg msg) {
            return protocolHandler.getPayload(msg);
        }

        public PassThruConstants.resultCode startPeriodicMessage(IPassThruMsg msg, out int msgId) {
            return passThruConnection.Gl_PassThruStartPeriodicMsg(msg, out msgId, 3000);
        }

        public void stopPeriodicMessage(int msgId) {
            passThruConnection.Gl_PassThruStopPeriodicMsg(msgId);
        }

        public bool errTestConnection(PassThruConstants.resultCode res, out string errtext) {
            return iLogging.errTestConnection(passThruConnection, res, out errtext);
        }

        /// <summary>
        /// The attribute lets the catch blocks below receive corrupted-state exceptions such as
        /// access violations, which .NET Framework 4 and later do not otherwise deliver to managed
        /// catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void receiverThread() {
            iLogging.appendText("Receiver Thread started.\r\n");
            // Reset here so that a handler can run again after an earlier stopThread.
            doRun = true;
            try {
                while (doRun) {
                    IPassThruMsg rxmsg;
                    int numMsgs = 1;
                    msgNum++;

                    // Reads at most one message for the protocol's id, blocking for up to the
                    // timeout.
                    PassThruConstants.resultCode res = passThruConnection.Gl_PassThruReadMsgs(protocol.id, out rxmsg, ref numMsgs, timeout);
                    // doRun is checked again after the blocking read, so a result that arrives
                    // after stopThread is discarded.
                    if (doRun) {
                        bool msgPassed;
                        // Timeout and empty buffer are normal idle results and stay silent. A lost
                        // device or a general failure ends the loop, and any other result is
                        // logged while the loop continues.
                        if (res != PassThruConstants.resultCode.STATUS_NOERROR) {
                            switch (res) {
                                case PassThruConstants.resultCode.ERR_TIMEOUT :
                                    break;
                                case PassThruConstants.resultCode.ERR_BUFFER_EMPTY :
                                    break;
                                case PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED :
                                    iLogging.appendText("[" + msgNum + "]: Not Connected - please connect first.\r\n", (int) LogLevel.LOG_ERROR);
                                    doRun = false;
                                    break;
                                case PassThruConstants.resultCode.ERR_FAILED :
                                    iLogging.appendText("[" + msgNum + "]: Read Fail - Terminating.\r\n", (int) LogLevel.LOG_ERROR);
                                    iLogging.appendText("Last Error: " + passThruConnection.lastError + "\r\n");
                                    doRun = false;
                                    break;
                                default:
                                    iLogging.appendText("[" + msgNum + "]: {" + numMsgs + "} [" + res + "] " + passThruConnection.lastError + "\r\n", (int) LogLevel.LOG_ERROR);
                                    break;
                            }
                            /* Save CPU */
                            Thread.Sleep(200);
                        } else {
                            try {
                                msgPassed = true;
                                // Messages with the transmit-type, padding-error or break flag set
                                // in RxStatus are dropped. For example, RxStatus 0 passes all
                                // three tests.
                                if (((rxmsg.RxStatus & (uint) PassThruConstants.rxflags.TX_MSG_TYPE) == 0) && ((rxmsg.RxStatus & (uint) PassThruConstants.rxflags.ISO15765_PADDING_ERROR) == 0) && ((rxmsg.RxStatus & (uint) PassThruConstants.rxflags.RX_BREAK) == 0)) {
                                    // The raw receiver sees the message first, and its return
                                    // value decides whether the protocol handler also gets it.
                                    // Without a raw receiver, msgPassed stays true.
                                    if (rawReceiver != null) {
                                        msgPassed = rawReceiver.rawHandler(rxmsg);
                                    }
                                    if ((msgPassed)&&(protocolHandler != null)) {
                                        protocolHandler.receiveMessage(rxmsg);
                                    }
                                }
                            } catch (ThreadAbortException ex) {
                                throw;
                            } catch (IndexOutOfRangeException soore) {
                                iLogging.appendText("Index out of range, corrupt message?\r\n" + soore.Message + "\r\n\r\n" + soore.StackTrace + "\r\n", (int) LogLevel.LOG_ERROR);
                                iLogging.dispMsg("Ex", rxmsg);
                            } catch (Exception ex) {
                                /* http://blogs.msdn.com/b/bclteam/archive/2006/06/...
                                 * 02/618503.aspx (Handling Corrupted State Exceptions) */
                                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.StackTrace, "Exception Encountered!",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // After the dialog is closed, the exception is rethrown to the
                                // outer handler, which logs it and ends the thread.
                                iLogging.dispMsg("Ex", rxmsg);
                                throw;
                            }
                        }
                    }
                }
            } catch (ThreadAbortException ex) {
                // An abort is passed through unchanged instead of being logged as an error like
                // other exceptions.
                throw;
            } catch (Exception ex) {
                iLogging.appendText(ex.GetType() + "\r\n" + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
            } finally {
                // Logged on every exit path: a normal loop end, an escaped exception or an abort.
                iLogging.appendText("CAN Msg Receiver Thread ended.\r\n");
            }
        }
    }
}
