/*
 * Plain record for one attachment: id, file name, content type, size and a single keywords string.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusAttachment
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public long Size { get; set; }
        public string Keywords { get; set; }
    }
}
