/*
 * Queues outgoing requests and sends them one at a time from a background thread. Callers queue
 * requests, then call sendMsg to wake the thread, which must already have been started with
 * startThread. All queue access and waking go through a lock and Monitor on sendList. The thread
 * picks a request, registers it with the request matcher, sends it through the protocol handler
 * and sleeps the preferred send delay. It removes the request only if registration succeeded, and
 * stopThread clears the queue and ends the thread.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using SharedObjects.Protocol;
using SharedObjects.Misc;

namespace Protocol.OBD {
    public class MessagingEngine : IMessaging {
        private List<IRequestData> sendList = new List<IRequestData>();

        private uint msgFlags;
        private SharedObjects.DataMgmt.IPreferences iPreferences;
        private SharedObjects.ILogging iLogging;

        private bool doRun;
        /// <summary>
        /// Lets sendMsg with restart true wake the thread only on alternate calls; see
        /// sendMsg(bool).
        /// </summary>
        private bool canRestart = true;

        private Thread sendMsgThread;

        private IRequestMatcher iRequestMatcher;

        public IProtocolHandler protocolHandler { get; private set; }

        /// <summary>
        /// Counts requests that queueMsg rejected because an equal request was already queued.
        /// </summary>
        public int overruns { get; private set; }

        public uint sourceAddress { get; set; }

        /// <summary>
        /// Used for requests queued without a destination of their own.
        /// </summary>
        public uint destinationAddress { get; set; }

        public MessagingEngine(SharedObjects.ILogging iLogging, SharedObjects.DataMgmt.IPreferences iPreferences, IProtocolHandler protocolHandler, IRequestMatcher iRequestMatcher, 
            uint msgFlags, uint sourceAddress, uint destinationAddress) {
            this.iLogging = iLogging;
            this.iPreferences = iPreferences;
            this.protocolHandler = protocolHandler;
            this.iRequestMatcher = iRequestMatcher;
            this.msgFlags = msgFlags;
            this.sourceAddress = sourceAddress;
            this.destinationAddress = destinationAddress;
            this.overruns = 0;
        }

        public void sendMsg() {
            this.sendMsg(false);
        }

        public void sendMsg(bool restart) {
            lock (sendList) {
                // A restart wakes the thread only when canRestart is set. Two restart calls in a
                // row wake once and then clear the flag, and a third wakes again. Any plain call
                // that wakes also blocks the next restart. An empty queue never wakes and resets
                // canRestart.
                if ((!restart || (restart && this.canRestart)) && (sendList.Count > 0)) {
                    Monitor.PulseAll(sendList);
                    this.canRestart = false;
                } else {
                    this.canRestart = true;
                }
            }
        }

        public void queueMsg(uint? destinationAddress, TxMsg msg) {
            // Null messages and empty payloads are dropped silently. The first payload byte is
            // passed to the request data. Queuing does not wake the sender.
            if ((msg != null) && (msg.payload.Length >= 1)) {
                IRequestData rd = new SharedObjects.Misc.Objects.RequestData(destinationAddress, msg.payload[0], null, msg);
                queueMsg(rd);
            }
        }

        public bool queueMsg(IRequestData msg) {
            bool rtn = false;

            lock (sendList) {
                // Contains uses the request's equality, so an equal request already waiting is
                // counted as an overrun and false is returned.
                if (!sendList.Contains(msg)) {
                    sendList.Add(msg);
                    rtn = true;
                } else {
                    overruns++;
                }
            }

            return rtn;
        }

        public void startThread() {
            doRun = true;
            sendMsgThread = new Thread(sendMsgThreadImpl);
            sendMsgThread.Name = "Msg Sender";
            sendMsgThread.Start();
            iLogging.appendTextLn("startThread executed.");
        }

        public void stopThread() {
            doRun = false;
            // Clears the queue under the lock the sender thread uses, and wakes that thread.
            lock (sendList) {
                sendList.Clear();
                Monitor.PulseAll(sendList);
            }
            if (sendMsgThread != null) {
                // Woken, it ends by itself after its send delay at most; Mono may crash aborting a waiting thread.
                sendMsgThread.Join(iPreferences.sendDelay + 500);
                sendMsgThread.Abort();
                sendMsgThread.Interrupt();
            }
        }

        private void sendMsgThreadImpl() {
            iLogging.appendText("sendMsgThread, doRun=" + doRun + "\r\n");
            IRequestData rd = null;
            while (doRun) {
                lock (sendList) {
                    // Waits only when the previous pass picked nothing; after a pick it rescans at
                    // once. When the 6-second wait times out, the loop still goes on to scan.
                    if ((rd == null) && (!Monitor.Wait(sendList, 6000))) {
                        if (sendList.Count > 0) {
                            iLogging.appendTextLn("ConnectionPanel.sendMsgThread(): Timeout with data present. this.sendQueue.Count=" + this.sendList.Count);
                        }
                    }
                    rd = null;
                    bool s1Present = false;
                    // Picks the first addressed request whose destination the matcher does not
                    // already list. Unaddressed requests are taken only when no addressed ones are
                    // queued. For example, with A for a listed address and B unaddressed, nothing
                    // is picked and the thread waits.
                    for (int i = 0; i < sendList.Count; i++) {
                        if (sendList[i].destinationAddress != null) {
                            s1Present = true;
                            if (!this.iRequestMatcher.hasListedAddress((uint)sendList[i].destinationAddress)) {
                                rd = sendList[i];
                                break;
                            }
                        }
                    }
                    if ((rd == null) && (!s1Present)) {
                        for (int i = 0; i < sendList.Count; i++) {
                            if (sendList[i].destinationAddress == null) {
                                rd = sendList[i];
                                break;
                            }
                        }
                    }
                }

                // Transmission runs outside the lock, so callers can queue during the send and its
                // delay. A request the matcher refused stays queued and is retried on the next
                // pass.
                if (rd != null) {
                    if (transmitMessage(rd)) {
                        lock (sendList) {
                            sendList.Remove(rd);
                        }
                    }
                }
            }
            iLogging.appendText("sendMsgThread Ended!\r\n");
        }

        private bool transmitMessage(IRequestData msg) {
            // Registration comes first; when the matcher refuses, nothing is sent and no timestamp
            // is set.
            bool rtn = iRequestMatcher.addRequestData(msg);
            if (rtn) {
                msg.txTimestamp = DateTime.Now.Ticks;
                if (msg.destinationAddress != null) {
                    this.protocolHandler.sendMessage(this.sourceAddress, (uint)msg.destinationAddress, (int)msgFlags, msg.message.payload);
                } else { 
                    this.protocolHandler.sendMessage(this.sourceAddress, this.destinationAddress, (int)msgFlags, msg.message.payload);
                }
            } else {
                iLogging.appendTextLn("Failed to add request data msg=" + msg);
            }
            // Sleeps after every attempt, whether sent or not, which paces the thread's loop.
            Thread.Sleep(iPreferences.sendDelay);
            return rtn;
        }
    }
}
