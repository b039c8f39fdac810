/*
 * Takes presentation results and controls per source address and mode.
 */
using System.Windows.Forms;

namespace SharedObjects.Protocol.OBD
{
	public interface IDataPresentation
	{
		void simpleDataAdd(IPresentationData presentationData);
		void add(uint sourceAddress, byte mode, Control control);
	}
}
