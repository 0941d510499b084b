/*
 * Reads the stored JSON records of one project from the portal data service and returns them
 * either as typed ArcGIS objects or as raw JSON strings keyed by entity id.
 * ArcGISDataToJsonConverter does the per-record work in both directions: string-to-object methods
 * deserialize and, for users, decrypt the name and email fields, while object-to-record methods
 * encrypt user fields, serialize and stamp the record type and entity id. Conversion errors are
 * logged with the offending text and rethrown, so one bad record stops the whole load.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.ArcGIS.Export;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS.Database;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.ArcGIS.Database
{
    public class ArcGISDataReader
    {
        readonly IPortalDataService _portalDataService;
        /// <summary>
        /// Project whose records every load asks for; fixed for the reader's lifetime.
        /// </summary>
        readonly int _projectId;

        private readonly ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only keeps the service and project id; nothing is loaded until GetData or
        /// GetDataAsRawData runs, and each call loads the project again.
        /// </summary>
        public ArcGISDataReader(IPortalDataService database, int projectId)
        {
            this._portalDataService = database;
            this._projectId = projectId;

        }
        #region Entities

        /// <summary>
        /// Always returns an empty list.
        /// </summary>
        [Obsolete("11-09-2021 nog niet in gebruik")]
        internal IEnumerable<string> GetEntityIds()
        {
            return new List<string>();
        }

        #endregion

        /// <summary>
        /// Each record is converted according to its Type; records of any other type are skipped,
        /// and a conversion exception ends the load with no partial result.
        /// </summary>
        internal ArcGISPortalContent GetData()
        {
            var arcGISPortalContent = new ArcGISPortalContent
            {
                Items = new List<ArcGISItem>(),
                Users = new List<ArcGISUser>(),
                Groups = new List<ArcGISGroup>()
            };
            List<ArcGISJSONObject> data = _portalDataService.LoadProject(_projectId);
            var converter = new ArcGISDataToJsonConverter();
            foreach (ArcGISJSONObject item in data)
            {
                switch (item.Type)
                {
                    case ArcGISJSONObjectType.Item:
                        arcGISPortalContent.Items.Add(converter.ConvertItem(item.Data));
                        break;
                    case ArcGISJSONObjectType.Group:
                        arcGISPortalContent.Groups.Add(converter.ConvertGroup(item.Data));
                        break;
                    case ArcGISJSONObjectType.User:
                        arcGISPortalContent.Users.Add(converter.ConvertUser(item.Data));
                        break;
                }
            }
            return arcGISPortalContent;
        }

        /// <summary>
        /// Keeps each record's Data unparsed and still encrypted, keyed by EntityId within its
        /// type. The first record for an id wins and later ones are only logged, so a project
        /// holding two item records with one id yields one entry.
        /// </summary>
        public ArcGISRawData GetDataAsRawData()
        {
            ArcGISRawData result = new ArcGISRawData();

            List<ArcGISJSONObject> data = _portalDataService.LoadProject(_projectId);
            foreach (ArcGISJSONObject item in data)
            {
                switch (item.Type)
                {
                    case ArcGISJSONObjectType.Item:
                        if (!result.Items.ContainsKey(item.EntityId))
                        {
                            result.Items.Add(item.EntityId, item.Data);
                        }
                        else
                        {
                            _log.Warn($"{_projectId}: item {item.EntityId} already exist");
                        }
                        break;
                    case ArcGISJSONObjectType.Group:
                        if (!result.Groups.ContainsKey(item.EntityId))
                        {
                            result.Groups.Add(item.EntityId, item.Data);
                        }
                        else
                        {
                            _log.Warn($"{_projectId}: group {item.EntityId} already exist");
                        }
                        break;
                    case ArcGISJSONObjectType.User:
                        if (!result.Users.ContainsKey(item.EntityId))
                        {
                            result.Users.Add(item.EntityId, item.Data);
                        }
                        else
                        {
                            _log.Warn($"{_projectId}: user {item.EntityId} already exist");
                        }
                        break;
                }
            }
            return result;
        }
    }

    class ArcGISDataToJsonConverter
    {
        readonly ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Deserializes one item record; on failure the JSON text is logged between dashes, the
        /// exception is logged and printed, and then it is rethrown.
        /// </summary>
        public ArcGISItem ConvertItem(string item)
        {
            try
            {
                return JsonConvert.DeserializeObject<ArcGISItem>(item);
            }
            catch (Exception exception)
            {
                _log.Error("item has issue with converting from json: ---" + item + "---");
                _log.Exception(exception);
                Console.WriteLine(exception);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
        /// <summary>
        /// A null item gives an empty record with default Type and EntityId rather than an
        /// exception.
        /// </summary>
        public ArcGISJSONObject ConvertItem(ArcGISItem item)
        {
            if (item == null) return new ArcGISJSONObject();
            ArcGISJSONObject obj = Convert(item);
            obj.Type = ArcGISJSONObjectType.Item;
            obj.EntityId = item.Id;
            return obj;
        }


        /// <summary>
        /// Reverses ConvertUser(ArcGISUser): after deserializing, the four personal fields are
        /// decrypted. A JSON text of "null" deserializes to null, so the first field access throws
        /// and goes through the same log-and-rethrow path.
        /// </summary>
        public ArcGISUser ConvertUser(string json)
        {
            try
            {
                var user = JsonConvert.DeserializeObject<ArcGISUser>(json);
                user.Email = EncryptionHelper.DecryptString(user.Email);
                user.FullName = EncryptionHelper.DecryptString(user.FullName);
                user.FirstName = EncryptionHelper.DecryptString(user.FirstName);
                user.LastName =EncryptionHelper.DecryptString(user.LastName);
                return user;
            }
            catch (Exception exception)
            {
                _log.Error("user has issue with converting from json: ---" + json + "---");
                _log.Exception(exception);
                Console.WriteLine(exception);
                throw;
            }
        }
        /// <summary>
        /// Encrypts the four personal fields on the passed object itself, so the caller's instance
        /// holds encrypted values after the call.
        /// </summary>
        public ArcGISJSONObject ConvertUser(ArcGISUser user)
        {
            if (user == null) return new ArcGISJSONObject();
            user.Email = EncryptionHelper.EncryptString(user.Email);
            user.FullName = EncryptionHelper.EncryptString(user.FullName);
            user.FirstName = EncryptionHelper.EncryptString(user.FirstName);
            user.LastName = EncryptionHelper.EncryptString(user.LastName);

            var obj = Convert(user);
            obj.Type = ArcGISJSONObjectType.User;
            // Users are keyed by UserName, while items and groups are keyed by Id.
            obj.EntityId = user.UserName;
            return obj;
        }


        public ArcGISGroup ConvertGroup(string group)
        {
            try
            {
                return JsonConvert.DeserializeObject<ArcGISGroup>(group);
            }
            catch (Exception exception)
            {
                _log.Error("group has issue with converting from json: ---" + group + "---");
                _log.Exception(exception);
                Console.WriteLine(exception);
                throw;
            }
        }
        public ArcGISJSONObject ConvertGroup(ArcGISGroup group)
        {
            if (group == null) return new ArcGISJSONObject();
            ArcGISJSONObject obj = Convert(group);
            obj.Type = ArcGISJSONObjectType.Group;
            obj.EntityId = group.Id;
            return obj;
        }

        /// <summary>
        /// Fills only Data; each caller sets Type and EntityId afterwards.
        /// </summary>
        private ArcGISJSONObject Convert(object arcgisObject)
        {
            return new ArcGISJSONObject
            {
                Data = JsonConvert.SerializeObject(arcgisObject)
            };
        }
    }
}
