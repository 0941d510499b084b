/*
 * Turns portal category data into flat path strings with the "/Categories" prefix removed.
 * SetCategories handles an item's comma-separated category string; GetCategories walks a nested
 * category schema from JSON, builds full paths with All, then trims them with CorrectNames. Both
 * give paths of the form "/Water/Rivers".
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Domain.Converters
{
    internal class CategoriesReader
    {
        /// <summary>
        /// The raw string is stored even when empty, but Categories is then left untouched.
        /// </summary>
        public void SetCategories(string categories, PortalGeniusItem pgItem)
        {
            pgItem.CategoriesComplete = categories;

            if (string.IsNullOrEmpty(categories))
                return;

            string[] categories_raw = categories.Split(",", System.StringSplitOptions.RemoveEmptyEntries);

            var col = new List<string>();

            foreach (var category in categories_raw)
            {
                // Example: "/Categories/Water,/Categories/Water" gives "/Water" twice, reduced to
                // one entry by Distinct.
                string text = category.Replace("/Categories", string.Empty);
                col.Add(text);
            }

            pgItem.Categories = col.Distinct().ToList();
        }

        internal List<string> GetCategories(string json)
        {
            List<string> col = new List<string>();
            // Only the CategorySchema list of the deserialized object is used.
            List<ArcGISCategory> categories = JsonConvert.DeserializeObject<ArcGISCategories>(json).CategorySchema;

            foreach (var cat in All(categories, 0, string.Empty))
            {
                col.Add(cat);
            }

            return CorrectNames(col);
        }

        /// <summary>
        /// Keeps the text after the first "/Categories"; a path that becomes empty there, like the
        /// root "//Categories", is dropped.
        /// </summary>
        private List<string> CorrectNames(List<string> categories)
        {
            string segment = "/Categories";
            List<string> col = new List<string>();

            foreach (string cat in categories)
            {
                int index = cat.IndexOf(segment);
                index += segment.Length;
                string text = cat.Substring(index);

                if (!string.IsNullOrEmpty(text))
                    col.Add(text);
            }

            return col;
        }

        /// <summary>
        /// Depth-first walk yielding each node before its children. With an empty root, a top node
        /// "Categories" gives "//Categories" and its child "Water" gives "///Categories/Water",
        /// since each level adds one leading slash; CorrectNames later removes these.
        /// </summary>
        private IEnumerable<string> All(IEnumerable<ArcGISCategory> nodes, int level, string root)
        {
            if (nodes == null)
                yield break;

            foreach (var node in nodes)
            {
                yield return "/" + root + "/" + node.Title;

                foreach (var child in All(node.Categories, level + 1, "/" + root + "/" + node.Title))
                    yield return child;
            }
        }
    }
}
