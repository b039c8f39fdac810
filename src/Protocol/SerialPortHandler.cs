/*
 * Wraps one serial connection built from the parameters given at construction. open creates and
 * opens the port, the write methods send text, hex text or raw bytes, and read returns text
 * received up to a ">". The port field is shared by every method, so open must run before any
 * write or read. close and Dispose release the port, and open can be called again afterwards.
 */
using SharedObjects.Protocol;
using System;
using System.IO.Ports;

namespace Protocol
{
    public class SerialPortHandler : IDisposable
    {
        private ISerialPortParameters serialPortParameters;
        private SerialPort serialPort;

        public SerialPortHandler(ISerialPortParameters serialPortParameters)
        {
            this.serialPortParameters = serialPortParameters;
        }

        public void open()
        {
            // Closing first means a repeated open never leaves an earlier port open, and the
            // parameters are read again on each call.
            close();
            serialPort = new SerialPort(serialPortParameters.serialPortName, serialPortParameters.serialPortSpeed, serialPortParameters.serialPortParity, serialPortParameters.serialPortDatabits, serialPortParameters.serialPortStopbits);
            serialPort.Open();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void close()
        {
            if (serialPort != null)
            {
                serialPort.Close();
                // Clearing the field lets close run repeatedly, so Dispose after close does
                // nothing more.
                serialPort = null;
            }
        }

        public void write(string str)
        {
            serialPort.Write(str);
        }

        public void write(Byte[] ba)
        {
            // The bytes go out as lowercase hex pairs separated by spaces, as the adapters' text
            // commands are written; writeRaw sends them raw. For example, {0x0A, 0xFF} sends "0a ff".
            bool first = true;
            foreach (Byte bb in ba)
            {
                if (!first)
                    serialPort.Write(" ");
                else
                    first = false;
                serialPort.Write(bb.ToString("x2"));
            }
        }

        public void writeRaw(Byte[] ba)
        {
            serialPort.Write(ba, 0, ba.Length);
        }


        public string read(bool noWait)
        {
            noWait = false;
            String val = String.Empty;
            // Any exception during the read is caught, and the empty string is returned instead.
            try
            {
                if (noWait)
                    val = serialPort.ReadExisting();
                else
                    val = serialPort.ReadTo(">");
            }
            catch
            {
            }
            return val;
        }

        protected virtual void Dispose(bool disposing)
        {
            close();
        }
    }
}
