/*
 * Defines a serial-port pass-through device that reports a fixed name and code. Its constructor
 * fills in the base class's port settings and protocol list; all other behaviour comes from
 * SerialAtPassThru.
 */
using SharedObjects.Api;
using System.IO.Ports;

namespace DeviceApi.Serial
{
	public class SerialAtLorbetorPassThru : SerialAtPassThru, IPassThru, IPassThruBase
	{
		public const string INTERFACE_NAME = "Serial Port device LORBETOR4000 and Compatible.";
		public const string INTERFACE_CODE = "LORBETOR";

		public override string name
		{
			get
			{
				return INTERFACE_NAME;
			}
		}

		public override string code
		{
			get
			{
				return INTERFACE_CODE;
			}
		}

		public SerialAtLorbetorPassThru()
		{
			this.serialPortParameters = new SerialPortParameters(9600, 8, Parity.None, StopBits.One);
			// The device offers exactly one protocol: the one getProtocolById returns for id -1.
			this.protocols = new SharedObjects.Protocol.Protocols[]
			{
				SharedObjects.Protocol.Protocols.getProtocolById(-1)
			};
		}
	}
}
