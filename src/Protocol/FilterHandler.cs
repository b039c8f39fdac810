/*
 * Installs, records and removes message filters on a pass-thru device connection for the logger.
 * The constructor calls setDefaultLoggerFilter at once, which picks filters from the protocol
 * handler's protocol id. ISO 9141 and ISO 14230 get one pass filter, ISO 15765 gets a bank of
 * eight flow-control filters built through setISO15765LoggerFilter, and the other listed protocols
 * get none. Filters set by setISO15765LoggerFilter and by the ISO 9141 default are kept in
 * filterList under the message id the device returned, so stopFilter and removeAllFilters can keep
 * the device and the list in step. Each failed start or stop result is logged and also shown to
 * the user in a modal error box.
 */
using System.Collections.Generic;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using System.Windows.Forms;
using DeviceApi;

namespace Protocol
{
    public class FilterHandler : IFilterHandler
    {
        /// <summary>
        /// Keyed by the message id the device returned for each started filter. Because the
        /// dictionary is sorted, filters lists them in ascending id order.
        /// </summary>
        private SortedDictionary<int, IFilterItem> filterList = new SortedDictionary<int, IFilterItem>();

        public ICollection<IFilterItem> filters
        {
            get
            {
                // Returns a new list on each call, so callers can change it without touching
                // filterList.
                return new List<IFilterItem>(filterList.Values);
            }
        }

        private ILogging iLogging;
        private IPassThruConnection passThruConnection;

        private IProtocolHandler protocolHandler;
        private XmlClass.vehicle.ecuData[] ecuArr;
        /// <summary>
        /// Copied onto the mask, pattern and flow messages of every ISO 15765 filter, and stored in
        /// each FilterItem.
        /// </summary>
        private uint txFlags;
        private ProtocolItemWrapper protocolItemWrapper;

        /// <summary>
        /// All fields are assigned before setDefaultLoggerFilter runs, because that call uses
        /// protocolHandler, passThruConnection, iLogging and protocolItemWrapper. With a null
        /// protocolHandler no default filter is set.
        /// </summary>
        public FilterHandler(ILogging iLogging,
            IPassThruConnection passThruConnection,
            IProtocolHandler protocolHandler,
            XmlClass.vehicle.ecuData[] ecuArr,
            uint txFlags, ProtocolItemWrapper protocolItemWrapper)
        {
            this.iLogging = iLogging;
            this.passThruConnection = passThruConnection;
            this.protocolHandler = protocolHandler;
            this.ecuArr = ecuArr;
            this.txFlags = txFlags;
            this.protocolItemWrapper = protocolItemWrapper;
            setDefaultLoggerFilter();
        }

        /// <summary>
        /// The protocol cases that only break leave the device without a default filter, and the
        /// logger gets no messages until a filter is added through setISO15765LoggerFilter or
        /// setRawLoggerFilter.
        /// </summary>
        public void setDefaultLoggerFilter()
        {
            if (protocolHandler != null)
            {
                if (protocolHandler.protocol != null)
                {
                    switch (protocolHandler.protocol.id)
                    {
                        case Protocols.J1850VPW:
                        case Protocols.J1850PWM:
                        case Protocols.CAN:
                        case Protocols.SCI_A_ENGINE:
                        case Protocols.SCI_A_TRANS:
                        case Protocols.SCI_B_ENGINE:
                        case Protocols.SCI_B_TRANS:
                            break;
                        case Protocols.ISO9141:
                        case Protocols.ISO14230:
                            setDefaultISO9141LoggerFilter();
                            break;
                        case Protocols.ISO15765:
                            setDefaultISO15765LoggerFilter();
                            break;
                        default:
                            // The id is written as two lowercase hex digits, for example "Unknown
                            // protocol: 0x0f".
                            iLogging.appendText("Unknown protocol: 0x" + protocolHandler.protocol.id.ToString("x2") + "\r\n");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the mask, pattern and flow messages from the three address values, gives them the
        /// same data size and the handler's txFlags, and starts one filter of filterType. It
        /// returns true only when the device accepted the filter and it was recorded.
        /// </summary>
        public bool setISO15765LoggerFilter(uint filterType, Protocols protocol,
            uint mask, uint pattern, uint flow, int datasize)
        {
            bool retval = false;
            IPassThruMsg maskMsg = PassThruMsg.getMaskedMsg(protocol);
            IPassThruMsg patternMsg = PassThruMsg.getMaskedMsg(protocol);
            IPassThruMsg flowMsg = PassThruMsg.getMaskedMsg(protocol);

            // The protocol handler writes each address into its message's data, so the address
            // layout is decided by the handler, not here.
            protocolHandler.setAddress(ref maskMsg, mask);
            protocolHandler.setAddress(ref patternMsg, pattern);
            protocolHandler.setAddress(ref flowMsg, flow);
            maskMsg.DataSize = datasize;
            patternMsg.DataSize = datasize;
            flowMsg.DataSize = datasize;

            maskMsg.TxFlags = (int)txFlags;
            patternMsg.TxFlags = (int)txFlags;
            flowMsg.TxFlags = (int)txFlags;

            int msgId;
            PassThruConstants.resultCode res =
                passThruConnection.Gl_PassThruStartMsgFilter(filterType,
                maskMsg, patternMsg, flowMsg, out msgId);
            string errtxt = string.Empty;
            // A false result from errTestConnection means the device call failed; errtxt then
            // carries the text shown in the log and the error box.
            if (!iLogging.errTestConnection(passThruConnection, res, out errtxt))
            {
                iLogging.appendText("StartMsgFilter res=" + res + ",  errtxt=" + errtxt + "\r\n");
                MessageBox.Show("StartMsgFilter Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                FilterItem f = new FilterItem(msgId, filterType, datasize, mask, pattern, flow, txFlags, protocol);
                // SortedDictionary.Add throws ArgumentException if the device ever hands back a
                // message id that is already in the list.
                filterList.Add(msgId, f);
                iLogging.appendText("Filter " + f.filterId + ", data: " + f.ToString() + " Activated.\r\n");
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Clears the transmit and receive buffers before the filters, then empties the local list.
        /// No result code is checked, so filterList is emptied even if a device call fails.
        /// </summary>
        public void removeAllFilters()
        {
            passThruConnection.IoctlClearTxBuffer();
            passThruConnection.IoctlClearRxBuffer();
            passThruConnection.IoctlClearMsgFilters();
            filterList.Clear();
        }

        /// <summary>
        /// Starts a CAN pass filter from 4-byte mask and pattern messages with no flow message. On
        /// success it only logs the id; the filter is not put in filterList, so filters does not
        /// show it.
        /// </summary>
        public void setRawLoggerFilter()
        {
            IPassThruMsg maskMsg = PassThruMsg.getMaskedMsg(Protocols.CAN);
            IPassThruMsg patternMsg = PassThruMsg.getMaskedMsg(Protocols.CAN);
            maskMsg.DataSize = 4;
            maskMsg.TxFlags = 0x40;
            patternMsg.DataSize = 4;
            patternMsg.TxFlags = 0x40;

            int msgId;
            PassThruConstants.resultCode res =
                passThruConnection.Gl_PassThruStartMsgFilter(PassThruConstants.filters.PASS_FILTER, maskMsg, patternMsg, null, out msgId);
            string errtxt = string.Empty;
            if (!iLogging.errTestConnection(passThruConnection, res, out errtxt))
            {
                iLogging.appendText("StartMsgFilter res=" + res + ",  errtxt=" + errtxt + "\r\n");
                MessageBox.Show("StartMsgFilter Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                iLogging.appendText("Filter msgId=" + msgId + " added.\r\n");
            }
        }

        /// <summary>
        /// The local entry is removed only after the device confirms the stop. A failed stop leaves
        /// the filter in filterList.
        /// </summary>
        public bool stopFilter(int msgId)
        {
            bool retval = false;
            PassThruConstants.resultCode res =
                passThruConnection.Gl_PassThruStopMsgFilter(msgId);
            string errtxt = string.Empty;
            if (!iLogging.errTestConnection(passThruConnection, res, out errtxt))
            {
                iLogging.appendText("StopMsgFilter res=" + res + ",  errtxt=" + errtxt + "\r\n");
                MessageBox.Show("StopMsgFilter Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Removing an id that is not in the list, such as one from setRawLoggerFilter,
                // simply returns false and does not throw.
                filterList.Remove(msgId);
                retval = true;
                iLogging.appendText("Filter " + msgId + " Removed.\r\n");
            }
            return retval;
        }

        /// <summary>
        /// The device filter uses one-byte mask and pattern messages with data byte 0x00 and no
        /// flow message. The mask, pattern, flow and size 2 below are only stored in the FilterItem
        /// for display and are not sent to the device.
        /// </summary>
        private void setDefaultISO9141LoggerFilter()
        {
            Protocols protocol = protocolHandler.protocol;
            IPassThruMsg maskMsg = PassThruMsg.getMaskedMsg(Protocols.ISO9141);
            IPassThruMsg patternMsg = PassThruMsg.getMaskedMsg(Protocols.ISO9141);
            maskMsg.Data[0] = 0x00;
            patternMsg.Data[0] = 0x00;
            maskMsg.DataSize = 1;
            patternMsg.DataSize = 1;

            uint mask = 0x14FE;
            uint pattern = 0x6A;
            uint flow = 0;

            int msgId;
            PassThruConstants.resultCode res =
                passThruConnection.Gl_PassThruStartMsgFilter(PassThruConstants.filters.PASS_FILTER, maskMsg, patternMsg, null, out msgId);
            string errtxt = string.Empty;
            if (!iLogging.errTestConnection(passThruConnection, res, out errtxt))
            {
                iLogging.appendText("StartMsgFilter res=" + res + ",  errtxt=" + errtxt + "\r\n");
                MessageBox.Show("StartMsgFilter Failed!\r\n" + errtxt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                FilterItem f = new FilterItem(msgId, PassThruConstants.filters.PASS_FILTER, 2,
                    mask, pattern, flow, txFlags, protocol);
                filterList.Add(msgId, f);
                iLogging.appendText("Filter " + f.filterId + ", data: " + f.ToString() + " Activated.\r\n");
            }
        }

        /// <summary>
        /// Adds one flow-control filter per ECU slot, eight in all, for either 29-bit or 11-bit
        /// addressing. It stops at the first failed filter, and filters already started stay active
        /// and recorded.
        /// </summary>
        private void setDefaultISO15765LoggerFilter()
        {
            iLogging.appendText("29-bit=" + protocolHandler.is29bit() + "\r\n");
            if (protocolHandler.is29bit())
            {
                uint sourceAddress = protocolHandler.srcAddr;
                uint baseDestinationAddress = Utils.hexParse(protocolItemWrapper.addressData.baseDestinationAddress);
                uint baseSourceAddress = Utils.hexParse(protocolItemWrapper.addressData.baseSourceAddress);

                // The pattern puts the tester address in bits 8–15 and the slot i in bits 0–7, and
                // the flow address puts them the other way round. For example, with srcAddr 0xF1
                // and i 0x10, the low 16 bits become pattern 0xF110 and flow 0x10F1. The results
                // are OR-ed onto the base addresses, so those bits must be zero in the bases.
                for (uint i = 0x10; i < 0x18; i++)
                {
                    uint destinationAddress = baseDestinationAddress;
                    uint sourceAddr = baseSourceAddress;
                    destinationAddress |= (i << 8) & 0xFF00;
                    destinationAddress |= sourceAddress & 0x00FF;
                    sourceAddr |= ((sourceAddress << 8) & 0xFF00);
                    sourceAddr |= (i & 0xFF);
                    if (!setISO15765LoggerFilter(PassThruConstants.filters.FLOW_CONTROL_FILTER, protocolHandler.protocol,
                        0xFFFFFFFF, sourceAddr, destinationAddress, 4))
                    {
                        return;
                    }
                }
            }
            else
            {
                // These are the ISO 15765-4 11-bit pairs. For i 0 the pattern is 0x7E8 and the
                // flow is 0x7E0, and for i 7 they are 0x7EF and 0x7E7, each with an all-ones mask
                // and 4-byte data.
                for (int i = 0; i < 8; i++)
                {
                    if (!setISO15765LoggerFilter(PassThruConstants.filters.FLOW_CONTROL_FILTER, protocolHandler.protocol,
                                0xFFFFFFFF, (uint)(0x7E8 + i), (uint)(0x7E0 + i), 4))
                    {
                        return;
                    }
                }
            }
        }
    }
}
