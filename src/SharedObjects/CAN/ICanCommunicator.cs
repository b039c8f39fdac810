/*
 * Sends raw CAN frames by ID and fans received frames out to the IDataReceiver objects added to
 * it.
 */
using System;

namespace SharedObjects.CAN
{
	public interface ICanCommunicator : IDisposable
	{
		long frameSpacing { get; set; }
		void removeDataReceiver(IDataReceiver iDataReceiver);
		void addDataReceiver(IDataReceiver iDataReceiver);
		void send(uint id, byte[] bytes);
		void startCan();
		void stopCan();
	}
}
