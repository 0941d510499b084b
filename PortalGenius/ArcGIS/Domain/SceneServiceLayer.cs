/*
 * Scene service layer whose capabilities come as a list of strings; the constructor starts it
 * empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class SceneServiceLayer : Layer
    {
        public SceneServiceLayer()
        {
            Capabilities = new List<string>();
        }

        [JsonProperty("Capabilities")]
        public List<string> Capabilities { get; set; }

        /// <summary>
        /// Joins with commas: ["Read","Query"] gives "Read,Query", and an empty list gives an empty
        /// string.
        /// </summary>
        public override string GetCapabilities()
        {
            return string.Join(",", Capabilities);
        }
    }
}
