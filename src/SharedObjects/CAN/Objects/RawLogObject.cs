/*
 * Holds one raw logged message (source address, mode, pid value, length and data bytes), stamped
 * with the local clock when it is built. GetObjectData writes five of the fields under string
 * keys, and the protected constructor reads the same keys back, so the two must keep matching
 * names and types.
 */
using System;
using System.Runtime.Serialization;

namespace SharedObjects.CAN.Objects
{
    [Serializable]
    public class RawLogObject
    {
        /// <summary>
        /// Local-time ticks in 100 ns units, set by the public constructor; it is not among the
        /// written keys, so an object rebuilt from SerializationInfo keeps 0.
        /// </summary>
        public long timestamp { get; private set; }
        public UInt32 sourceAddress { get; private set; }
        public Byte mode { get; private set; }
        public UInt32 pid_int { get; private set; }
        /// <summary>
        /// Stored as passed; nothing checks it against data.Length.
        /// </summary>
        public UInt32 dataLen { get; private set; }
        public Byte[] data { get; private set; }

        public void GetObjectData(SerializationInfo info, StreamingContext ctx)
        {
            if (info != null)
            {
                info.AddValue("sourceAddress", sourceAddress);
                info.AddValue("mode", mode);
                info.AddValue("pid_int", pid_int);
                info.AddValue("dataLen", dataLen);
                info.AddValue("data", data);
            }
        }

        public RawLogObject(uint sourceAddress, byte mode, UInt32 pid_int, uint dataLen, byte[] data)
        {
            this.timestamp = DateTime.Now.Ticks;
            this.sourceAddress = sourceAddress;
            this.mode = mode;
            this.pid_int = pid_int;
            this.dataLen = dataLen;
            this.data = data;
        }

        protected RawLogObject(SerializationInfo info, StreamingContext ctx)
        {
            if (info != null)
            {
                this.sourceAddress = (UInt32)info.GetValue("sourceAddress", typeof(UInt32));
                this.mode = (Byte)info.GetValue("mode", typeof(Byte));
                this.pid_int = (UInt32)info.GetValue("pid_int", typeof(UInt32));
                this.dataLen = (UInt32)info.GetValue("dataLen", typeof(UInt32));
                this.data = (byte[])info.GetValue("data", typeof(byte[]));
            }
        }
    }
}
