/*
 * Accepts a payload with its address and length from the layer below.
 */
namespace SharedObjects.CAN
{
	public interface IPresentationLayer
	{
		void processPayload(uint address, uint zLen, byte[] data);
	}
}
