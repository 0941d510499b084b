/*
 * A non-generic List of GridType, a form that XAML can create by name.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Enumerations
{
    public class GridTypeCollection : List<GridType>
    {
        public GridTypeCollection()
        {
        }
    }
}
