using SharedObjects.Protocol;
using SharedObjects.Api;

namespace DeviceApi.Serial
{
    /// <summary>
    /// Device API class for devices based on Simple Serial Port.
    /// </summary>
    public class SimpleSerialPassThru : SerialAtPassThru, IPassThru
    {
        public const string INTERFACE_NAME = "Simple Serial Port (VAG-COM, Tactrix 1.3)";
        public const string INTERFACE_CODE = "Simple";

        /// <summary>
        /// Construct the object.
        /// </summary>
        public SimpleSerialPassThru()
        {
            // Settings of 10400 baud, 8 data bits, no parity and one stop bit; the single protocol
            // is looked up by the id -3.
            serialPortParameters = new SerialPortParameters(10400, 8, System.IO.Ports.Parity.None, System.IO.Ports.StopBits.One);
            protocols = new Protocols[]
            {
                Protocols.getProtocolById(-3)
            };
        }

        /// <summary>
        /// Gets then interface name.
        /// </summary>
        public override string name
        {
            get
            {
                return INTERFACE_NAME;
            }
        }

        /// <summary>
        /// Gets the interface code.
        /// </summary>
        public override string code
        {
            get
            {
                return INTERFACE_CODE;
            }
        }
    }
}
