/*
 * Receives initialization progress, the protocol name, and success or failure.
 */
namespace SharedObjects.GUI
{
	public interface IEnableButtons
	{
		void enableButtons();
		void initFail();
		void updateProgress(int progressStep, int total);
		void setProtocolInfo(string protocolName);
	}
}
