/*
 * Maintains a sorted map from code to description, read from and written to a plain text file with
 * one "CODE description" entry per line. loadObdCodes finds and opens the file, trying dataFileDir
 * and then the executing assembly's directory. loadCodes then rebuilds the map, and openInFile
 * records in fileName the path that actually opened. save writes in the same format, so a saved
 * file can be loaded again. addCodes and add extend the map in memory and create it on first use
 * when it is null.
 */
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;


namespace DataSource.FileAccess
{
    #region ObdCodeFileAccess class
    public class ObdCodeFileAccess : XmlParserHelper
    {
        public string fileName { get; private set; }
        /// <summary>
        /// Null after the bool constructor with newList false, until load, addCodes or add creates
        /// it.
        /// </summary>
        public SortedDictionary<string, string> obdcodes { get; private set; }

        /// <summary>
        /// newList chooses between an empty map and null. fileName stays null until a load
        /// succeeds.
        /// </summary>
        public ObdCodeFileAccess(SharedObjects.ILogging iLogging, bool newList, string dataFileDir) :
            base(iLogging, dataFileDir)
        {
            if (newList)
            {   // *** only use this if loading additional codes
                obdcodes = new SortedDictionary<string, string>();
            }
            else
            {
                obdcodes = null;
            }
            fileName = null;
        }
        public ObdCodeFileAccess(SharedObjects.ILogging iLogging, SortedDictionary<string, string> addCodes, string dataFileDir):
            base(iLogging, dataFileDir)
        {
            // Copies addCodes into a new map, so later changes to the argument do not affect this
            // instance.
            obdcodes = new SortedDictionary<string, string>(addCodes);
            fileName = null;
        }

        public void addCodes(SortedDictionary<string, string> additionalCodes)
        {
            if (obdcodes == null)
            {
                obdcodes = new SortedDictionary<string, string>();
            }
            if (additionalCodes != null)
            {
                // Codes already present keep their existing description; only new keys are added.
                foreach (string key in additionalCodes.Keys)
                {
                    if (!obdcodes.ContainsKey(key))
                    {
                        obdcodes.Add(key, additionalCodes[key]);
                    }
                }
            }
        }

        public void add(string code, string description)
        {
            if (obdcodes == null)
            {
                obdcodes = new SortedDictionary<string, string>();
            }
            // SortedDictionary.Add throws ArgumentException if the code already exists, unlike
            // addCodes, which skips existing codes.
            this.obdcodes.Add(code, description);
        }

        public void save()
        {
            // fileName is set only when openInFile succeeds, so this needs a prior successful
            // load.
            save(fileName);
        }
        public void save(string saveFileName)
        {
            iLogging.appendText("Saving OBD codes to file : " + saveFileName + "\r\n");
            // A bare name equals its own GetFileName and is placed in dataFileDir, e.g.
            // "codes.txt" becomes dataFileDir + "codes.txt". A path with a directory is left as it
            // is.
            if (saveFileName == Path.GetFileName(saveFileName))
            {
                saveFileName = dataFileDir + saveFileName;
            }
            StreamWriter sw = null;
            try
            {
                // There is no catch here, so I/O errors reach the caller; obdcodes must not be
                // null.
                sw = new StreamWriter(saveFileName);
                foreach (string key in obdcodes.Keys)
                {
                    // Writes a key, a space and the description, which matches what loadCodes
                    // parses.
                    sw.WriteLine(key + " " + obdcodes[key]);
                }
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        public void loadObdCodes(string codefile, bool specificFile)
        {
            // openInFile returns null when no file could be opened; obdcodes is then left
            // untouched.
            using (System.IO.StreamReader sr = openInFile(codefile, specificFile))
            {
                if (sr != null)
                {
                    try
                    {
                        loadCodes(sr);
                    }
                    finally
                    {
                        closeInFile(sr);
                    }
                }
            }
        }

        /// <summary>
        /// Swallows any exception from Close so that a close error cannot mask one from loadCodes.
        /// </summary>
        private static void closeInFile(System.IO.StreamReader sr)
        {
            try
            {
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
            catch
            {   // shouldn't happen!
            }
        }

        private System.IO.StreamReader openInFile(string codefile, bool specificFile)
        {
            System.IO.StreamReader sr = null;

            // Only the file name part of codefile is used for the non-specific search.
            string name = Path.GetFileName(codefile);
            string cwd = Assembly.GetExecutingAssembly().GetName().CodeBase;
            // CodeBase is a URI, so it is turned into a local path before taking its directory.
            string path = Path.GetDirectoryName(new System.Uri(cwd).LocalPath);
            string path2 = path + "\\" + name;

            iLogging.appendText("Loading OBD data from file.\r\n");

            try
            {
                if (specificFile)
                {   // absolute path passed in by caller
                    sr = new System.IO.StreamReader(codefile);
                    fileName = codefile;
                }
                else
                {
                    try
                    {
                        // First choice is dataFileDir + name; if that throws, the next attempt is
                        // the assembly directory, e.g. "<assemblyDir>\obd.txt".
                        sr = new System.IO.StreamReader(dataFileDir + name);
                        fileName = dataFileDir + name;
                    }
                    catch
                    {
                        sr = new System.IO.StreamReader(path2);
                        fileName = path2;
                    }
                }
                // This is reached only when one of the opens succeeded; otherwise the outer catch
                // skips it.
                iLogging.appendText("Found OBD codes in file : " + fileName + "\r\n");
            }
            catch
            {
                // ignore it and let this routine return a null.
                // the caller will clean it up.
            }

            return sr;
        }

        private void loadCodes(System.IO.StreamReader sr)
        {
            string s = string.Empty;

            // The map is replaced, so any codes added earlier through addCodes or add are
            // discarded.
            this.obdcodes = new SortedDictionary<string, string>();

            while ((s = sr.ReadLine()) != null)
            {
                if (s.Length > 0)
                {
                    if (!s.StartsWith(";"))
                    {
                        // idx > 0 skips lines with no space and lines that start with a space.
                        int idx = s.IndexOf(' ');
                        if (idx > 0)
                        {
                            // For example, "p0100 Mass air flow" gives key "P0100" and description
                            // "Mass air flow"; everything after the first space is kept.
                            string key = s.Substring(0, idx);
                            key = key.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                            // The first occurrence of a code wins, and later duplicates are
                            // ignored.
                            if (!this.obdcodes.ContainsKey(key))
                            {
                                try
                                {
                                    this.obdcodes.Add(key, s.Substring(idx + 1));
                                }
                                catch
                                {   // suppress duplicate key exceptions
                                }
                            }
                        }
                    }
                    else
                    { // comment - ignore
                    }
                }
                else
                { // zero length - ignore
                }
            }
        }
    }
    #endregion ObdCodeFileAccess class
}
