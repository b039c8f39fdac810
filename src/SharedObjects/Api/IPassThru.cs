/*
 * Describes one pass-thru adapter: the raw call set plus its protocols, connect and message flags,
 * name and code.
 */
using SharedObjects.Protocol;

namespace SharedObjects.Api
{
	public interface IPassThru : IPassThruBase
	{
		Protocols[] getProtocols();
		bool isSerial();
		string name { get; }
		string code { get; }
		bool disconnectBug();
		CanFlags[] getConnFlags();
		CanFlags[] getMessageFlags();
	}
}
