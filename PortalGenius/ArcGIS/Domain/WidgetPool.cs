/*
 * Widgets kept in the pool of a web mapping application; starts empty.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WidgetPool
    {
        public WidgetPool()
        {
            Widgets = new List<Widget>();
        }

        public IEnumerable<Widget> Widgets { get; set; }
    }
}
