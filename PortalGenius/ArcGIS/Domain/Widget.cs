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
        /// "/" is returned as it is.
        /// </summary>
        public string ServiceUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Uri))
                    return string.Empty;

                int index = Uri.LastIndexOf("/");

                return index < 0 ? Uri : Uri.Substring(0, index);
            }
        }
    }
}
