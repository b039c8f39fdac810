/*
 * Output side of simple data: takes print controls and writes to a stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SharedObjects.GUI.OBD
{
	public interface ISimpleDataOutdata
	{
		void addPrintControls(IList<Control> printControls);
		void saveData(Stream fileStream);
	}
}
