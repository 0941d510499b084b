/*
 * Describes one attachment. The JSON "name" field fills Filename, and Convert turns the attachment
 * into a DatabaseServiceAttachment.
 */
using Newtonsoft.Json;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISAttachment
    {
        #region Properties
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public long Size { get; set; }
        public string Keywords { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Creates an empty DatabaseServiceAttachment and passes it to CopyProperties before
        /// returning it. Which values carry over is decided inside CopyProperties.
        /// </summary>
        internal DatabaseServiceAttachment Convert()
        {
            DatabaseServiceAttachment databaseServiceAttachment = new DatabaseServiceAttachment();
            this.CopyProperties(databaseServiceAttachment);

            return databaseServiceAttachment;
        }
        #endregion
    }
}
