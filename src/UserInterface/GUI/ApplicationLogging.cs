/*
 * Routes the program's log text into the main window's log box and opens and closes the value and
 * CAN log files. Every text path ends in appendText(string), which moves onto the box's UI thread
 * when called from another thread. The level overload, the message dumps, the J2534 error checks
 * and the row dumps each build one line and pass it there. setDataFileDir must be called before
 * either log is switched on, because both file names are built in that folder. Each writer is null
 * while its log is off, and callers reach them through the two getters.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.CAN.Objects;
using SharedObjects.Misc;

namespace UserInterface.GUI
{
    /// <summary>
    /// The program's ILogging: text goes to the main window's log box (from any thread), and the
    /// value and CAN logs are files in the data folder, open while the user has them switched on.
    /// </summary>
    public class ApplicationLogging : ILogging
    {
        /// <summary>Text below this level is not written.</summary>
        public const int MIN_LEVEL = LogLevel.LOG_DEBUG;

        private TextBox logBox;
        private string dataFileDir;
        /// <summary>
        /// Null while the value log is off; otherwise a synchronized writer, so several threads can
        /// write lines without taking a lock of their own.
        /// </summary>
        private TextWriter valueDataLogWriter;
        private TextWriter canDataLogWriter;

        public ApplicationLogging(TextBox logBox)
        {
            this.logBox = logBox;
        }

        public void setDataFileDir(string dataFileDir)
        {
            this.dataFileDir = dataFileDir;
        }

        public void appendText(string txt)
        {
            if (logBox.IsDisposed)
                return;
            // From another thread, BeginInvoke queues this same method on the box's thread, where
            // InvokeRequired is false and the text is appended; the caller does not wait for that.
            if (logBox.InvokeRequired)
            {
                try
                {
                    logBox.BeginInvoke(new Action<string>(appendText), txt);
                }
                catch (InvalidOperationException)
                {
                    // The window is closing.
                }
                return;
            }
            logBox.AppendText(txt);
        }

        public void appendTextLn(string txt) { appendText(txt + "\r\n"); }

        public void appendTextLn() { appendText("\r\n"); }

        /// <summary>
        /// Returns false and writes nothing when logLevel is below MIN_LEVEL; returns true once the
        /// text is passed on.
        /// </summary>
        public bool appendText(string txt, int logLevel)
        {
            if (logLevel < MIN_LEVEL)
                return false;
            appendText(txt);
            return true;
        }

        public void dispMsg(string prefix, IPassThruMsg msg)
        {
            if (msg != null)
                appendText(prefix + ": " + Utils.arrayToString(msgBytes(msg)) + "\r\n");
        }

        public void dispMsg(string prefix, IPassThruMsg msg, string addressStr, string data)
        {
            appendText(prefix + " [" + addressStr + "] " + data + "\r\n");
        }

        private static byte[] msgBytes(IPassThruMsg msg)
        {
            // DataSize can differ from the buffer's length, so only the smaller of the two is
            // copied; DataSize 8 with a 4-byte Data dumps 4 bytes.
            byte[] bytes = new byte[Math.Min(msg.DataSize, msg.Data.Length)];
            Array.Copy(msg.Data, bytes, bytes.Length);
            return bytes;
        }

        public bool errTestDevice(IPassThruDevice passThruDevice, PassThruConstants.resultCode res)
        {
            string errtext;
            return errTestDevice(passThruDevice, res, out errtext);
        }

        public bool errTestConnection(IPassThruConnection passThruConnection, PassThruConstants.resultCode res)
        {
            string errtext;
            return errTestConnection(passThruConnection, res, out errtext);
        }

        public bool errTestDevice(IPassThruDevice passThruDevice, PassThruConstants.resultCode res, out string errtext)
        {
            // A null device gives a null lastError, which concatenates as nothing, so the error
            // text ends in ": ".
            return errTest(res, passThruDevice != null ? passThruDevice.lastError : null, out errtext);
        }

        public bool errTestConnection(IPassThruConnection passThruConnection, PassThruConstants.resultCode res, out string errtext)
        {
            return errTest(res, passThruConnection != null ? passThruConnection.lastError : null, out errtext);
        }

        private bool errTest(PassThruConstants.resultCode res, string lastError, out string errtext)
        {
            // Success logs nothing and hands back the SUCCESS text; any other code is written as
            // an "Error" line and gives false.
            if (res == PassThruConstants.resultCode.STATUS_NOERROR)
            {
                errtext = PassThruConstants.SUCCESS;
                return true;
            }
            errtext = J2534_Error.getErrorName(res) + ": " + lastError;
            appendText("Error " + errtext + "\r\n");
            return false;
        }

        public TextWriter getValueDataLogWriter() { return valueDataLogWriter; }

        public TextWriter getCanDataLogWriter() { return canDataLogWriter; }

        /// <summary>Opens a new value log (CSV) in the data folder, or closes the open one.</summary>
        public void logValueData(bool on)
        {
            valueDataLogWriter = switchLog(valueDataLogWriter, on, "ValueLog_", ".csv");
        }

        /// <summary>Opens a new CAN trace in the data folder, or closes the open one.</summary>
        public void logCanData(bool on)
        {
            canDataLogWriter = switchLog(canDataLogWriter, on, "CanLog_", ".asc");
        }

        private TextWriter switchLog(TextWriter writer, bool on, string prefix, string extension)
        {
            if (writer != null)
            {
                // The writer is closed inside its own lock, so the close waits for another thread
                // that locks the same writer while writing.
                lock (writer)
                {
                    writer.Close();
                }
                writer = null;
            }
            if (on)
            {
                // The name carries the local time to the second, so two logs of one kind opened
                // within the same second share a name, and the newer StreamWriter overwrites that
                // file.
                string fileName = Path.Combine(dataFileDir, prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + extension);
                writer = TextWriter.Synchronized(new StreamWriter(fileName));
                appendText("Logging to " + fileName + "\r\n");
            }
            return writer;
        }

        public void addRow(rowMode direction, uint address, byte mode, uint pid, uint length, string rspStr)
        {
            appendText(direction + " 0x" + address.ToString("X3") + ": " + rspStr + "\r\n", LogLevel.LOG_TRACE);
        }

        public void addRawData(RawLogObject rawLogObject)
        {
            appendText("0x" + rawLogObject.sourceAddress.ToString("X3") + " mode 0x" + rawLogObject.mode.ToString("X2")
                + " pid 0x" + rawLogObject.pid_int.ToString("X2") + ": " + Utils.arrayToString(rawLogObject.data) + "\r\n", LogLevel.LOG_TRACE);
        }
    }
}
