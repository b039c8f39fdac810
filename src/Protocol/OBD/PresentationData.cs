/*
 * Immutable holder for one decoded reading. It keeps the source address that replied, the mode and
 * pid, the pid and sensor definitions, a label, a unit, a display string, a numeric value, a time
 * value t1 and naFlag. Every property has a private setter and is set only by the constructor.
 */
using SharedObjects.Misc;
using SharedObjects.Protocol.OBD;

namespace Protocol.OBD
{
    public class PresentationData : IPresentationData
    {
        public uint sourceAddress { get; private set; }
        public byte mode { get; private set; }
        public uint pid { get; private set; }
        public string label { get; private set; }
        public string unit { get; private set; }
        public string valueStr { get; private set; }
        public double value { get; private set; }
        public long t1 { get; private set; }
        public XmlClass.pidgroup.pidlist pidItem { get; private set; }
        public XmlClass.pidgroup.pidlist.sensordata sensor { get; private set; }
        public bool naFlag { get; private set; }

        /// <summary>
        /// Stores each argument exactly as given, without checks or conversion. Null definitions
        /// and empty strings are kept as they are.
        /// </summary>
        public PresentationData(uint sourceAddress,
            byte mode, uint pid, XmlClass.pidgroup.pidlist pidItem,
            XmlClass.pidgroup.pidlist.sensordata sensor,
            string label, string unit, string valueStr, double value,
            long t1, bool naFlag)
        {
            this.sourceAddress = sourceAddress;
            this.mode = mode;
            this.pid = pid;
            this.pidItem = pidItem;
            this.sensor = sensor;
            this.label = label;
            this.unit = unit;
            this.valueStr = valueStr;
            this.value = value;
            this.t1 = t1;
            this.naFlag = naFlag;
        }
    }
}
