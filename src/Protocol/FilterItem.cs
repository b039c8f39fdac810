/*
 * Holds the settings of one message filter, fixed at construction and exposed through read-only
 * properties to IFilterItem users.
 */
using System;
using SharedObjects.Protocol;

namespace Protocol {
    public class FilterItem : IFilterItem {

        public int filterId { get; private set; }
        public uint filterType { get; private set; }

        public int datasize { get; private set; }

        public uint mask { get; private set; }

        public uint pattern { get; private set; }

        public uint flow { get; private set; }

        public uint txFlags { get; private set; }

        public Protocols protocol { get; private set; }

        public FilterItem(int msgId, uint filterType, int datasize, uint mask, uint pattern, uint flow, uint txFlags, Protocols protocol) {
            // The constructor's msgId is stored as filterId.
            this.filterId = msgId;
            this.filterType = filterType;
            this.datasize = datasize;
            this.protocol = protocol;
            this.mask = mask;
            this.pattern = pattern;
            this.flow = flow;
            this.txFlags = txFlags;
        }

        /// <summary>
        /// Returns an empty string, so the item appears blank wherever it is converted to text.
        /// </summary>
        public override String ToString() {
            return String.Empty;
        }
    }
}
