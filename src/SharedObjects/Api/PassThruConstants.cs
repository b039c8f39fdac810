/*
 * Holds the numeric values of the pass-thru interface: connect, transmit and receive flag bits,
 * filter types, result codes and the message buffer size. Each flag class pairs its constants with
 * a static table of value and name entries; its constructor is private, so those tables hold the
 * only instances. PassThruConstants itself can't be instantiated and serves only as a container
 * for these nested types.
 */
using System;

namespace SharedObjects.Api
{
	public sealed class PassThruConstants
	{
		private PassThruConstants()
		{}

		/// <summary>
		/// Connect flags are single bits combined with OR; CAN_29BIT_ID | CAN_ID_BOTH gives 256 +
		/// 2048 = 2304.
		/// </summary>
		public class connflags
		{
			public const int CAN_29BIT_ID = 256;
			/// <summary>
			/// Uses bit 512 as txflags.WAIT_P3_MIN_ONLY does, so the meaning depends on whether the
			/// value goes in as connect flags or as a message's TxFlags.
			/// </summary>
			public const int ISO9141_NO_CHECKSUM = 512;
			public const int CAN_ID_BOTH = 2048;
			public const int ISO9141_K_LINE_ONLY = 4096;
			public const int SNIFF_MODE = 268435456;
			public const int ISO9141_FORD_HEADER = 536870912;
			public const int ISO9141_NO_CHECKSUM_DT = 1073741824;

			public int flag { get; private set; }
			public String name { get; private set; }

			private connflags(int flag, String name)
			{
				this.flag = flag;
				this.name = name;
			}

			/// <summary>
			/// Lists each constant above once with its name, in declaration order; a new flag
			/// constant shows up in this table only if an entry is added here.
			/// </summary>
			public static readonly connflags[] flags = 
			{
				new connflags(CAN_29BIT_ID, "CAN_29BIT_ID"),
				new connflags(ISO9141_NO_CHECKSUM, "ISO9141_NO_CHECKSUM" ),
				new connflags(CAN_ID_BOTH, "CAN_ID_BOTH" ),
				new connflags(ISO9141_K_LINE_ONLY, "ISO9141_K_LINE_ONLY" ),
				new connflags(SNIFF_MODE, "SNIFF_MODE" ),
				new connflags(ISO9141_FORD_HEADER, "ISO9141_FORD_HEADER" ),
				new connflags(ISO9141_NO_CHECKSUM_DT, "ISO9141_NO_CHECKSUM_DT"),
			};
		}

		/// <summary>
		/// Transmit bits for a message's TxFlags, also combined with OR; CAN_29BIT_ID has the same
		/// value 256 as the connect flag of that name.
		/// </summary>
		public class txflags
		{
			public const int ISO15765_FRAME_PAD = 64;
			public const int ISO15765_ADDR_TYPE = 128;
			public const int CAN_29BIT_ID = 256;
			public const int WAIT_P3_MIN_ONLY = 512;
			public const int SCI_MODE = 4194304;
			public const int SCI_TX_VOLTAGE = 8388608;

			public int flag { get; private set; }
			public String name { get; private set; }

			private txflags(int flag, String name)
			{
				this.flag = flag;
				this.name = name;
			}

			public static readonly txflags[] flags = 
			{
				new txflags(ISO15765_FRAME_PAD, "ISO15765_FRAME_PAD"),
				new txflags(ISO15765_ADDR_TYPE, "ISO15765_ADDR_TYPE"),
				new txflags(CAN_29BIT_ID, "CAN_29BIT_ID"),
				new txflags(WAIT_P3_MIN_ONLY, "WAIT_P3_MIN_ONLY"),
				new txflags(SCI_MODE, "SCI_MODE"),
				new txflags(SCI_TX_VOLTAGE, "SCI_TX_VOLTAGE"),
			};
		}

		/// <summary>
		/// Receive bits as found in a message's RxStatus; test one with (RxStatus &amp; flag) != 0,
		/// so RxStatus 9 has TX_MSG_TYPE (1) and TX_DONE (8) set.
		/// </summary>
		public class rxflags
		{
			public const int TX_MSG_TYPE = 1;
			public const int START_OF_MESSAGE = 2;
			public const int RX_BREAK = 4;
			public const int TX_DONE = 8;
			public const int ISO15765_PADDING_ERROR = 16;
			public const int ISO15765_ADDR_TYPE = 128;

			public int flag { get; private set; }
			public String name { get; private set; }

			private rxflags(int flag, String name)
			{
				this.flag = flag;
				this.name = name;
			}

			public static readonly rxflags[] flags = 
			{
				new rxflags(TX_MSG_TYPE, "TX_MSG_TYPE"),
				new rxflags(START_OF_MESSAGE, "START_OF_MESSAGE"),
				new rxflags(RX_BREAK, "RX_BREAK"),
				new rxflags(TX_DONE, "TX_DONE"),
				new rxflags(ISO15765_PADDING_ERROR, "ISO15765_PADDING_ERROR"),
				new rxflags(ISO15765_ADDR_TYPE, "ISO15765_ADDR_TYPE"),
			};
		}

		/// <summary>
		/// Filter types are plain ids 1 to 3, not bits, so exactly one is given per filter and they
		/// don't combine.
		/// </summary>
		public class filters
		{
			public const int PASS_FILTER = 1;
			public const int BLOCK_FILTER = 2;
			public const int FLOW_CONTROL_FILTER = 3;

			public int id { get; private set; }
			public String name { get; private set; }

			private filters(int id, String name)
			{
				this.id = id;
				this.name = name;
			}

			public static readonly filters[] filterlist = 
			{
				new filters(PASS_FILTER, "PASS_FILTER"),
				new filters(BLOCK_FILTER, "BLOCK_FILTER"),
				new filters(FLOW_CONTROL_FILTER, "FLOW_CONTROL_FILTER"),
			};
		}

		/// <summary>
		/// Result of every pass-thru call; 0 means success under either name and the positive
		/// values name error kinds.
		/// </summary>
		public enum resultCode
		{
			ERR_SUCCESS = 0,
			STATUS_NOERROR = ERR_SUCCESS,
			ERR_NOT_SUPPORTED = 1,
			ERR_INVALID_CHANNEL_ID = 2,
			ERR_INVALID_PROTOCOL_ID = 3,
			ERR_NULL_PARAMETER = 4,
			ERR_INVALID_IOCTL_VALUE = 5,
			ERR_INVALID_FLAGS = 6,
			ERR_FAILED = 7,
			ERR_DEVICE_NOT_CONNECTED = 8,
			ERR_TIMEOUT = 9,
			ERR_INVALID_MSG = 10,
			ERR_INVALID_TIME_INTERVAL = 11,
			ERR_EXCEEDED_LIMIT = 12,
			ERR_INVALID_MSG_ID = 13,
			ERR_DEVICE_IN_USE = 14,
			ERR_INVALID_IOCTL_ID = 15,
			ERR_BUFFER_EMPTY = 16,
			ERR_BUFFER_FULL = 17,
			ERR_BUFFER_OVERFLOW = 18,
			ERR_PIN_INVALID = 19,
			ERR_CHANNEL_IN_USE = 20,
			ERR_MSG_PROTOCOL_ID = 21,
			ERR_INVALID_FILTER_ID = 22,
			ERR_NO_FLOW_CONTROL = 23,
			ERR_NOT_UNIQUE = 24,
			ERR_INVALID_BAUDRATE = 25,
			ERR_INVALID_DEVICE_ID = 26,
			/// <summary>
			/// Both negative codes lie outside the 0 to 26 range, so they can't collide with any
			/// code above.
			/// </summary>
			NO_CHANNEL = -767,
			READ_FAIL = -757
		}

		/// <summary>
		/// Sizes the fixed Data buffer in PASSTHRU_MSG, so changing it changes that struct's size
		/// and layout as native code sees it.
		/// </summary>
		public const int MAX_DATA_SIZE = 4128;
		public const String SUCCESS = "Success";
	}
}
