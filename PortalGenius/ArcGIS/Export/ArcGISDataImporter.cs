/*
 * Loads an export folder back into ArcGISPortalContent, the reverse of
 * ArcGISDataExporter.WriteData. Every file under the items, users and groups subfolders is read
 * and deserialized in parallel, and portalinformation.json in the root is read when present.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Export
{
    class ArcGISDataImporter
    {
        string _path;
        public ArcGISDataImporter(string directory)
        {
            _path = directory;
        }

        public async Task<ArcGISPortalContent> ReadData()
        {
            ArcGISPortalContent result = new ArcGISPortalContent();

            // Folders are joined with a literal backslash, so a _path of "C:\export" gives
            // "C:\export\items"; the info file below uses Path.Combine instead.
            string getPath(string directory) => _path + directory;
            string itemPath = getPath("\\items");
            string usersPath = getPath("\\users");
            string groupsPath = getPath("\\groups");

            // A missing subfolder leaves that list as the new ArcGISPortalContent set it.
            if (Directory.Exists(itemPath))
            {
                result.Items = await ReadData<ArcGISItem>(itemPath);
            }
            if (Directory.Exists(usersPath))
            {
                result.Users = await ReadData<ArcGISUser>(usersPath);
            }
            if (Directory.Exists(groupsPath))
            {
                result.Groups = await ReadData<ArcGISGroup>(groupsPath);
            }

            var infoPath = Path.Combine(_path, "portalinformation.json");
            if (File.Exists(infoPath))
            {
                string infoText = File.ReadAllText(infoPath);
                result.PortalInformation = JsonConvert.DeserializeObject<PortalInformation>(infoText);
            }

            return result;
        }

        /// <summary>
        /// Reads every file in the folder regardless of extension; tasks add results at the same
        /// time, hence the ConcurrentBag, so the returned order does not follow file order. One
        /// unreadable file makes WhenAll throw and the whole read fails.
        /// </summary>
        private async Task<List<T>> ReadData<T>(string path)
        {
            ConcurrentBag<T> result = new ConcurrentBag<T>();
            List<Task> tasks = new List<Task>();

            var files = Directory.GetFiles(path);
            foreach (string file in files)
            {
                Task t = Task.Run(() =>
                {
                    var itemText = File.ReadAllText(file);
                    result.Add(JsonConvert.DeserializeObject<T>(itemText));
                });
                tasks.Add(t);
            }

            await Task.WhenAll(tasks).ConfigureAwait(false);

            return result.ToList();
        }
    }
}
