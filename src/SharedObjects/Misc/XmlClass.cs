/*
 * Defines data holders for vehicle, PID group, gauge, telltale, filter, preference and selection
 * settings, a fixed table that maps pass-thru result codes to names and messages, and a buffer
 * that rebuilds a multi-frame payload from numbered segments. Most holders are plain get/set
 * properties. Their list properties sit over backing fields that start empty, so a new item never
 * hands back a null list unless a caller assigns one. The sort methods reorder those lists in
 * place through comparison functions in Utils. telltaleitem, parameteritem and preference override
 * equality on a few key fields, so lookups and duplicate checks compare those fields, not object
 * identity. MultiFrameData is fed its first frame by the constructor and later segments through
 * addData, in sequence.
 */
using System;
using System.Collections.Generic;

namespace SharedObjects.Misc {
    public class XmlClass {
        /// <summary>
        /// The private constructor blocks instances, so XmlClass only groups the nested types and
        /// the static capabilities array.
        /// </summary>
        private XmlClass() { }
        /// <summary>
        /// readonly fixes only the array reference; its elements can still be replaced at run time.
        /// </summary>
        public static readonly string[] capabilities = {
            "SSM - Subaru Select Monitor",
            "VC1 - Volvo CAN-bus Workaround"
        };

        public class unititem {
            public string name { get; set; }
            public string description { get; set; }
            public int category { get; set; }
            public bool secured { get; set; }
        }

        public class modeitem {
            public uint mode_int { get; set; }
            public string name { get; set; }
            public bool secured { get; set; }
            public string vehicle { get; set; }
            public int pidgroupid { get; set; }
        }

        /// <summary>
        /// The digital-prefixed properties repeat the source fields (group, PID, unit, offset,
        /// start bit, divisor) for a second readout, which also has its own format string.
        /// </summary>
        public class gaugeitem {
            public uint gaugeNumber { get; set; }
            public string gaugetext { get; set; }
            public int pidgroupid { get; set; }
            public uint pid_int { get; set; }
            public string sensor_unit { get; set; }
            public uint sensor_offset { get; set; }
            public int sensor_startbit { get; set; }
            public uint majorScaleSteps { get; set; }
            public uint minorScaleSteps { get; set; }
            public float divisor { get; set; }
            public string digitalGaugetext { get; set; }
            public int digitalPidgroupid { get; set; }
            public uint digitalPid_int { get; set; }
            public string digitalSensor_unit { get; set; }
            public uint digitalSensor_offset { get; set; }
            public int digitalSensor_startbit { get; set; }
            public string digitalFormat { get; set; }
            public float digitalDivisor { get; set; }
        }

        public class telltaleitem {
            public uint telltaleGroupNumber { get; set; }
            public int telltalePriority { get; set; }
            public string telltaletext { get; set; }
            public string telltaleicon { get; set; }
            public int pidgroupid { get; set; }
            public uint pid_int { get; set; }
            public string sensor_unit { get; set; }
            public uint sensor_offset { get; set; }
            public int sensor_bit { get; set; }
            public string primaryColor { get; set; }
            public string secondaryColor { get; set; }
            public string flashColor { get; set; }

            /// <summary>
            /// Combines the same four fields that Equals compares, so equal telltales always hash
            /// alike. Each step shifts the running hash left 7 bits, ORs in the top 7 bits moved
            /// down, then XORs in the next field. Example: pidgroupid 1, pid_int 2, sensor_offset
            /// 0, sensor_bit 3 gives 1 → 128 → 130 → 16640 → 16640 → 2129920 → 2129923. The right
            /// shift on an int is arithmetic, so for a negative hash the vacated bits fill with
            /// ones.
            /// </summary>
            public override int GetHashCode() {
                int hash = this.pidgroupid.GetHashCode();
                hash = (hash << 7) | (hash >> (32 - 7));
                hash ^= this.pid_int.GetHashCode();
                hash = (hash << 7) | (hash >> (32 - 7));
                hash ^= this.sensor_offset.GetHashCode();
                hash = (hash << 7) | (hash >> (32 - 7));
                hash ^= this.sensor_bit.GetHashCode();
                return hash;
            }

            /// <summary>
            /// Identity is the watched bit alone: group, PID, offset and bit. Text, icon, priority
            /// and colours are ignored, so two telltales on the same bit count as equal. Null or
            /// any other type returns false.
            /// </summary>
            public override bool Equals(Object obj) {
                if(obj is telltaleitem) {
                    telltaleitem e = (telltaleitem)obj;
                    return ((this.pidgroupid == e.pidgroupid) &&
                            (this.pid_int == e.pid_int) &&
                            (this.sensor_offset == e.sensor_offset) &&
                            (this.sensor_bit == e.sensor_bit));
                }
                return false;
            }
        }

        public class pidgroup {
            public int id { get; set; }
            public string name { get; set; }
            public uint mode_int { get; set; }
            public bool hasMap { get; set; }
            /// <summary>
            /// The setter swaps the whole list reference. sortPids then sorts whatever list was
            /// assigned last, and earlier holders of the old list do not see the change.
            /// </summary>
            private List<pidlist> pidlst = new List<pidlist>();
            public List<pidlist> pids {
                get { return pidlst; }
                set { pidlst = value; }
            }

            /// <summary>
            /// Sorts in place with Utils.pidlist_sorter. List.Sort is not stable, so entries that
            /// compare equal may change their relative order.
            /// </summary>
            public void sortPids() {
                pidlst.Sort(new Comparison<pidlist>(Utils.pidlist_sorter));
            }

            /// <summary>
            /// One PID in a group: how many bytes it returns, plotting options, and the sensors
            /// decoded from its data.
            /// </summary>
            public class pidlist {
                public string name { get; set; }
                public uint pid_int { get; set; }
                public uint pid_bytes { get; set; }
                public bool canPlot { get; set; }
                public uint plotHeight { get; set; }
                public bool pidIsMap { get; set; }
                public string refresh { get; set; }
                private List<sensordata> sensor = new List<sensordata>();
                public List<sensordata> sensors {
                    get { return sensor; }
                    set { sensor = value; }
                }

                /// <summary>
                /// Like sortPids, this reorders the current sensors list in place and gives no
                /// stable order for ties.
                /// </summary>
                public void sortSensors() {
                    sensor.Sort(new Comparison<sensordata>(Utils.sensordata_sorter));
                }

                /// <summary>
                /// startbit and endbit are kept as strings, not numbers. Every colour zone and the
                /// presentation range are a max/min pair of doubles.
                /// </summary>
                public class sensordata {
                    public uint id { get; set; }
                    public string name { get; set; }
                    public string unit { get; set; }
                    public uint offset { get; set; }
                    public uint count { get; set; }
                    public string startbit { get; set; }
                    public string endbit { get; set; }
                    public double scaleoffset { get; set; }
                    public double scalefactor { get; set; }
                    public double presentation_max { get; set; }
                    public double presentation_min { get; set; }
                    public string sensorPresentation_format { get; set; }
                    public double red_zone_max { get; set; }
                    public double red_zone_min { get; set; }
                    public double red2_zone_max { get; set; }
                    public double red2_zone_min { get; set; }
                    public double yellow_zone_max { get; set; }
                    public double yellow_zone_min { get; set; }
                    public double blue_zone_max { get; set; }
                    public double blue_zone_min { get; set; }
                    public double green_zone_max { get; set; }
                    public double green_zone_min { get; set; }
                    public string plotColor { get; set; }
                }
            }
        }

        public class vehicle {
            public int id { get; set; }
            public string name { get; set; }
            public string brand { get; set; }
            public string model { get; set; }
            public string protocol { get; set; }
            public uint speed { get; set; }
            public string testeraddress { get; set; }
            public string obdcodefile { get; set; }
            public int addressbits { get; set; }
            public bool secured { get; set; }
            public bool checksum { get; set; }
            public int initprocedure { get; set; }
            /// <summary>
            /// Every list starts empty so the XML loader and its callers can Add without a null
            /// check. Each setter replaces the list outright.
            /// </summary>
            private List<addrlist> txa = new List<addrlist>();
            private List<addrlist> rxa = new List<addrlist>();
            private List<flags> msgflg = new List<flags>();
            private List<flags> connflg = new List<flags>();
            private List<ecuData> ecuList = new List<ecuData>();
            private List<configpars> conf = new List<configpars>();
            /// <summary>
            /// Inside vehicle the name pidgroup resolves to the nested vehicle.pidgroup, not
            /// XmlClass.pidgroup. This list therefore holds only id, name and mode, never the PIDs
            /// themselves.
            /// </summary>
            private List<pidgroup> pidgrps = new List<pidgroup>();
            private List<capability> caplist = new List<capability>();

            public List<addrlist> txaddrlist {
                get { return txa; }
                set { txa = value; }
            }

            public List<addrlist> rxaddrlist {
                get { return rxa; }
                set { rxa = value; }
            }

            /// <summary>
            /// Both address lists use the same Utils.addrlist_sorter, so transmit and receive
            /// addresses follow one ordering rule.
            /// </summary>
            public void sortTxAddrList() {
                txa.Sort(new Comparison<addrlist>(Utils.addrlist_sorter));
            }

            public void sortRxAddrList() {
                rxa.Sort(new Comparison<addrlist>(Utils.addrlist_sorter));
            }

            public List<flags> msgflags {
                get { return msgflg; }
                set { msgflg = value; }
            }

            public List<flags> connflags {
                get { return connflg; }
                set { connflg = value; }
            }

            public List<ecuData> ecus {
                get { return ecuList; }
                set { ecuList = value; }
            }

            /// <summary>
            /// Sorts the ECU list in place with Utils.eculist_sorter; ties have no guaranteed
            /// order.
            /// </summary>
            public void sortEcuList() {
                ecuList.Sort(new Comparison<ecuData>(Utils.eculist_sorter));
            }

            public List<configpars> config {
                get { return conf; }
                set { conf = value; }
            }

            public List<pidgroup> pidgroups {
                get { return pidgrps; }
                set { pidgrps = value; }
            }

            public List<capability> capabilities {
                get { return caplist; }
                set { caplist = value; }
            }

            /// <summary>
            /// One address string; broadcast marks entries flagged for broadcast, the rest being
            /// single targets.
            /// </summary>
            public class addrlist {
                public string address { get; set; }
                public bool broadcast { get; set; }
            }

            public class flags {
                public string flag { get; set; }
            }

            public class ecuData {
                public string id { get; set; }
                public string name { get; set; }
            }

            public class configpars {
                public string name { get; set; }
                public string value { get; set; }
            }

            public class pidgroup { //this is a dummy-class, only for keeping track of groups and modes
                public int id { get; set; }
                public string name { get; set; }
                public uint mode_int { get; set; }
            }

            public class capability {
                public string name { get; set; }
            }
        }

        /// <summary>
        /// One baud rate. The default* flags pick the preselected speed per protocol, and the
        /// valid* flags say which protocols may use it.
        /// </summary>
        public class commspeed {
            public string name { get; set; }
            public uint bps { get; set; }
            public bool defaultval { get; set; }
            public bool defaultJ1850 { get; set; }
            public bool defaultISO9141 { get; set; }
            public bool defaultISO15765 { get; set; }
            public bool validJ1850 { get; set; }
            public bool validISO9141 { get; set; }
            public bool validISO15765 { get; set; }
            /// <summary>
            /// Returning name lets a commspeed show by its label wherever it is turned into a
            /// string, such as in list controls.
            /// </summary>
            public override string ToString() { return this.name; }
        }

        /// <summary>
        /// Identity, ordering and hashing all rest on id alone. Two items with the same id but
        /// different names are equal and sort together.
        /// </summary>
        public class parameteritem : IComparable<parameteritem>, IEqualityComparer<parameteritem> {
            public uint id { get; set; }
            public string name { get; set; }
            public string description { get; set; }
            public string presentationType { get; set; }
            public uint min { get; set; }
            public uint max { get; set; }
            public int[] protocols { get; set; }
            public bool secured { get; set; }
            /// <summary>
            /// The object casts skip this operator during the null checks, which would otherwise
            /// call itself forever. Two nulls are equal; one null is not.
            /// </summary>
            public static bool operator ==(parameteritem r1, parameteritem r2) {
                if((object)r1 == null && (object)r2 == null) return true;
                if((object)r1 == null || (object)r2 == null) return false;
                return r1.Equals(r2);
            }
            public static bool operator !=(parameteritem r1, parameteritem r2) {
                return !(r1 == r2);
            }
            /// <summary>
            /// Null sorts before any item: null &lt; item is true, item &lt; null is false and null
            /// &lt; null is false.
            /// </summary>
            public static bool operator <(parameteritem r1, parameteritem r2) {
                if((object)r1 == null && (object)r2 == null) return false;
                if((object)r1 == null && (object)r2 != null) return true;
                if((object)r1 != null && (object)r2 == null) return false;
                return r1.CompareTo(r2) < 0;
            }
            /// <summary>
            /// Mirror of &lt;: any item is greater than null, and null is never greater than
            /// anything.
            /// </summary>
            public static bool operator >(parameteritem r1, parameteritem r2) {
                if((object)r1 == null && (object)r2 == null) return false;
                if((object)r1 == null && (object)r2 != null) return false;
                if((object)r1 != null && (object)r2 == null) return true;
                return r1.CompareTo(r2) > 0;
            }
            /// <summary>
            /// A null argument counts as smaller, giving 1. Otherwise ids are compared, e.g. id 3
            /// against id 5 gives -1, and 7 against 7 gives 0.
            /// </summary>
            public int CompareTo(parameteritem obj) {
                if(obj == null) return 1;
                int winner = 0;
                if(this.id < obj.id) winner = -1;
                if(this.id > obj.id) winner = 1;
                return winner;
            }
            /// <summary>
            /// These null checks use the overloaded == above, which casts to object first, so they
            /// end without recursion.
            /// </summary>
            public bool Equals(parameteritem obj1, parameteritem obj2) {
                if(obj1 == null && obj2 == null) return true;
                if(obj1 == null || obj2 == null) return false;
                return obj1.id == obj2.id;
            }
            /// <summary>
            /// Hands off to the instance GetHashCode, so the comparer and the item hash alike. A
            /// null item hashes to 0.
            /// </summary>
            public int GetHashCode(parameteritem obj) {
                if(obj == null) return 0;
                return obj.GetHashCode();
            }
            /// <summary>
            /// The uint id is cast to int, so ids above int.MaxValue come out negative (4294967295
            /// becomes -1). Equal ids still hash equally.
            /// </summary>
            public override int GetHashCode() {
                return (int)this.id;
            }
            /// <summary>
            /// Only the ids are compared; every other property is ignored.
            /// </summary>
            public override bool Equals(Object obj) {
                if(obj != null) {
                    parameteritem o = (parameteritem)obj;
                    return (this.id == o.id);
                }
                return false;
            }
        }

        /// <summary>
        /// Marked Serializable so preferences can go through binary serialization. Equality and
        /// hash use name only, so a set of preferences holds at most one value per name. Two
        /// preferences with null names are equal and both hash to 0.
        /// </summary>
        [Serializable]
        public class preference {
            public string name { get; set; }
            public string value { get; set; }
            public override int GetHashCode() {
                if(name == null) return 0;
                return name.GetHashCode();
            }
            public override bool Equals(Object obj) {
                if(obj is preference) {
                    preference e = (preference)obj;
                    return (this.name == e.name);
                }
                return false;
            }
        }

        /// <summary>
        /// A named group of message filters; each filteritem keeps a protocol, filter type, mask,
        /// pattern, flow value, data size and flags as unsigned numbers.
        /// </summary>
        public class filter {
            public string name { get; set; }
            private List<filteritem> fitems = new List<filteritem>();
            public List<filteritem> filteritems {
                get { return fitems; }
                set { fitems = value; }
            }

            public class filteritem {
                public uint id { get; set; }
                public int protocol { get; set; }
                public uint type { get; set; }
                public uint mask { get; set; }
                public uint pattern { get; set; }
                public uint flow { get; set; }
                public uint datasize { get; set; }
                public uint flags { get; set; }
            }
        }

        /// <summary>
        /// A saved PID selection: a description plus, for each group, which PIDs are switched on.
        /// </summary>
        public class pidselection {
            public string description { get; set; }
            private List<selectionpidgroup> pidgrps = new List<selectionpidgroup>();
            public List<selectionpidgroup> pidgroups {
                get { return pidgrps; }
                set { pidgrps = value; }
            }

            public class selectionpidgroup {
                /// <summary>
                /// Here pidgroup resolves to the outer XmlClass.pidgroup, the full type with its
                /// PID list, not vehicle.pidgroup.
                /// </summary>
                public pidgroup pidGroup { get; set; }
                private List<pid> piditems = new List<pid>();
                public List<pid> pids {
                    get { return piditems; }
                    set { piditems = value; }
                }

                /// <summary>
                /// One PID of the group by number, with active telling whether it is selected.
                /// </summary>
                public class pid {
                    public uint pid_int { get; set; }
                    public bool active { get; set; }
                }
            }
        }

        public class icon {
            public string key { get; set; }
            public string file { get; set; }
            public string description { get; set; }
        }

        /// <summary>
        /// Ties a mode/PID pair to a list of addresses and a plotGroup number.
        /// </summary>
        public class selectionModePid {
            private List<addressItem> addressList = new List<addressItem>();
            public List<addressItem> addrList {
                get { return addressList; }
                set { addressList = value; }
            }

            public uint mode_int { get; set; }
            public uint pid_int { get; set; }
            public int plotGroup { get; set; }

            public class addressItem {
                public uint address { get; set; }
            }
        }
    }
}
namespace SharedObjects.Api {
    /// <summary>
    /// The private constructor means only the entries built in errorsInt exist. Each one pairs a
    /// result code with its symbolic name and a readable message.
    /// </summary>
    public class J2534_Error {
        /// <summary>
        /// Returns the same shared dictionary that backs every lookup below.
        /// </summary>
        public static System.Collections.Generic.IDictionary<PassThruConstants.resultCode, J2534_Error> errors {
            get { return errorsInt; }
        }

        public PassThruConstants.resultCode code { get; private set; }
        public string name { get; private set; }
        public string text { get; private set; }

        private J2534_Error(PassThruConstants.resultCode code, string name, string text) {
            this.code = code;
            this.name = name;
            this.text = text;
        }

        /// <summary>
        /// Any int is accepted by casting it to the enum. A value with no entry just misses the
        /// lookup and yields null.
        /// </summary>
        public static J2534_Error getErrorByCode(int code) {
            return getErrorByCode((PassThruConstants.resultCode)code);
        }

        /// <summary>
        /// Returns null, not an exception, for a code that has no table entry.
        /// </summary>
        public static J2534_Error getErrorByCode(PassThruConstants.resultCode code) {
            J2534_Error error = null;
            if(errors.ContainsKey(code)) {
                error = errors[code];
            }
            return error;
        }

        public static string getErrorName(int code) {
            return getErrorName((PassThruConstants.resultCode)code);
        }

        /// <summary>
        /// Returns string.Empty for an unknown code, so callers can print the result without a null
        /// check.
        /// </summary>
        public static string getErrorName(PassThruConstants.resultCode code) {
            string errName = string.Empty;
            J2534_Error error = getErrorByCode(code);
            if(error != null) {
                errName = error.name;
            }
            return errName;
        }

        /// <summary>
        /// Each entry is keyed by the same code it stores, so error.code always equals its key. The
        /// collection initializer calls Add, so a repeated key would throw while the type is first
        /// initialized.
        /// </summary>
        private static System.Collections.Generic.Dictionary<PassThruConstants.resultCode, J2534_Error> errorsInt = new System.Collections.Generic.Dictionary<PassThruConstants.resultCode, J2534_Error>() {
            { PassThruConstants.resultCode.ERR_SUCCESS , new J2534_Error(PassThruConstants.resultCode.ERR_SUCCESS, "STATUS_NOERROR", "Success") }
            ,{ PassThruConstants.resultCode.ERR_NOT_SUPPORTED , new J2534_Error(PassThruConstants.resultCode.ERR_NOT_SUPPORTED, "ERR_NOT_SUPPORTED", "Device does not support requested functionality") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_CHANNEL_ID, "ERR_INVALID_CHANNEL_ID", "Invalid ChannelID value") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_PROTOCOL_ID , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_PROTOCOL_ID, "ERR_INVALID_PROTOCOL_ID", "Invalid or unsupported ProtocolID or a resource conflict") }
            ,{ PassThruConstants.resultCode.ERR_NULL_PARAMETER , new J2534_Error(PassThruConstants.resultCode.ERR_NULL_PARAMETER, "ERR_NULL_PARAMETER", "NULL pointer supplied where non-null pointer required") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_IOCTL_VALUE , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_IOCTL_VALUE, "ERR_INVALID_IOCTL_VALUE", "Invalid value for IOCTL") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_FLAGS , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_FLAGS, "ERR_INVALID_FLAGS", "Invalid flag values") }
            ,{ PassThruConstants.resultCode.ERR_FAILED , new J2534_Error(PassThruConstants.resultCode.ERR_FAILED, "ERR_FAILED", "Undefined Error, see PassThruGetLastError for details") }
            ,{ PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED , new J2534_Error(PassThruConstants.resultCode.ERR_DEVICE_NOT_CONNECTED, "ERR_DEVICE_NOT_CONNECTED", "Device ID invalid") }
            ,{ PassThruConstants.resultCode.ERR_TIMEOUT , new J2534_Error(PassThruConstants.resultCode.ERR_TIMEOUT, "ERR_TIMEOUT", "Timeout when reading or writing message(s)") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_MSG , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_MSG, "ERR_INVALID_MSG", "Pointer for message points to invalid structure") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_TIME_INTERVAL , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_TIME_INTERVAL, "ERR_INVALID_TIME_INTERVAL", "Invalid time interval value") }
            ,{ PassThruConstants.resultCode.ERR_EXCEEDED_LIMIT , new J2534_Error(PassThruConstants.resultCode.ERR_EXCEEDED_LIMIT, "ERR_EXCEEDED_LIMIT", "Exceeded maximum number of message ID:s or allocated space") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_MSG_ID , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_MSG_ID, "ERR_INVALID_MSG_ID", "Invalid MsgID value") }
            ,{ PassThruConstants.resultCode.ERR_DEVICE_IN_USE , new J2534_Error(PassThruConstants.resultCode.ERR_DEVICE_IN_USE, "ERR_DEVICE_IN_USE", "Device is in use by another process") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_IOCTL_ID , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_IOCTL_ID, "ERR_INVALID_IOCTL_ID", "Invalid IoctlID value") }
            ,{ PassThruConstants.resultCode.ERR_BUFFER_EMPTY , new J2534_Error(PassThruConstants.resultCode.ERR_BUFFER_EMPTY, "ERR_BUFFER_EMPTY", "No messages available to read") }
            ,{ PassThruConstants.resultCode.ERR_BUFFER_FULL , new J2534_Error(PassThruConstants.resultCode.ERR_BUFFER_FULL, "ERR_BUFFER_FULL", "Send message buffer full, some may not have been sent") }
            ,{ PassThruConstants.resultCode.ERR_BUFFER_OVERFLOW , new J2534_Error(PassThruConstants.resultCode.ERR_BUFFER_OVERFLOW, "ERR_BUFFER_OVERFLOW", "A buffer overflow occurred and messages were lost") }
            ,{ PassThruConstants.resultCode.ERR_PIN_INVALID , new J2534_Error(PassThruConstants.resultCode.ERR_PIN_INVALID, "ERR_PIN_INVALID", "Invalid pin number, pin already in use or voltage applied to another pin") }
            ,{ PassThruConstants.resultCode.ERR_CHANNEL_IN_USE , new J2534_Error(PassThruConstants.resultCode.ERR_CHANNEL_IN_USE, "ERR_CHANNEL_IN_USE", "Channel number is already connected") }
            ,{ PassThruConstants.resultCode.ERR_MSG_PROTOCOL_ID , new J2534_Error(PassThruConstants.resultCode.ERR_MSG_PROTOCOL_ID, "ERR_MSG_PROTOCOL_ID", "Protocol in Message does not match protocol for Channel") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_FILTER_ID , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_FILTER_ID, "ERR_INVALID_FILTER_ID", "Invalid FilterID value") }
            ,{ PassThruConstants.resultCode.ERR_NO_FLOW_CONTROL , new J2534_Error(PassThruConstants.resultCode.ERR_NO_FLOW_CONTROL, "ERR_NO_FLOW_CONTROL", "No flow control filter set or matched (ISO15765 only)") }
            ,{ PassThruConstants.resultCode.ERR_NOT_UNIQUE , new J2534_Error(PassThruConstants.resultCode.ERR_NOT_UNIQUE, "ERR_NOT_UNIQUE", "A CAN ID in Pattern or Flow message is already used by another filter") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_BAUDRATE , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_BAUDRATE, "ERR_INVALID_BAUDRATE", "The selected baud rate can't be used") }
            ,{ PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID , new J2534_Error(PassThruConstants.resultCode.ERR_INVALID_DEVICE_ID, "ERR_INVALID_DEVICE_ID", "Unable to communicate with device") }
        };
    }

    /// <summary>
    /// Immutable after construction: every property has a private setter set only by the
    /// constructor.
    /// </summary>
    public class CanFlags {
        public uint id { get; private set; }
        public string name { get; private set; }
        public bool defVal { get; private set; }

        public CanFlags(uint id, string name, bool defVal) {
            this.id = id;
            this.name = name;
            this.defVal = defVal;
        }
    }
}
namespace SharedObjects.CAN.Objects {
    /// <summary>
    /// Rebuilds one payload from a first frame and numbered follow-on segments. length is fixed by
    /// the first frame and sizes the data buffer.
    /// </summary>
    public class MultiFrameData {
        public bool error { get; private set; }
        public bool complete { get; private set; }
        public uint length { get; private set; }
        public byte[] data { get; private set; }
        /// <summary>
        /// n counts the bytes copied into data so far and is the next write position.
        /// </summary>
        private int n;
        /// <summary>
        /// The expected segment number. Only its low 4 bits are compared, so the count wraps every
        /// 16 segments.
        /// </summary>
        private int nextSegment;

        /// <summary>
        /// The length is 12 bits: the low nibble of zLen is shifted into the high byte and the byte
        /// at p0 fills the low byte. Example: zLen 0x10 with byte 0x14 gives 20; zLen 0x1F with
        /// 0xFF gives 4095. p0 moves past the length byte before the rest of the frame is copied as
        /// segment 0.
        /// </summary>
        public MultiFrameData(uint zLen, byte[] data0, uint p0) {
            // error starts true and is cleared only when the segment-0 copy in addData matches the
            // expected number.
            this.error = true;
            this.complete = false;
            this.length = ((zLen & 0x0f) << 8) | data0[p0++];
            this.data = new byte[this.length];
            // Segment 0 matches the initial nextSegment of 0, so after this call the next expected
            // segment is 1.
            addData(0u, data0, p0);
        }

        /// <summary>
        /// Copies bytes from p0 until the source ends or the buffer is full; surplus source bytes
        /// are dropped. Example: length 20 and an 8-byte first frame with data at p0 2 copies 6
        /// bytes. Segments 1 and 2 of 7 bytes each bring n to 13, then 20, and complete turns true.
        /// </summary>
        public void addData(uint segment, byte[] data0, uint p0) {
            if(data0 != null) {
                // Matching compares low nibbles, so segment 0x10 is accepted after 16 segments, as
                // 0 & 0x0f equals 16 & 0x0f.
                if((nextSegment & 0x0f) == (segment & 0x0f)) {
                    error = false;
                    nextSegment++;
                    while(p0 < data0.Length && n < data.Length) {
                        data[n++] = data0[p0++];
                    }
                    complete = (n >= data.Length);
                } else {
                    // A wrong segment number sets error but leaves nextSegment and n alone. A
                    // later call with the expected number clears error and carries on.
                    error = true;
                }
            } else {
                // A null segment buffer is treated as an error and copies nothing.
                error = true;
            }
        }
    }
}
