/*
 * Hook given each raw received message, answering with a bool.
 */
using SharedObjects.Api;

namespace SharedObjects.Protocol
{
	public interface IRawReceiver
	{
		bool rawHandler(IPassThruMsg rxmsg);
	}
}
