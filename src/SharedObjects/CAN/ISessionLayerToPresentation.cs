/*
 * Links presentation layers to a session layer that sends response bytes to an address.
 */
using System.Collections.Generic;

namespace SharedObjects.CAN
{
	public interface ISessionLayerToPresentation
	{
		void addPresentationLayer(IPresentationLayer iPresentationLayer);
		void sendData(uint outAddress, IList<byte> response, uint dataLen);
	}
}
