/*
 * Logging sink shared across layers: plain text output, messages shown with a prefix, and errTest*
 * calls that check a resultCode against its device or connection. Text can be filtered through
 * appendText with a LogLevel value, and protocol traffic is recorded row by row with a rowMode
 * naming layer and direction. Two getters hand out TextWriters for the value and CAN data logs.
 */
using SharedObjects.Api;
using SharedObjects.CAN.Objects;
using System.IO;

namespace SharedObjects
{
	public interface ILogging
	{
		void appendText(string txt);
		void appendTextLn(string txt);
		void appendTextLn();
		bool appendText(string txt, int logLevel);
		void dispMsg(string prefix, IPassThruMsg msg);
		void dispMsg(string prefix, IPassThruMsg msg, string addressStr, string data);
		bool errTestDevice(IPassThruDevice passThruDevice, PassThruConstants.resultCode res);
		bool errTestConnection(IPassThruConnection passThruConnection, PassThruConstants.resultCode res);
		bool errTestDevice(IPassThruDevice passThruDevice, PassThruConstants.resultCode res, out string errtext);
		bool errTestConnection(IPassThruConnection passThruConnection, PassThruConstants.resultCode res, out string errtext);
		TextWriter getValueDataLogWriter();
		TextWriter getCanDataLogWriter();
		void addRow(rowMode direction, uint address, byte mode, uint pid, uint length, string rspStr);
		void addRawData(RawLogObject rawLogObject);
	}

	/// <summary>
	/// Severity rises from LOG_TRACE at 1 to LOG_ERROR at 5.
	/// </summary>
	public static class LogLevel
	{
		public const int LOG_ERROR = 5;
		public const int LOG_WARN = 4;
		public const int LOG_INFO = 3;
		public const int LOG_DEBUG = 2;
		public const int LOG_TRACE = 1;
	}

	/// <summary>
	/// Transport, session and presentation each have an _in and _out value; data_discard stands
	/// alone.
	/// </summary>
	public enum rowMode
	{
		transport_in,
		transport_out,
		session_in,
		session_out,
		presentation_in,
		presentation_out,
		data_discard,
	}
}
