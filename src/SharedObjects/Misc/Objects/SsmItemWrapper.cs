/*
 * Holds the byte array it is given, keeping the same reference.
 */
using static SharedObjects.Misc.XmlClass;

namespace SharedObjects.Misc.Objects
{
	public class SsmItemWrapper
	{
		public byte[] data { get; private set; }

		public SsmItemWrapper(byte[] data)
		{
			this.data = data;
		}
	}
}
