/*
 * Serial port name, speed, data bits, parity and stop bits, using System.IO.Ports types.
 */
using System.IO.Ports;

namespace SharedObjects.Protocol
{
	public interface ISerialPortParameters
	{
		int serialPortDatabits { get; set; }
		string serialPortName { get; set; }
		Parity serialPortParity { get; set; }
		int serialPortSpeed { get; set; }
		StopBits serialPortStopbits { get; set; }
	}
}
