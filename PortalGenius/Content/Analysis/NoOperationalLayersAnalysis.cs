/*
 * Checks web maps and web scenes for operational layers by parsing each item's Data JSON and
 * setting HasNoOperationalLayers on the item; other item types are passed over, and only the
 * synchronous entry point does any work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Analysis
{
    internal class NoOperationalLayersAnalysis : IPortalGeniusAnalysis
    {

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        private void CheckForOperationalLayers(DatabaseItem itemToCheck)
        {
            // Without data the flag stays as it was, and a warning entry is attached to the item
            // instead.
            if (string.IsNullOrEmpty(itemToCheck.Data))
            {
                _log.Warn($"{itemToCheck.EntityId} doesn't have data, check out this item to see which type it is");
                itemToCheck.Warnings.Add(new DatabaseEntityWarning() {Message = "item doesn't have data"});
                return;
            }
            try
            {
                var data = JsonConvert.DeserializeObject<MapOrScene>(itemToCheck.Data);
                // A null layer list and an empty one both count as having no layers.
                itemToCheck.HasNoOperationalLayers = data.OperationalLayers == null || (data.OperationalLayers.Count == 0);
            }
            catch (Exception e)
            {
                // JSON that fails to parse is treated as having no layers, so the item is still
                // flagged.
                itemToCheck.HasNoOperationalLayers = true;
                _log.Exception(e);
                _log.Error("error in JSON (item data): " + itemToCheck.EntityId);
            }
        }
        public void ExecuteOnItems(List<DatabaseItem> items)
        {
            foreach (var item in items.Where(x=>x.Type == PortalGeniusItemType.WebMap || x.Type == PortalGeniusItemType.WebScene))
            {
                this.CheckForOperationalLayers(item);
            }
        }

        public Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            throw new NotSupportedException();
        }
    }
}
