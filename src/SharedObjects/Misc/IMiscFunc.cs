/*
 * Formats a long time value as text in seconds.
 */
namespace SharedObjects.Misc
{
	public interface IMiscFunc
	{
		string getSecondsStr(long t1);
	}
}
