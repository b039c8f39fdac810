/*
 * Read access to user settings, as named properties for common values and by name through
 * getPreference and getIntPreference; setPreference stores a value as text.
 */
using System.Collections.Generic;

namespace SharedObjects.DataMgmt
{
	public interface IPreferences
	{
		IList<string> refreshIntervals { get; }
		int selectedUnitCategory { get; }
		int defaultTimeout { get; }
		int secondaryYThreshold { get; }
		string obdCodeDatabase { get; }
		string gpsSerialPortName { get; }
		bool developerMode { get; }
		int sendDelay { get; }
		byte blockSize { get; }
		byte frameSpacing { get; }
		int getIntPreference(string preferenceName);
		string getPreference(string preferenceName);
		void setPreference(string preferenceName, string value);
	}
}
