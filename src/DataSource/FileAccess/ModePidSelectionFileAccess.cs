/*
 * Reads and writes a list of selectionModePid entries as XML, using fileName exactly as given.
 * Unlike the similar file classes, it neither prefixes dataFileDir, nor sorts after loading, nor
 * logs. load swaps in a freshly deserialized list, and save serializes the current one. The
 * selections property returns the live list. Errors appear in a message box; save then returns
 * false, and load leaves an empty list.
 */
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;



namespace DataSource.FileAccess
{
    #region ModePidSelectionFileAccess class
    public class ModePidSelectionFileAccess : XmlParserHelper
    {
        private string fileName;

        public IList<selectionModePid> selections
        {
            get
            {
                return this.selectionsInt;
            }
        }

        /// <summary>
        /// Initialized empty at declaration; load replaces it with a new list.
        /// </summary>
        private List<selectionModePid> selectionsInt = new List<selectionModePid>();

        public ModePidSelectionFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
        }

        public bool save()
        {
            bool fSuccess = false;

            // The serializer is built from the list's runtime type, List<selectionModePid>.
            XmlSerializer xms = new XmlSerializer(selectionsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter writer = null;
            try
            {
                // fileName is used as given, so a relative name resolves against the process
                // working directory, not dataFileDir.
                writer = new StreamWriter(fileName);
                xms.Serialize(writer, selectionsInt);
                fSuccess = true;
            }
            catch (System.Exception e)
            {
                // Failures are shown to the user and reported only through the false return value.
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
            // Cleared first so that a failed read leaves an empty list rather than stale
            // selections.
            selectionsInt = new List<selectionModePid>();

            XmlSerializer xms = new XmlSerializer(selectionsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);

            StreamReader reader = null;
            try
            {
                // This uses the same undecorated path as save, so a round trip reads the file that
                // save wrote.
                reader = new StreamReader(fileName);
                // If this throws, the empty list assigned above stays in place.
                selectionsInt = (List<selectionModePid>)xms.Deserialize(reader);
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
    #endregion ModePidSelectionFileAccess class
}
