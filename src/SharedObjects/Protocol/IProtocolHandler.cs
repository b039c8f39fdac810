/*
 * Runs one bus protocol: init with tx flags, start and stopProtocol bound its use; sendMessage and
 * sendProbeMessage send payloads between addresses, setAddress and setHeader edit a message passed
 * by ref, and IModeParser objects can be added or removed.
 */
using SharedObjects.Api;
using SharedObjects.Protocol.OBD;
using System;

namespace SharedObjects.Protocol
{
	public interface IProtocolHandler
	{
		uint srcAddr { get; }
		Protocols protocol { get; }
		void init(int txFlags);
		void start();
		void stopProtocol();
		void sendProbeMessage(uint srcAddr, int txFlags, Byte[] payload);
		String sendMessage(uint senderAddrValue, uint receiverAddrValue, int txFlags, Byte[] payload);
		void setAddress(ref IPassThruMsg msg, uint fromAddress, uint toAddress);
		void setAddress(ref IPassThruMsg txmsg, uint address);
		void setHeader(ref IPassThruMsg msg, uint size, bool functionalTargetAddressing);
		void addModeParser(IModeParser modeParser);
		void removeModeParser(IModeParser modeParser);
		bool is29bit();
	}
}
