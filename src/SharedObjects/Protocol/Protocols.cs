/*
 * Holds a fixed registry of vehicle bus protocols, each with an integer id, a display name, the
 * interface families that carry it, optional addressing data, async and detection flags, and a
 * timeout. The static protocols table is built once when the type initializes, and the two lookups
 * scan it linearly. Static initializers run in textual order, so the address arrays must stay
 * above protocols; moved below it, they would still be null at construction and those entries
 * would end up with empty address lists.
 */
using System.Collections.Generic;

namespace SharedObjects.Protocol
{
    public class Protocols
    {
        // "Special" protocols
        public const int SERIAL_SIMPLE = -3;
        public const int SERIAL_AT_ELM = -2;
        public const int SERIAL_AT_LORBETOR = -1;

        // PCM Protocols
        public const int J1850VPW = 1;
        public const int J1850PWM = 2;
        public const int ISO9141 = 3;
        public const int ISO14230 = 4;
        public const int CAN = 5;
        public const int ISO15765 = 6;
        public const int SCI_A_ENGINE = 7;
        public const int SCI_A_TRANS = 8;
        public const int SCI_B_ENGINE = 9;
        public const int SCI_B_TRANS = 10;

        // MCS Protocols
        public const int SERIAL = -1;
        public const int VPW_PWM = 1;
        public const int KL_LINE = 2;
        public const int CANBUS = 3;

        public static readonly uint[] genericAddressList = { 0x10, 0x11, 0x17, 0x18, 0x1a, 0x1f };
        /// <summary>
        /// The first entry is 11-bit and has a single source address of 0. The 29-bit entry sets
        /// connFlags to 0x100 and lists sixteen source addresses from 0xF0 to 0xFF, with 0xF1
        /// first. Addresses are kept as hex strings, not numbers.
        /// </summary>
        public static readonly AddressData[] addrISO15765 = {
            new AddressData(11, "0x07df Broadcast", "0x07e0", "0x07e8", 0, new uint[] { 0 }),
            new AddressData(29, "0x18db3300 Broadcast", "0x18da0000", "0x18da0000", 0x00000100, new uint[] { 0xF1, 0xF2, 0xF0, 0xF3, 0xF4, 0xF5, 0xF6, 0xF7, 0xF8, 0xF9, 0xFA, 0xFB, 0xFC, 0xFD, 0xFE, 0xFF })
        };
        public static readonly AddressData[] addrISO9141 = { new AddressData(8, "0x6a Broadcast", "0x6a", "0xf1", 0, new uint[] { 0 }) };
        public static readonly AddressData[] addrISO14230 = { new AddressData(8, "0x33 Broadcast", "0x33", "0xf1", 0, new uint[] { 0 }) };
        /// <summary>
        /// The raw -2 and -1 are SERIAL_AT_ELM and SERIAL_AT_LORBETOR; order matters because detection
        /// tries entries first to last, with CAN only after the serial modes.
        /// </summary>
        public static readonly int[] protocolScanOrder = { ISO15765, ISO14230, ISO9141, J1850PWM, J1850VPW, -2, -1, CAN };
        /// <summary>
        /// Each id appears once here, so getProtocolById always finds the one matching entry. The
        /// SCI protocols belong to two families each (2 and 3).
        /// </summary>
        public static readonly Protocols[] protocols = {
            new Protocols(SERIAL_SIMPLE, "SERIAL_SIMPLE", new int[] { SERIAL }, null, false, false, 1000),
            new Protocols(SERIAL_AT_ELM, "SERIAL_AT_ELM", new int[] { SERIAL }, null, false, false, 1000),
            new Protocols(SERIAL_AT_LORBETOR, "SERIAL_AT_LORBETOR", new int[] { SERIAL }, null, false, false, 1000),
            new Protocols(J1850VPW, "J1850VPW", new int[] { 1 }, null, false, true, 1000),
            new Protocols(J1850PWM, "J1850PWM", new int[] { 1 }, null, false, true, 1000),
            new Protocols(ISO9141, "ISO9141", new int[] { 2 }, addrISO9141, false, true, 4000),
            new Protocols(ISO14230, "ISO14230 (KWP2000)", new int[] { 2 }, addrISO14230, false, true, 4000),
            new Protocols(CAN, "CAN", new int[] { 3 }, null, true, true, 100),
            new Protocols(ISO15765, "ISO15765", new int[] {3}, addrISO15765, true, true, 100),
            new Protocols(SCI_A_ENGINE, "SCI_A_ENGINE", new int[] { 2,3 }, null, false, false,1000),
            new Protocols(SCI_A_TRANS, "SCI_A_TRANS", new int[] { 2,3 }, null, false, false,1000),
            new Protocols(SCI_B_ENGINE, "SCI_B_ENGINE", new int[] { 2,3 }, null, false, false,1000),
            new Protocols(SCI_B_TRANS, "SCI_B_TRANS", new int[] { 2, 3 }, null, false, false, 1000)
        };

        /// <summary>
        /// The public properties hand out these lists themselves, not copies, so an Add by a caller
        /// changes the shared static entry for every user.
        /// </summary>
        private List<AddressData> addrDataList = new List<AddressData>();
        private List<int> familyList = new List<int>();

        public int id { get; private set; }
        public string name { get; private set; }
        public bool isAsync { get; private set; }
        public bool canDetect { get; private set; }
        public IList<AddressData> addressDataList
        {
            get
            {
                return this.addrDataList;
            }
        }
        public IList<int> families
        {
            get
            {
                return this.familyList;
            }
        }
        public int timeout { get; private set; }

        /// <summary>
        /// Only the static table can create instances. The families array must not be null, because
        /// foreach would throw. A null addrData simply leaves addressDataList empty, as it is for
        /// the serial, J1850, CAN and SCI entries.
        /// </summary>
        private Protocols(int id, string name, int[] families, AddressData[] addrData, bool isAsync, bool canDetect, int timeout)
        {
            this.id = id;
            this.name = name;
            this.isAsync = isAsync;
            this.canDetect = canDetect;
            this.timeout = timeout;
            foreach (int family in families)
            {
                this.families.Add(family);
            }
            if (addrData != null)
            {
                foreach (AddressData data in addrData)
                {
                    addrDataList.Add(data);
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose id matches, or null when none does. For example, 6 yields
        /// the ISO15765 entry, while 0 yields null.
        /// </summary>
        public static Protocols getProtocolById(int id)
        {
            Protocols result = null;
            foreach (Protocols p in Protocols.protocols)
            {
                if (p.id == id)
                {
                    result = p;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the full display name exactly and case-sensitively. For example, "ISO14230"
        /// returns null because the stored name is "ISO14230 (KWP2000)".
        /// </summary>
        public static Protocols getProtocolByName(string name)
        {
            Protocols result = null;
            foreach (Protocols p in Protocols.protocols)
            {
                if (p.name == name)
                {
                    result = p;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// One addressing scheme for a protocol: the identifier width in bits, broadcast and base
        /// addresses as strings, connection flags, and candidate source addresses.
        /// </summary>
        public class AddressData
        {
            public int bits { get; private set; }
            public string broadcastAddress { get; private set; }
            public string baseDestinationAddress { get; private set; }
            public string baseSourceAddress { get; private set; }
            public uint connFlags { get; private set; }
            public uint[] srcAddr { get; private set; }

            /// <summary>
            /// Keeps the srcAddr array reference as given, so changing that array afterwards also
            /// changes this entry.
            /// </summary>
            internal AddressData(int bits, string broadcastAddress, string baseDestinationAddress, string baseSourceAddress, uint connFlags, uint[] srcAddr)
            {
                this.bits = bits;
                this.broadcastAddress = broadcastAddress;
                this.baseDestinationAddress = baseDestinationAddress;
                this.baseSourceAddress = baseSourceAddress;
                this.connFlags = connFlags;
                this.srcAddr = srcAddr;
            }
        }
    }
}
