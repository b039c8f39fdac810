/*
 * Moves messages between a connection and one protocol: sendMessage writes, received messages go
 * to the IMsgCallback or IRawReceiver set on it, and startThread and stopThread start and stop its
 * worker. It also exposes a lock object, fast and five-baud init calls, periodic messages and
 * payload extraction.
 */
using SharedObjects.Api;
using System;

namespace SharedObjects.Protocol
{
	public interface IMessageHandler
	{
		bool errTestConnection(PassThruConstants.resultCode res, out string errtext);
		Byte[] getPayload(IPassThruMsg msg);

		PassThruConstants.resultCode IoctlFastInit(int protocolId, uint srcaddress, out IPassThruMsg result);
		PassThruConstants.resultCode IoctlFiveBaudInit(uint target, out uint outBytes, out uint keyword1, out uint keyword2);
		
		object messageLockObject { get; }
		PassThruConstants.resultCode sendMessage(IPassThruMsg txmsg);
		void setProtocolCallback(IMsgCallback protocolHandler);
		void setRawReceiver(IRawReceiver rawReceiver);
		void setTimeout(int timeout);
		PassThruConstants.resultCode startPeriodicMessage(IPassThruMsg msg, out int msgId);
		void startThread();
		void stopPeriodicMessage(int msgId);
		void stopThread();
	}
}
