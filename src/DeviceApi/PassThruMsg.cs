/*
 * Holds one pass-through message as managed data and moves it to and from the native PASSTHRU_MSG
 * struct, through the pointer constructor and toStruct. getMaskedMsg builds an all-zero message
 * for a protocol. Equals and GetHashCode cover the same header fields and every Data byte, so two
 * messages match only when their whole buffers do. isSentData is set only at construction and
 * takes no part in equality or hashing.
 */
using SharedObjects.Protocol;
using SharedObjects.Api;
using SharedObjects.Misc;

namespace DeviceApi
{
    public class PassThruMsg : IPassThruMsg
    {
        #region Properties

        public int ProtocolID { get; set; }

        public int RxStatus { get; set; }

        public int TxFlags { get; set; }

        public int Timestamp { get; set; }

        public int DataSize { get; set; }

        public int ExtraDataIndex { get; set; }

        public byte[] Data { get; set; }

        public bool isSentData { get; private set; }

        #endregion

        #region Constructors

        public PassThruMsg(bool isSentData, int ProtocolID, int RxStatus, int TxFlags, int Timestamp, int DataSize, int ExtraDataIndex, byte[] Data)
        {
            this.isSentData = isSentData;
            this.ProtocolID = ProtocolID;
            this.RxStatus = RxStatus;
            this.TxFlags = TxFlags;
            this.Timestamp = Timestamp;
            this.DataSize = DataSize;
            this.ExtraDataIndex = ExtraDataIndex;
            this.Data = Data;
        }

        /// <summary>
        /// Copies a native message; like getMaskedMsg, Data is the whole buffer and DataSize tells
        /// how much of it is used.
        /// </summary>
        public unsafe PassThruMsg(PASSTHRU_MSG* pMsg)
        {
            this.isSentData = false;
            this.ProtocolID = pMsg->ProtocolID;
            this.RxStatus = pMsg->RxStatus;
            this.TxFlags = pMsg->TxFlags;
            this.Timestamp = pMsg->Timestamp;
            this.DataSize = pMsg->DataSize;
            this.ExtraDataIndex = pMsg->ExtraDataIndex;
            this.Data = new byte[PassThruConstants.MAX_DATA_SIZE];
            // All MAX_DATA_SIZE bytes are copied, not only the first DataSize, so leftover bytes
            // in the native buffer are carried into Data and then count in Equals and GetHashCode.
            for (int i = 0; i < PassThruConstants.MAX_DATA_SIZE; i++)
                this.Data[i] = pMsg->Data[i];
        }

        #endregion

        /// <summary>
        /// Copies the header fields, then at most MAX_DATA_SIZE bytes of Data; with a 4-byte Data
        /// only the first four native bytes are written and the rest keep what was there. A null
        /// Data throws when its Length is read.
        /// </summary>
        public unsafe void toStruct(PASSTHRU_MSG* pMsg)
        {
            pMsg->ProtocolID = ProtocolID;
            pMsg->RxStatus = RxStatus;
            pMsg->TxFlags = TxFlags;
            pMsg->Timestamp = Timestamp;
            pMsg->DataSize = DataSize;
            pMsg->ExtraDataIndex = ExtraDataIndex;
            for (int i = 0; i < Data.Length && i < PassThruConstants.MAX_DATA_SIZE; i++)
                pMsg->Data[i] = Data[i];
        }

        public static IPassThruMsg getMaskedMsg(Protocols protocol)
        {
            return getMaskedMsg(protocol.id);
        }

        public static IPassThruMsg getMaskedMsg(int protocolid)
        {
            // A fresh byte array is already all zeros, so the message has DataSize 0 and a zero
            // value in the four bytes that parseMask reads.
            IPassThruMsg maskMsg = new PassThruMsg(false, protocolid, 0, 0, 0, 0, 0, new byte[PassThruConstants.MAX_DATA_SIZE]);
            maskMsg.Data[0] = 0;
            maskMsg.Data[1] = 0;
            maskMsg.Data[2] = 0;
            maskMsg.Data[3] = 0;
            return maskMsg;
        }

        public override int GetHashCode()
        {
            // Header fields go into Utils.reHash first and then each Data byte in order, so the
            // hash reflects the same values Equals compares.
            int hash = 0;
            Utils.reHash(ref hash, ProtocolID.GetHashCode());
            Utils.reHash(ref hash, RxStatus.GetHashCode());
            Utils.reHash(ref hash, TxFlags.GetHashCode());
            Utils.reHash(ref hash, Timestamp.GetHashCode());
            Utils.reHash(ref hash, DataSize.GetHashCode());
            Utils.reHash(ref hash, ExtraDataIndex.GetHashCode());
            for (int i = 0; i < Data.Length; i++)
            {
                Utils.reHash(ref hash, Data[i].GetHashCode());
            }
            return hash;
        }

        public override bool Equals(object obj)
        {
            if (obj is PassThruMsg)
            {
                PassThruMsg other = (PassThruMsg)obj;
                if (this.ProtocolID == other.ProtocolID
                        && this.RxStatus == other.RxStatus
                        && this.TxFlags == other.TxFlags
                        && this.Timestamp == other.Timestamp
                        && this.DataSize == other.DataSize
                        && this.ExtraDataIndex == other.ExtraDataIndex
                        )
                {

                    // Walks this message's whole Data array rather than stopping at DataSize, so
                    // bytes past the used length must match too.
                    for (int i = 0; i < Data.Length; i++)
                    {
                        if (this.Data[i] != other.Data[i])
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
