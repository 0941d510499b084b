/*
 * Saves and loads a project's raw ArcGIS JSON objects on disk, one file per object, under a
 * project folder with one subfolder per object type. The constructor builds the chain of base
 * folders once. AddProject creates the project and type folders when needed and writes each
 * object's Data to a file named after its EntityId. LoadProject reads the Item, User and Group
 * folders back into objects, taking each EntityId from the file name, and DeleteProject removes
 * the whole project folder. Folder and delete errors are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS.Database;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.DataServices
{
    /// <summary>
    /// Stores raw JSON under &lt;base&gt;/gardaNix/PortalGenius/ArcGIS
    /// json/&lt;projectId&gt;/&lt;Type&gt;/&lt;EntityId&gt;.json.
    /// </summary>
    public class LocalDiskPortalDataService : IPortalDataService
    {
        private readonly string _baseDirectory;

        /// <summary>
        /// use standard local app data folder
        /// </summary>
        public LocalDiskPortalDataService() : this(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
        {
        }

        /// <summary>
        /// Field initializers run before the constructor body, so _log is already set when the
        /// constructor logs folder creation.
        /// </summary>
        private ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
 
        ///<summary>
        /// For testing purposes mainly - or if we ever want to change where the sync payload is stored
        /// </summary>
        internal LocalDiskPortalDataService(string directory)
        {
            // Each level is checked and created in turn, and every folder that had to be made is
            // logged.
            var databaseFolder = Path.Combine(directory, "gardaNix");

            if (!Directory.Exists(databaseFolder))
            {
                _log.Info("create directory for raw arcgis data: " + databaseFolder);
                Directory.CreateDirectory(databaseFolder);
            }
            
            var portalGeniusFolder = Path.Combine(databaseFolder, "PortalGenius");

            if (!Directory.Exists(portalGeniusFolder))
            {
                _log.Info("create directory for raw arcgis data: " + portalGeniusFolder);
                Directory.CreateDirectory(portalGeniusFolder);
            }

            var folder = Path.Combine(portalGeniusFolder, "ArcGIS json");
            
            if (!Directory.Exists(folder))
            {
                _log.Info("create directory for raw arcgis data: " + folder);
                Directory.CreateDirectory(folder);
            }

            // This is the same path as folder above, rebuilt in one Combine call.
            _baseDirectory = Path.Combine(directory, "gardaNix", "PortalGenius", "ArcGIS json");
        }

        /// <summary>
        /// Save the project to a file
        /// </summary>
        public void AddProject(int projectId, List<ArcGISJSONObject> arcgisObjects)
        {
            var projectFolder = Path.Combine(_baseDirectory, projectId.ToString());
            List<bool> foldersExist = new List<bool>
            {
                CheckForFolder(projectFolder),
                CheckForFolder(Path.Combine(projectFolder, ArcGISJSONObjectType.Item.ToString())),
                CheckForFolder(Path.Combine(projectFolder, ArcGISJSONObjectType.User.ToString())),
                CheckForFolder(Path.Combine(projectFolder, ArcGISJSONObjectType.Group.ToString()))
            };

            // If any of the four folders could not be created, the method writes nothing and
            // returns without an error.
            if (foldersExist.TrueForAll(x => x))
            {
                foreach (ArcGISJSONObject content in arcgisObjects)
                {
                    // Unknown objects are skipped. Every other type is written into the subfolder
                    // named after it, overwriting any file with the same EntityId.
                    if (content.Type != ArcGISJSONObjectType.Unknown)
                    {
                        File.WriteAllText(Path.Combine(projectFolder, content.Type.ToString(), content.EntityId + ".json"), content.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the folder already exists or was created, and false after logging a
        /// creation failure.
        /// </summary>
        private bool CheckForFolder(string projectFolder)
        {
            if (!Directory.Exists(projectFolder))
            {
                try
                {
                    Directory.CreateDirectory(projectFolder);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return false;
                }
            }

            return true;
        }

        public void DeleteProject(int projectId)
        {
            var directory = Path.Combine(_baseDirectory, projectId.ToString());
            if (Directory.Exists(directory))
            {
                try
                {
                    // The delete is recursive, so every type folder and JSON file of the project
                    // goes with it. A failure is logged and swallowed.
                    Directory.Delete(directory, true);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// Load portal genius project from disk
        /// </summary>
        public List<ArcGISJSONObject> LoadProject(int projectId)
        {
            var projectFolder = Path.Combine(_baseDirectory, projectId.ToString());
            if (!Directory.Exists(projectFolder))
            {
                _log.Error("directory " + projectFolder + " does not exist");
                // A missing project folder gives an empty list instead of an exception.
                return new List<ArcGISJSONObject>();
            }

            var itemFiles = ReadFolder(ArcGISJSONObjectType.Item, projectId, projectFolder);
            var userFiles = ReadFolder(ArcGISJSONObjectType.User, projectId, projectFolder);
            var groupFiles = ReadFolder(ArcGISJSONObjectType.Group, projectId, projectFolder);

            // Results are ordered items, then users, then groups.
            return itemFiles.Concat(userFiles).Concat(groupFiles).ToList();
        }

        private List<ArcGISJSONObject> ReadFolder(ArcGISJSONObjectType objectType, int projectId, string projectFolder)
        {
            var typeFolder = Path.Combine(projectFolder, objectType.ToString());
            if (!Directory.Exists(typeFolder))
            {
                // project no longer has this type of object - empty set
                _log.Warn("directory " + typeFolder + " does not exist");
                return new List<ArcGISJSONObject>();
            }

            // 12345/Item
            string[] files = Directory.GetFiles(typeFolder);
            List<ArcGISJSONObject> arcGISJSONObjects = new List<ArcGISJSONObject>();
            // Every file in the type folder becomes an object, whatever its extension. The entity
            // id is the file name without its extension, mirroring how AddProject names the files.
            foreach (string file in files)
            {
                var entityId = Path.GetFileNameWithoutExtension(file);
                var data = File.ReadAllText(file);
                ArcGISJSONObject arcGISJSONObject = new ArcGISJSONObject
                    { EntityId = entityId, Data = data, Type = objectType };
                arcGISJSONObjects.Add(arcGISJSONObject);
            }

            return arcGISJSONObjects;
        }
    }
}
