/*
 * Test helpers find the AppData folder by walking up from the test binaries, copy it whole into a
 * fresh temp folder for each test, and load a DataSourceImplementation from such a copy. Prefs
 * supplies fixed preference values plus a dictionary for named ones. Readings records what a
 * parser presents or passes to a panel, so tests can assert on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DataSource;
using SharedObjects.DataMgmt;
using SharedObjects.Misc;
using SharedObjects.Protocol.OBD;

namespace CanApp.Tests
{
    /// <summary>Copies of the shipped AppData folder, one per test, and small test doubles.</summary>
    public static class TestData
    {
        public static string appData()
        {
            // The search starts at the test binaries' folder and goes up one parent at a time. If
            // no ancestor holds AppData, GetDirectoryName reaches null past the root and
            // Path.Combine throws.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "AppData")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "AppData");
        }

        /// <summary>A fresh copy of AppData; the path ends with a separator as the code expects.</summary>
        public static string copy()
        {
            // Each copy gets a new folder name, so tests never share or alter the shipped AppData.
            string target = Path.Combine(Path.GetTempPath(), "canapp-" + Guid.NewGuid().ToString("N"));
            copyDir(appData(), target);
            // Callers append file names directly, such as dir + "preferences.xml", so the
            // separator is needed.
            return target + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The copy is recursive: the files of a folder first, then each subfolder. File.Copy does
        /// not overwrite, which holds only because the target is new.
        /// </summary>
        private static void copyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                copyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public static DataSourceImplementation load(string dir, TestLogging log, int unitCategory = 0)
        {
            // The unit category goes in through Prefs; load then reads the files under dir.
            var ds = new DataSourceImplementation(log, new Prefs { selectedUnitCategory = unitCategory }, dir);
            ds.load();
            return ds;
        }
    }

    /// <summary>
    /// All fixed values are constants. Only getPreference, getIntPreference and setPreference use
    /// the values dictionary; a missing name gives null or 0, and a non-numeric value makes
    /// getIntPreference throw.
    /// </summary>
    public class Prefs : IPreferences
    {
        public Dictionary<string, string> values = new Dictionary<string, string>();
        public IList<string> refreshIntervals { get { return new List<string> { "100" }; } }
        public int selectedUnitCategory { get; set; }
        public int defaultTimeout { get { return 1000; } }
        public int secondaryYThreshold { get { return 0; } }
        public string obdCodeDatabase { get { return "obdcodes.txt"; } }
        public string gpsSerialPortName { get { return null; } }
        public bool developerMode { get { return false; } }
        public int sendDelay { get { return 0; } }
        public byte blockSize { get { return 0; } }
        public byte frameSpacing { get { return 0; } }
        public int getIntPreference(string name) { string v; return values.TryGetValue(name, out v) ? int.Parse(v) : 0; }
        public string getPreference(string name) { string v; return values.TryGetValue(name, out v) ? v : null; }
        public void setPreference(string name, string value) { values[name] = value; }
    }

    /// <summary>Collects the readings a parser presents.</summary>
    public class Readings : IDataPresentation, IDataPanel
    {
        public readonly List<IPresentationData> values = new List<IPresentationData>();
        public readonly List<byte[]> other = new List<byte[]>();
        public void simpleDataAdd(IPresentationData d) { values.Add(d); }
        public void add(uint sourceAddress, byte mode, Control control) { }
        /// <summary>
        /// Every payload is recorded and reported as handled; popNext is left unchanged.
        /// </summary>
        public bool parse(uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol)
        {
            other.Add(payload);
            return true;
        }
    }
}
