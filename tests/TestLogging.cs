/*
 * Collects log output as a list of strings, so a failed assertion can print it and tests can
 * inspect it; appends take a lock because protocol code may log from other threads. Error checks
 * return true only for STATUS_NOERROR, and the data log writers are null.
 */
using System.Collections.Generic;
using System.IO;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.CAN.Objects;

namespace CanApp.Tests
{
    /// <summary>Collects what the code under test logs.</summary>
    public class TestLogging : ILogging
    {
        public readonly List<string> lines = new List<string>();
        /// <summary>
        /// The lines are joined without separators; only appendTextLn adds "\r\n".
        /// </summary>
        public string text { get { return string.Join("", lines); } }
        public void appendText(string txt) { lock (lines) lines.Add(txt); }
        public void appendTextLn(string txt) { appendText(txt + "\r\n"); }
        public void appendTextLn() { appendText("\r\n"); }
        /// <summary>
        /// The log level is ignored, and the call always reports success.
        /// </summary>
        public bool appendText(string txt, int logLevel) { appendText(txt); return true; }
        public void dispMsg(string prefix, IPassThruMsg msg) { }
        public void dispMsg(string prefix, IPassThruMsg msg, string addressStr, string data) { }
        public bool errTestDevice(IPassThruDevice d, PassThruConstants.resultCode res) { return res == PassThruConstants.resultCode.STATUS_NOERROR; }
        public bool errTestConnection(IPassThruConnection c, PassThruConstants.resultCode res) { return res == PassThruConstants.resultCode.STATUS_NOERROR; }
        /// <summary>
        /// The error text is the result code's enum name.
        /// </summary>
        public bool errTestDevice(IPassThruDevice d, PassThruConstants.resultCode res, out string errtext) { errtext = res.ToString(); return errTestDevice(d, res); }
        public bool errTestConnection(IPassThruConnection c, PassThruConstants.resultCode res, out string errtext) { errtext = res.ToString(); return errTestConnection(c, res); }
        public TextWriter getValueDataLogWriter() { return null; }
        public TextWriter getCanDataLogWriter() { return null; }
        public void addRow(rowMode direction, uint address, byte mode, uint pid, uint length, string rspStr) { }
        public void addRawData(RawLogObject rawLogObject) { }
    }
}
