/*
 * Wraps one IPassThru driver interface as a device that holds its own device ID and the text of
 * its last error. A static list of candidate interfaces is checked by probing, which opens and
 * then closes each one. Gl_PassThruOpen has to run before the other Gl_ calls, because the ID
 * stays -1 until it succeeds. Most calls forward to the interface with that ID, then set lastError
 * to "Success" or to the driver's error text.
 */
namespace DeviceApi.J2534
{
    using SharedObjects;
    using SharedObjects.Api;
    using SharedObjects.Misc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    public class PassThruDevice : IPassThruDevice
    {
        /// <summary>
        /// This list is static and shared by every instance. It starts with two serial interfaces,
        /// and interfaces added later go in front of them.
        /// </summary>
        private static IList<IPassThru> interfaceList = new List<IPassThru> { 
        new DeviceApi.Serial.SerialAtLorbetorPassThru(),
        new DeviceApi.Serial.SerialAtElmPassThru()
    };
        private ILogging iLogging;

        /// <summary>
        /// The probe opens and then closes a temporary device, so after construction this instance
        /// is not open. The wrong-image and missing-DLL exceptions are logged at level 4, and any
        /// other exception is shown in a dialog, so the constructor itself does not throw these.
        /// </summary>
        public PassThruDevice(ILogging iLogging, IPassThru passThruInterface)
        {
            
            this.iLogging = iLogging;
            this.DeviceIDInt = -1;
            this.passThruInterface = passThruInterface;
            try
            {
                if (probeDevice(passThruInterface) != 0)
                {
                    MessageBox.Show("No device found.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (BadImageFormatException badimage)
            {
                iLogging.appendText("Incompatible Driver for: " + passThruInterface.name + "\r\n" + badimage.Message + "\r\n", 4);
            }
            catch (DllNotFoundException dllMiss)
            {
                iLogging.appendText("No Driver installed for: " + passThruInterface.name + "\r\n" + dllMiss.Message + "\r\n", 4);
            }
            catch (Exception ex)
            {
                MessageBox.Show("No driver found.\r\n\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public static void addStaticInterfaces()
        {
        }

        public static void addDynamicInterface(IPassThru iPassThru)
        {
            // Inserting at index 0 means getInterfaces probes dynamically added interfaces before
            // the built-in ones.
            interfaceList.Insert(0, iPassThru);
        }

        public static void close()
        {
        }

        /// <summary>
        /// Only interfaces whose probe returns 0 are returned. Load failures are logged and
        /// skipped. Exceptions of any other type are not caught, so they end the loop and leave
        /// this method.
        /// </summary>
        public static IPassThru[] getInterfaces(ILogging iLogging)
        {
            List<IPassThru> devices = new List<IPassThru>();
            foreach (IPassThru passThru in interfaceList)
            {
                try
                {
                    if (probeDevice(passThru) == 0)
                    {
                        devices.Add(passThru);
                        iLogging.appendText("Found Device: " + passThru.name + "\r\n", 3);
                    }
                    else
                    {
                        iLogging.appendText("Found Driver but no Device: " + passThru.name + "\r\n", 4);
                    }
                }
                catch (BadImageFormatException badimage)
                {
                    iLogging.appendText("Incompatible Driver for: " + passThru.name + "\r\n" + badimage.Message + "\r\n", 4);
                }
                catch (DllNotFoundException dllMiss)
                {
                    iLogging.appendText("No Driver installed for: " + passThru.name + "\r\n" + dllMiss.Message + "\r\n", 4);
                }
            }
            return devices.ToArray();
        }

        public bool disconnectBug()
        {
            return passThruInterface.disconnectBug();
        }

        public unsafe PassThruConstants.resultCode Gl_PassThruOpen()
        {
            PassThruConstants.resultCode rc = (PassThruConstants.resultCode)0;
            // The field is pinned because the driver writes the new ID through this pointer, and
            // the ID lands directly in the field that DeviceID reads.
            fixed (int* numPtr = &this.DeviceIDInt)
            {
                rc = passThruInterface.PassThruOpen(null, numPtr);
                if (rc != PassThruConstants.resultCode.STATUS_NOERROR)
                {
                    lastError = Gl_PassThruGetLastError();
                }
                else
                {
                    lastError = "Success";
                }
            }
            return rc;
        }
        public PassThruConstants.resultCode Gl_PassThruClose()
        {
            // DeviceIDInt keeps its value after the close.
            PassThruConstants.resultCode rc = passThruInterface.PassThruClose(DeviceID);
            if (rc != PassThruConstants.resultCode.STATUS_NOERROR)
            {
                lastError = Gl_PassThruGetLastError();
            }
            else
            {
                lastError = "Success";
            }
            return rc;
        }

        public PassThruConstants.resultCode Gl_PassThruSetProgrammingVoltage(int Pin, int Voltage)
        {
            PassThruConstants.resultCode rc = passThruInterface.PassThruSetProgrammingVoltage(DeviceID, Pin, Voltage);
            if (rc != PassThruConstants.resultCode.STATUS_NOERROR)
            {
                lastError = Gl_PassThruGetLastError();
            }
            else
            {
                lastError = "Success";
            }
            return rc;

        }

        public unsafe PassThruConstants.resultCode Gl_PassThruReadVersion(out string ApiVersion, out string DllVersion, out string FirmwareVersion)
        {
            PassThruConstants.resultCode rc = (PassThruConstants.resultCode)0;
            string firmwareVersion = string.Empty;
            string dllVersion = string.Empty;
            string apiVersion = string.Empty;

            // Each string of spaces encodes to one byte per space, which gives the driver a
            // writable buffer of that length. The buffers are pinned below while the driver writes
            // into them.
            firmwareVersion = "                                                                                  ";
            dllVersion = "                                                                                  ";
            apiVersion = "                                                                                  ";
            byte[] sPVersion = Encoding.UTF8.GetBytes(firmwareVersion);
            byte[] DllVer = Encoding.UTF8.GetBytes(dllVersion);
            byte[] ApiVer = Encoding.UTF8.GetBytes(apiVersion);

            fixed (byte* firmPtr = sPVersion, dllPtr = DllVer, apiPtr = ApiVer)
            {
                rc = passThruInterface.PassThruReadVersion(DeviceID, (byte*)firmPtr, (byte*)dllPtr, (byte*)apiPtr);

                if (rc != PassThruConstants.resultCode.STATUS_NOERROR)
                {
                    lastError = Gl_PassThruGetLastError();
                }
                else
                {
                    lastError = "Success";
                }
                // The out strings are set whether or not the call succeeded. The raw bytes are
                // converted from ISO-8859-1 to UTF-8, and the length comes from Utils.strlen on
                // the raw buffer.
                ApiVersion = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, ApiVer), 0, Utils.strlen(ApiVer));
                DllVersion = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, DllVer), 0, Utils.strlen(DllVer));
                FirmwareVersion = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, sPVersion), 0, Utils.strlen(sPVersion));
            }
            return rc;
        }

        /// <summary>
        /// Unlike the other calls, this one logs the call and its result and does not update
        /// lastError.
        /// </summary>
        public unsafe PassThruConstants.resultCode Gl_PassThruConnect(int ProtocolID, uint Flags, uint Baudrate, out int channelID)
        {
            PassThruConstants.resultCode rc = (PassThruConstants.resultCode)0;
            iLogging.appendText("PassThruConnect(" + DeviceID + ", " + ProtocolID + ", " + Flags + ", " + Baudrate + ", int *channelId)\r\n");
            fixed (int* val = &channelID)
            {
                rc = passThruInterface.PassThruConnect(DeviceID, ProtocolID, Flags, Baudrate, val);
            }
            // channelID is logged after the call, showing whatever value the driver wrote into it.
            iLogging.appendText("ret=" + rc + ",  channel=" + channelID + "\r\n");
            return rc;
        }

        /// <summary>
        /// Returns -1 until Gl_PassThruOpen succeeds.
        /// </summary>
        public int DeviceID
        {
            get
            {
                return this.DeviceIDInt;
            }
        }

        public IPassThru passThruInterface { get; private set; }

        /// <summary>
        /// Close is always called, even when the open fails. In that case tDeviceID stays -1 unless
        /// the driver wrote to it. The result of the close is ignored, and only the open's code is
        /// returned.
        /// </summary>
        private static unsafe PassThruConstants.resultCode probeDevice(IPassThru passThruInterface)
        {
            PassThruConstants.resultCode rc = (PassThruConstants.resultCode)0;
            int tDeviceID = -1;
            int* pDeviceID = &tDeviceID;
            rc = passThruInterface.PassThruOpen(null, pDeviceID);
            passThruInterface.PassThruClose(tDeviceID);
            return rc;
        }
        /// <summary>
        /// Holds "Success" after a call succeeds, and the driver's error text or a failure marker
        /// after a call fails.
        /// </summary>
        public string lastError { get; private set; }
        private int DeviceIDInt = -1;

        /// <summary>
        /// The buffer is 512 bytes long, and its first byte is zeroed so that a driver that writes
        /// nothing produces an empty string. The string is read up to the first zero byte. If the
        /// driver call fails, the returned text includes its result code.
        /// </summary>
        private unsafe string Gl_PassThruGetLastError()
        {
            sbyte[] LastError = new sbyte[512];
            string s = string.Empty;
            fixed (sbyte* LastErrorPtr = LastError)
            {
                LastErrorPtr[0] = 0;
                PassThruConstants.resultCode rc = 0;
                if ((rc = passThruInterface.PassThruGetLastError(LastErrorPtr)) != PassThruConstants.resultCode.STATUS_NOERROR)
                {
                    s = " * PassThruGetLastError() FAILED with error '" + rc + "'! * ";
                }
                else
                {
                    s = new string(LastErrorPtr);
                }
            }
            return s;
        }

        /// <summary>
        /// Forwards to the wrapped interface's name.
        /// </summary>
        public string name { get { return passThruInterface.name; } }
    }
}
