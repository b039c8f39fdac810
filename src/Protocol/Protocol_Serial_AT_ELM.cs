/*
 * Configures the AT-command serial variant by handing the base class its command script, in which
 * each command string is followed by the reply text expected for it.
 */
using DeviceApi;
using SharedObjects;
using SharedObjects.Protocol;
using SharedObjects.GUI;

namespace Protocol
{
    public class Protocol_Serial_AT_ELM : Protocol_Serial_AT, IProtocolHandler, IMsgCallback
    {
        public Protocol_Serial_AT_ELM(ILogging iLogging, Protocols protocol, MessageHandler messageHandler, uint srcAddr, bool checksum, SerialPortHandler serialPortHandler, IEnableButtons iEnableButtons)
         : base(iLogging, protocol, messageHandler, srcAddr, checksum, serialPortHandler, iEnableButtons) {
            // After the reset command, the expected reply is the prompt character rather than OK.
            sendExpectSequence = new string[] {
                      "ATZ"   ,  ">"
                    , "ATTP0"  ,  "OK"    /* http://www.elmelectronics.com/DSheets/ELM327DS.pdf */
                    , "ATH1"   ,  "OK"
                    , "01 00"  ,  "{XN}"
                    , "ATDPN"  ,  "{XP}"
                };
        }
    }
}
