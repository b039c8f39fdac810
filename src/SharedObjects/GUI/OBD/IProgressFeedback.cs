/*
 * Receives progress of a running operation as a count.
 */
namespace SharedObjects.GUI.OBD
{
	public interface IProgressFeedback
	{
		void tickProgress(uint count);
	}
}
