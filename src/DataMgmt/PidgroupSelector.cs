using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using pidgroup = SharedObjects.Misc.XmlClass.vehicle.pidgroup;

namespace DataMgmt
{
    /// <summary>
    /// Picks the PID group a vehicle uses, from a list of group references; each is shown with
    /// its id, mode and the number of PIDs the data source has for it. selectedItem is the
    /// picked reference, or null.
    /// </summary>
    public class PidgroupSelector : SelectorForm
    {
        private ListView listView;

        public pidgroup selectedItem { get; private set; }

        public PidgroupSelector(IDataSource iDataSource, List<pidgroup> pidgroups, pidgroup current)
        {
            listView = new ListView();
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.Columns.Add("Id", 40);
            listView.Columns.Add("Name", 260);
            listView.Columns.Add("Mode", 60);
            listView.Columns.Add("PIDs", 60);
            foreach (pidgroup group in pidgroups)
            {
                int pidCount = 0;
                foreach (SharedObjects.Misc.XmlClass.pidgroup full in iDataSource.pidgroups)
                {
                    if (full.id == group.id)
                        pidCount = full.pids.Count;
                }
                ListViewItem item = new ListViewItem(new string[] {
                    group.id.ToString(), group.name, "0x" + group.mode_int.ToString("X2"), pidCount.ToString() });
                item.Tag = group;
                item.Selected = current != null && current.id == group.id && current.mode_int == group.mode_int;
                listView.Items.Add(item);
            }
            layout("Select PID group", new Size(460, 300), listView);
        }

        protected override void takeSelection()
        {
            if (listView.SelectedItems.Count > 0)
                selectedItem = (pidgroup)listView.SelectedItems[0].Tag;
        }
    }
}
