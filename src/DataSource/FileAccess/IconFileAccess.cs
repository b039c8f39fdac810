/*
 * Loads and saves the icon list as XML in the file at dataFileDir plus fileName. The iconsInt
 * field is initialized empty at declaration. load replaces it with the deserialized list, sorts
 * that with Utils.icon_sorter and logs the count; save serializes it back. The icons property
 * returns the live list, so edits made through it are what save writes. Errors are reported with a
 * message box, not exceptions.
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
    #region IconFileAccess class
    public class IconFileAccess : XmlParserHelper
    {
        private string fileName;

        public IList<icon> icons
        {
            get
            {
                return this.iconsInt;
            }
        }

        /// <summary>
        /// Starts empty, so save before any load produces a file with an empty list.
        /// </summary>
        private List<icon> iconsInt = new List<icon>();

        public IconFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
        }

        public bool save()
        {
            bool fSuccess = false;

            // The serializer type comes from the list's runtime type, List<icon>.
            XmlSerializer xms = new XmlSerializer(iconsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter writer = null;
            try
            {
                // The directory and name are concatenated directly, e.g. "data\" + "icons.xml";
                // dataFileDir must end with a separator.
                writer = new StreamWriter(dataFileDir + fileName);
                xms.Serialize(writer, iconsInt);
                fSuccess = true;
            }
            catch (System.Exception e)
            {
                // On failure the user is told and save returns false; the file may be left partly
                // written if Serialize failed midway.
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
            iLogging.appendText("Loading Icons.\r\n");

            // A fresh list is created before reading, so a failed load leaves no icons from an
            // earlier load.
            this.iconsInt = new List<icon>();

            XmlSerializer xms = new XmlSerializer(iconsInt.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(dataFileDir + fileName);
                // A deserialize error skips this assignment, keeping the empty list.
                iconsInt = (List<icon>)xms.Deserialize(reader);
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

            // Sorting and logging happen even when loading failed, giving a count of 0.
            this.iconsInt.Sort(new Comparison<icon>(Utils.icon_sorter));
            iLogging.appendText(this.iconsInt.Count + " Icons Loaded from XML file.\r\n");
        }
    }
    #endregion IconFileAccess class
}
