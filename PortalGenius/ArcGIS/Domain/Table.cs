/*
 * Table of a service, holding only the inherited id and name.
 */
using System.Text;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class Table : ArcGISServiceItem
    {
        /// <summary>
        /// Summary for logs with id and name, ending in a blank line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("----- table -----");
            sb.AppendLine($"id: {Id}");
            sb.AppendLine($"name: {Name}");

            sb.AppendLine();

            return sb.ToString();
        }
    }
}
