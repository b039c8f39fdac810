/*
 * Wraps one PID list entry together with two modes, a default-checked flag, a plot group and lists
 * of addresses and checked columns. Only the constructor sets the modes, the entry and the flag.
 */
using System.Collections.Generic;
using SharedObjects.GUI;
using static SharedObjects.Misc.XmlClass.pidgroup;
using SharedObjects.Protocol;

namespace UserInterface.GUI.OBD
{
    public class PidItemWrapper : IPidItemWrapper
    {
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public IList<uint> addrList { get; set; }

        public uint actualMode { get; private set; }

        public uint pidMode { get; private set; }

        public pidlist pidItem { get; private set; }

        public IList<int> checkedColumns { get { return this.checkedCols; } }

        public bool defaultChecked { get; private set; }

        public int plotGroup { get; set; }

        /// <summary>
        /// Backing list for checkedColumns, which returns this same instance, so callers edit it in
        /// place.
        /// </summary>
        private readonly List<int> checkedCols = new List<int>();

        internal PidItemWrapper(uint actualMode, uint pidMode, pidlist pidItem, bool defaultChecked)
        {
            this.actualMode = actualMode;
            this.pidMode = pidMode;
            this.pidItem = pidItem;
            this.defaultChecked = defaultChecked;
            plotGroup = 0;
        }
    }
}
