/*
 * Reads and writes the telltale list as one XML file with XmlSerializer and holds it in memory
 * between calls. load replaces the list, deserializes the file and sorts it with
 * Utils.telltaleitem_sorter. save serializes the current list back to the file.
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
    public class TelltaleFileAccess : XmlParserHelper
    {
        private string fileName;

        /// <summary>
        /// Returns the live list instance; each load replaces it, so earlier references go stale.
        /// </summary>
        public IList<telltaleitem> telltaleitems { get { return telltaleitemsInt; } }

        private List<telltaleitem> telltaleitemsInt = new List<telltaleitem>();

        public TelltaleFileAccess(ILogging iLogging, string fileName, string dataFileDir)
            : base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
        }
        /// <summary>
        /// Overwrites the file with the list in its current order and returns true only if
        /// serialization completed. Any exception is shown in a message box and gives false, and
        /// the writer is closed either way.
        /// </summary>
        public bool save()
        {
            bool result = false;
            XmlSerializer xs = new XmlSerializer(telltaleitemsInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter tw = null;
            try
            {
                tw = new StreamWriter(dataFileDir + fileName);
                xs.Serialize(tw, telltaleitemsInt);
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
            iLogging.appendText("Loading Commspeeds.\r\n");
            // Reset before reading so a missing or unreadable file leaves the list empty. The
            // catch shows the error, and the method still goes on to sort and log.
            telltaleitemsInt = new List<telltaleitem>();
            XmlSerializer xs = new XmlSerializer(telltaleitemsInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(dataFileDir + fileName);
                telltaleitemsInt = (List<telltaleitem>)xs.Deserialize(createSafeReader(sr));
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
            // Runs after a failed read too, where it sorts an empty list and the logged count is
            // zero.
            telltaleitemsInt.Sort(Utils.telltaleitem_sorter);
            iLogging.appendText(telltaleitemsInt.Count + " Commspeeds Loaded from XML file.\r\n");
        }
    }
}
