/*
 * Read-only view of one decoded reading: PID entry, sensor, mode, source address, numeric and text
 * value, unit, label, and a not-available flag.
 */
using static SharedObjects.Misc.XmlClass.pidgroup;

namespace SharedObjects.Protocol.OBD
{
    public interface IPresentationData
    {
        string label{get;}
        byte mode{get;}
        uint pid{get;}
        pidlist pidItem{get;}
        pidlist.sensordata sensor{get;}
        uint sourceAddress{get;}
        long t1{get;}
        string unit{get;}
        double value{get;}
        string valueStr{get;}
        bool naFlag { get; }
    }
}
