/*
 * Writes a delimited text data log through the value log writer supplied by the injected logging
 * object. initLog writes a header row of quoted value names, optionally followed by GPS columns,
 * and resets one value slot per key. logData and logGps store the latest readings under separate
 * locks so they can run alongside performLog. performLog then writes one row: seconds elapsed
 * since initLog, each stored value in the order GetKeys returns, and the GPS fields if a fix is
 * recent. Stored values are not cleared after a row, so later rows repeat the last known value
 * until it is overwritten.
 */
using System;
using SharedObjects.DataLogging;
using SharedObjects.DataLogging.Objects;
using System.Globalization;
using SharedObjects.Misc;

namespace DataLogging
{
    public class DataLogInstance : IDataLogInstance
    {
        SharedObjects.ILogging iLogging;
        /// <summary>
        /// Reset by initLog; this default only matters if performLog runs first.
        /// </summary>
        long logStart = DateTime.Now.Ticks;
        StackedDictionary<uint, string> logvalues = new StackedDictionary<uint, string>();
        GpsData lastGpsData;
        /// <summary>
        /// Held in ticks; the default of zero fails the age check in performLog, so no GPS fields
        /// are written before the first logGps call.
        /// </summary>
        long lastGpsTime;
        Object gpsLock = new Object();
        string csvSep = ";";

        public DataLogInstance(SharedObjects.ILogging iLogging)
        {
            this.iLogging = iLogging;
            // Where the decimal separator is a comma, the semicolon is kept so numbers do not
            // split into extra fields.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                csvSep = ",";
        }

        public bool isLogOpen()
        {

            // The log counts as open whenever the writer exists.
            return !(iLogging.getValueDataLogWriter() == null);

        }

        public void initLog(StackedDictionary<uint, string> valueNames, bool hasGps)
        {
            // A null name list leaves both the output and the stored slots untouched.
            if (valueNames != null)
            {
                var valueDataLogWriter = iLogging.getValueDataLogWriter();
                logStart = DateTime.Now.Ticks;
                valueDataLogWriter.Write("Timestamp (s)");
                // Each key is re-seeded with an empty string, so a value not logged since initLog
                // writes an empty field.
                logvalues.Clear();
                foreach (var d in valueNames.GetKeys())
                {
                    logvalues.Add(d, string.Empty);
                    
                    string name = (string)valueNames.Get(d);
                    // The separator comes before each name because data rows start with the
                    // timestamp column.
                    valueDataLogWriter.Write(csvSep + "\"");
                    valueDataLogWriter.Write(name+"\"");
                }
                if (hasGps)
                {
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("Lat");
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("Lon");
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("Altitude (m)");
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("Speed (km/h)");
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("Heading °");
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("Horiz Dilution (m)");
                    valueDataLogWriter.Write(csvSep);
                    valueDataLogWriter.Write("GPS Time (UTC, yyyy-MM-dd HH:mm:ss)");
                }
                valueDataLogWriter.WriteLine();
            }
        }

        public void logData(uint[] key, double value)
        {
            lock (logvalues)
            {
                // Formatted with the current culture, matching the separator choice made in the
                // constructor.
                logvalues.Set(key, value.ToString());
            }
        }

        public void logGps( GpsData lastGpsData, long lastGpsTime)
        {
            lock (gpsLock)
            {
                this.lastGpsData = lastGpsData;
                this.lastGpsTime = lastGpsTime;
            }
            
        }

        public void performLog()
        {
            var valueDataLogWriter = iLogging.getValueDataLogWriter();
            if (valueDataLogWriter != null)
            {

                try
                {

                    if (valueDataLogWriter != null)
                    {
                        var now = DateTime.Now.Ticks;
                        // A tick is 100 ns, so 25,000,000 elapsed ticks become "2.500", or "2,500"
                        // in a comma-decimal culture.
                        valueDataLogWriter.Write(String.Format("{0:0.000}", (now - logStart) / 10000000.0));
                        lock (logvalues)
                        {
                            foreach (var logValue in logvalues.GetKeys())
                            {
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(logvalues.Get(logValue));
                            }
                        }
                        lock (gpsLock)
                        {
                            // A fix 12 seconds old is skipped, leaving that row shorter than the
                            // header.
                            if ((DateTime.Now.Ticks - lastGpsTime) / 10000000.0 < 10)
                            {
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(lastGpsData.lat.ToString());
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(lastGpsData.lon.ToString());
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(lastGpsData.altitude.ToString());
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(lastGpsData.speedKph.ToString());
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(lastGpsData.heading.ToString());
                                valueDataLogWriter.Write(csvSep);
                                valueDataLogWriter.Write(lastGpsData.dilution.ToString());
                                valueDataLogWriter.Write(csvSep);
                                // Invariant culture keeps the date in the format named in the
                                // header.
                                valueDataLogWriter.Write(lastGpsData.dateTime.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture));
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // On failure, the message replaces the rest of the row, and the row is still
                    // terminated below.
                    valueDataLogWriter.Write(ex.Message);
                }
                valueDataLogWriter.WriteLine();
                // Flushing after each row pushes it to the output straight away.
                valueDataLogWriter.Flush();
            }

        }
    }
}
