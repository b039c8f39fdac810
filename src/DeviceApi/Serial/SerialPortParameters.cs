using System.IO.Ports;
using SharedObjects.Protocol;

namespace DeviceApi.Serial
{
    /// <summary>
    /// container class for some info on how a serial port should be configured.
    /// </summary>
    public class SerialPortParameters : ISerialPortParameters
    {
        #region Properties

        /// <summary>
        /// gets or sets the serial port name.
        /// </summary>
        public string serialPortName { get; set; }
        /// <summary>
        /// gets or sets the serial port speed.
        /// </summary>
        public int serialPortSpeed { get; set; }
        /// <summary>
        /// gets or sets the serial port number of databits.
        /// </summary>
        public int serialPortDatabits { get; set; }
        /// <summary>
        /// gets or sets the serial port parity.
        /// </summary>
        public Parity serialPortParity { get; set; }
        /// <summary>
        /// gets or sets the serial port number of stopbits.
        /// </summary>
        public StopBits serialPortStopbits { get; set; }

        #endregion

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public SerialPortParameters()
        {
        }

        /// <summary>
        /// Constructs the object from the master given in the parameter.
        /// </summary>
        /// <param name="master">object that contains the settings we want to use.</param>
        public SerialPortParameters(SerialPortParameters master)
        {
            // Copies each field, so later changes to the master do not reach this object and the
            // reverse also holds.
            this.serialPortName = master.serialPortName;
            this.serialPortSpeed = master.serialPortSpeed;
            this.serialPortDatabits = master.serialPortDatabits;
            this.serialPortParity = master.serialPortParity;
            this.serialPortStopbits = master.serialPortStopbits;
        }

        /// <summary>
        /// Constructs the object
        /// </summary>
        /// <param name="serialPortSpeed">Serial port speed</param>
        /// <param name="serialPortDatabits">Serial port number of databits</param>
        /// <param name="serialPortParity">Serial port panity</param>
        /// <param name="serialPortStopbits">Serial port number of stopbits</param>
        public SerialPortParameters(int serialPortSpeed, int serialPortDatabits, Parity serialPortParity, StopBits serialPortStopbits)
        {
            // The port name is not set here, so it stays null until assigned.
            this.serialPortSpeed = serialPortSpeed;
            this.serialPortDatabits = serialPortDatabits;
            this.serialPortParity = serialPortParity;
            this.serialPortStopbits = serialPortStopbits;
        }
    }
}
