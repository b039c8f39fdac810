/*
 * Provides the shared base for the XML file accessors: a logging sink, the data directory, a
 * reader factory and four XmlSerializer event handlers. Subclasses attach the handlers to each
 * serializer, so input that does not match the target type is logged and skipped instead of
 * aborting the load. Subclasses also wrap file streams with createSafeReader before deserializing.
 * GaugeFileAccess follows the same load and save pattern for the gauge list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using System.IO;

namespace DataSource.FileAccess
{
    public class XmlParserHelper
    {
        protected ILogging iLogging { get; private set; }
        /// <summary>
        /// File names are joined to this by plain concatenation, so it must end with a path
        /// separator.
        /// </summary>
        protected string dataFileDir { get; private set; }

        protected XmlParserHelper(ILogging iLogging, string dataFileDir)
        {
            this.iLogging = iLogging;
            this.dataFileDir = dataFileDir;
        }

        /// <summary>
        /// Wraps any TextReader in an XmlTextReader configured before first use; the caller still
        /// owns and closes the underlying reader.
        /// </summary>
        protected static XmlReader createSafeReader(TextReader textReader)
        {
            XmlTextReader reader = new XmlTextReader(textReader);
            // Drops whitespace that is not significant, so indentation in the file does not reach
            // the serializer.
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.Normalization = true;
            // With no resolver, the reader does not fetch external DTDs or entities named in the
            // file.
            reader.XmlResolver = null;
            return reader;
        }

        /// <summary>
        /// These handlers fire during Deserialize; each writes one tab-separated line to the log
        /// and lets deserialization continue.
        /// </summary>
        protected void xms_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            iLogging.appendText("Unknown Node:" + e.Name + "\t" + e.Text + "\r\n");
        }

        protected void xms_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            XmlAttribute attr = e.Attr;
            iLogging.appendText("Unknown Attribute:" + attr.Name + "\t" + attr.Value + "\r\n");
        }

        protected void xms_UnknownElement(object sender, XmlElementEventArgs e)
        {
            XmlElement elmnt = e.Element;
            iLogging.appendText("Unknown Element:" + elmnt.Name + "\t" + elmnt.InnerText + "\r\n");
        }

        protected void xms_UnreferencedObject(object sender, UnreferencedObjectEventArgs e)
        {
            iLogging.appendText("Unreferenced object:" + e.UnreferencedId + "\r\n");
        }
    }

    /// <summary>
    /// Follows the same pattern as the other accessors: load resets the list, deserializes the
    /// gauges file and sorts it with Utils.gaugeitem_sorter. save returns true only when
    /// serialization completes.
    /// </summary>
    public class GaugeFileAccess : XmlParserHelper
    {
        private string fileName;

        public IList<gaugeitem> gaugeitems { get { return gaugeitemsInt; } }

        private List<gaugeitem> gaugeitemsInt = new List<gaugeitem>();

        public GaugeFileAccess(ILogging iLogging, string fileName, string dataFileDir)
            : base(iLogging, dataFileDir)
        {
            this.fileName = fileName;
        }
        public bool save()
        {
            bool result = false;
            XmlSerializer xs = new XmlSerializer(gaugeitemsInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            TextWriter tw = null;
            try
            {
                tw = new StreamWriter(dataFileDir + fileName);
                xs.Serialize(tw, gaugeitemsInt);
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
            // Reset first so a failed read leaves the gauge list empty instead of stale.
            gaugeitemsInt = new List<gaugeitem>();
            XmlSerializer xs = new XmlSerializer(gaugeitemsInt.GetType());
            xs.UnknownNode += new XmlNodeEventHandler(xms_UnknownNode);
            xs.UnknownAttribute += new XmlAttributeEventHandler(xms_UnknownAttribute);
            xs.UnknownElement += new XmlElementEventHandler(xms_UnknownElement);
            xs.UnreferencedObject += new UnreferencedObjectEventHandler(xms_UnreferencedObject);
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(dataFileDir + fileName);
                gaugeitemsInt = (List<gaugeitem>)xs.Deserialize(createSafeReader(sr));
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
            gaugeitemsInt.Sort(Utils.gaugeitem_sorter);
            iLogging.appendText(gaugeitemsInt.Count + " Commspeeds Loaded from XML file.\r\n");
        }
    }
}
