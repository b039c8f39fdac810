/*
 * Holds a fixed table of ioctl function descriptors. Each entry pairs a numeric function code with
 * its name, an input and an output type code, and a list of protocol IDs. The static constructor
 * builds every entry once, before any member of the class is used, and the entries never change
 * afterwards. Callers read entries from the public functions array and the properties of each
 * entry.
 */
namespace DeviceApi.J2534
{
    using System.Collections.Generic;

    public class IoctlFunction
    {
        public const int ADD_TO_FUNCT_MSG_LOOKUP_TABLE = 12;
        public const int CLEAR_FUNCT_MSG_LOOKUP_TABLE = 11;
        public const int CLEAR_MSG_FILTERS = 10;
        public const int CLEAR_PERIODIC_MSGS = 9;
        public const int CLEAR_RX_BUFFER = 8;
        public const int CLEAR_TX_BUFFER = 7;
        public const int DELETE_FROM_FUNCT_MSG_LOOKUP_TABLE = 13;
        public const int FAST_INIT = 5;
        public const int FIVE_BAUD_INIT = 4;
        public const int GET_CONFIG = 1;
        /// <summary>
        /// Filled in the static constructor, where array positions do not equal function codes:
        /// code 6 has no entry, so index 5 holds code 7 and index 12 holds code 14.
        /// </summary>
        public static readonly IoctlFunction[] functions;
        public const int PTR_TYPE_NULL = 0;
        public const int PTR_TYPE_PASSTHRU_MSG = 3;
        public const int PTR_TYPE_SBYTE_ARRAY = 2;
        public const int PTR_TYPE_SCONFIG_LIST = 1;
        public const int PTR_TYPE_ULONG_PTR = 4;
        public const int READ_PROG_VOLTAGE = 14;
        public const int READ_VBATT = 3;
        public const int SET_CONFIG = 2;

        /// <summary>
        /// The protocol array is copied into a new list, so entries built from the same array do
        /// not share a list.
        /// </summary>
        private IoctlFunction(string name, int function, int invalue, int outvalue, int[] protocols)
        {
            this.name = name;
            this.function = function;
            this.invalue = invalue;
            this.outvalue = outvalue;
            this.protos = new List<int>(protocols);

        }

        /// <summary>
        /// Used by entries with no protocol list; their protocols property returns an empty list.
        /// </summary>
        private IoctlFunction(string name, int function, int invalue, int outvalue)
        {
            this.name = name;
            this.function = function;
            this.invalue = invalue;
            this.outvalue = outvalue;
            this.protos = new List<int>();
        }

        static IoctlFunction()
        {
            // FIVE_BAUD_INIT and FAST_INIT share this array, and the three lookup-table functions
            // share functMsgProtocols.
            int[] protocols = new int[] { 3, 4 };
            int[] functMsgProtocols = new int[] { 2 };
            // The length comes from the constant with value 13, giving slots 0 to 12.
            functions = new IoctlFunction[DELETE_FROM_FUNCT_MSG_LOOKUP_TABLE];
            // The third and fourth arguments take values from 0 to 4, the same range as the
            // PTR_TYPE_ constants; for example, READ_VBATT has input 0 and output 4.
            functions[0] = new IoctlFunction("GET_CONFIG", 1, 1, 0);
            functions[1] = new IoctlFunction("SET_CONFIG", 2, 1, 0);
            functions[2] = new IoctlFunction("READ_VBATT", 3, 0, 4);
            functions[3] = new IoctlFunction("FIVE_BAUD_INIT", 4, 2, 2, protocols);
            functions[4] = new IoctlFunction("FAST_INIT", 5, 3, 3, protocols);
            functions[5] = new IoctlFunction("CLEAR_TX_BUFFER", 7, 0, 0);
            functions[6] = new IoctlFunction("CLEAR_RX_BUFFER", 8, 0, 0);
            functions[7] = new IoctlFunction("CLEAR_PERIODIC_MSGS", 9, 0, 0);
            functions[8] = new IoctlFunction("CLEAR_MSG_FILTERS", 10, 0, 0);
            functions[9] = new IoctlFunction("CLEAR_FUNCT_MSG_LOOKUP_TABLE", 11, 0, 0, functMsgProtocols);
            functions[10] = new IoctlFunction("ADD_TO_FUNCT_MSG_LOOKUP_TABLE", 12, 2, 0, functMsgProtocols);
            functions[11] = new IoctlFunction("DELETE_FROM_FUNCT_MSG_LOOKUP_TABLE", 13, 2, 0, functMsgProtocols);
            // The index constant has the value 12, so this fills the last slot.
            functions[ADD_TO_FUNCT_MSG_LOOKUP_TABLE] = new IoctlFunction("READ_PROG_VOLTAGE", 14, 0, 4);
        }

        public string name { get; private set; }
        public int function { get; private set; }
        public int invalue { get; private set; }
        public int outvalue { get; private set; }
        private List<int> protos = new List<int>();
        /// <summary>
        /// Each read returns a new copy, so changes a caller makes to the result do not reach the
        /// entry's own list.
        /// </summary>
        public IList<int> protocols { get { return new List<int>(protos); } }
    }
}
