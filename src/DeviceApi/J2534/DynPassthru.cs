/*
 * Adapts a dynamically loaded pass-through library, held in the DynamicAdapter passed to the base
 * DynamicLoader, to IPassThru. Its display name and code come from the adapter's metadata, and its
 * protocols come from the adapter's list of protocol names. The connection and message flag tables
 * are fixed static arrays, and both capability queries always answer false.
 */
using System.Collections.Generic;
using System.Linq;
using DynamicApiLoading.Api.Dynamic.J2534;
using DynamicApiLoading.Api.Dynamic;
using SharedObjects.Protocol;
using SharedObjects.Api;
using SharedObjects.Misc;
using DynamicApiLoading.Api;
using System.IO;

namespace DeviceApi.J2534
{
    /// <summary>
    /// Device API class for devices based on J2534 interface.
    /// </summary>
    public class DynPassthru : DynamicLoader, IPassThru
    {
        /// <summary>
        /// Gets the interface name.
        /// </summary>
        public string name
        {
            // Joins Vendor and Name with one space, so vendor "V" and name "N" give "V N"; an
            // empty or null Vendor leaves just Name, with no leading space.
            get
            {
                string name = string.Empty;
                if (!string.IsNullOrEmpty(dynamicAdapter.Vendor))
                {
                    name = dynamicAdapter.Vendor + " ";
                }
                name += dynamicAdapter.Name;
                return name;
            }
        }

        /// <summary>
        /// Gets the interface code.
        /// </summary>
        public string code
        {
            get
            {
                // Path.GetFileNameWithoutExtension drops the directory and the last extension, so
                // a FunctionLibrary of "dir/lib.dll" yields "lib".
                return Path.GetFileNameWithoutExtension(dynamicAdapter.FunctionLibrary);
            }
        }

        /// <summary>
        /// Construct the object.
        /// </summary>
        /// <param name="dynamicAdapter">dynamic library load object.</param>
        public DynPassthru(DynamicAdapter dynamicAdapter)
            : base(dynamicAdapter)
        {

        }

        #region IPassThruBase Members

        /// <summary>
        /// Both tables are static, so getConnFlags and getMessageFlags hand the same array object
        /// to every caller and instance; changing an element changes it for all of them.
        /// </summary>
        private static CanFlags[] connFlags =
        {
            new CanFlags(0x10000000,"SNIFF_MODE"                    ,true),
            new CanFlags(0x00000800,"CAN_ID_BOTH"                   ,true),
            new CanFlags(0x00000100,"CAN_29BIT_ID"                  ,false),
            new CanFlags(0x00001000,"ISO9141_K_LINE_ONLY"           ,false),
            new CanFlags(0x00000200,"ISO9141_NO_CHECKSUM"           ,false),
            new CanFlags(0x40000000,"ISO9141_NO_CHECKSUM_DT"        ,false),
            new CanFlags(0x20000000 ,"ISO9141_FORD_HEADER"          ,false)
        };

        private static CanFlags[] messageFlags =
        {
            new CanFlags(0x00000100,"CAN_29BIT_ID"                  ,false),
            new CanFlags(0x00000080,"ISO15765_ADDR_TYPE"            ,false),
            new CanFlags(0x00000040,"ISO15765_FRAME_PAD"            ,true),
            new CanFlags(0x00000200,"WAIT_P3_MIN_ONLY"              ,false),
            new CanFlags(0x00400000,"SCI_MODE"                      ,false),
            new CanFlags(0x00800000,"SCI_TX_VOLTAGE"                ,false)
        };
        public CanFlags[] getConnFlags()
        {
            return connFlags;
        }

        public CanFlags[] getMessageFlags()
        {
            return messageFlags;
        }

        public bool disconnectBug()
        {
            return false;
        }

        public bool isSerial()
        {
            return false;
        }

        public Protocols[] getProtocols()
        {
            List<Protocols> protoList = new List<Protocols>();
            // Names that Protocols.getProtocolByName does not resolve come back null and are
            // skipped silently, so the result keeps the adapter's order but may be shorter, or
            // empty when nothing matches.
            foreach (var name in dynamicAdapter.protocols)
            {
                var proto = Protocols.getProtocolByName(name);
                if (proto != null)
                {
                    protoList.Add(proto);
                }
            }
            return protoList.ToArray();
        }

        #endregion
    }
}
