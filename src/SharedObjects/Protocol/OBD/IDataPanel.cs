/*
 * Parses a mode payload for a request; popNext is ref so the parser can set it.
 */
using SharedObjects.Misc;

namespace SharedObjects.Protocol.OBD
{
	public interface IDataPanel
	{
		bool parse(uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol);
	}
}
