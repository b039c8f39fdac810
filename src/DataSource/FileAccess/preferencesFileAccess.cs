/*
 * Keeps user preferences in a dictionary keyed by preference name and moves them to and from one
 * XML file in dataFileDir. save flattens the dictionary's values into a list and serializes that
 * list; load deserializes a list and rebuilds the dictionary from each entry's name. Until load
 * runs, the dictionary is empty. The two methods report errors differently: save shows a message
 * box and returns false, while load only writes the error to the log.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;

using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;



namespace DataSource.FileAccess
{
    #region PreferencesFileAccess class
    /// <summary>
    /// Loads and saves user preferences as XML, keyed by preference name. The constants are the
    /// expected names.
    /// </summary>
    public class PreferencesFileAccess : XmlParserHelper
    {
        /// <summary>
        /// A lookup with one of these keys finds an entry only when a stored pref.name equals it
        /// exactly, case included.
        /// </summary>
        public const string UNITS = "units";
        public const string DEFAULT_TIMEOUT = "default_timeout";
        public const string MSG_QUEUE_SIZE = "msg_queue_size";
        public const string SECONDARY_Y_THRESHOLD = "secondary_y_threshold";
        public const string VEHICLE = "vehicle";
        public const string OBDINFOSITE = "obdinfosite";
        public const string LAST_DATA_DIRECTORY = "lastDataDirectory";
        public const string ADVANCED_MODE = "advancedMode";
        public const string DEVELOPER_MODE = "developerMode";
        public const string WINDOW_SIZE = "windowSize";
        public const string SEND_DELAY = "sendDelay";
        public const string BLOCK_SIZE = "blockSize";
        public const string FRAME_SPACING = "frameSpacing";

        private string fileName;
        /// <summary>
        /// Kept sorted by name, so save writes the preferences in name order.
        /// </summary>
        public IDictionary<string, preference> preferences { get; private set; }


        public PreferencesFileAccess(SharedObjects.ILogging iLogging, string fileName, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
            this.preferences = new SortedDictionary<string, preference>();
        }

        public bool save()
        {
            bool fSuccess = false;

            // The dictionary is written out as a flat list of its values; the keys are rebuilt
            // from pref.name when loading.
            List<preference> prefs = new List<preference>(this.preferences.Values);
            XmlSerializer xms = new XmlSerializer(prefs.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter writer = null;
            try
            {
                // The path is built by plain string concatenation, so dataFileDir must end with a
                // path separator. StreamWriter replaces any existing file at that path.
                writer = new StreamWriter(dataFileDir + fileName);
                xms.Serialize(writer, prefs);
                fSuccess = true;
            }
            catch (System.Exception e)
            {
                // The failure reaches the caller only as the false return value; nothing is
                // thrown.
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
            iLogging.appendText("Loading Preferences.\r\n");
            // This starts as an empty list, so if the file is missing or unreadable the loop below
            // adds nothing and the log reports 0.
            var prefs = new List<preference>();

            XmlSerializer xms = new XmlSerializer(prefs.GetType());
            xms.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xms.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xms.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xms.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(dataFileDir + fileName);
                prefs = (List<preference>)xms.Deserialize(reader);
            }
            catch (Exception ex)
            {
                // Unlike save, a failed load shows no message box and is only logged.
                iLogging.appendText(ex.Message + "\r\n");
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Cleared even after a failed load, which leaves no preferences at all.
            preferences.Clear();
            foreach (preference pref in prefs)
            {
                // Add throws if two entries in the file have the same name, leaving only the
                // entries before that point.
                this.preferences.Add(pref.name, pref);
            }
            // The count is taken from the deserialized list; it equals the dictionary size because
            // a duplicate name throws before this line is reached.
            iLogging.appendText(prefs.Count + " Preferences Loaded from XML file.\r\n");


        }

    }
    #endregion PreferencesFileAccess class
}
