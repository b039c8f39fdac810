/*
 * Implements ISO 9141 and ISO 14230 over MessageHandler. init runs a five-baud init and, for
 * protocol id 4, a fast init, then chooses the variant from the returned keywords and starts a
 * keep-alive periodic message. The detected variant shapes every outgoing frame: sendMessage
 * writes the address bytes, then a format byte with an optional length byte, then the payload and
 * an optional checksum. Incoming messages arrive through receiveMessage on the handler's receiver
 * thread; it decodes the same header layout, checks the checksum and dispatches the payload by
 * source address. Until init detects a variant, setHeader writes no format byte.
 */
using System;
using System.Windows.Forms;
using DeviceApi;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.GUI;
using SharedObjects.Misc;
using SharedObjects.Protocol;

namespace Protocol
{
    public class Protocol_ISO14230 : Protocol_Common, IProtocolHandler, IMsgCallback
    {
        private const int SERVICEID_STARTCOMM = 0x81;
        private const int SERVICEID_STOPCOMM = 0x82;
        private const int SERVICEID_GET_TIMING_PARAMS = 0x83;
        private const int SERVICEID_NRC = 0x7F;
        private const int SERVICEID_STARTCOMM_RESPONSE = 0xC1;
        private const int SERVICEID_STOPCOMM_RESPONSE = 0xC2;
        private const int SERVICEID_GET_TIMING_PARAMS_RESPONSE = 0xC3;

        private const int PROTOCOL_UNKNOWN = 0;
        private const int PROTOCOL_ISO9141 = 1;
        private const int PROTOCOL_ISO14230 = 2;

        /// <summary>
        /// Id returned by startPeriodicMessage in start; stopProtocol uses it to stop the
        /// keep-alive.
        /// </summary>
        private int keepAliveMsgId;

        /// <summary>
        /// Holds one of the PROTOCOL_ constants. init sets it, and start, sendMessage,
        /// sendProbeMessage and setHeader read it.
        /// </summary>
        public int detectedProtocol { get; private set; }

        /// <summary>
        /// When true, ISO 14230 frames always carry a separate length byte, even for payloads under
        /// 0x40 bytes.
        /// </summary>
        public bool forceLongHeader { get; set; }

        public Protocol_ISO14230(ILogging iLogging, Protocols protocol, MessageHandler messageHandler, uint srcAddr, bool checksum, IEnableButtons iEnableButtons)
           : base(iLogging, protocol, messageHandler, srcAddr, checksum, iEnableButtons) {
            iLogging.appendText("Protocol_ISO14230 & ISO9141: srcAddr=0x" + srcAddr.ToString("x2") + ", checksum=" + checksum + "\r\n");
            detectedProtocol = PROTOCOL_UNKNOWN;
            forceLongHeader = false;
            // Registers this object as the handler's callback, so the receiver thread delivers
            // incoming messages to receiveMessage.
            this.messageHandler.setProtocolCallback(this);
        }

        public static string[] addressBitAlternatives() {
            return possibleAddressbits;
        }
        private static readonly string[] possibleAddressbits = new string[] {"8"};

        public bool is29bit() {
            return false;
        }

        public void init(int txFlags) {
            uint outBytes = 0;
            uint kw1 = 0;
            uint kw2 = 0;
            string errtext;
            IPassThruMsg rxmsg;

            PassThruConstants.resultCode res = PassThruConstants.resultCode.STATUS_NOERROR;
            // res starts as no-error and both keywords start at zero, so this condition holds and
            // the five-baud init to address 0x33 always runs.
            if ((res != PassThruConstants.resultCode.STATUS_NOERROR) || ((kw1 == 0) && (kw2 == 0))) {
                iLogging.appendText("init(FIVE_BAUD_INIT)\r\n");
                res = messageHandler.IoctlFiveBaudInit(0x33, out outBytes, out kw1, out kw2);
                iLogging.appendText("FIVE_BAUD_INIT: ret=" + res + "[" + J2534_Error.getErrorName(res) + "],  outBytes=" + outBytes + ",  kw1=0x" + kw1.ToString("x2") + ",  kw2=0x" + kw2.ToString("x2") + "\r\n");
            }

            // A fast init is tried only for protocol id 4, and only when the five-baud init failed
            // or returned no keywords. Success there marks the link as ISO 14230.
            if (protocol.id == 4) {
                if ((res != PassThruConstants.resultCode.STATUS_NOERROR) || ((kw1 == 0) && (kw2 == 0))) {
                    System.Threading.Thread.Sleep(400);
                    iLogging.appendText("init(FAST_INIT)\r\n");
                    res = messageHandler.IoctlFastInit(protocol.id, srcAddr, out rxmsg);
                    iLogging.appendText("FAST_INIT: ret=" + res + "[" + J2534_Error.getErrorName(res) + "]\r\n");
                    iLogging.dispMsg("FAST_INIT", rxmsg);
                    // Only the error text is used here; the check on res that decides the outcome
                    // comes below.
                    messageHandler.errTestConnection(res, out errtext);
                    iLogging.appendText(errtext + "\r\n");
                    if (res == PassThruConstants.resultCode.STATUS_NOERROR) {
                        detectedProtocol = PROTOCOL_ISO14230;
                    }
                }
            }

            // res holds the result of the last init attempt, so a successful fast init passes this
            // check even when the five-baud init failed.
            if (messageHandler.errTestConnection(res, out errtext)) {
                // Combines the two keywords with kw1 in the high byte. For example, kw1 0x8F and
                // kw2 0xE9 give 0x8FE9, one of the ISO 14230 cases.
                UInt32 kw = (((UInt32) kw1) << 8) | kw2;
                switch (kw) {
                    case 0x0808:
                    case 0x9494:
                        detectedProtocol = PROTOCOL_ISO9141;
                        iLogging.appendText("ISO 9141 detected.\r\n");
                        start();
                        break;
                    case 0x8F6B:
                    case 0x8F6D:
                    case 0x8FE9:
                    case 0x8FEF:
                        detectedProtocol = PROTOCOL_ISO14230;
                        iLogging.appendText("ISO 14230 detected.\r\n");
                        start();
                        break;
                    // With an unknown keyword and no successful fast init, detectedProtocol stays
                    // unknown and no keep-alive is started. Later headers are then left unset.
                    default:
                            // A fast init that succeeded earlier still counts as ISO 14230 here,
                            // even though no listed keyword came back.
                            if (detectedProtocol == PROTOCOL_ISO14230) {
                                iLogging.appendText("ISO 14230 detected.\r\n");
                                start();
                            } else {
                                iLogging.appendText("Unsupported keyword: 0x" + kw.ToString("x4") + ".\r\n");
                            }
                            break;
                }
            } else {
                iLogging.appendText(errtext + "\r\n");
                // If the last init attempt failed, initialization ends with an exception instead
                // of a detected protocol.
                throw new ProtocolInitException("Connection Failed.");
            }
        }

        /// <summary>
        /// Builds the keep-alive frame by hand. For ISO 14230 the format byte 0xC1 is 0xC0
        /// (functional header mode 3) plus a length of 1, followed by target 0x33, source 0xF1 and
        /// the single data byte 0x81, which equals SERVICEID_STARTCOMM. The checksum is added if
        /// enabled, and the frame becomes a periodic message before the buttons are enabled.
        /// </summary>
        public void start() {
            IPassThruMsg rxmsg = PassThruMsg.getMaskedMsg(protocol);
            if (detectedProtocol == PROTOCOL_ISO9141) {
                iLogging.appendText("start(PROTOCOL_ISO9141)\r\n");
                addPayload(new byte[]{0x68, 0x6A, 0xF1, 0x81}, ref rxmsg);
            } else {
                iLogging.appendText("start(PROTOCOL_ISO14230)\r\n");
                addPayload(new byte[]{0xC1, 0x33, 0xF1, 0x81}, ref rxmsg);
            }

            addChecksum(ref rxmsg);
            // The returned id is kept so that stopProtocol can stop this periodic message later.
            PassThruConstants.resultCode res = messageHandler.startPeriodicMessage(rxmsg, out keepAliveMsgId);
            iLogging.appendText("Keep alive msg started, res=" + res + ",  msgId=" + keepAliveMsgId + "\r\n");

            iEnableButtons.enableButtons();
        }

        public void stopProtocol() {
            messageHandler.stopPeriodicMessage(keepAliveMsgId);
        }

        public void receiveMessage(IPassThruMsg rxmsg) {
            int headerMode;
            int dataLength;
            int dataStart;
            int destination;
            int source;

            getHeaderData(rxmsg, out headerMode, out dataLength, out dataStart, out destination, out source);

            int expectedCs = 0;
            int calculatedCs = 0;
            if (checksum) {
                // The last byte is taken as the received checksum and compared with one computed
                // over every byte before it. A mismatch is only logged, and the message is still
                // dispatched.
                expectedCs = rxmsg.Data[rxmsg.DataSize - 1] & 0xff;
                calculatedCs = Utils.getChecksum(rxmsg.Data, 0, rxmsg.DataSize - 1);
                if (expectedCs != calculatedCs) {
                    iLogging.appendText("Checksum mismatch detected: expectedCs=" + expectedCs + ",  calculatedCs=" + calculatedCs);
                }
            }
            // dataStart is 3 or 4 depending on the format byte. A message no longer than its
            // header carries no data and is not dispatched.
            if (dataStart < rxmsg.DataSize) {
                byte[] payload = extractPayload(rxmsg, dataStart);
                if (checksum) {
                    // The checksum byte is no part of the data.
                    Array.Resize(ref payload, payload.Length - 1);
                }
                // The sender's address comes from header byte 2.
                dispatchMessage(rxmsg, payload, (uint) source, 0);
            } else {
                iLogging.appendText("Data start is beyond end of received data.\r\n", (int) LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Unlike receiveMessage, this keeps any trailing checksum byte and does not compare the
        /// data start with DataSize.
        /// </summary>
        public override byte[] getPayload(IPassThruMsg msg) {
            int headerMode;
            int dataLength;
            int dataStart;
            int destination;
            int source;

            getHeaderData(msg, out headerMode, out dataLength, out dataStart, out destination, out source);

            byte[] payload = extractPayload(msg, dataStart);
            return payload;
        }

        /// <summary>
        /// Sends to target 0x33 with source 0x3F for ISO 9141 and source 0xF0 otherwise. For ISO
        /// 9141, sendMessage then replaces the target with 0x6A.
        /// </summary>
        public void sendProbeMessage(uint srcAddr, int txFlags, byte[] payload) {
            if (detectedProtocol == PROTOCOL_ISO9141) {
                sendMessage(0x3f, 0x33, txFlags, payload);
            } else {
                sendMessage(0xf0, 0x33, txFlags, payload);
            }
        }

        public string sendMessage(uint sourceAddress, uint destinationAddress, int txFlags, byte[] payload) {
            IPassThruMsg txmsg = PassThruMsg.getMaskedMsg(protocol);

            // Under ISO 14230, target 0x33 selects functional addressing, which gives header mode
            // 3 in the format byte instead of 2.
            bool functionalTargetAddressing = false;
            switch (detectedProtocol) {
                case PROTOCOL_ISO9141:
                    destinationAddress = 0x6A;
                    break;
                case PROTOCOL_ISO14230:
                    functionalTargetAddressing = (destinationAddress == 0x33);
                    break;
            }

            // Addresses go in first because setAddress resets DataSize to 3. setHeader runs after
            // it so that a long header's length byte at index 3 survives; in the reverse order the
            // payload would overwrite that byte.
            setAddress(ref txmsg, sourceAddress, destinationAddress);

            // size is the payload length alone, without header or checksum.
            setHeader(ref txmsg, (uint) payload.Length, functionalTargetAddressing);

            addPayload(payload, ref txmsg);

            PassThruConstants.resultCode res = sendMessage(txFlags, txmsg);

            string errtext = string.Empty;
            // The error text from the connection check is returned to the caller, and a rejected
            // frame is also dumped to the log.
            if (!(messageHandler.errTestConnection(res, out errtext))) {
                iLogging.dispMsg("Err", txmsg);
            }
            return errtext;
        }

        public void setHeader(ref IPassThruMsg txmsg, uint size, bool functionalTargetAddressing) {
            switch (detectedProtocol) {
                case PROTOCOL_ISO9141:
                    // ISO 9141 frames use the fixed first byte 0x68 and no length field. With no
                    // detected protocol, neither branch writes anything.
                    txmsg.Data[0] = 0x68;
                    txmsg.DataSize = 3;
                    break;

                case PROTOCOL_ISO14230:
                    setISO14230Header(ref txmsg, size, functionalTargetAddressing);
                    break;
            }
        }

        public void setAddress(ref IPassThruMsg txmsg, uint sourceAddress, uint destinationAddress) {
            txmsg.Data[1] = (byte)(destinationAddress & 0xff);
            txmsg.Data[2] = (byte)(sourceAddress & 0xff);
            txmsg.DataSize = 3;
        }

        /// <summary>
        /// Splits one 16-bit value into the two address bytes, with the high byte as the target.
        /// For example, 0x6AF1 gives Data[1]=0x6A and Data[2]=0xF1.
        /// </summary>
        public void setAddress(ref IPassThruMsg txmsg, uint address) {
            txmsg.Data[1] = (byte)((address >> 8) & 0xff);
            txmsg.Data[2] = (byte)(address & 0xff);
            txmsg.DataSize = 3;
        }

        /// <summary>
        /// Decodes the format byte: the top two bits are the header mode and the low six bits the
        /// data length. A length of 0 means a fourth header byte carries the length, so data starts
        /// at index 4 instead of 3. For example, 0x80 0x10 0xF1 0x45 gives length 69 and data start
        /// 4, while 0x83 gives length 3 and data start 3.
        /// </summary>
        static private void getHeaderData(IPassThruMsg rxmsg, out int headerMode, out int dataLength, out int dataStart, out int destination, out int source) {
            headerMode = (rxmsg.Data[0] >> 6) & 0xff;
            dataLength = rxmsg.Data[0] & 0x3f;
            dataStart = 3;
            if (dataLength == 0) {
                dataLength = rxmsg.Data[3] & 0xff;
                dataStart = 4;
            }
            destination = rxmsg.Data[1];
            source = rxmsg.Data[2];
        }

        /// <summary>
        /// Appends at the current DataSize and advances it, so it must run after the header is set
        /// up. It returns the bytes as lower-case hex, each followed by a space.
        /// </summary>
        static private string addPayload(byte[] payload, ref IPassThruMsg txmsg) {
            string str = string.Empty;
            for (int i = 0; i < payload.Length; i++) {
                txmsg.Data[txmsg.DataSize++] = payload[i];
                str += string.Format("{0:x2} ", payload[i]);
            }
            return str;
        }

        private PassThruConstants.resultCode sendMessage(int txFlags, IPassThruMsg txmsg) {
            txmsg.TxFlags = txFlags;
            // The checksum comes last because it covers every byte before it, header included.
            addChecksum(ref txmsg);
            return messageHandler.sendMessage(txmsg);
        }

        private void addChecksum(ref IPassThruMsg txmsg) {
            if (checksum) {
                // Only the low byte of the computed checksum is appended after the current bytes,
                // and DataSize grows by one.
                int cs = Utils.getChecksum(txmsg.Data, 0, txmsg.DataSize);
                txmsg.Data[txmsg.DataSize++] = (byte)(cs & 0xff);
            }
        }

        /// <summary>
        /// Mode 2 gives 0x80 and mode 3 gives 0xC0 in the top bits. A 5-byte physical payload gives
        /// 0x85 with data from index 3. A 70-byte payload gives 0x80 with 0x46 in byte 3 and data
        /// from index 4. Sizes above 255 keep only their low byte.
        /// </summary>
        private void setISO14230Header(ref IPassThruMsg txmsg, uint size, bool functionalTargetAddressing) {
            int headerMode = functionalTargetAddressing ? 0x03 : 0x02;
            txmsg.Data[0] = (byte)((headerMode << 6) & 0xc0);
            if ((size >= 0x40) || forceLongHeader) {
                txmsg.Data[3] = (byte)(size & 0xff);
                txmsg.DataSize = 4;
            } else {
                txmsg.Data[0] |= (byte)(size & 0x3f);
                txmsg.DataSize = 3;
            }
        }
    }
}
