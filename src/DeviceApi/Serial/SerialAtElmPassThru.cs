using SharedObjects.Api;
using SharedObjects.Protocol;

namespace DeviceApi.Serial
{
    /// <summary>
    /// Device API class for devices using Serial port and ATELM27 interface.
    /// </summary>
    public class SerialAtElmPassThru : SerialAtPassThru, IPassThru
    {
        public const string INTERFACE_NAME = "Serial Port device ELM and Compatible.";
        public const string INTERFACE_CODE = "ELM";

        /// <summary>
        /// Construct the object
        /// </summary>
        public SerialAtElmPassThru()
        {
            // Settings of 115200 baud, 8 data bits, no parity and one stop bit; the single
            // protocol is looked up by the id -2.
            serialPortParameters = new SerialPortParameters(115200, 8, System.IO.Ports.Parity.None, System.IO.Ports.StopBits.One);
            protocols = new Protocols[]
            {
                Protocols.getProtocolById(-2)
            };
        }

        /// <summary>
        /// Gets the interface name.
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
