/*
 * Writes the given users as CSV records with CsvHelper, semicolon-separated and formatted by the
 * current UI culture, to a file that is overwritten.
 */
using gardaNix.PortalGenius.Domain;
using CsvHelper;
using System.Globalization;
using CsvHelper.Configuration;

namespace gardaNix.PortalGenius.Export.Csv;

public class CsvExporter
{
  public void WriteUsersToCSVFile(string fileName, List<PortalGeniusUser> usersToExport)
  {
    var config = new CsvConfiguration(CultureInfo.CurrentUICulture)
    {
      Delimiter = ";"
    };
    using var writer = new StreamWriter(fileName);
    using var csv = new CsvWriter(writer, config);
    csv.WriteRecords(usersToExport);
  }
}
