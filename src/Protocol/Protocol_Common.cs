/*
 * Shared base for protocol handlers. It holds the protocol, source address and collaborators set
 * once in the constructor, plus a list of mode parsers that callers add and remove. Subclasses
 * implement getPayload, usually with extractPayload and their own header length, and pass received
 * messages to dispatchMessage. dispatchMessage hands the payload to every registered parser in the
 * order they were added.
 */
using System.Collections.Generic;
using SharedObjects.Protocol;
using SharedObjects;
using SharedObjects.Api;
using DeviceApi;
using SharedObjects.Misc;
using System.Windows.Forms;
using SharedObjects.GUI;
using SharedObjects.Protocol.OBD;

namespace Protocol
{
    public abstract class Protocol_Common
    {
        public SharedObjects.Protocol.Protocols protocol { get; private set; }
        public uint srcAddr { get; private set; }
        protected ILogging iLogging { get; private set; }
        protected MessageHandler messageHandler { get; private set; }
        protected bool checksum { get; private set; }
        protected IEnableButtons iEnableButtons { get; private set; }

        private IList<IModeParser> modeParsers = new List<IModeParser>();

        protected Protocol_Common(ILogging iLogging, Protocols protocol,
                                  MessageHandler messageHandler, uint srcAddr, bool checksum,
                                  IEnableButtons iEnableButtons)
        {
            this.iLogging = iLogging;
            this.protocol = protocol;
            this.messageHandler = messageHandler;
            this.srcAddr = srcAddr;
            this.checksum = checksum;
            this.iEnableButtons = iEnableButtons;
        }

        public void addModeParser(IModeParser modeParser)
        {
            modeParsers.Add(modeParser);
        }

        public void removeModeParser(IModeParser modeParser)
        {
            modeParsers.Remove(modeParser);
        }

        public abstract byte[] getPayload(IPassThruMsg msg);

        /// <summary>
        /// Copies the bytes from dataStart up to DataSize. For example, DataSize 7 and dataStart 4
        /// give Data[4..6], three bytes. A message shorter than dataStart gives an empty array
        /// instead of an exception.
        /// </summary>
        protected static byte[] extractPayload(IPassThruMsg msg, int dataStart)
        {
            int payloadSize = msg.DataSize - dataStart;
            byte[] payload;

            if (payloadSize < 0)
            {
                payload = new byte[0];
            }
            else
            {
                payload = new byte[payloadSize];
                for (int i = 0; i < payloadSize; i++)
                {
                    payload[i] = msg.Data[i + dataStart];
                }
            }
            return payload;
        }

        /// <summary>
        /// Null or empty payloads are dropped silently. With no parsers registered, the message is
        /// logged at level 4 and dropped. Messages whose RxStatus has bit 0 set are not forwarded
        /// to any parser.
        /// </summary>
        protected void dispatchMessage(IPassThruMsg rxmsg, byte[] payload, uint srcAddress, uint detectedProtocol)
        {
            if (payload != null && payload.Length > 0)
            {
                if (modeParsers == null || modeParsers.Count == 0)
                {
                    iLogging.appendText("No parser initialized yet.\r\n", 4);
                    return;
                }
                if ((rxmsg.RxStatus & 1) == 0)
                {
                    foreach (IModeParser mp in modeParsers)
                    {
                        mp.receiveMessageData(payload, srcAddress, detectedProtocol);
                    }
                }
            }
        }
    }
}
