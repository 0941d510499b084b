/*
 * Fixed integer codes for export properties; Unknown is 0, the default value.
 */
namespace gardaNix.PortalGenius.Export.Csv;

public enum CsvExportProperty
{
  Unknown = 0,
  Email = 1,
  Role = 2,
  GroupsAdmin = 3,
  GroupsMembership = 4,
  Level = 5,
  Folders = 6,
  Username = 7,
  Content = 8,
  Privileges = 9
}
