/*
 * Loads the application's XML data sets behind one IDataSource, with one file accessor per data
 * set and all files under a shared data directory. The static locateDataFiles picks that
 * directory. The constructor wires the accessors without touching disk, and load then reads every
 * file in a fixed order. The list properties expose each accessor's current list, and each save
 * method writes one data set back to its file.
 */
using System;
using System.Collections.Generic;
using SharedObjects.DataMgmt;
using SharedObjects;
using DataSource.FileAccess;
using System.Windows.Forms;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using System.IO;

namespace DataSource
{
    public class DataSourceImplementation : IDataSource
    {
        /// <summary>
        /// Bare file names that the accessors join directly onto dataFileDir, so the directory
        /// string has to end with a path separator.
        /// </summary>
        public const string COMMSPEED_FILE = "commspeeds.xml";
        public const string PREFERENCES_FILE = "preferences.xml";
        public const string PARAMETERS_FILE = "parameters.xml";
        public const string MODES_FILE = "modes.xml";
        public const string PIDGROUP_FILE = "pidgroups.xml";
        public const string UNITS_FILE = "units.xml";
        public const string VEHICLES_FILE = "vehicles.xml";
        public const string ICONS_FILE = "icons.xml";
        public const string FILTER_FILE = "filters.xml";
        public const string GAUGES_FILE = "gauges.xml";
        public const string TELLTALES_FILE = "telltales.xml";
        public const string OBDCODES_FILE = "obdcodes.txt";

        private ILogging iLogging;
        private IPreferences iPreferences;

        /// <summary>
        /// One accessor per data set; each owns the list that the matching property below returns.
        /// </summary>
        private CommspeedFileAccess commspeedFileAccess;
        private VehiclesFileAccess vehiclesFileAccess;
        private ModeFileAccess modeFileAccess;
        private PidGroupFileAccess pidGroupFileAccess;
        private UnitsFileAccess unitsFileAccess;
        private ParametersFileAccess parametersFileAccess;
        private IconFileAccess iconFileAccess;
        private FilterFileAccess filterFileAccess;
        private GaugeFileAccess gaugeFileAccess;
        private TelltaleFileAccess telltaleFileAccess;

        /// <summary>
        /// Each property returns the accessor's list object itself, not a copy. Every load replaces
        /// that object, so changes made through a reference taken before a reload are not written
        /// by a later save.
        /// </summary>
        public IList<commspeed> commspeeds { get { return commspeedFileAccess.commspeeds; } }
        public IList<vehicle> vehicles { get { return vehiclesFileAccess.vehicles; } }
        public IList<modeitem> modes { get { return modeFileAccess.modegroups; } }
        public IList<pidgroup> pidgroups { get { return pidGroupFileAccess.pidgrouplist; } }
        public IList<pidgroup> restrictedPidgroups { get { return pidGroupFileAccess.restrictedPidgrouplist; } }
        public IList<unititem> units { get { return unitsFileAccess.unitslist; } }
        public IList<parameteritem> parameters { get { return parametersFileAccess.paramlist; } }
        public IList<icon> icons { get { return iconFileAccess.icons; } }
        public IList<filter> filters { get { return filterFileAccess.filters; } }
        public IList<gaugeitem> gauges { get { return gaugeFileAccess.gaugeitems; } }
        public IList<telltaleitem> telltales { get { return telltaleFileAccess.telltaleitems; } }

        public string dataFileDir { get; private set; }


        /// <summary>
        /// Only stores dependencies and builds accessors, so the lists stay empty until load runs.
        /// The PID group accessor receives this instance so it can look up units while filtering.
        /// </summary>
        public DataSourceImplementation(ILogging iLogging, IPreferences iPreferences, string dataFileDir)
        {

            this.iLogging = iLogging;
            this.iPreferences = iPreferences;
            this.dataFileDir = dataFileDir;

            commspeedFileAccess = new CommspeedFileAccess(this.iLogging, COMMSPEED_FILE, this.dataFileDir);
            vehiclesFileAccess = new VehiclesFileAccess(this.iLogging, VEHICLES_FILE, this.dataFileDir);
            unitsFileAccess = new UnitsFileAccess(this.iLogging, UNITS_FILE, this.dataFileDir);
            parametersFileAccess = new ParametersFileAccess(iLogging, PARAMETERS_FILE, this.dataFileDir);
            modeFileAccess = new ModeFileAccess(this.iLogging, MODES_FILE, this.dataFileDir);
            pidGroupFileAccess = new PidGroupFileAccess(this.iPreferences, this.iLogging, this, PIDGROUP_FILE, this.dataFileDir);
            iconFileAccess = new IconFileAccess(this.iLogging, ICONS_FILE, this.dataFileDir);
            filterFileAccess = new FilterFileAccess(iLogging, FILTER_FILE, this.dataFileDir);
            gaugeFileAccess = new GaugeFileAccess(iLogging, GAUGES_FILE, this.dataFileDir);
            telltaleFileAccess = new TelltaleFileAccess(iLogging, TELLTALES_FILE, this.dataFileDir);
        }

        /// <summary>
        /// Expands environment variables in each entry of Utils.DEFAULT_DATA_FILE_DIR in order and
        /// returns the first one that holds the parameters file. If none does, it shows an
        /// information box and falls back to the working directory with a backslash appended.
        /// </summary>
        public static string locateDataFiles()
        {
            string dataFileDir = null;

            foreach (string location in Utils.DEFAULT_DATA_FILE_DIR)
            {
                string defaultDataFileDir = Environment.ExpandEnvironmentVariables(location);
                // Only the parameters file is probed; a directory that has it is accepted even if
                // other data files are absent.
                if (File.Exists(defaultDataFileDir + PARAMETERS_FILE))
                {
                    dataFileDir = defaultDataFileDir;
                    break;
                }
            }

            if (dataFileDir == null)
            {
                string currentDir = Directory.GetCurrentDirectory();
                MessageBox.Show("Data files not found in expected location '" + dataFileDir + "',\r\ntrying current directory '" + currentDir + "' instead.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                dataFileDir = currentDir + "\\";
            }
            return dataFileDir;
        }

        /// <summary>
        /// Units must load before PID groups, because PidGroupFileAccess.load reads units through
        /// this object to decide which sensors to keep. Each accessor catches its own read errors,
        /// so a bad or missing file leaves only that list empty and the later files still load.
        /// </summary>
        public void load()
        {
            commspeedFileAccess.load();
            unitsFileAccess.load();
            parametersFileAccess.load();
            vehiclesFileAccess.load();
            modeFileAccess.load();
            pidGroupFileAccess.load();
            iconFileAccess.load();
            filterFileAccess.load();
            gaugeFileAccess.load();
            telltaleFileAccess.load();
        }

        /// <summary>
        /// Rebuilds both the full and restricted PID group lists from disk, using the current
        /// preferred unit category and the units already in memory.
        /// </summary>
        public void loadPidgroups()
        {
            pidGroupFileAccess.load();
        }

        /// <summary>
        /// Each save overwrites one data set's file; the accessor's bool result is dropped, so
        /// failures surface only through its message box.
        /// </summary>
        public void saveCommspeeds() { commspeedFileAccess.save(); }
        public void saveVehicles() { vehiclesFileAccess.save(); }
        public void saveUnits() { unitsFileAccess.save(); }
        public void saveParameters() { parametersFileAccess.save(); }
        public void saveModes() { modeFileAccess.save(); }
        public void savePidgroups()
        {
            pidGroupFileAccess.save();
        }
        public void saveIcons() { iconFileAccess.save(); }
        public void saveFilters() { filterFileAccess.save(); }
        public void saveGauges() { gaugeFileAccess.save(); }
        public void saveTelltales() { telltaleFileAccess.save(); }
    }
}
