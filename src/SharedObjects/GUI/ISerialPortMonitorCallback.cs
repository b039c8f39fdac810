/*
 * Told the new port name when the serial port changes.
 */
namespace SharedObjects.GUI
{
	public interface ISerialPortMonitorCallback
	{
		void refreshSerialPortInfo(string newPort);
	}
}
