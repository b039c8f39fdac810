/*
 * One log sink: initLog takes value names keyed by uint arrays, the same keys that logData then
 * passes with each value.
 */
using SharedObjects.DataLogging.Objects;
using SharedObjects.Misc;

namespace SharedObjects.DataLogging
{
	public interface IDataLogInstance
	{
		bool isLogOpen();
		void initLog(StackedDictionary<uint, string> valueNames, bool hasGps);
		void logData(uint[] key, double value);
		void logGps(GpsData lastGpsData, long lastGpsTime);
		void performLog();
	}
}
