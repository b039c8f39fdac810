/*
 * Loads the PID group file into two lists: the full list as stored, and a restricted deep copy
 * whose sensors are narrowed to the user's preferred unit category. load deserializes and sorts
 * groups, pids and sensors, copies every group through duplicate, then strips from the copies each
 * sensor whose unit is in a different nonzero category. Units are looked up through the
 * IDataSource, so they must already be loaded. save writes only the full list; the restricted one
 * lives in memory and is rebuilt on every load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.DataMgmt;

namespace DataSource.FileAccess
{
    public class PidGroupFileAccess : XmlParserHelper
    {
        private string fileName;
        /// <summary>
        /// Only selectedUnitCategory is read, and its value at load time decides the filtering.
        /// </summary>
        private IPreferences iPreferences; 
        private IDataSource iDataSource;

        public IList<pidgroup> pidgrouplist { get { return pidgrouplistInt; } }
        public IList<pidgroup> restrictedPidgrouplist { get { return restrictedPidgrouplistInt; } }

        private List<pidgroup> pidgrouplistInt = new List<pidgroup>();
        private List<pidgroup> restrictedPidgrouplistInt = new List<pidgroup>();

        public PidGroupFileAccess(IPreferences iPreferences, ILogging iLogging, IDataSource iDataSource, string fileName, string dataFileDir)
            : base(iLogging,dataFileDir)
        {
            this.iPreferences = iPreferences;
            this.iDataSource = iDataSource;
            this.fileName = fileName;
        }

        /// <summary>
        /// Deep-copies a group by serializing it into memory with XmlSerializer and reading it
        /// back, so the copy shares no pid or sensor objects with the original. Only members
        /// XmlSerializer handles survive the copy. Null input returns null, and serialization
        /// errors are not caught here.
        /// </summary>
        public static pidgroup duplicate(pidgroup oldItem)
        {
            pidgroup result = null;
            if (oldItem != null)
            {
                XmlSerializer xs = new XmlSerializer(oldItem.GetType());
                using (Stream stream = new MemoryStream())
                {
                    try
                    {
                        xs.Serialize(stream, oldItem);
                        // Rewinds so Deserialize reads the bytes just written instead of starting
                        // at the end of the stream.
                        stream.Seek(0, SeekOrigin.Begin);
                        result = (pidgroup)xs.Deserialize(stream);
                    }
                    finally
                    {
                        stream.Close();
                    }
                }
            }
            return result;
        }

        public bool save()
        {
            bool result = false;
            XmlSerializer xs = new XmlSerializer(pidgrouplistInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter tw = null;
            try
            {
                tw = new StreamWriter(dataFileDir + fileName);
                xs.Serialize(tw, pidgrouplistInt);
                result = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (tw != null)
                    tw.Close();
            }
            return result;
        }

        public void load()
        {
            iLogging.appendText("Loading PID Groups.\r\n");
            // Starts from an empty list so a failed read leaves no groups, and the restricted list
            // built below is then empty too.
            pidgrouplistInt = new List<pidgroup>();
            XmlSerializer xs = new XmlSerializer(pidgrouplistInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(dataFileDir + fileName);
                pidgrouplistInt = (List<pidgroup>)xs.Deserialize(createSafeReader(sr));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Load failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            // Counts cover the full list, e.g. 3 groups of 4 pids with 2 sensors each give
            // pidCount 12 and sensorCount 24.
            int pidCount = 0, sensorCount = 0;

            // Sorting happens before copying, so the restricted copies keep the same order.
            pidgrouplistInt.Sort(Utils.pidgroups_sorter);
            restrictedPidgrouplistInt = new List<pidgroup>();
            foreach (pidgroup pg in pidgrouplistInt)
            {
                pidCount += pg.pids.Count;
                pg.sortPids();
                foreach (pidgroup.pidlist pid in pg.pids)
                {
                    sensorCount += pid.sensors.Count;
                    pid.sortSensors();
                }
            }
            // Only sensors are ever removed, so the restricted pid count stays equal to the full
            // one; the sensor count starts at the full total and drops by one per removal.
            int restrictedPidCount = pidCount;
            int restrictedSensorCount = sensorCount;
            foreach (pidgroup pg in pidgrouplistInt)
            {
                restrictedPidgrouplistInt.Add(duplicate(pg));
            }
            // A category of zero or less skips filtering, leaving the restricted list an exact
            // copy of the full one.
            if (iPreferences.selectedUnitCategory > 0)
            {
                iLogging.appendText("Selecting preferred units for category " + iPreferences.selectedUnitCategory + "\r\n");
                foreach (pidgroup pg in restrictedPidgrouplistInt)
                {
                    iLogging.appendText("Processing group '" + pg.name + "' with " + pg.pids.Count + " pids.\r\n");
                    foreach (pidgroup.pidlist pid in pg.pids)
                    {
                        // First Linq to build new filtered list, then remove method will work.
                        pidgroup.pidlist.sensordata[] sensors = pid.sensors.ToArray<pidgroup.pidlist.sensordata>();
                        foreach (pidgroup.pidlist.sensordata sensor in sensors)
                        {
                            // Sensors with no unit, with a unit name that matches no loaded unit
                            // by exact case-sensitive comparison, or with a unit of category zero
                            // or less are all kept.
                            if (sensor != null && sensor.unit != null)
                            {
                                unititem unit = null;
                                // Linear search; if names repeat, the first matching unit wins.
                                foreach (unititem existingUnit in iDataSource.units)
                                {
                                    if (sensor.unit.Equals(existingUnit.name))
                                    {
                                        unit = existingUnit;
                                        break;
                                    }
                                }
                                if (unit != null && unit.category > 0)
                                {
                                    // Example with preferred category 2: a sensor in a category-1
                                    // unit is removed and one in a category-2 unit stays. With 24
                                    // sensors and 5 removals, restrictedSensorCount ends at 19.
                                    if (unit.category != iPreferences.selectedUnitCategory)
                                    {
                                        // Removal acts on the copy in the restricted list, so the
                                        // full list's sensors are untouched.
                                        if (pid.sensors.Remove(sensor))
                                            restrictedSensorCount--;
                                        else
                                            iLogging.appendText("Failed to remove unit '" + unit.name + "'\r\n");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            iLogging.appendText(pidgrouplistInt.Count + " PID Groups with a total of " + pidCount + " and " + sensorCount + " sensors Loaded from XML file.\r\n");
            iLogging.appendText(restrictedPidgrouplistInt.Count + " Filtered PID Groups with a total of " + restrictedPidCount + " and " + restrictedSensorCount + " sensors Loaded from XML file.\r\n");
        }
    }
}
