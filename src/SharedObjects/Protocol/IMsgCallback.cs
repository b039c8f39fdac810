/*
 * Receives incoming messages and extracts their payload bytes.
 */
using SharedObjects.Api;
using System;

namespace SharedObjects.Protocol
{
	public interface IMsgCallback
	{
		void receiveMessage(IPassThruMsg msg);
		Byte[] getPayload(IPassThruMsg msg);
	}
}
