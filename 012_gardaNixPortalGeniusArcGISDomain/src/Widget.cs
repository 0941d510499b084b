using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class Widget
    {
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public string Uri { get; set; }

        /// <summary>
        /// The Uri with its last "/segment" cut off. Example: "a/b/c" gives "a/b". A Uri with no
        /// "/" makes LastIndexOf return -1, and Substring then throws.
        /// </summary>
        public string ServiceUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Uri))
                    return string.Empty;

                int index = Uri.LastIndexOf("/");

                return Uri.Substring(0, index);
            }
        }
    }
}
