/*
 * Reads and writes a list of pidselection entries as XML at the path in fileName, used as given.
 * load discards the current list, deserializes a new one and does no sorting or logging. save
 * serializes the current list. The pidselections property returns the live list that save writes.
 * Exceptions from either step are shown in a message box: save returns false, and load leaves an
 * empty list.
 */
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;



namespace DataSource.FileAccess
{
    #region pidselectionFileAccess class
    public class PidSelectionFileAccess : XmlParserHelper
    {
        private string fileName;

        public IList<pidselection> pidselections
        {
            get
            {
                return this.pidselectionsInt;
            }
        }

        /// <summary>
        /// Starts empty, so save before load writes an empty list.
        /// </summary>
        private List<pidselection> pidselectionsInt = new List<pidselection>();

        public PidSelectionFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
        }

        public bool save()
        {
            bool fSuccess = false;

            // The serializer type comes from GetType on the list, which is List<pidselection>.
            XmlSerializer xms = new XmlSerializer(pidselectionsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter writer = null;
            try
            {
                // There is no dataFileDir prefix, so a relative fileName resolves against the
                // current working directory.
                writer = new StreamWriter(fileName);
                xms.Serialize(writer, pidselectionsInt);
                fSuccess = true;
            }
            catch (System.Exception e)
            {
                // Errors are reported to the user and then as false to the caller.
                MessageBox.Show(e.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
            return fSuccess;
        }


        public void load()
        {
            // Reset before reading, so a failed load does not leave the previous entries in place.
            pidselectionsInt = new List<pidselection>();

            XmlSerializer xms = new XmlSerializer(pidselectionsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);

            StreamReader reader = null;
            try
            {
                // This is the same path save writes to, so the two methods round-trip one file.
                reader = new StreamReader(fileName);
                // If deserialization throws, this assignment is skipped and the empty list stays.
                pidselectionsInt = (List<pidselection>)xms.Deserialize(reader);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "Load failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
    }
    #endregion pidselectionFileAccess class
}
