/*
 * Runs an OBD session over a serial AT-command adapter on its own receiver thread. init opens the
 * port and starts receiverThread. The thread first walks sendExpectSequence, a script set by the
 * subclass as command and expectation pairs: it writes each command, then reads replies until
 * initProtocolHandshake sees the expectation met and moves sendExpectPosition on. Once the
 * position passes the end of the script, every line read is parsed as hex bytes. handleRealData
 * then cuts out the source address and payload according to detectedProtocol and passes them to
 * the mode parsers through dispatchMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedObjects;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using SharedObjects.Api;
using DeviceApi;
using System.Threading;
using SharedObjects.GUI;

namespace Protocol
{
    public abstract class Protocol_Serial_AT : Protocol_Common, IProtocolHandler, IMsgCallback
    {
        /// <summary>
        /// Indexed by detectedProtocol; entry 0 is empty because 0 means no protocol was found.
        /// </summary>
        private static readonly string[] protocolNames =
        {
            "",
            "SAE J1850 PWM (41.6 kbps)", "SAE J1850 VPW (10.4 kbps)",
            "ISO 9141-2 (5 baud init, 10.4 kbps)", "ISO 14230-4 KWP (5 baud init, 10.4 kbps)",
            "ISO 14230-4 KWP (fast init, 10.4 kbps)", "ISO 15765-4 CAN (11 bit ID, 500 kbps)",
            "ISO 15765-4 CAN (29 bit ID, 500 kbps)", "ISO 15765-4 CAN (11 bit ID, 250 kbps)",
            "ISO 15765-4 CAN (29 bit ID, 250 kbps)"
        };

        /// <summary>
        /// Used to test only the first two characters of a reply line, to tell data lines from
        /// echoes, prompts and status text.
        /// </summary>
        private const string VALID_HEX = "0123456789abcdefABCDEF";

        /// <summary>
        /// Loop flag for receiverThread. It is cleared by stopProtocol and by a failed protocol
        /// detection at the end of the script.
        /// </summary>
        private bool doRun = false;

        private SerialPortHandler serialPortHandler;

        private Thread serialReceiverThread;

        public uint detectedProtocol { get; private set; }

        /// <summary>
        /// Must be assigned before init, because the receiver thread reads its Length without a
        /// null check. Even positions hold commands and odd positions hold the expected reply text
        /// or one of the tokens {W}, {XN}, {XP} or "&gt;".
        /// </summary>
        protected string[] sendExpectSequence
        {
            private get
            {
                return sendExpectSequenceArr;
            }

            set
            {
                sendExpectSequenceArr = value;
            }
        }

        private string[] sendExpectSequenceArr;
        /// <summary>
        /// Index into the script. Once it reaches the script length, the thread switches from the
        /// handshake to real data.
        /// </summary>
        private int sendExpectPosition;
        /// <summary>
        /// Cleared each time a command is sent and kept across reads, so a hex reply and its
        /// closing blank line may arrive in separate reads.
        /// </summary>
        private bool gotData;

        protected Protocol_Serial_AT(ILogging iLogging,
            Protocols protocol,
            MessageHandler messageHandler, uint srcAddr,
            bool checksum,
            SerialPortHandler serialPortHandler,
            IEnableButtons iEnableButtons)
            : base(iLogging, protocol,
                    messageHandler, srcAddr, checksum, iEnableButtons)
        {
            this.serialPortHandler = serialPortHandler;
            detectedProtocol = 0;
        }

        public static string[] addressBitAlternatives()
        {
            string[] arr = { "11" };
            return arr;
        }

        public void init(int txFlags)
        {
            // The port is opened before the thread starts, so the first script command finds it
            // open.
            serialPortHandler.open();
            doRun = true;
            iLogging.appendText("Serial Port Receiver Thread starting.\r\n");
            serialReceiverThread = new Thread(receiverThread);
            serialReceiverThread.Name = "Serial Receiver";
            serialReceiverThread.Start();
        }

        public void start()
        {
        }

        public void stopProtocol()
        {
            doRun = false;
            try
            {
                // Unless it is the caller, it ends once the adapter's reply to ATH1 (already set) wakes its read; Mono may crash aborting a waiting thread.
                if (serialReceiverThread != Thread.CurrentThread)
                {
                    try { serialPortHandler.write("ATH1\r"); } catch (Exception) { }
                    Utils.joinThread(serialReceiverThread, 1000 + 500);
                }
                serialReceiverThread.Abort();
                serialReceiverThread.Interrupt();
                serialReceiverThread.Join(4000);
                serialReceiverThread = null;
            }
            catch (Exception ex)
            {
                iLogging.appendText(ex.Message + "\r\n");
            }
        }

        public void sendProbeMessage(uint srcAddr, int txFlags, byte[] payload)
        {
            // The fixed address values are not used, because sendMessage writes only the payload
            // bytes.
            sendMessage(0xF0, 51, txFlags, payload);
        }

        /// <summary>
        /// Writes the payload as lowercase two-digit hex separated by spaces and ended by a
        /// carriage return. For example, {0x01, 0x0C} becomes "01 0c\r". The addresses and txFlags
        /// are not used, and the result is always an empty string.
        /// </summary>
        public string sendMessage(uint senderAddrValue, uint receiverAddrValue, int txFlags, byte[] payload)
        {
            string cmd = string.Empty;
            for (int i = 0; i < payload.Length; i++)
            {
                if (i > 0)
                {
                    cmd += " ";
                }
                cmd += payload[i].ToString("x2");
            }
            cmd += "\r";
            serialPortHandler.write(cmd);
            return string.Empty;
        }

        /// <summary>
        /// These do nothing, because the command built by sendMessage carries only payload bytes
        /// and has no header to fill in.
        /// </summary>
        public void setAddress(ref IPassThruMsg msg, uint fromAddress, uint toAddress)
        {
        }

        public void setAddress(ref IPassThruMsg txmsg, uint address)
        {
        }

        public void setHeader(ref IPassThruMsg msg, uint size, bool functionalTargetAddressing)
        {
        }

        public bool is29bit()
        {
            // Always false, which matches addressBitAlternatives offering only "11".
            return false;
        }

        public override byte[] getPayload(IPassThruMsg msg)
        {
            // Skips a 4-byte header. For example, DataSize 6 yields two payload bytes.
            byte[] payload = extractPayload(msg, 4);
            return payload;
        }

        public void receiveMessage(IPassThruMsg rxmsg)
        {
            byte[] payload = getPayload(rxmsg);
            // Dispatches with source address 0 and protocol number 0, unlike handleRealData, which
            // derives both.
            dispatchMessage(rxmsg, payload, 0, 0);
        }

        /// <summary>
        /// Loops until doRun is cleared or the port is disposed. Each pass may send the next script
        /// command, then reads once and sends the lines either to the handshake or to real-data
        /// parsing.
        /// </summary>
        private void receiverThread()
        {
            iLogging.appendText("receiverThread started.\r\n");

            bool expecting = false;
            string buffer = string.Empty;
            try
            {
                while (doRun)
                {
                    if (sendExpectPosition < sendExpectSequence.Length)
                    {
                        iEnableButtons.updateProgress(sendExpectPosition, sendExpectSequence.Length);
                    }
                    // Waits one second before each command. After the post-increment, the position
                    // points at the expectation, which is logged. The script must therefore follow
                    // every command with an expectation, or that lookup runs past the end of the
                    // array.
                    if (!expecting && sendExpectPosition < sendExpectSequence.Length)
                    {
                        Thread.Sleep(1000);
                        iLogging.appendText("Send '" + sendExpectSequence[sendExpectPosition] + "'.\r\n");
                        serialPortHandler.write(sendExpectSequence[sendExpectPosition++] + "\r");
                        gotData = false;
                        iLogging.appendText("Expect '" + sendExpectSequence[sendExpectPosition] + "'.\r\n");
                        expecting = true;
                        iEnableButtons.updateProgress(sendExpectPosition, sendExpectSequence.Length);
                    }
                    // The read flag is true only while the handshake is still running.
                    buffer = serialPortHandler.read(sendExpectPosition < sendExpectSequence.Length);
                    while (buffer.StartsWith("\n"))
                    {
                        buffer = buffer.Substring(1);
                    }
                    // Lines are split on carriage returns, so a reply such as "41 00 BE\r\r>"
                    // gives "41 00 BE", "" and ">".
                    string[] splitBuf = buffer.Split('\r');
                    if (sendExpectPosition >= sendExpectSequence.Length)
                    {
                        handleRealData(splitBuf);
                    }
                    else
                    {
                        initProtocolHandshake(ref expecting, ref buffer, splitBuf);
                    }
                }
            }
            catch (ObjectDisposedException ex)
            {
                iLogging.appendText("ex='" + ex.Message + "'\r\n" + ex.StackTrace + "\r\n");
            }
            // Runs after every normal end of the loop, including the one caused by a failed
            // detection clearing doRun.
            stopProtocol();
            iLogging.appendText("======================= ReceiverThread Ended. ===========================\r\n");
        }

        /// <summary>
        /// Each line that starts with two hex digits is turned into bytes and then into a message.
        /// Tokens wider than one byte are split big-endian with leading zero bytes dropped, so
        /// "7E8" becomes 0x07, 0xE8 and "41" stays 0x41.
        /// </summary>
        private void handleRealData(string[] splitBuf)
        {
            foreach (string spl in splitBuf)
            {
                string str = spl;
                while (str.StartsWith("\n"))
                {
                    str = str.Substring(1);
                }
                if (str.Length > 1
                    && VALID_HEX.IndexOf(str.Substring(0, 1)) >= 0
                    && VALID_HEX.IndexOf(str.Substring(1, 1)) >= 0)
                {
                    try
                    {
                        string[] splt = str.Split(' ');
                        List<byte> lb = new List<byte>();
                        foreach (string sp in splt)
                        {
                            string stripSp = sp.Trim();
                            if (stripSp.Length > 0)
                            {
                                uint val = Convert.ToUInt32(stripSp, 16);
                                if (val > 0x00FFFFFF)
                                {
                                    lb.Add((byte)((val & 0xFF000000) >> 24));
                                }
                                if (val > 0x0000FFFF)
                                {
                                    lb.Add((byte)((val & 0x00FF0000) >> 16));
                                }
                                if (val > 0x000000FF)
                                {
                                    lb.Add((byte)((val & 0x0000FF00) >> 8));
                                }
                                lb.Add((byte)(val & 0x000000FF));
                            }
                        }
                        byte[] data = lb.ToArray();
                        // Lines giving fewer than three bytes are ignored.
                        if (data.Length >= 3)
                        {
                            IPassThruMsg rxmsg = PassThruMsg.getMaskedMsg(Protocols.ISO15765);
                            for (int i = 0; i < data.Length; i++)
                            {
                                rxmsg.Data[i] = data[i];
                            }
                            rxmsg.DataSize = data.Length;
                            byte[] payload = new byte[0];
                            uint srcAddr = 0;
                            // detectedProtocol decides how many header bytes come before the
                            // payload and where the source address sits.
                            switch (detectedProtocol)
                            {
                                case 0:
                                    iLogging.appendText("Invalid protocol number\r\n");
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                    // For example, bytes 48 6B 10 41 0C give source 0x10 and
                                    // payload 41 0C.
                                    payload = extractPayload(rxmsg, 3);
                                    srcAddr = rxmsg.Data[2];
                                    break;
                                case 4:
                                case 5:
                                    // When the low six bits of the first byte are zero, the
                                    // payload starts one byte later. For example, 0x80 starts it
                                    // at 4 and 0x83 starts it at 3.
                                    if ((data[0] & 0x3F) == 0)
                                    {
                                        payload = extractPayload(rxmsg, 4);
                                    }
                                    else
                                    {
                                        payload = extractPayload(rxmsg, 3);
                                    }
                                    srcAddr = rxmsg.Data[2];
                                    break;
                                case 6:
                                case 8:
                                    payload = extractPayload(rxmsg, 3);
                                    // For example, 07 E8 03 41 0C gives source 0x07E8 and payload
                                    // 41 0C.
                                    srcAddr = (uint)(rxmsg.Data[0] << 8 | rxmsg.Data[1]);
                                    break;
                                case 7:
                                case 9:
                                    // For example, 18 DA F1 10 03 41 0C gives source 0x18DAF110
                                    // and payload 41 0C.
                                    payload = extractPayload(rxmsg, 5);
                                    srcAddr = 0;
                                    for (int i = 0; i < 4; i++)
                                    {
                                        srcAddr = (srcAddr << 8) | rxmsg.Data[i];
                                    }
                                    break;
                            }
                            // For protocol 0, or a number above 9, no case sets the payload, so
                            // the empty array is dropped by dispatchMessage.
                            dispatchMessage(rxmsg, payload, srcAddr, detectedProtocol);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A bad token, such as one that is not hex, loses only its own line; later
                        // lines are still parsed.
                        iLogging.appendText("ex='" + ex.Message + "'\r\n" + ex.StackTrace + "\r\n");
                    }
                }
            }
        }

        /// <summary>
        /// Checks the current expectation against this read. The handler for it returns the new
        /// expecting state and may move sendExpectPosition past the pair.
        /// </summary>
        private void initProtocolHandshake(ref bool expecting, ref string buf, string[] splitBuf)
        {
            if (expecting && sendExpectPosition < sendExpectSequence.Length)
            {
                switch (sendExpectSequence[sendExpectPosition])
                {
                    case "{W}":
                        expecting = waitAMoment(expecting);
                        break;

                    case "{XN}":
                        expecting = dataResponse(expecting, buf, splitBuf);
                        break;

                    case "{XP}":
                        expecting = protocolResponse(expecting, buf, splitBuf);
                        break;

                    case ">":
                        // The prompt expectation is treated as met at once, without looking at the
                        // reply.
                        expecting = false;
                        sendExpectPosition++;
                        break;

                    default:
                        expecting = defaultResponse(expecting, ref buf);
                        break;
                }
                // After the last pair, progress is reset and the buttons are enabled. If no
                // protocol was found, doRun is also cleared, which ends the receiver loop.
                if (sendExpectPosition >= sendExpectSequence.Length)
                {
                    iLogging.appendText("Initialization Finished, protocol number="
                        + detectedProtocol + "\r\n");
                    iEnableButtons.updateProgress(0, sendExpectSequence.Length);
                    if (detectedProtocol == 0)
                    {
                        iEnableButtons.enableButtons();
                        doRun = false;
                    }
                    else
                    {
                        iEnableButtons.enableButtons();
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the expected text anywhere in the read and, if found, drops everything up to
        /// the end of the match. For example, with "OK" expected and buf "ATH1\rOK\r\r&gt;", buf
        /// becomes "\r\r&gt;" and the script moves on. With no match the position stays and the
        /// next read is tried.
        /// </summary>
        private bool defaultResponse(bool expecting, ref string buf)
        {
            int idx = buf.IndexOf(sendExpectSequence[sendExpectPosition]);
            if (idx >= 0)
            {
                expecting = false;
                buf = buf.Substring(idx + sendExpectSequence[sendExpectPosition].Length);
                sendExpectPosition++;
            }
            return expecting;
        }

        private bool waitAMoment(bool expecting)
        {
            // Blocks the receiver thread for four seconds whatever has been read, then moves on.
            Thread.Sleep(4000);
            expecting = false;
            sendExpectPosition++;
            return expecting;
        }

        /// <summary>
        /// Takes the protocol number from the low four bits of any line starting with two hex
        /// digits. For example, "A6" gives 6 and "06" also gives 6. A line whose first character is
        /// "0" but whose second is not hex sets 0. A lone "6" matches neither test and is ignored.
        /// When several lines match, the last one wins.
        /// </summary>
        private bool protocolResponse(bool expecting, string buf, string[] splitBuf)
        {
            iLogging.appendText("buf='" + buf + "'");
            if (buf.Length > 0)
            {
                if (splitBuf.Length > 0)
                {
                    for (int i = 0; i < splitBuf.Length; i++)
                    {
                        iLogging.appendText("splitBuf[" + i + "]='" + splitBuf[i] + "'");
                        string spb = splitBuf[i].Trim();
                        if (spb.Length > 1
                            && VALID_HEX.IndexOf(spb.Substring(0, 1)) >= 0
                            && VALID_HEX.IndexOf(spb.Substring(1, 1)) >= 0)
                        {
                            // Masking with 0xf can give up to 15 while protocolNames has only ten
                            // entries; a number past them shows no name.
                            detectedProtocol = (Convert.ToUInt32(spb, 16) & 0xf);
                            iEnableButtons.setProtocolInfo(detectedProtocol < protocolNames.Length
                                ? protocolNames[detectedProtocol] : string.Empty);
                            expecting = false;
                        }
                        else if (spb.Length > 0 && spb.Substring(0, 1) == "0")
                        {
                            detectedProtocol = 0;
                            expecting = false;
                        }
                    }
                    if (expecting == false)
                    {
                        sendExpectPosition++;
                    }
                }
            }
            return expecting;
        }

        /// <summary>
        /// Finishes once a hex line has been seen and a blank line follows it. For example, "41 00
        /// BE 1F\r\r&gt;" sets gotData on the first part and finishes on the empty second part.
        /// </summary>
        private bool dataResponse(bool expecting, string buf, string[] splitBuf)
        {
            if (buf.Length > 0)
            {
                if (splitBuf.Length > 0)
                {
                    for (int i = 0; i < splitBuf.Length; i++)
                    {
                        string spb = splitBuf[i].Trim();
                        if (spb.Length > 1
                            && VALID_HEX.IndexOf(spb.Substring(0, 1)) >= 0
                            && VALID_HEX.IndexOf(spb.Substring(1, 1)) >= 0)
                        {
                            gotData = true;
                        }
                        if (gotData == true && spb.Length == 0)
                        {
                            expecting = false;
                        }
                    }
                    if (expecting == false)
                    {
                        sendExpectPosition++;
                    }
                }
            }
            return expecting;
        }
    }
}
