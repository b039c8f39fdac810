/*
 * Table of presentation results in a DataGridView that can be cleared, printed through supplied
 * controls and saved to a named file.
 */
using SharedObjects.Protocol.OBD;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharedObjects.GUI.OBD
{
	public interface ISimpleData
	{
		DataGridView simpleDataDgv { get; }
		int Width { get; set; }
		void add(IPresentationData presentationData);
		void addPrintControls(IList<Control> printControls);
		void clearTable();
		void saveData(string fileName);
	}
}
