/*
 * Queue of outgoing requests for a protocol handler, sent with sendMsg.
 */
using SharedObjects.Api;
using SharedObjects.Misc;

namespace SharedObjects.Protocol
{
	public interface IMessaging
	{
		IProtocolHandler protocolHandler { get; }

		void sendMsg();

		void sendMsg(bool restart);

		bool queueMsg(IRequestData msg);
		
		void queueMsg(uint? destinationAddress, TxMsg msg);
	}
}
