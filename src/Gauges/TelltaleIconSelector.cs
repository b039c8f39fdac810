using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SharedObjects.DataMgmt;
using SharedObjects.GUI;
using static SharedObjects.Misc.XmlClass;

namespace Gauges
{
    /// <summary>
    /// Picks a telltale icon from the image files of the data folder's Icons folder; the
    /// description of an icon listed in icons.xml is shown beside its file name. selectedIcon
    /// is the picked file name, or null.
    /// </summary>
    public class TelltaleIconSelector : SelectorForm
    {
        private ListView listView;

        public string selectedIcon { get; private set; }

        public TelltaleIconSelector(string dataFileDir, IDataSource iDataSource, string currentIcon)
        {
            listView = new ListView();
            listView.MultiSelect = false;
            listView.LargeImageList = new ImageList { ImageSize = new Size(32, 32), ColorDepth = ColorDepth.Depth32Bit };

            string folder = Path.Combine(dataFileDir.Replace('\\', Path.DirectorySeparatorChar), "Icons");
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0];
            Array.Sort(files);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                using (Image image = Image.FromFile(file))
                    listView.LargeImageList.Images.Add(name, new Bitmap(image));
                string text = name;
                foreach (icon i in iDataSource.icons)
                {
                    if (i.file == name && !string.IsNullOrEmpty(i.description))
                        text = name + " - " + i.description;
                }
                ListViewItem item = listView.Items.Add(name, text, name);
                item.Selected = name == currentIcon;
            }
            layout("Select icon", new Size(420, 320), listView);
        }

        protected override void takeSelection()
        {
            if (listView.SelectedItems.Count > 0)
                selectedIcon = listView.SelectedItems[0].Name;
        }
    }
}
