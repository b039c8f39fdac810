/*
 * Panel of OBD data items; addDataItem takes source address, mode, PID and an int bitmap, and
 * selection can be read or restored.
 */
using static SharedObjects.Misc.XmlClass;
using System.Collections.Generic;

namespace SharedObjects.GUI
{
	public interface IObdDataPanel
	{
		void addDataItem(uint srcAddress, byte mode0, uint pid, int bitmap);
		void clear();
		void displayFields();
		IList<IPidItemWrapper> getSelectedItems();
		void refreshModeData(vehicle vehicle);
		void selectItems(IList<selectionModePid> restoredItems);
	}
}
