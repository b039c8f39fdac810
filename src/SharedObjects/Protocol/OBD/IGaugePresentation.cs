/*
 * Sets a gauge for a mode, PID and sensor to a value, returning a bool.
 */
using static SharedObjects.Misc.XmlClass;

namespace SharedObjects.Protocol.OBD
{
	public interface IGaugePresentation
	{
		bool setGaugeValue(byte mode, uint pid, pidgroup.pidlist.sensordata sensor, float value);
	}
}
