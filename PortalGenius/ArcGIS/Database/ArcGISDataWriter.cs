using log4net;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain.ArcGIS.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace gardaNix.PortalGenius.ArcGIS.Database
{
    /// <summary>
    /// Class ArcGIS data writer.
    /// </summary>
    internal class ArcGISDataWriter
    {
        /// <summary>
        /// The log.
        /// </summary>
        private readonly log4net.ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The portal data service
        /// </summary>
        private readonly IPortalDataService _portalDataService;

        /// <summary>
        /// The project identifier
        /// </summary>
        private readonly int _projectId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArcGISDataWriter" /> class.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="projectId">The project identifier.</param>
        internal ArcGISDataWriter(IPortalDataService database, int projectId)
        {
            _portalDataService = database;
            _projectId = projectId;
        }

        /// <summary>
        /// Deletes the data.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        internal void DeleteData(int projectId) => _portalDataService.DeleteProject(projectId);

        /// <summary>
        /// Adds the data.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <exception cref="Exception"></exception>
        internal void AddData(ArcGISPortalContent content)
        {
            var converter = new ArcGISDataToJsonConverter();
            var arcgisObjects = new List<ArcGISJSONObject>();

            // Any conversion failure is logged and rethrown before anything is stored, so a partly
            // converted inventory is never written.
            try
            {
                content.Items.ForEach(x => arcgisObjects.Add(converter.ConvertItem(x)));
                content.Users.ForEach(x => arcgisObjects.Add(converter.ConvertUser(x)));
                content.Groups.ForEach(x => arcgisObjects.Add(converter.ConvertGroup(x)));
            }
            catch (Exception e)
            {
                _log.Error(e);
                Console.WriteLine(e);
                throw;
            }

            // This is reached only when every item, user and group has converted. The list holds
            // items first, then users, then groups.
            _portalDataService.AddProject(_projectId, arcgisObjects);

            // This query is deferred, but it reads the converted list rather than content.Users,
            // so clearing the users below does not empty it.
            var convertedUsers = arcgisObjects.Where(x => x.Type == ArcGISJSONObjectType.User);
            // Converting encrypted the users in place, so after saving content.Users holds fresh,
            // decrypted copies read back from the converted objects.
            content.Users.Clear();

            convertedUsers.ForEach(x => content.Users.Add(converter.ConvertUser(x.Data)));
        }
    }
}
