/*
 * Gets each received CAN frame, with its ID, bytes and flags, from an ICanCommunicator.
 */
namespace SharedObjects.CAN
{
	public interface IDataReceiver
	{
		void setCanCommunicator(ICanCommunicator iCanCommunicator);
		void receiveData(uint id, byte[] data, ushort flags, ulong res1, ulong res2);
	}
}
