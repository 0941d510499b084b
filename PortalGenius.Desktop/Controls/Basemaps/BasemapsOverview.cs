/*
 * Defines the basemap overview control and BaseMapSerie, a row holding one basemap name, how often
 * it occurred and whether it is deprecated, from which Label and Tooltip derive display text.
 */
using System.Windows;

namespace gardaNix.PortalGenius.Desktop.Controls.Basemaps
{
    public partial class BasemapsOverview
    {
        public BasemapsOverview()
        {
            InitializeComponent();
        }
    }

    public class BaseMapSerie
    {
        public BaseMapSerie()
        {
            this.Name = string.Empty;
        }

        public string Name { get; set; }

        public int Count { get; set; }

        public bool IsDeprecated { get; set; }

        public string Tooltip
        {
            get
            {
                // A deprecated entry replaces its name with a fixed warning, so its tooltip no
                // longer shows the name.
                if (!IsDeprecated)
                {
                    return this.Name;
                }

                return "basemap out of support, no data updates anymore";
            }
        }

        public string Label
        {
            get
            {
                // A name counted once shows plainly; e.g. Name "Topo" with Count 3 gives "Topo
                // [3]".
                if (this.Count > 1)
                {
                    return $"{this.Name} [{this.Count}]";
                }

                return this.Name;
            }
        }
    }

}
