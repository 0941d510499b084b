/*
 * Describes one field of a layer or table: name, alias, type and SQL type as strings, nullability,
 * editability, domain, default value and length.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusServiceItemField
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Alias { get; set; }
        public string SqlType { get; set; }
        public bool Nullable { get; set; }
        public bool Editable { get; set; }
        public string Domain { get; set; }
        public string DefaultValue { get; set; }
        public int Length { get; set; }
    }
}
