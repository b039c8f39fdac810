/*
 * Shapes J1850 messages for the pass-thru message handler. setAddress places a 16-bit address in
 * bytes 1 and 2. The private helpers append payload bytes and an optional one-byte checksum, then
 * hand the message to the handler with its transmit flags. getPayload drops the first four bytes
 * of a received message.
 */
using System;

namespace Protocol {
    public class Protocol_J1850 : Protocol_Common, SharedObjects.Protocol.IProtocolHandler, SharedObjects.Protocol.IMsgCallback {
        private readonly static string[] possibleAddressbits = { "8" };

        public Protocol_J1850(SharedObjects.ILogging iLogging, SharedObjects.Protocol.Protocols protocol, MessageHandler messageHandler, uint srcAddr, bool checksum,
            SharedObjects.GUI.IEnableButtons iEnableButtons)
            : base(iLogging, protocol, messageHandler, srcAddr, checksum, iEnableButtons) {
            throw new NotImplementedException("Protocol_J1850 is not implemented.");
        }

        /// <summary>
        /// Static, so it is called on the class rather than an instance, and offers only 8-bit
        /// addressing.
        /// </summary>
        public static string[] addressBitAlternatives() {
            return possibleAddressbits;
        }

        public bool is29bit() { return false; }
        public void init(int txFlags) { }

        public void start() { }

        public void stopProtocol() { }

        public void receiveMessage(SharedObjects.Api.IPassThruMsg rxmsg) { }

        public override byte[] getPayload(SharedObjects.Api.IPassThruMsg msg) {
            byte[] payload = Protocol_Common.extractPayload(msg, 4);
            return payload;
        }

        public void sendProbeMessage(uint srcAddr, int txFlags, byte[] payload) {
            // Probes using fixed source and destination addresses.
            sendMessage(0xF0, 0x33, txFlags, payload);
        }

        public string sendMessage(uint sourceAddress, uint destinationAddress, int txFlags, byte[] payload) {
            return string.Empty;
        }

        public void setAddress(ref SharedObjects.Api.IPassThruMsg txmsg, uint sourceAddress, uint destinationAddress) { }

        public void setAddress(ref SharedObjects.Api.IPassThruMsg txmsg, uint address) {
            // Writes the address big-endian into bytes 1 and 2 and sets DataSize to 3, leaving
            // byte 0 as it was: 0x1234 gives ?? 12 34.
            txmsg.Data[1] = (byte)((address >> 8) & 0xff);
            txmsg.Data[2] = (byte)(address & 0xff);
            txmsg.DataSize = 3;
        }

        public void setHeader(ref SharedObjects.Api.IPassThruMsg txmsg, uint size, bool functionalTargetAddressing) { }

        private static string addPayload(byte[] payload, ref SharedObjects.Api.IPassThruMsg txmsg) {
            string rtn = string.Empty;
            for (int i = 0; i < payload.Length; i++) {
                // Appends after the current DataSize and returns the bytes as hex text for
                // logging.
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
                // Appends the low byte of a checksum computed over bytes 0 to DataSize.
                int csum = SharedObjects.Misc.Utils.getChecksum(txmsg.Data, 0, txmsg.DataSize);
                txmsg.Data[txmsg.DataSize++] = (byte)(csum & 0xff);
            }
        }
    }
}
