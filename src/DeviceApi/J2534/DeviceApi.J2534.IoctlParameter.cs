/*
 * Defines numeric IDs for configuration parameters and a separate set of value-type codes. The
 * class has no state and no methods, only constants. The parameter IDs run from 1 to 37, and both
 * 2 and 25 have no name.
 */
namespace DeviceApi.J2534
{
    using System.Runtime.CompilerServices;

    public static class IoctlParameter
    {
        public const int DATA_RATE        = 1;
        public const int LOOPBACK         = 3;
        public const int NODE_ADDRESS     = 4;
        public const int NETWORK_LINE     = 5;
        public const int P1_MIN           = 6;
        public const int P1_MAX           = 7;
        public const int P2_MIN           = 8;
        public const int P2_MAX           = 9;
        public const int P3_MIN           = 10;
        public const int P3_MAX           = 11;
        public const int P4_MIN           = 12;
        public const int P4_MAX           = 13;
        public const int W1               = 14;
        public const int W2               = 15;
        public const int W3               = 16;
        public const int W4               = 17;
        public const int W5               = 18;
        public const int TIDLE            = 19;
        public const int TINIL            = 20;
        public const int TWUP             = 21;
        public const int PARITY           = 22;
        public const int BIT_SAMPLE_POINT = 23;
        public const int SYNC_JUMP_WIDTH  = 24;
        public const int T1_MAX           = 26;
        public const int T2_MAX           = 27;
        public const int T4_MAX           = 28;
        public const int T5_MAX           = 29;
        public const int ISO15765_BS      = 30;
        public const int ISO15765_STMIN   = 31;
        public const int DATA_BITS        = 32;
        public const int FIVE_BAUD_MOD  = 33;
        public const int BS_TX          = 34;
        public const int STMIN_TX       = 35;
        public const int T3_MAX         = 36;
        public const int ISO15765_WFT_MAX = 37;
        /// <summary>
        /// The TYPE_ codes start again at 1, so they overlap the parameter IDs; for example,
        /// TYPE_BINARY and DATA_RATE are both 1. A number can only be read correctly when it is
        /// known which set it comes from.
        /// </summary>
        public const int TYPE_BINARY    = 1;
        public const int TYPE_8BIT      = 2;
        public const int TYPE_16BIT     = 3;
        public const int TYPE_32BIT     = 4;
        public const int TYPE_BUS       = 5;
        public const int TYPE_PARITY    = 6;
    }
}
