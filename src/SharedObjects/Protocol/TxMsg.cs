/*
 * Carries the byte payload of one request and lets two requests compare by content. Equals and
 * GetHashCode both walk the payload byte by byte, so equal payloads give equal hashes. Static
 * arrays hold ready-made payloads whose first byte is the mode, matching the MODE_ constants.
 */
namespace SharedObjects.Protocol
{
    #region Tx Message Support Class

    public class TxMsg
    {
        #region Static

        /// <summary>
        /// Each array is one shared instance; the constructor stores whatever array it is handed,
        /// so a TxMsg built from one of these refers to the static array itself.
        /// </summary>
        public static readonly byte[] GET_SUPPORTED_PIDS = { 0x01, 0x00 };
        public static readonly byte[] GET_SUPPORTED_OBDMIDS = { 0x06, 0x00 };
        public static readonly byte[] GET_FREEZEFRAME_PIDS = { 0x02, 0x00, 0x00 };
        public static readonly byte[] GET_DTCS = { 0x03 };
        public static readonly byte[] GET_PENDING_DTCS = { 0x07 };
        public static readonly byte[] GET_PERMANENT_DTCS = { 0x0A };
        public static readonly byte[] CLEAR_DTCS = { 0x04 };
        public static readonly byte[] GET_INFO_PIDS = { 0x09, 0x00 };
        public static readonly byte[] GET_INFO_VIN_MSGS = { 0x09, 0x01 };
        public static readonly byte[] GET_INFO_VIN = { 0x09, 0x02 };
        public static readonly byte[] GET_INFO_CALIBRATION_ID = { 0x09, 0x04 };
        public static readonly byte[] GET_INFO_CALIBRATION = { 0x09, 0x06 };
        public static readonly byte[] SSM_INIT = { 0xAA };

        public const byte MODE_CURRENT = 0x01;
        public const byte MODE_FREEZE_FRAME = 0x02;
        public const byte MODE_DTC_READ = 0x03;
        public const byte MODE_DTC_CLEAR = 0x04;
        public const byte MODE_OBD_MID = 0x06;
        public const byte MODE_PENDING_DTC_READ = 0x07;
        public const byte MODE_VEHICLE_INFO = 0x09;
        public const byte MODE_PERMANENT_DTC_READ = 0x0A;

        public const byte MODE_ISO14229_DTC_READ = 0x19;

        #endregion Static

        public byte[] payload { get; private set; }

        /// <summary>
        /// params lets callers write new TxMsg(0x01, 0x0C) or pass an existing array, which is kept
        /// without copying.
        /// </summary>
        public TxMsg(params byte[] payload)
        {
            this.payload = payload;
        }

        /// <summary>
        /// Per byte, shifts the running hash left 7 bits, ORs back its top bits and XORs in the
        /// byte value: {0x01, 0x00} gives 1 after the first byte and 128 after the second.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;

            for (int index = 0; index < this.payload.Length; index++)
            {
                hash = (hash << 7) | (hash >> (32 - 7));
                hash ^= this.payload[index].GetHashCode();
            }

            return hash;
        }

        public override bool Equals(object obj)
        {
            bool retVal = false;

            if (obj is TxMsg)
            {
                TxMsg txMsgObj = (TxMsg)obj;

                // A null payload on the other object, or a different length, returns false; the
                // loop stops at the first differing byte.
                if (txMsgObj.payload != null)
                {
                    retVal = (txMsgObj.payload.Length == this.payload.Length);

                    for (int index = 0; (retVal == true) && (index < this.payload.Length); index++)
                    {
                        retVal = (txMsgObj.payload[index] == this.payload[index]);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Formats message as collection of bytes, eg "0x01, 0x02, 0x03".
        /// </summary>
        public override string ToString()
        {
            string retVal = string.Empty;

            // The separator is added only once text exists, so the first byte has none and an
            // empty payload yields an empty string.
            foreach (var element in payload)
            {
                if (string.IsNullOrEmpty(retVal) == false)
                {
                    retVal += ", ";
                }

                retVal += "0x" + element.ToString("x2");
            }

            return retVal;
        }
    }

    #endregion Tx Message Support Class
}
