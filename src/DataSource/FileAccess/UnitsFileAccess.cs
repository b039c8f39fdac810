/*
 * Reads and writes the unit list as one XML file with XmlSerializer. The PID group loader also
 * reads these units through the data source to filter sensors by category, so that filtering only
 * takes effect once this list is loaded.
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
    public class UnitsFileAccess : XmlParserHelper
    {
        private string fileName;

        /// <summary>
        /// Returns the live list; load replaces it with a new instance.
        /// </summary>
        public IList<unititem> unitslist { get { return unitslistInt; } }


        private List<unititem> unitslistInt = new List<unititem>();

        public UnitsFileAccess(ILogging iLogging,string fileName,string dataFileDir)
            : base(iLogging,dataFileDir)
        {
            this.fileName = fileName;
        }
        /// <summary>
        /// Returns true only when serialization completes; errors are shown to the user and give
        /// false, and the writer is closed in finally.
        /// </summary>
        public bool save()
        {
            bool result = false;
            XmlSerializer xs = new XmlSerializer(unitslistInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter tw = null;
            try
            {
                tw = new StreamWriter(dataFileDir + fileName);
                xs.Serialize(tw, unitslistInt);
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
            iLogging.appendText("Loading Units.\r\n");
            // Reset before reading, so a failed read leaves no units, and then no sensors are
            // filtered out of the PID groups.
            unitslistInt = new List<unititem>();
            XmlSerializer xs = new XmlSerializer(unitslistInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(dataFileDir + fileName);
                // Logs the reader's type name, since StreamReader does not override ToString.
                iLogging.appendText("sr=" + sr+"\r\n");
                unitslistInt = (List<unititem>)xs.Deserialize(createSafeReader(sr));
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
            // Sorted with Utils.unitlist_sorter even after a failed read, where the list is empty.
            unitslistInt.Sort(Utils.unitlist_sorter);
            iLogging.appendText(unitslistInt.Count + " Units Loaded from XML file.\r\n");
        }
    }
}
