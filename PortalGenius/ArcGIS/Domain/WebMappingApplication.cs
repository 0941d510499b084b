/*
 * Configuration of a web mapping application: its map, geometry service and widgets. Widgets come
 * from two optional groups, on-screen and pool, and Widgets merges them into one sequence.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebMappingApplication
    {
        public WidgetPool WidgetPool { get; set; }

        public WidgetOnScreen WidgetOnScreen { get; set; }

        public Map Map { get; set; }

        public string GeometryService { get; set; }

        /// <summary>
        /// Returns an empty list when neither group is set and the single group when only one is;
        /// with both, on-screen widgets come first, then the pool's.
        /// </summary>
        public IEnumerable<Widget> Widgets
        {
            get
            {
                if (WidgetOnScreen == null && WidgetPool == null)
                    return new List<Widget>();

                if (WidgetOnScreen != null && WidgetPool == null)
                    return WidgetOnScreen.Widgets;

                if (WidgetOnScreen == null && WidgetPool != null)
                    return WidgetPool.Widgets;

                return WidgetOnScreen.Widgets.Concat(WidgetPool.Widgets);
            }
        }
    }
}
