/*
 * Plots timed readings as line series on a chart and lets the user print the chart, save it as an
 * image or export the plotted values to a CSV file. simpleDataAdd finds or creates one series per
 * distinct source address, mode, PID and sensor, picks its Y axis from the value ranges, and
 * appends a point whose X is seconds since t0. Chart changes go through helpers that marshal onto
 * the UI thread with Invoke, so data may arrive from other threads. Exports read back from the
 * chart itself: images come from drawing a temporarily resized chart, and CSV rows come from
 * grouping every enabled series' points by poll interval.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;
using SharedObjects;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SharedObjects.Misc;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;
using static SharedObjects.Misc.XmlClass;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;
using UserInterface.Properties;
using System.Windows.Forms.DataVisualization;

namespace UserInterface.GUI.OBD
{
    public partial class PlotDataPanel : AbstractUserControl, IDataPresentation
    {
        private const string LEGEND_NAME = "Legend";
        /// <summary>
        /// Characters kept by buildProposedFileName; every other character of the title is dropped
        /// from proposed file names.
        /// </summary>
        private const string ALLOWED_CHARS = " _()°%÷0123456789abcdefghijklmnopqrstuvwxyzåäöüøæñABCDEFGHIJKLMNOPQRSTUVWXYZÅÄÖÜØÆÑ";
        /// <summary>
        /// Index order is shared with the case numbers in writeToFile, so entries can't be
        /// reordered or inserted without changing that switch.
        /// </summary>
        static readonly string[] extensions = { ".png", ".gif", ".bmp", ".jpg", ".tiff", ".emf", ".wmf", ".exif", ".jpeg", ".tif" };

        /// <summary>
        /// Reference time subtracted from each reading's t1 before dividing by 1000 to get the X
        /// value.
        /// </summary>
        private long t0;
        private Legend legend1;
        /// <summary>
        /// Maps the four-value key (source address, mode, PID, sensor id) to the series that plots
        /// it, so repeated readings of the same value extend one line.
        /// </summary>
        private StackedDictionary<uint, Series> graphs = new StackedDictionary<uint, Series>();
        /// <summary>
        /// Running counter put into each new series name, so two series with the same address,
        /// label and unit still get distinct names.
        /// </summary>
        private uint seriesNumber = 1;
        IPreferences iPreferences;

        private string title;
        private int pollInterval;
        private IContainer components;
        private Chart chart1;
        private Button printButton;
        private Button saveImageButton;
        private SaveFileDialog saveFileDialog1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private Button saveCsvButton;
        private SaveFileDialog saveFileDialog2;
        /// <summary>
        /// Value range of the first series placed on the chart; -1 means no series has been created
        /// yet, and later series are compared against it to choose primary or secondary Y axis.
        /// </summary>
        private double span1 = -1;

        public PlotDataPanel() :
            base()
        {
            iPreferences = null;
            title = null;
            t0 = 0;
            pollInterval = 0;

            InitializeComponent();
        }

        /// <summary>
        /// Builds a live plotting panel; iPreferences is needed once a second series arrives,
        /// because the axis choice reads secondaryYThreshold from it.
        /// </summary>
        public PlotDataPanel(ILogging iLogging, IPreferences iPreferences, IApplicationTree applicationTree, String title, long t0, int pollInterval, bool grouped, byte modeByte, uint pidData)
            : base(iLogging, (vehicle)null, applicationTree)
        {
            this.iPreferences = iPreferences;
            this.title = title;
            this.t0 = t0;
            this.pollInterval = pollInterval;
            InitializeComponent();
            // Mono's InvokeRequired is false for a control without a handle, so it is made here, on the UI thread, while the view is hidden.
            IntPtr handle = Handle;

            // Setting up legend functionality
            legend1 = new Legend ();
			legend1.Name = LEGEND_NAME;
			addLegend(legend1);

            //Titles
            if (grouped)
            {
                // For grouped plots the title is used as given; otherwise it is prefixed with mode
                // and PID in hex, e.g. modeByte 1 and pidData 12 give "[0x01:0x0c] " before the
                // title.
                chart1.Titles.Add(title);
            }
            else
            {
                chart1.Titles.Add("[0x" + modeByte.ToString("x2") + ":0x" + pidData.ToString("x2") + "] " + title);
            }

            // Enabled anchoring
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }
        /// <summary>
        /// Sets a new time origin and forgets the key-to-series mapping, so readings after this
        /// call start new series on the next simpleDataAdd.
        /// </summary>
        public void restart(long t0)
        {
            this.t0 = t0;
            graphs.Clear();
        }
        /// <summary>
        /// Adds one reading to the plot, creating its series on first sight; a null argument is
        /// ignored.
        /// </summary>
        public void simpleDataAdd(IPresentationData presentationData)
        {
            if (presentationData != null)
            {
                // Without a sensor the reading is keyed with sensor id 0 and treated as a 0..100
                // range in "%".
                uint sensorId = 0;
                double presentation_min = 0d;
                double presentation_max = 100d;
                string unit = "%";

                if (presentationData.sensor != null)
                {
                    sensorId = presentationData.sensor.id;
                    presentation_min = presentationData.sensor.presentation_min;
                    presentation_max = presentationData.sensor.presentation_max;
                    unit = presentationData.sensor.unit;
                }

                // Readings differing in any one of these four values get separate series.
                uint[] id1 = { presentationData.sourceAddress, presentationData.mode, presentationData.pid, sensorId };
                Series series1 = graphs.Get(id1);
                if (series1 == null)
                {
                    series1 = new Series();
                    series1.ChartArea = "ChartArea1";
                    series1.ChartType = SeriesChartType.Line;
                    series1.Legend = legend1.Name;
                    series1.Name = "0x" + presentationData.sourceAddress.ToString("X2") + "; " + presentationData.label + ", #" + seriesNumber + " (" + presentationData.unit + ")";
                    series1.MarkerStyle = MarkerStyle.Square;

                    // The first series created always goes on the primary axis and fixes span1 as
                    // the reference range.
                    if (span1 == -1)
                    {
                        series1.YAxisType = AxisType.Primary;
                        span1 = Math.Abs(presentation_max - presentation_min);

                        // If bit on primary axis, set the axis range to 0..1
                        if (unit == "bit" && chart1.ChartAreas.Count > 0)
                        {
                            ChartArea chartArea1 = chart1.ChartAreas[0];
                            chartArea1.AxisY.Minimum = 0;
                            chartArea1.AxisY.Maximum = 1;
                        }
                    }
                    else
                    {
                        double span2 = Math.Abs(presentation_max - presentation_min);
                        // A later series moves to the secondary axis when either range is more
                        // than secondaryYThreshold times the other; e.g. span1 100, span2 1 and a
                        // threshold of 10 give 100 > 10, so it goes secondary. The zero checks
                        // keep a zero-width range out of the divisor; otherwise the series stays
                        // on the primary axis.
                        if ((Math.Abs(span2) > 0 && (span1 / span2) > iPreferences.secondaryYThreshold) ||
                            (Math.Abs(span1) > 0 && (span2 / span1) > iPreferences.secondaryYThreshold))
                        {
                            series1.YAxisType = AxisType.Secondary;

                            // If bit on secondary axis, set the secondary axis range to 0..1
                            if (unit == "bit" && chart1.ChartAreas.Count > 0)
                            {
                                ChartArea chartArea1 = chart1.ChartAreas[0];
                                chartArea1.AxisY2.Minimum = 0;
                                chartArea1.AxisY2.Maximum = 1;
                            }
                        }
                    }

                    // The series is registered before being added to the chart, so the next
                    // reading with the same key finds it instead of creating a duplicate.
                    graphs.Add (id1, series1);
                    addChartSeries(series1);
                    seriesNumber++;
                }

                // t1 and t0 are divided by 1000 to give seconds; with t0 = 10000 and t1 = 12500, x
                // is 2.5.
                double x = ((double)(presentationData.t1 - t0)) / 1000d;
                double y = (double)presentationData.value;
                addSeriesPoint(series1, x, y);
            }
        }
        /// <summary>
        /// Part of IDataPresentation; this panel takes data only through simpleDataAdd, so the call
        /// does nothing.
        /// </summary>
        public void add(uint sourceAddress, byte mode, Control control)
        {
            // Nothing...
        }
        /// <summary>
        /// The three buttons start hidden in InitializeComponent and are shown only through this
        /// method.
        /// </summary>
        public void setViewButtonsVisible(bool visible)
        {
            printButton.Visible = visible;
            saveImageButton.Visible = visible;
            saveCsvButton.Visible = visible;
        }
        /// <summary>
        /// Saves a PNG into the folder without asking; if "name.png" exists it tries "name.0.png",
        /// "name.1.png" and so on until a free name is found.
        /// </summary>
        public void saveChartImage(String path)
        {
            String path2 = path + "\\" + buildProposedFileName() + ".png";
            int i = 0;
            while (File.Exists(path2))
            {
                path2 = path + "\\" + buildProposedFileName() + "." + i.ToString() + ".png";
                i++;
            }
            saveChart(path2);
        }
        /// <summary>
        /// Same unused-name search as saveChartImage, but writes the CSV export; e.g. "name.csv",
        /// then "name.0.csv".
        /// </summary>
        public void saveData(String path)
        {
            String path2 = path + "\\" + buildProposedFileName() + ".csv";
            int i = 0;
            while (File.Exists(path2))
            {
                path2 = path + "\\" + buildProposedFileName() + "." + i.ToString() + ".csv";
                i++;
            }
            writeData(path2);
        }

        /// <summary>
        /// The returned index must match the case numbers in writeToFile's switch, so the order of
        /// extensions and the cases must change together. An unknown extension gets ".png" appended
        /// and maps to 0. For example, a name like "a.txt" becomes "a.txt.png".
        /// </summary>
        private static int getFileExtensionNumber(ref string fileName)
        {
            int i = 0;
            for (i = 0; i < extensions.Length; i++)
            {
                if (fileName.ToLowerInvariant().EndsWith(extensions[i]))
                {
                    break;
                }
            }

            if (i == extensions.Length)
            {
                fileName = fileName + ".png";
                i = 0;
            }
            return i;
        }

        /// <summary>
        /// Errors while writing are shown in a message box and not rethrown, so the caller
        /// continues as if the save had finished.
        /// </summary>
        private static void writeToFile(string fileName, Bitmap bmp)
        {
            int i = getFileExtensionNumber(ref fileName);
            if (!string.IsNullOrEmpty(fileName))
            {
                FileStream fileStream = null;
                try
                {
                    fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                    switch (i)
                    {
                        // Indexes follow the extensions array; ".jpg" and ".jpeg" both save JPEG,
                        // and ".tiff" and ".tif" both save TIFF.
                        case 0:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Png);
                            break;
                        case 1:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Gif);
                            break;
                        case 2:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Bmp);
                            break;
                        case 3:
                        case 8:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                            break;
                        case 4:
                        case 9:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Tiff);
                            break;
                        case 5:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Emf);
                            break;
                        case 6:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Wmf);
                            break;
                        case 7:
                            bmp.Save(fileStream, System.Drawing.Imaging.ImageFormat.Exif);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // The stream is closed even when saving fails, and a failure while closing is
                    // ignored.
                    if (fileStream != null)
                    {
                        try
                        {
                            fileStream.Close();
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts enabled series only; getMappedData and writeHeadData must use the same count so
        /// each CSV column lines up with one series.
        /// </summary>
        public int countSeriesColumns()
        {
            int seriesColumns = 0;
            foreach (Series series in chart1.Series)
            {
                if (series.Enabled)
                {
                    seriesColumns++;
                }
            }
            return seriesColumns;
        }
        /// <summary>
        /// Fills mappedData with one row per poll-interval slot and returns the enabled series'
        /// names in column order; a null mappedData gives an array of null labels.
        /// </summary>
        public string[] getMappedData(int seriesColumns, SortedDictionary<int, DataPoint[]> mappedData)
        {
            // Mapping data
            string[] labels = new string[seriesColumns];

            if (mappedData != null)
            {
                int active = 0;
                foreach (Series series in chart1.Series)
                {
                    if (series.Enabled)
                    {
                        labels[active] = series.Name;
                        foreach (DataPoint point in series.Points)
                        {
                            // The X value in seconds is turned back into milliseconds and divided
                            // by pollInterval to get the row key; e.g. x 2.5 with a 500 ms
                            // interval gives row 5, and the int cast truncates, so 2.7 also falls
                            // in row 5.
                            int key = (int)(point.XValue * 1000.0 / pollInterval);
                            DataPoint[] points;
                            if (mappedData.ContainsKey(key))
                            {
                                points = mappedData[key];
                            }
                            else
                            {
                                points = new DataPoint[seriesColumns];
                                mappedData.Add(key, points);
                            }
                            // Points of different series in the same slot share a row, and a later
                            // point of the same series in that slot replaces the earlier one.
                            points[active] = point;
                        }
                        // Disabled series are skipped without using a column, matching
                        // countSeriesColumns.
                        active++;
                    }
                }
            }
            return labels;
        }
        /// <summary>
        /// Rows come out in ascending time order because SortedDictionary enumerates by key; a
        /// series with no point in a row leaves an empty field between separators.
        /// </summary>
        private static void writeFileData(SortedDictionary<int, DataPoint[]> mappedData, StreamWriter streamWriter, string csvSep)
        {
            // Dumping data
            foreach (KeyValuePair<int, DataPoint[]> keyValuePair in mappedData)
            {
                // Every row was created when a point was stored in it, so at least one entry is
                // non-null.
                DataPoint[] points = keyValuePair.Value;
                // The time column is taken from the point in the first filled column of the row.
                streamWriter.Write(Array.Find(points, p => p != null).XValue.ToString(CultureInfo.CurrentCulture));
                foreach (DataPoint point in points)
                {
                    streamWriter.Write(csvSep);
                    if (point != null)
                    {
                        streamWriter.Write(point.YValues[0].ToString(CultureInfo.CurrentCulture));
                    }
                }
                streamWriter.WriteLine();
            }
        }
        /// <summary>
        /// The first header cell is the time column, followed by each series name in double quotes
        /// in column order.
        /// </summary>
        private static void writeHeadData(int seriesColumns, string[] labels, StreamWriter streamWriter, string csvSep)
        {
            // Write header
            streamWriter.Write("t (s)");
            for (int i = 0; i < seriesColumns; i++)
            {
                streamWriter.Write(csvSep);
                streamWriter.Write('\"');
                streamWriter.Write(labels[i]);
                streamWriter.Write('\"');
            }
            streamWriter.WriteLine();
        }
        /// <summary>
        /// Open, encoding and write errors are reported in a message box instead of being thrown;
        /// the writer and the stream are both closed afterwards.
        /// </summary>
        private static void writeFile(string fileName, int seriesColumns, SortedDictionary<int, DataPoint[]> mappedData, string[] labels)
        {
            // Open file and write header
            Stream stream = null;
            StreamWriter streamWriter = null;
            try
            {
                stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                streamWriter = new StreamWriter(stream, Utils.iso_8859_1);
                string csvSep = ";";
                // A "." decimal separator uses "," between fields; any other separator, such as
                // ",", uses ";" so numbers and field separators stay distinct.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                {
                    csvSep = ",";
                }
                // The header must come before the rows, and both use the same separator.
                writeHeadData(seriesColumns, labels, streamWriter, csvSep);
                writeFileData(mappedData, streamWriter, csvSep);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open file '" + fileName + "'\r\n\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (streamWriter != null)
                {
                    try
                    {
                        streamWriter.Close();
                    }
                    catch
                    {
                    }
                }
                if (stream != null)
                {
                    try
                    {
                        stream.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }


        /// <summary>
        /// When called off the UI thread it re-enters itself through Invoke on the UI thread; if
        /// the control is already disposed the legend is silently dropped.
        /// </summary>
        private void addLegend(Legend newLegend)
        {
            if (chart1.InvokeRequired)
            {
                try
                {
                    addLegendFunc d = new addLegendFunc(addLegend);
                    Invoke(d, new object[] { newLegend });
                }
                catch (System.Reflection.TargetParameterCountException ex)
                {
                    MessageBox.Show("Exception: " + ex.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                chart1.Legends.Add(newLegend);
            }
        }

        /// <summary>
        /// Same UI-thread marshaling as addLegend; a point arriving after the panel is disposed is
        /// discarded without an error.
        /// </summary>
        private void addSeriesPoint(Series series1, double x, double y)
        {
            if (chart1.InvokeRequired)
            {
                try
                {
                    addSeriesPointFunc d = new addSeriesPointFunc(addSeriesPoint);
                    Invoke(d, new object[] { series1, x, y });
                }
                catch (System.Reflection.TargetParameterCountException ex)
                {
                    MessageBox.Show("Exception: " + ex.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                series1.Points.AddXY(x, y);
            }
        }

        /// <summary>
        /// Same UI-thread marshaling as addLegend, so the series is added to the chart on the
        /// thread that owns it.
        /// </summary>
        private void addChartSeries(Series series1)
        {
            if (chart1.InvokeRequired)
            {
                try
                {
                    addChartSeriesFunc d = new addChartSeriesFunc(addChartSeries);
                    Invoke(d, new object[] { series1 });
                }
                catch (System.Reflection.TargetParameterCountException ex)
                {
                    MessageBox.Show("Exception: " + ex.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                chart1.Series.Add(series1);
            }
        }

        /// <summary>
        /// Offers the filtered title as the default name; the chosen extension then picks the image
        /// format in writeToFile.
        /// </summary>
        private void saveImageButton_Click(object sender, EventArgs e)
        {
            string title = buildProposedFileName();
            saveFileDialog1.FileName = title;
            saveFileDialog1.DefaultExt = ".png";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.Filter =
                "Portable Network Graphics (png)|*.png" +
                "|" + "Graphics Interchange Format (gif)|*.gif" +
                "|" + "Bitmap Image File (bmp)|*.bmp" +
                "|" + "Joint Photographic Experts Group (jpg, jpeg)|*.jpg;*.jpeg" +
                "|" + "Tagged Image File Format (tif, tiff)|*.tif;*.tiff" +
                "|" + "Enhanced Metafile (emf)|*.emf" +
                "|" + "Windows Metafile (wmf)|*.wmf" +
                "|" + "Exchangeable Image File Format (exif)|*.exif";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string fileName = saveFileDialog1.FileName;
                saveChart(fileName);
            }
        }

        /// <summary>
        /// Owns the bitmap from getBitmap and disposes it after writing, even when writing fails.
        /// </summary>
        private void saveChart(string fileName)
        {
            Bitmap bmp = null;
            try
            {
                bmp = getBitmap();
                writeToFile(fileName, bmp);
            }
            finally
            {
                if (bmp != null)
                {
                    bmp.Dispose ();
                }
            }
        }

        /// <summary>
        /// Resizes the chart to 1024x768, draws it into a new bitmap and restores the old size, so
        /// saved images have the same size whatever the panel size; the caller must dispose the
        /// bitmap.
        /// </summary>
        private Bitmap getBitmap()
        {
            Size originalSize = chart1.Size;
            // Save as 1024x768
            Size newSize = new Size(1024, 768);
            chart1.Size = newSize;
            Bitmap bmp = new Bitmap(newSize.Width, newSize.Height);
            chart1.DrawToBitmap(bmp, new Rectangle(0, 0, newSize.Width, newSize.Height));
            chart1.Size = originalSize;
            return bmp;
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            try
            {
                printDialog.Document = printDocument1;
                if (printDialog.ShowDialog() == DialogResult.OK)
                {
                    // StandardPrintController prints without showing a progress dialog, and the
                    // page is printed landscape.
                    printDocument1.PrintController = new System.Drawing.Printing.StandardPrintController();
                    printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printPage);
                    printDocument1.DefaultPageSettings.Landscape = true;
                    printDocument1.Print();
                }
            }
            finally
            {
                printDialog.Dispose ();
            }
        }

        /// <summary>
        /// Redraws the chart at the page's margin size rather than scaling the on-screen image,
        /// then restores the chart's size before drawing the bitmap onto the page.
        /// </summary>
        private void printPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Size marginBoundSize = e.MarginBounds.Size;
            Size originalSize = chart1.Size;

            chart1.Size = marginBoundSize;
            Bitmap bmp = new Bitmap(marginBoundSize.Width, marginBoundSize.Height);
            try
            {
                chart1.DrawToBitmap(bmp, new Rectangle(0, 0, marginBoundSize.Width, marginBoundSize.Height));
                chart1.Size = originalSize;
                e.Graphics.DrawImage(bmp, e.MarginBounds);
            }
            finally
            {
                bmp.Dispose ();
            }
        }

        /// <summary>
        /// Offers the filtered title as the default name and always writes CSV, whatever the chosen
        /// name's extension.
        /// </summary>
        private void saveCsvButton_Click(object sender, EventArgs e)
        {
            string title = buildProposedFileName();
            saveFileDialog2.FileName = title;
            saveFileDialog2.DefaultExt = ".csv";
            saveFileDialog2.AddExtension = true;
            saveFileDialog2.ValidateNames = true;
            saveFileDialog2.Filter = "Excel CSV Format|*.csv";
            if (saveFileDialog2.ShowDialog() == DialogResult.OK)
            {
                string fileName = saveFileDialog2.FileName;
                writeData(fileName);
            }
        }

        /// <summary>
        /// The column count is taken first, so the header, the row arrays and the labels all use
        /// the same number of columns.
        /// </summary>
        private void writeData(string fileName)
        {
            int seriesColumns = countSeriesColumns();
            SortedDictionary<int, DataPoint[]> mappedData = new SortedDictionary<int, DataPoint[]>();
            string[] labels = getMappedData(seriesColumns, mappedData);
            writeFile(fileName, seriesColumns, mappedData, labels);
        }

        /// <summary>
        /// Replaces '/' with '÷' and keeps only characters found in ALLOWED_CHARS; e.g.
        /// "Speed/Time: km/h" becomes "Speed÷Time km÷h", losing the colon.
        /// </summary>
        private string buildProposedFileName()
        {
            string result = string.Empty;
            string text2 = title.Replace('/', '÷');
            for (int i = 0; i < text2.Length; i++)
            {
                if (ALLOWED_CHARS.IndexOf(text2.Substring(i, 1)) >= 0)
                {
                    result += text2.Substring(i, 1);
                }
            }
            return result;
        }
    }
}
