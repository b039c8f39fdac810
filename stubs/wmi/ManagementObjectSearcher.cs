// Stand-in for the System.Management (WMI) members the program calls: Mono does not implement
// WMI. It answers the one query the program makes, the serial ports of this machine (PnP class
// "Ports"), with a caption per port that ends in "(portname)", as Windows' captions do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementObject(string caption)
        {
            properties["Caption"] = caption;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string scope, string queryString)
        {
        }

        /// <summary>
        /// One object per serial port, captioned "Serial Port (NAME)".
        /// </summary>
        public IEnumerable Get()
        {
            List<ManagementObject> result = new List<ManagementObject>();
            foreach (string port in SerialPort.GetPortNames())
            {
                result.Add(new ManagementObject("Serial Port (" + port + ")"));
            }
            return result;
        }

        public void Dispose()
        {
        }
    }
}
