/*
 * Writes portal content to a folder tree with items, users and groups subfolders, one JSON file
 * per entity named after its id. Each category's files are written by parallel tasks, and the
 * method waits for all of them before starting the next category. WriteData serializes typed
 * objects and then writes portalinformation.json in the root; WriteRawData writes pre-serialized
 * strings as they are, named by dictionary key, and writes no portal information file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Export
{
    public class ArcGISDataExporter
    {
        private const string ITEMS = "items";
        private const string USERS = "users";
        private const string GROUPS = "groups";

        public async Task WriteData(string path, ArcGISPortalContent content)
        {
            // Index 0 is items, 1 users and 2 groups; the loops below pick folders by these
            // indexes.
            var dirPaths = new string[]
            {
                Path.Combine(path, ITEMS),
                Path.Combine(path, USERS),
                Path.Combine(path, GROUPS),
            };

            // CreateDirectory also creates missing parent folders and does nothing for folders
            // that already exist.
            Directory.CreateDirectory(dirPaths[0]);
            Directory.CreateDirectory(dirPaths[1]);
            Directory.CreateDirectory(dirPaths[2]);

            List<Task> tasks = new List<Task>();
            List<Task> userTasks = new List<Task>();
            List<Task> groupTasks = new List<Task>();

            // foreach declares a fresh variable per iteration, so each task captures its own item.
            foreach (var item in content.Items)
            {
                Task t = Task.Run(() =>
                {
                    var itemData = JsonConvert.SerializeObject(item);
                    string file = item?.Id;
                    file = Path.Combine(dirPaths[0], file + ".json");
                    // FileMode.Create overwrites any earlier file of the same id; two items
                    // sharing an id end with whichever task writes last.
                    using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Write, 4096))
                    {
                        byte[] encodedText = Encoding.UTF8.GetBytes(itemData);
                        stream.Write(encodedText, 0, encodedText.Length);
                    };
                });
                tasks.Add(t);
            }
            // If any task fails, WhenAll rethrows and the users, groups and portal information are
            // not written.
            await Task.WhenAll(tasks).ConfigureAwait(false);

            foreach (var user in content.Users)
            {
                Task t = Task.Run(() =>
                {
                    // File.WriteAllText creates or overwrites the file and writes UTF-8 without a
                    // byte order mark, the same encoding the item stream uses.
                    File.WriteAllText(Path.Combine(dirPaths[1], user.Id + ".json"), JsonConvert.SerializeObject(user));
                });
                userTasks.Add(t);
            }
            await Task.WhenAll(userTasks).ConfigureAwait(false);

            foreach (var group in content.Groups)
            {
                Task t = Task.Run(() =>
                {
                    File.WriteAllText(Path.Combine(dirPaths[2], group.Id + ".json"), JsonConvert.SerializeObject(group));
                });
                groupTasks.Add(t);
            }
            await Task.WhenAll(groupTasks).ConfigureAwait(false);

            // Written last and synchronously, after all entity files are done.
            var portalInformationFile = Path.Combine(path, "portalinformation.json");
            var portalInfoData = JsonConvert.SerializeObject(content.PortalInformation);
            File.WriteAllText(portalInformationFile, portalInfoData);
        }

        /// <summary>
        /// The dictionary keys become file names, and the values are written unchanged as UTF-8.
        /// </summary>
        public async Task WriteRawData(string path, ArcGISRawData content)
        {
            var dirPaths = new string[]
            {
                Path.Combine(path, ITEMS),
                Path.Combine(path, USERS),
                Path.Combine(path, GROUPS),
            };

            Directory.CreateDirectory(dirPaths[0]);
            Directory.CreateDirectory(dirPaths[1]);
            Directory.CreateDirectory(dirPaths[2]);

            List<Task> tasks = new List<Task>();
            List<Task> userTasks = new List<Task>();
            List<Task> groupTasks = new List<Task>();

            foreach (var item in content.Items)
            {
                Task t = Task.Run(() =>
                {
                    using (FileStream stream = new FileStream(Path.Combine(dirPaths[0], item.Key + ".json"), FileMode.Create, FileAccess.Write, FileShare.Write, 4096))
                    {
                        byte[] encodedText = Encoding.UTF8.GetBytes(item.Value);
                        stream.Write(encodedText, 0, encodedText.Length);
                    }
                });
                tasks.Add(t);
            }
            await Task.WhenAll(tasks).ConfigureAwait(false);

            foreach (var user in content.Users)
            {
                Task t = Task.Run(() =>
                {
                    File.WriteAllText(Path.Combine(dirPaths[1], user.Key + ".json"), user.Value);
                });
                userTasks.Add(t);
            }
            await Task.WhenAll(userTasks).ConfigureAwait(false);

            foreach (var group in content.Groups)
            {
                Task t = Task.Run(() =>
                {
                    File.WriteAllText(Path.Combine(dirPaths[2], group.Key + ".json"), group.Value);
                });
                groupTasks.Add(t);
            }
            await Task.WhenAll(groupTasks).ConfigureAwait(false);
        }
    }
}
