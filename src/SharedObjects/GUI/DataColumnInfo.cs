/*
 * Immutable pair of a column heading and its width, both set by the constructor.
 */
namespace SharedObjects.GUI
{
	public class DataColumnInfo
	{
		public string heading { get; private set; }
		public int columnWidth { get; private set; }

		public DataColumnInfo(string heading, int columnWidth)
		{
			this.heading = heading;
			this.columnWidth = columnWidth;
		}
	}
}
