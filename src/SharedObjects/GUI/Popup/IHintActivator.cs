/*
 * Shows hints for the user control it is given.
 */
using System.Windows.Forms;

namespace SharedObjects.GUI.Popup
{
	public interface IHintActivator
	{
		void showHints(UserControl userControl);
	}
}
