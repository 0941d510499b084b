/*
 * Shared shape of services that hold typed layers plus tables; Layers is read-only here.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal interface IArcGISService<T>
    {
        List<T> Layers { get; }
        List<Table> Tables { get; set;  }
    }
}
