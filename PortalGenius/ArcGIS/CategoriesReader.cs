/*
 * Turns portal category data into flat lists of category paths without the "/Categories" prefix.
 * SetCategories splits a comma-separated string, strips the prefix and de-duplicates.
 * GetCategories deserializes a category schema, has All walk its tree depth first into one path
 * per node, then has CorrectNames cut each path after its first "/Categories" and drop paths left
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS
{
    class CategoriesReader
    {
        private const string _CATEGORIESROOT = "/Categories";

        /// <summary>
        /// The raw string is stored before the empty check, so null or empty input still overwrites
        /// CategoriesComplete but leaves Categories untouched.
        /// </summary>
        public void SetCategories(string categories, PortalGeniusItem pgItem)
        {
            pgItem.CategoriesComplete = categories;
            if (string.IsNullOrEmpty(categories)) return;

            var categoriesArr = categories.Split(",", System.StringSplitOptions.RemoveEmptyEntries);
            var categoryArrayList = new List<string>();
            foreach (var cat in categoriesArr)
            {
                var fixedCat = cat.Replace(_CATEGORIESROOT, string.Empty);
                categoryArrayList.Add(fixedCat);
            }
            pgItem.Categories = categoryArrayList.Distinct().ToList();
        }

        #region categories
        internal List<string> GetCategories(string json)
        {
            var categoryList = new List<string>();
            var portalCategories = JsonConvert.DeserializeObject<ArcGISCategories>(json).CategorySchema;

            foreach (var t in All(portalCategories, 0, string.Empty))
                categoryList.Add(t);

            return CorrectNames(categoryList);
        }

        private List<string> CorrectNames(List<string> categories)
        {
            var catList = new List<string>();
            foreach (var catName in categories)
            {
                var index = catName.IndexOf(_CATEGORIESROOT);
                index += _CATEGORIESROOT.Length;
                var corrected = catName.Substring(index);
                if (!string.IsNullOrEmpty(corrected))
                {
                    catList.Add(corrected);
                }
            }

            return catList;
        }

        private IEnumerable<string> All(IEnumerable<ArcGISCategory> nodes, int level, string root)
        {
            if (nodes == null) yield break;
            foreach (var c in nodes)
            {
                // Each level wraps the parent path in one more leading slash: a root "Categories"
                // gives "//Categories" and its child "B" gives "///Categories/B", which
                // CorrectNames turns into "" (dropped) and "/B".
                yield return $"/{root}/{c.Title}";
                foreach (var d in All(c.Categories, level + 1, $"/{root}/{c.Title}"))
                {
                    yield return d;
                }
            }
        }
        #endregion
    }
}
