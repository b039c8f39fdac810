/*
 * Concrete serial AT handler that adds only the send/expect script run by the base receiver
 * thread. The script resets the adapter and waits for the prompt, turns headers on and waits for
 * OK, then sends a request and waits for hex data. Last, it sends ATN and reads the protocol
 * number that decides how later replies are parsed.
 */
using SharedObjects;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using SharedObjects.Api;
using System.Windows.Forms;
using DeviceApi;
using SharedObjects.GUI;

namespace Protocol
{
    public class Protocol_Serial_AT_LORBETOR : Protocol_Serial_AT, IProtocolHandler, IMsgCallback
    {
        public Protocol_Serial_AT_LORBETOR(ILogging iLogging,
            Protocols protocol, MessageHandler messageHandler,
            uint srcAddr, bool checksum,
            SerialPortHandler serialPortHandler,
            IEnableButtons iEnableButtons) :
            base(iLogging, protocol, messageHandler, srcAddr,
                checksum, serialPortHandler,
                iEnableButtons)
        {
            // Commands and expectations must stay in pairs, because the base thread reads the
            // expectation right after sending each command.
            sendExpectSequence = new string[]
                {
                    "ATZ", ">",     // reset device
                    "ATH1", "OK",
                    "01 00", "{XN}", // 01 00 Test, may help to init the protocol
                    "ATN", "{XP}"
                };
        }
    }
}
