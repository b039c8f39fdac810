/*
 * Navigation tree of the application; extending ISynchronizeInvoke lets other threads marshal
 * calls onto it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SharedObjects.GUI
{
	public interface IApplicationTree : ISynchronizeInvoke
	{
		void addInterfaceNode(string name, IInterfacePanel interfacePanel);
		void selectNode(TreeNode node);
		void setPreferencesNode(UserControl preferencesPanel);
	}
}
