/*
 * Pairs an outgoing request with the bytes that come back for it. The constructor records target
 * address, mode, pid entry and TxMsg, stamps the creation time, and derives a refresh divisor from
 * the pid entry. Received bytes are appended through rxData, and part and txTimestamp are left for
 * callers to set. Equals and GetHashCode look only at address, mode, pid number and message bytes,
 * so two objects for the same request match whatever has been received or whenever they were made.
 */
using System;
using System.Collections.Generic;
using SharedObjects.Protocol;
using static SharedObjects.Misc.XmlClass.pidgroup;

namespace SharedObjects.Misc.Objects
{
    /// <summary>
    /// A request and response object, created when you send a command to the car, and populated when a response or bus error is received.
    /// Has nothing to do with CAN RTR at all.
    /// </summary>
    public class RequestData : IRequestData
    {
        /// <summary>
        /// Null means no address; ToString then leaves it out, and Equals treats two nulls as
        /// equal.
        /// </summary>
        public uint? destinationAddress { get; private set; }

        public byte actualMode { get; private set; }

        public long timestamp { get; set; }

        public TxMsg message { get; private set; }
        /// <summary>
        /// Returns the backing list itself, so callers append received bytes straight into this
        /// object.
        /// </summary>
        public IList<byte> rxData { get { return rxDataList; } }

        public pidlist pid { get; private set; }

        public int part { get; set; }

        public int divisor { get; private set; }

        public long txTimestamp { get; set; }

        private IList<byte> rxDataList = new List<byte>();

        public RequestData(uint? destinationAddress, byte actualMode, pidlist pid, TxMsg message)
        {
            this.destinationAddress = destinationAddress;
            this.actualMode = actualMode;
            this.pid = pid;
            this.message = message;
            // Milliseconds, unlike the tick count RawLogObject keeps.
            this.timestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            this.part = 0;

            if (this.pid != null)
            {
                // Refresh is read as text around a colon, and only the part after the first colon
                // is kept: "1:5" gives divisor 5, a missing refresh falls back to "1:1" and
                // divisor 1, and text with no colon also gives 1. Text after the colon that is not
                // an integer, including an empty remainder as in "3:", makes Convert.ToInt32 throw
                // FormatException.
                string refresh = (this.pid.refresh != null) ? this.pid.refresh : "1:1";
                int separatorIndex = refresh.IndexOf(':');

                if(separatorIndex >= 0)
                {
                    string number = refresh.Substring(separatorIndex+1);
                    int divisor = Convert.ToInt32(number);

                    this.divisor = divisor;
                }
                else
                {
                    this.divisor = 1;
                }
            }
            else
            {
                this.divisor = 1;
            }
        }

        public override bool Equals(object obj)
        {
            bool retVal = false;

            if (obj is RequestData)
            {
                RequestData reqData = (RequestData)obj;

                retVal = (reqData.destinationAddress == this.destinationAddress);

                if (retVal == true)
                {
                    retVal = (reqData.actualMode == this.actualMode);

                    if (retVal == true)
                    {
                        // Pid entries match on pid_int alone; one null and one non-null never
                        // match.
                        if ((reqData.pid != null) && (this.pid != null))
                        {
                            retVal = (reqData.pid.pid_int == this.pid.pid_int);
                        }
                        else if ((reqData.pid == null) && (this.pid == null))
                        {
                            retVal = true;
                        }
                        else
                        {
                            retVal = false;
                        }

                        if (retVal == true)
                        {
                            retVal = this.message.Equals(reqData.message);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Folds the same four fields Equals compares, shifting the running value left 7 bits and
        /// ORing its top bits back before each XOR. Example with no address, mode 0x01 and pid
        /// 0x0C: 0 stays 0, XOR 1 gives 1, shifting gives 128, XOR 12 gives 140, shifting gives
        /// 17920, then the message hash is XORed in.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (this.destinationAddress != null)
            {
                hashCode = this.destinationAddress.GetHashCode();
            }

            hashCode = (hashCode << 7) | (hashCode >> (32 - 7));
            hashCode ^= ((int)this.actualMode).GetHashCode();

            hashCode = (hashCode << 7) | (hashCode >> (32 - 7));
            if (this.pid != null)
            {
                hashCode ^= ((int)this.pid.pid_int).GetHashCode();
            }

            hashCode = (hashCode << 7) | (hashCode >> (32 - 7));
            hashCode ^= this.message.GetHashCode();

            return hashCode;
        }

        public override string ToString()
        {
            // Address and pid are each optional in the text; x2 gives at least two lowercase hex
            // digits, so address 0x7E0 prints as 7e0.
            if (this.pid != null)
            {
                if (this.destinationAddress.HasValue == true)
                {
                    return "destinationAddress=0x" + this.destinationAddress.Value.ToString("x2") + ", " + "mode=0x" + this.actualMode.ToString("x2") + ", " + "pid=0x" + this.pid.pid_int.ToString("x2") + ", " + "data=" + this.message.ToString();
                }
                else
                {
                    return "mode=0x" + this.actualMode.ToString("x2") + ", " + "pid=0x" + this.pid.pid_int.ToString("x2") + ", " + "data=" + this.message.ToString();
                }
            }
            else
            {
                if (this.destinationAddress.HasValue == true)
                {
                    return "destinationAddress=0x" + this.destinationAddress.Value.ToString("x2") + ", " + "mode=0x" + this.actualMode.ToString("x2") + ", " + "pid=<null>" + ", " + "data=" + this.message.ToString();
                }
                else
                {
                    return "mode=0x" + this.actualMode.ToString("x2") + ", " + "pid=<null>" + ", " + "data=" + this.message.ToString();
                }
            }
        }
    }
}
