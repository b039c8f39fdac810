/*
 * Wraps a pidgroup.pidlist entry with its modes, addresses, checked columns, default check state
 * and plot group.
 */
using static SharedObjects.Misc.XmlClass;
using System.Collections.Generic;

namespace SharedObjects.GUI
{
	public interface IPidItemWrapper
	{
		IList<uint> addrList { get; set; }
		uint actualMode { get; }
		IList<int> checkedColumns { get; }
		bool defaultChecked { get; }
		pidgroup.pidlist pidItem { get; }
		uint pidMode { get; }
		int plotGroup { get; set; }
	}
}
