/*
 * A device panel exposing its IPassThru adapter and reacting to serial port and vehicle list
 * changes.
 */
using SharedObjects.Api;
using System.Windows.Forms;

namespace SharedObjects.GUI
{
	public interface IInterfacePanel
	{
		void closeDevice();
		IPassThru iPassThru { get; }
		bool protocolsEnabled { get; }
		void refreshSerialPortInfo(string newPort);
		void reloadVehicles();
		void setPanelTreeNode(TreeNode panelTreeNode);
	}
}
