/*
 * Frames ISO 15765 messages for the pass-thru message handler and unpacks received ones.
 * sendMessage writes a four-byte address header and appends the payload, plus a checksum byte when
 * checksum is set. It then sends with the given transmit flags and logs failures. receiveMessage
 * rebuilds a 32-bit address from the first four received bytes and dispatches the rest as payload.
 * The constructor registers the instance as the handler's protocol callback, and the 29-bit flag
 * set there decides how the header's last byte is filled.
 */
using SharedObjects.Api;
using SharedObjects.Misc;
using DeviceApi;

namespace Protocol {
    public class Protocol_ISO15765 : Protocol_Common, SharedObjects.Protocol.IProtocolHandler, SharedObjects.Protocol.IMsgCallback {
        private readonly string[] possibleAddressbits = { "11", "29" };

        private bool is29bitFlag;

        public Protocol_ISO15765(SharedObjects.ILogging iLogging, SharedObjects.Protocol.Protocols protocol, MessageHandler messageHandler, uint srcAddr, bool checksum,
            bool is29bit, SharedObjects.GUI.IEnableButtons iEnableButtons)
            : base(iLogging, protocol, messageHandler, srcAddr, checksum, iEnableButtons) {
            this.is29bitFlag = is29bit;
            this.messageHandler.setProtocolCallback(this);
        }

        public bool is29bit() {
            return is29bitFlag;
        }

        public string[] addressBitAlternatives() {
            return possibleAddressbits;
        }

        public void init(int txFlags) {
            iEnableButtons.enableButtons();
        }

        public void start() { }

        public void stopProtocol() { }

        public void receiveMessage(IPassThruMsg rxmsg) {
            // Messages under four bytes are logged. Messages of exactly four bytes, a header with
            // no payload, are dropped without logging.
            if (rxmsg.DataSize >= 4) {
                if (rxmsg.DataSize >= 5) {
                    byte[] payload = Protocol_Common.extractPayload(rxmsg, 4);
                    uint destinationAddress = 0;
                    for (int i = 0; i < 4; i++) {
                        // Reads the address big-endian: bytes 12 34 56 78 give 0x12345678.
                        destinationAddress = (destinationAddress << 8) | rxmsg.Data[i];
                    }
                    // The source address is passed as 0.
                    dispatchMessage(rxmsg, payload, destinationAddress, 0u);
                }
            } else {
                iLogging.appendText("Message too short! rxmsg.Datasize=" + rxmsg.DataSize + "\r\n");
            }
        }

        public override byte[] getPayload(IPassThruMsg msg) {
            byte[] payload = Protocol_Common.extractPayload(msg, 4);
            return payload;
        }

        public void setHeader(ref  SharedObjects.Api.IPassThruMsg txmsg, uint size, bool functionalTargetAddressing) {
        }

        public void setAddress(ref SharedObjects.Api.IPassThruMsg txmsg, uint sourceAddress, uint destinationAddress) {
            // In 29-bit mode the header's last byte is the source's low byte: destination
            // 0x12340000 with source 0x55 gives 12 34 00 55. Otherwise the full destination is
            // written, so 0x7df gives 00 00 07 df, and the source is ignored.
            if (is29bit()) {
                txmsg.Data[0] = (byte)((destinationAddress >> 24) & 0xff);
                txmsg.Data[1] = (byte)((destinationAddress >> 16) & 0xff);
                txmsg.Data[2] = (byte)((destinationAddress >> 8) & 0xff);
                txmsg.Data[3] = (byte)(sourceAddress & 0xff);
            } else {
                txmsg.Data[0] = (byte)((destinationAddress >> 24) & 0xff);
                txmsg.Data[1] = (byte)((destinationAddress >> 16) & 0xff);
                txmsg.Data[2] = (byte)((destinationAddress >> 8) & 0xff);
                txmsg.Data[3] = (byte)(destinationAddress & 0xff);
            }
            // DataSize 4 marks where addPayload starts appending.
            txmsg.DataSize = 4;
        }

        public void setAddress(ref SharedObjects.Api.IPassThruMsg txmsg, uint address) {
            txmsg.Data[0] = (byte)((address >> 24) & 0xff);
            txmsg.Data[1] = (byte)((address >> 16) & 0xff);
            txmsg.Data[2] = (byte)((address >> 8) & 0xff);
            txmsg.Data[3] = (byte)(address & 0xff);
            txmsg.DataSize = 4;
        }

        public void sendProbeMessage(uint srcAddr, int txFlags, byte[] payload) {
            if (is29bitFlag) {
                // Uses fixed destinations. The 11-bit probe passes source 0, which the 11-bit
                // header ignores.
                sendMessage(srcAddr, 0x18db3300, txFlags, payload);
            } else {
                sendMessage(0x00, 0x7df, txFlags, payload);
            }
        }

        public string sendMessage(uint sourceAddress, uint destinationAddress, int txFlags, byte[] payload) {
            IPassThruMsg txmsg = PassThruMsg.getMaskedMsg(protocol);
            setAddress(ref txmsg, sourceAddress, destinationAddress);
            string loggingMessage = addPayload(payload, ref txmsg);
            // Runs after the payload, so the checksum covers both header and payload.
            addChecksum(ref txmsg);
            SharedObjects.Api.PassThruConstants.resultCode result = sendMessage(txFlags, txmsg);
            string errMsg = string.Empty;
            // The error text is always returned, but it is logged only when errTestConnection
            // returns false.
            if (!this.messageHandler.errTestConnection(result, out errMsg)) {
                iLogging.dispMsg("Err", txmsg, string.Format("0x{0:x8}", destinationAddress), loggingMessage + ", " + errMsg);
            }
            return errMsg;
        }

        private static string addPayload(byte[] payload, ref SharedObjects.Api.IPassThruMsg txmsg) {
            string rtn = string.Empty;
            // Builds hex text for logging, so bytes 01 0c give "01 0c ". DataSize advances by one
            // for each byte.
            for (int i = 0; i < payload.Length; i++) {
                txmsg.Data[txmsg.DataSize++] = payload[i];
                rtn += string.Format("{0:x2} ", payload[i]);
            }
            return rtn;
        }

        private SharedObjects.Api.PassThruConstants.resultCode sendMessage(int txFlags, SharedObjects.Api.IPassThruMsg txmsg) {
            txmsg.TxFlags = txFlags;
            return messageHandler.sendMessage(txmsg);
        }

        private void addChecksum(ref SharedObjects.Api.IPassThruMsg txmsg) {
            if (checksum) {
                // Computes over Data from index 0 to DataSize and appends only the low byte,
                // growing DataSize by one.
                int csum = SharedObjects.Misc.Utils.getChecksum(txmsg.Data, 0, txmsg.DataSize);
                txmsg.Data[txmsg.DataSize++] = (byte)(csum & 0xff);
            }
        }
    }
}
