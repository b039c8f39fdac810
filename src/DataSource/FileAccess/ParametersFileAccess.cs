/*
 * Keeps a list of parameter items in memory and moves it to and from an XML file in the data
 * directory with XmlSerializer. load replaces the list with the file's contents, sorts it and logs
 * the count, while save writes the current list back. Both show failures in a message box instead
 * of throwing, and both attach the base class's unknown-node, attribute, element and
 * unreferenced-object handlers to the serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;

using static SharedObjects.Misc.XmlClass;
using System.IO;
using System.Collections;
using SharedObjects;
using SharedObjects.Misc;

namespace DataSource.FileAccess
{
    /// <summary>
    /// Class ParametersFileAccess holds all of the parameters for the GUI.
    /// </summary>
    public class ParametersFileAccess : XmlParserHelper
    {
        //holds the file name for parameters
        private string fileName;

        /// <summary>
        /// Gets the param list.
        /// </summary>
        /// <value>The param list.</value>
        public IList<parameteritem> paramlist
        {
            // Returns the live internal list, so edits made through it are what save writes; load
            // swaps in a new list object, so a reference taken earlier stops following it.
            get { return paramlistInt; }
        }

        //private list used to hold parameters
        private List<parameteritem> paramlistInt = new List<parameteritem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersFileAccess"/> class.
        /// </summary>
        public ParametersFileAccess(ILogging iLogging, string fileName, string dataFileDir)
            : base(iLogging, dataFileDir)
        {
            // The file name is stored as given and later appended straight onto dataFileDir, so
            // the directory string must already end with its separator.
            this.fileName = fileName;
        }

        /// <summary>
        /// Saves the form parameters.
        /// </summary>
        /// <returns>true if saved successfully, false if it threw an exception.</returns>
        public bool save()
        {
            bool saved = false;

            //use serializer
            XmlSerializer xmlSerializer = new XmlSerializer(paramlistInt.GetType());
            xmlSerializer.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xmlSerializer.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xmlSerializer.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xmlSerializer.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);

            TextWriter textWriter = null;
            try
            {
                // StreamWriter creates or overwrites the file; saved turns true only after
                // Serialize finishes, so an exception while opening or writing returns false.
                textWriter = new StreamWriter(this.dataFileDir + fileName);
                xmlSerializer.Serialize(textWriter, paramlistInt);
                saved = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (textWriter != null)
                    textWriter.Close();
            }
            return saved;
        }

        /// <summary>
        /// Loads the form parameters.
        /// </summary>
        public void load()
        {
            iLogging.appendText("Loading Parameters.\r\n");
            // The list is reset first, so if opening or deserializing fails the caller gets an
            // empty list rather than the previous contents, and the sort and count below still
            // run, logging 0.
            paramlistInt = new List<parameteritem>();
            XmlSerializer xmlSerializer = new XmlSerializer(paramlistInt.GetType());
            xmlSerializer.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xmlSerializer.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xmlSerializer.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xmlSerializer.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);

            StreamReader textReader = null;
            try
            {
                textReader = new StreamReader(this.dataFileDir + fileName);
                paramlistInt = (List<parameteritem>)xmlSerializer.Deserialize(textReader);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Load failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (textReader != null)
                    textReader.Close();
            }

            // Sorting runs after every load, successful or not.
            paramlistInt.Sort(Utils.parameterlist_sorter);
            iLogging.appendText(paramlistInt.Count + " Parameters Loaded from XML file.\r\n");
        }
    }
}
