using System.Windows.Forms;
using SharedObjects.Api;
using SharedObjects.Misc;
using vehicle = SharedObjects.Misc.XmlClass.vehicle;

namespace UserInterface.GUI
{
    /// <summary>
    /// The adapter's connect flags as check boxes; flags is the OR of the checked ones. A flag
    /// starts checked when its bit is in the connect flags given, the vehicle lists it, or the
    /// adapter checks it by default.
    /// </summary>
    public class ConnectionFlags : UserControl
    {
        protected readonly CheckedListBox list = new CheckedListBox();
        private readonly GroupBox box = new GroupBox();

        public ConnectionFlags() : this("Connection Flags")
        {
        }

        protected ConnectionFlags(string title)
        {
            box.Text = title;
            box.Dock = DockStyle.Fill;
            list.Dock = DockStyle.Fill;
            list.CheckOnClick = true;
            box.Controls.Add(list);
            Controls.Add(box);
        }

        public uint flags
        {
            get
            {
                uint flags = 0;
                foreach (CanFlags flag in list.CheckedItems)
                    flags |= flag.id;
                return flags;
            }
        }

        public void init(IPassThruConnection passThruConnection, vehicle vehicle, uint connFlags)
        {
            fill(passThruConnection.getConnFlags(), vehicle.connflags, connFlags);
        }

        protected void fill(CanFlags[] adapterFlags, System.Collections.Generic.List<vehicle.flags> vehicleFlags, uint setBits)
        {
            list.Items.Clear();
            list.DisplayMember = "name";
            if (adapterFlags == null)
                return;
            foreach (CanFlags flag in adapterFlags)
            {
                bool listed = vehicleFlags != null && vehicleFlags.Exists(f => f.flag == flag.name);
                list.Items.Add(flag, (setBits & flag.id) != 0 || listed || flag.defVal);
            }
        }
    }

    /// <summary>
    /// The adapter's message (transmit) flags as check boxes, the same way; CAN_29BIT_ID is
    /// checked exactly when the connection uses 29 bit identifiers.
    /// </summary>
    public class MessageFlags : ConnectionFlags
    {
        public MessageFlags() : base("Message Flags")
        {
        }

        public void init(IPassThruConnection passThruConnection, vehicle vehicle, bool is29bit)
        {
            fill(passThruConnection.getMessageFlags(), vehicle.msgflags, is29bit ? (uint)PassThruConstants.txflags.CAN_29BIT_ID : 0);
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (((CanFlags)list.Items[i]).id == PassThruConstants.txflags.CAN_29BIT_ID)
                    list.SetItemChecked(i, is29bit);
            }
        }
    }

    /// <summary>
    /// The vehicle's ECUs as check boxes: selectedEcus are the checked ones, allEcus all.
    /// </summary>
    public class Ecus : UserControl
    {
        private readonly CheckedListBox list = new CheckedListBox();

        public Ecus()
        {
            GroupBox box = new GroupBox { Text = "ECUs", Dock = DockStyle.Fill };
            list.Dock = DockStyle.Fill;
            list.CheckOnClick = true;
            box.Controls.Add(list);
            Controls.Add(box);
        }

        public vehicle.ecuData[] selectedEcus
        {
            get
            {
                vehicle.ecuData[] ecus = new vehicle.ecuData[list.CheckedItems.Count];
                list.CheckedItems.CopyTo(ecus, 0);
                return ecus;
            }
        }

        public vehicle.ecuData[] allEcus
        {
            get
            {
                vehicle.ecuData[] ecus = new vehicle.ecuData[list.Items.Count];
                list.Items.CopyTo(ecus, 0);
                return ecus;
            }
        }

        public void init(vehicle vehicle)
        {
            list.Items.Clear();
            list.FormattingEnabled = true;
            list.Format += (s, e) =>
            {
                vehicle.ecuData ecu = (vehicle.ecuData)e.ListItem;
                e.Value = ecu.name + " (" + ecu.id + ")";
            };
            foreach (vehicle.ecuData ecu in vehicle.ecus)
                list.Items.Add(ecu);
        }
    }
}
