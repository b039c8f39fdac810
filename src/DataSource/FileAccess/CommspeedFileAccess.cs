/*
 * Keeps a list of commspeed records and moves it to and from an XML file whose path is dataFileDir
 * plus fileName. load replaces the list with the deserialized contents, sorts it with
 * Utils.commspeed_sorter and logs how many were read. save writes the current list back. The list
 * starts empty, so calling save before load writes an empty list. Read and write errors are shown
 * in a message box rather than thrown to the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;




namespace DataSource.FileAccess
{
    #region CommspeedFileAccess class
    public class CommspeedFileAccess : XmlParserHelper
    {
        private string fileName;
        /// <summary>
        /// load replaces this with a new list, so a reference taken from commspeeds before load
        /// does not see the loaded data.
        /// </summary>
        private List<commspeed> commspeedsInt;

        public IList<commspeed> commspeeds
        {
            get
            {
                return this.commspeedsInt;
            }
        }


        public CommspeedFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
            this.commspeedsInt = new List<commspeed>();
        }


        public bool save()
        {
            bool fSuccess = false;

            XmlSerializer xms = new XmlSerializer(commspeedsInt.GetType());
            // These handlers come from the XmlParserHelper base. XmlSerializer raises these events
            // while deserializing, so they have no effect on this save path.
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter writer = null;
            try
            {
                // The path is built by plain concatenation, so dataFileDir must already end with a
                // separator, e.g. "data\" + "speeds.xml".
                writer = new StreamWriter(dataFileDir + fileName);
                xms.Serialize(writer, commspeedsInt);
                fSuccess = true;
            }
            catch (System.Exception e)
            {
                // Any failure ends here, including one when opening the file; the user sees the
                // message and save returns false.
                MessageBox.Show(e.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // The writer is still null here if the StreamWriter constructor threw.
                if (writer != null)
                {
                    writer.Close();
                }
            }
            return fSuccess;
        }


        public void load()
        {
            iLogging.appendText("Loading Commspeeds.\r\n");

            // The list is reset first so that a failed read leaves an empty list rather than the
            // previous contents.
            this.commspeedsInt = new List<commspeed>();

            XmlSerializer xms = new XmlSerializer(commspeedsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(dataFileDir + fileName);
                commspeedsInt = (List<commspeed>)xms.Deserialize(reader);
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

            // This also runs after a failed read; it then sorts the empty list, and the next line
            // logs a count of 0.
            this.commspeedsInt.Sort(new Comparison<commspeed>(Utils.commspeed_sorter));
            iLogging.appendText(this.commspeedsInt.Count + " Commspeeds Loaded from XML file.\r\n");
        }
    }
    #endregion CommspeedFileAccess class
}
