/*
 * Loads and saves the vehicle list as XML at dataFileDir plus fileName. It also offers static
 * helpers to deep-copy a vehicle, find the highest id and turn a vehicle's named message flags
 * into a bit mask. Both load and save give every vehicle with id 0 a new id above the highest
 * existing one before the list is used or written. Unlike the other file classes, load and save
 * catch nothing, so I/O and XML errors reach the caller. getMsgFlags still warns about unknown
 * flag names in a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;

using SharedObjects.Api;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;



namespace DataSource.FileAccess
{
    #region VehiclesFileAccess class
    public class VehiclesFileAccess : XmlParserHelper
    {
        private string fileName;
        public IList<vehicle> vehicles
        {
            get
            {
                return this.vehiclesInt;
            }
        }
        /// <summary>
        /// Initialized empty; load replaces it with the deserialized list.
        /// </summary>
        private List<vehicle> vehiclesInt = new List<vehicle>();

        public VehiclesFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Makes a deep copy by serializing to memory and reading it back. Only what XmlSerializer
        /// writes is carried over. A null input gives null.
        /// </summary>
        public static vehicle duplicate(vehicle oldVehicle)
        {
            vehicle retVehicle = null;

            if (oldVehicle != null)
            {
                XmlSerializer xms = new XmlSerializer(oldVehicle.GetType());
                using (Stream ms = new MemoryStream())
                {
                    try
                    {
                        xms.Serialize(ms, oldVehicle);
                        // Serialize leaves the stream at its end, so the stream is rewound before
                        // Deserialize reads it.
                        ms.Seek(0, SeekOrigin.Begin);
                        retVehicle = (vehicle)xms.Deserialize(ms);
                    }
                    finally
                    {
                        ms.Close();
                    }
                } 
            }

            return retVehicle;
        }

        /// <summary>
        /// Starts at 1, so the result is at least 1 even for a null or empty list or one with all
        /// ids 0; ids {0,3,7} give 7.
        /// </summary>
        public static int getHighestVehicleId(IList<vehicle> vehicles)
        {
            int id = 1;

            if (vehicles != null)
            {
                foreach (vehicle veh in vehicles)
                {
                    if (id < veh.id)
                    {
                        id = veh.id;
                    }
                }
            }
            return id;
        }

        public static uint getMsgFlags(vehicle vehicle)
        {
            uint flags = 0;
            string unsupp = String.Empty;

            // Name matching is exact and case-sensitive. START_OF_MESSAGE is taken from rxflags
            // and the other names from txflags.
            foreach (vehicle.flags mf in vehicle.msgflags)
            {
                switch (mf.flag)
                {
                    case "START_OF_MESSAGE":
                        flags |= (uint)PassThruConstants.rxflags.START_OF_MESSAGE;
                        break;
                    case "ISO15765_FRAME_PAD":
                        flags |= (uint)PassThruConstants.txflags.ISO15765_FRAME_PAD;
                        break;
                    case "ISO15765_ADDR_TYPE":
                        flags |= (uint)PassThruConstants.txflags.ISO15765_ADDR_TYPE;
                        break;
                    case "CAN_29BIT_ID":
                        flags |= (uint)PassThruConstants.txflags.CAN_29BIT_ID;
                        break;
                    case "WAIT_P3_MIN_ONLY":
                        flags |= (uint)PassThruConstants.txflags.WAIT_P3_MIN_ONLY;
                        break;
                    case "SCI_MODE":
                        flags |= (uint)PassThruConstants.txflags.SCI_MODE;
                        break;
                    case "SCI_TX_VOLTAGE":
                        flags |= (uint)PassThruConstants.txflags.SCI_TX_VOLTAGE;
                        break;

                    default:
                        // Unknown names are collected so that all of them appear in a single
                        // warning.
                        unsupp += mf.flag + "\r\n";
                        break;
                }
            }

            if (unsupp.Length > 0)
            {
                // After the warning, the mask built from the recognized flags is still returned.
                MessageBox.Show(vehicle.name + "\r\n\r\nUnsupported Msg Flags:\r\n" + unsupp, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return flags;
        }

        public void save()
        {
            save(this.vehiclesInt);
        }
        /// <summary>
        /// Fails with an exception if vehicles is null. Zero ids are replaced on the vehicle
        /// objects themselves before writing.
        /// </summary>
        private void save(List<vehicle> vehicles)
        {
            // first, make sure there are no vehicles in the list with id = 0.
            // If so, fix with valid id.
            int id = getHighestVehicleId(vehicles);
            // Start one past the highest id. For ids {0,2,0}: the highest is 2, so the zero-id
            // vehicles become 3 and 4. For an empty or all-zero list, numbering starts at 2.
            id++;
            foreach (vehicle veh in vehicles)
            {
                if (veh.id == 0)
                {
                    veh.id = id++;
                }
            }

            // No unknown-node handlers are attached here; they only matter when deserializing.
            XmlSerializer xms = new XmlSerializer(vehicles.GetType());
            TextWriter writer = null;
            try
            {
                // There is no catch, so an error opening or writing the file propagates after the
                // writer is closed.
                writer = new StreamWriter(dataFileDir + fileName);
                xms.Serialize(writer, vehicles);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        public void load()
        {
            iLogging.appendText("Loading vehicles.\r\n");

            // Reset before reading. If the read throws, the exception leaves this method with the
            // empty list in place, and the sort and id repair below do not run.
            vehiclesInt = new List<vehicle>();

            XmlSerializer xms = new XmlSerializer(vehiclesInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(dataFileDir + fileName);
                vehiclesInt = (List<vehicle>)xms.Deserialize(reader);

                iLogging.appendText(vehiclesInt.Count + " vehicles Loaded from XML file.\r\n");
                for (int i = 0; i < vehiclesInt.Count; i++)
                {
                    string name = (string)vehiclesInt[i].name;
                    // addressbits is logged as an int; a vehicle with null ecus is logged with
                    // numEcus=0.
                    int bits = (int)vehiclesInt[i].addressbits;
                    int numEcus = 0;
                    if (vehiclesInt[i].ecus != null)
                    {
                        numEcus = vehiclesInt[i].ecus.Count;
                    }
                    iLogging.appendText("Vehicle " + i + ": " + name + ", bits=" + bits + ", numEcus=" + numEcus + "\r\n");
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            // Sorting happens before the id repair, so vehicles still holding id 0 are ordered by
            // Utils.vehicle_sorter on their other fields.
            this.vehiclesInt.Sort(new Comparison<vehicle>(Utils.vehicle_sorter));

            // first, make sure there are no vehicles in the list with id = 0.
            // If so, fix with valid id.
            int id = getHighestVehicleId(vehiclesInt);
            // This uses the same repair as save, so vehicles loaded with id 0 receive unique ids
            // above the current highest one.
            id++;
            foreach (vehicle veh in vehiclesInt)
            {
                if (veh.id == 0)
                {
                    veh.id = id++;
                }
            }
        }
    }
    #endregion VehiclesFileAccess class
}
