/*
 * Hands out the gauges' embedded resources through a ResourceManager, created on first use and
 * reused, that reads "Gauges.Properties.Resources" from this assembly.
 */
using System.Drawing;
using System.Resources;

namespace Gauges.Properties
{
    /// <summary>The gauges' resources: the gauge window's wallpaper.</summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("Gauges.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        internal static Bitmap wallpaper_cf2_1440x900
        {
            // Looked up by name each time and cast to Bitmap.
            get { return (Bitmap)ResourceManager.GetObject("wallpaper_cf2_1440x900"); }
        }
    }
}
