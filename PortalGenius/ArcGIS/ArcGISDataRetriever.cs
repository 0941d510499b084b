/*
 * Produces the database form of a project's ArcGIS portal data. On a first load or refresh it
 * fetches content from the portal and then server data for the fetched items. Content that holds
 * data for the database is cleaned and written to storage; otherwise the project's stored content
 * is read back. In both cases the portal information from this run is restored, the content is
 * converted to database entities, and relationships are also converted when the data was modified.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using MvvmCross;
using System.Reflection;
using gardaNix.PortalGenius.ArcGIS.Conversion;
using gardaNix.PortalGenius.ArcGIS.Database;

namespace gardaNix.PortalGenius.ArcGIS
{
  public class ArcGISDataRetriever
  {
    #region  private properties
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #endregion private properties

    /// <summary>
    /// Returns null when the portal fetch gives no portal information, no portal id or nothing for
    /// the database. The local database and the portal data service are resolved from the MvvmCross
    /// IoC container, so both must be registered first.
    /// </summary>
    public async Task<DatabaseProjectContent> GetData(ArcGISPortalSettings settings, ArcGISDataRetrieverSettings retrieverSettings)
    {
      var content = new ArcGISPortalContent();
      ArcGISPortal portal = null;

      if (retrieverSettings.FirstTimeLoad || retrieverSettings.RefreshData)
      {
        if(retrieverSettings.RefreshData)
        {
          // A refresh is treated as a first load, so the save step deletes and rewrites the
          // project's rows. This changes the caller's settings object.
          retrieverSettings.FirstTimeLoad = true;
        }

        portal = new ArcGISPortal(settings, retrieverSettings);
        _log.Debug(settings.ToString());
        _log.Debug(retrieverSettings.ToString());
        _log.Info("[time] start get data");
        _log.Info("[time] start retrieving data from portal");
        content = await portal.GetDataAsync(true);
        _log.Info("[time] end retrieving data from portal");

        if (content.PortalInformation == null || content.PortalInformation.Id == null || !content.ContainsDataForDatabase)
        {
          // if in the person could not connect nowhere this will happen, so stop here
          return null;
        }

        var server = new ArcGISServer(settings);
        // Server data is gathered for the same item objects that are later saved and converted.
        await server.GetDataAsync(content.Items);
      }

      var database = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
      // Done before the save/read branch so the content carries the database and project id.
      content.SetDatabaseAndProjectId(database,retrieverSettings.ProjectId);

      // alleen opslaan als het eerste keer laden is.
      var origPortalInformation = content.PortalInformation;
      // The portal information is kept aside here because ReadData returns a new content object.
      // It is put back afterwards, so content read from storage still carries what this run held.
      if (content.ContainsDataForDatabase)
      {
        _log.Info("[time] start saving data to database");
        content = await SaveDataToDatabase(retrieverSettings, portal, content);
        _log.Info("[time] end saving data to database");
      }
      else
      {
        _log.Info("[time] start reading data from database");
        content = ReadData(retrieverSettings);
        _log.Info("[time] end reading data from database");
      }
      content.PortalInformation = origPortalInformation;

      var converter = new ArcGISDataToDatabasePortalGeniusEntitiesConverter(content);
      _log.Info("[time] start converting data from arcgis entities to database entities");
      var databaseContent = await converter.ConvertArcGisContentToDatabaseContent();
      // This flag on the converted result decides whether relationships are converted too. Content
      // saved in this run was flagged as modified before conversion.
      if (databaseContent.DataIsModified)
      {
        //  we moeten de relationships ook nog naar de nieuwe structuur transformeren
        var relationsConverter = new ArcGISRelationshipsToRelationshipsConverter(content, databaseContent);
        relationsConverter.SetDependenciesForRelationships();
      }
      _log.Info("[time] end converting data from arcgis entities to database entities");
      _log.Info("[time] end get data");

      // PortalInformation can be null here, for example when nothing was fetched from the portal
      // in this run.
      if (content.PortalInformation != null)
      {
        databaseContent.Servers = content.PortalInformation.Servers.Select(x => x.Url).ToList();
      }
      return databaseContent;
    }

    private ArcGISPortalContent ReadData(ArcGISDataRetrieverSettings retrieverSettings)
    {

      var reader = new ArcGISDataReader(Mvx.IoCProvider.Resolve<DataServices.IPortalDataService>(), retrieverSettings.ProjectId);
      return reader.GetData();
    }

    /// <summary>
    /// The cleanup pass runs on every save. Rows are deleted and added again only when
    /// FirstTimeLoad is set.
    /// </summary>
    private async Task<ArcGISPortalContent> SaveDataToDatabase(ArcGISDataRetrieverSettings retrieverSettings, ArcGISPortal portal, ArcGISPortalContent content)
    {
      var writer = new ArcGISDataWriter(Mvx.IoCProvider.Resolve<DataServices.IPortalDataService>(), retrieverSettings.ProjectId);

      var dataImprover = new ArcGISDataImprover(content);
      dataImprover.ImproveDataQualityOfArcGISEntities();

      if (retrieverSettings.FirstTimeLoad)
      {
        // Existing project rows are deleted before adding, so a reload does not duplicate
        // entities. The writes happen after the cleanup pass, so the stored data is the cleaned
        // content.
        writer.DeleteData(retrieverSettings.ProjectId);
        writer.AddData(content);
      }

      // The content is marked modified whether or not rows were written, so the converter treats
      // saved content as changed.
      content.DataIsModified = true;

      return content;
    }

    [Obsolete("11-09-2021 nog buiten gebruik",true)]
    private async Task UpdateArcGISData(ArcGISDataReader reader, ArcGISPortal portal, ArcGISDataWriter writer, ArcGISPortalContent content)
    {
      var entityIdsInDatabase = reader.GetEntityIds().ToList();
      var allPortalEntityIds = await GetEntitiesOfPortal(portal);
      var allContentEntityIds = GetEntitiesOfContent(content);
      var toBeUpdatedEntityIds = allContentEntityIds.Intersect(entityIdsInDatabase).ToList();
      var toBeAddedEntityIds = allContentEntityIds.Except(entityIdsInDatabase).ToList();
      var toBeDeletedEntityIds = allPortalEntityIds.Concat(toBeUpdatedEntityIds);
      var toBeRemovedEntityIds = entityIdsInDatabase.Except(toBeDeletedEntityIds).ToList();
      content.DeletedEntities = toBeRemovedEntityIds;
    }

    private async Task<System.Collections.Generic.List<string>> GetEntitiesOfPortal(ArcGISPortal portal)
    {
      var result = await portal.GetDataAsync(false);
      return GetEntitiesOfContent(result);
    }

    /// <summary>
    /// Builds one list of identifiers from item ids, group ids and user names; users are identified
    /// by UserName.
    /// </summary>
    private System.Collections.Generic.List<string> GetEntitiesOfContent(ArcGISPortalContent content)
    {
      var result = new System.Collections.Generic.List<string>();
      content.Items.ForEach(x => { result.Add(x.Id); });
      content.Groups.ForEach(x => { result.Add(x.Id); });
      content.Users.ForEach(x => { result.Add(x.UserName); });
      return result;
    }

  }
}
