/*
 * Holds the filter list and reads and writes it as XML at dataFileDir plus fileName. The filter
 * list starts empty and is only filled by load, which deserializes the file, sorts the result with
 * Utils.filter_sorter and logs the count. save serializes whatever the list holds at that moment.
 * Failures in either direction are shown to the user in a message box; save reports them as false,
 * and load reports them as an empty list.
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
    #region FilterFileAccess class
    public class FilterFileAccess : XmlParserHelper
    {
        private string fileName;
        /// <summary>
        /// load assigns a new list here, so callers should read filters again after loading.
        /// </summary>
        private List<filter> filtersInt;

        public IList<filter> filters
        {
            get
            {
                return filtersInt;
            }
        }


        public FilterFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
            this.filtersInt = new List<filter>();
        }


        public bool save()
        {
            bool fSuccess = false;

            // typeof(List<filter>) names the same type that the other file classes obtain through
            // GetType on their list.
            XmlSerializer xms = new XmlSerializer(typeof(List<filter>));
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter writer = null;
            try
            {
                // dataFileDir is joined to fileName without adding a separator, so it needs a
                // trailing backslash.
                writer = new StreamWriter(dataFileDir + fileName);
                xms.Serialize(writer, filtersInt);
                fSuccess = true;
            }
            catch (System.Exception e)
            {
                // Exceptions are caught and shown, not rethrown; the false return value is the
                // only signal to the caller.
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
            iLogging.appendText("Filters Modes.\r\n");

            // This clears the previous filters before reading, so a missing or malformed file
            // yields an empty list.
            this.filtersInt = new List<filter>();

            XmlSerializer xms = new XmlSerializer(typeof(List<filter>));
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(dataFileDir + fileName);
                // If Deserialize throws, the assignment never happens and the empty list from
                // above remains.
                this.filtersInt = (List<filter>)xms.Deserialize(reader);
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

            // The list is sorted on both the success and failure paths, so the logged count is 0
            // after a failure.
            this.filtersInt.Sort(new Comparison<filter>(Utils.filter_sorter));

            iLogging.appendText(filtersInt.Count + " Filters Loaded from XML file.\r\n");
        }
    }
    #endregion FilterFileAccess class
}
