/*
 * Receives an SSM init response with its ssmid, romid and capBytes from a source address.
 */
namespace SharedObjects.GUI.SSM
{
	public interface ISsmPanel
	{
		void handleSsmInitResponse(uint srcAddress, uint ssmid, string romid, byte[] capBytes);
	}
}
