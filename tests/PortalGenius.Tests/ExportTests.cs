/*
 * Exports a hand-built project to Word, Excel and CSV files, and a saved project to raw JSON, then
 * opens each file with the OpenXML SDK, ClosedXML, CsvHelper or Json.NET to check what was
 * written. xUnit makes a new instance for each test, so each test gets its own temporary folder,
 * made in the constructor and removed in Dispose. LoadedProject builds the object graph with its
 * links running both ways: items to the group, group to items, owner to items and group. The raw
 * JSON test instead goes through a LocalStore, writing content for a project and reading it back
 * before exporting.
 */
using System.Globalization;
using ClosedXML.Excel;
using CsvHelper;
using CsvHelper.Configuration;
using DocumentFormat.OpenXml.Packaging;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Database;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.ArcGIS.Export;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Export.Csv;
using gardaNix.PortalGenius.Export.Excel;
using gardaNix.PortalGenius.Export.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace gardaNix.PortalGenius.Tests;

public sealed class ExportTests : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, so each instance has a folder name of
    /// its own and tests running side by side do not touch each other's files.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "pg-export-" + Guid.NewGuid().ToString("N"));

    public ExportTests()
    {
        Directory.CreateDirectory(_folder);
    }

    /// <summary>
    /// The recursive delete also removes every file the exporters wrote into the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>A project as ContentReader leaves it: owner, items with relationships, a group sharing them.</summary>
    private static PortalGeniusProject LoadedProject()
    {
        var created = new DateTime(2020, 2, 14);
        var owner = new PortalGeniusUser { Id = "jdoe", Username = "jdoe", Name = "John Doe", EmailAddress = "jdoe@example.org", Role = "org_publisher", LicenseType = "Creator", Level = 2, EntityType = PortalGeniusEntityType.User, Created = created, Modified = created, LastLogin = created };
        // Parks has no relationships, so the Word export gives it only a title table.
        var parks = new PortalGeniusItem { Id = "a1000000000000000000000000000001", Title = "Parks", Type = PortalGeniusItemType.FeatureService, Owner = owner, Access = PortalGeniusAccessType.Organization, ServiceUrl = new Uri("https://localhost/server/rest/services/Hosted/Parks/FeatureServer"), Tags = new() { "parks" }, EntityType = PortalGeniusEntityType.Item, Created = created, Modified = created };
        var map = new PortalGeniusItem { Id = "a1000000000000000000000000000002", Title = "Parks map", Type = PortalGeniusItemType.WebMap, Owner = owner, Access = PortalGeniusAccessType.Public, Tags = new(), EntityType = PortalGeniusEntityType.Item, Created = created, Modified = created, HasDependenciesOrReferences = true };
        // A dependency found by item id, pointing at the Parks item and carrying its service URL
        // as text.
        map.Relationships.Add(new PortalGeniusEntityRelationship { ToEntityID = parks.Id, Title = "Parks", Url = parks.ServiceUrl.ToString(), RelationshipType = PortalGeniusRelationshipType.Dependency, EntityRelationshipType = PortalGeniusEntityRelationshipType.ItemId });
        // A reference to a principal rather than an item; its Title and SubTitle are what the Word
        // table joins with " | ".
        map.Relationships.Add(new PortalGeniusEntityRelationship { ToEntityID = "jdoe", Title = "John Doe", SubTitle = "owner", RelationshipType = PortalGeniusRelationshipType.Reference, EntityRelationshipType = PortalGeniusEntityRelationshipType.principal });
        var group = new PortalGeniusGroup { Id = "9a000000000000000000000000000001", Title = "Parks team", Owner = owner, Access = PortalGeniusAccessType.Organization, EntityType = PortalGeniusEntityType.Group, Created = created, Modified = created, Items = { parks, map } };
        group.Members.Add(new PortalGeniusGroupUser { User = owner, TypeOfMembership = PortalGeniusGroupMembershipType.Manager });
        // Both items list the group and the group lists both items, so exporters can count shares
        // from either side.
        parks.SharedInGroups = new() { group };
        map.SharedInGroups = new() { group };
        owner.Items.AddRange(new[] { parks, map });
        owner.GroupsAdmin.Add(group);
        var data = new PortalGeniusPortalContent { Items = { parks, map }, Users = { owner }, Groups = { group } };
        return new PortalGeniusProject { Id = 1, Name = "Enterprise", PortalUri = new Uri("https://localhost/portal/"), Data = data };
    }

    [Fact]
    public void Word_export_writes_each_item_and_its_relationships()
    {
        var project = LoadedProject();
        var file = Path.Combine(_folder, "Portal Genius export.docx");

        new WordExporter(file, project.Data.Items, project.PortalUri.AbsoluteUri).CreateAndSaveDocument();

        using var document = WordprocessingDocument.Open(file, false);
        var body = document.MainDocumentPart.Document.Body;
        Assert.Equal("https://localhost/portal/", body.Elements<W.Paragraph>().First().InnerText);
        var tables = body.Elements<W.Table>().ToList();
        // Parks: its title table only; Parks map: title table and relationship table.
        Assert.Equal(3, tables.Count);
        // Descendants walks the cells in document order: title, type as its enum name, then id.
        Assert.Equal(new[] { "Parks", "FeatureService", "a1000000000000000000000000000001" }, tables[0].Descendants<W.TableCell>().Select(c => c.InnerText));
        // Each row becomes a list of its cells' texts, so a merged cell shows up as fewer entries
        // in that row.
        var rows = tables[2].Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>().Select(c => c.InnerText).ToList()).ToList();
        Assert.Equal("relationships", rows[0][0]);
        // An ItemId row spans its url over columns 1 and 2; a principal row keeps id and "title | subtitle" apart.
        Assert.Equal(new[] { "Dependency", "" }, rows[1]);
        Assert.Equal(new[] { "Reference", "jdoe", "John Doe | owner" }, rows[2]);
        // The header must hold exactly one image part, and the footer text must start with the
        // export caption once Trim has removed the surrounding whitespace.
        Assert.Single(document.MainDocumentPart.HeaderParts.Single().ImageParts);
        Assert.StartsWith("Portal Genius export items", document.MainDocumentPart.FooterParts.Single().Footer.InnerText.Trim());
    }

    [Fact]
    public void Excel_export_writes_a_sheet_of_items_users_and_groups()
    {
        var project = LoadedProject();
        var file = Path.Combine(_folder, "Portal Genius export.xlsx");

        new ExcelExporter(file, project.Data.Items, project.Data.Users, project.Data.Groups, project.PortalUri.AbsoluteUri, true).CreateAndSaveDocument();

        using var workbook = new XLWorkbook(file);
        // Each sheet is named for its list with the row count in brackets, in the order items,
        // users, groups.
        Assert.Equal(new[] { "items (2)", "users (1)", "groups (1)" }, workbook.Worksheets.Select(s => s.Name));
        var items = workbook.Worksheet(1);
        // The portal URL sits in the banner at A3; the table header is on row 6 and the data rows
        // start at row 7, one row per entity in list order.
        Assert.Equal("https://localhost/portal/", items.Cell("A3").GetString());
        // The items sheet carries two pictures.
        Assert.Equal(2, items.Pictures.Count);
        Assert.Equal("title", items.Cell("J6").GetString());
        Assert.Equal(new[] { "Parks", "Parks map" }, new[] { items.Cell("J7").GetString(), items.Cell("J8").GetString() });
        // A8 is on the map's row and F7 on the Parks row; both are read with GetDouble, so these
        // cells must hold numbers, not text.
        Assert.Equal(1, items.Cell("A8").GetDouble());
        Assert.Equal(1, items.Cell("F7").GetDouble());
        Assert.Equal("jdoe", items.Cell("L7").GetString());
        var users = workbook.Worksheet(2);
        // The user's id, name, licence type and e-mail sit in columns J, K, M and Q of the first
        // data row.
        Assert.Equal(new[] { "jdoe", "John Doe", "Creator", "jdoe@example.org" }, new[] { "J7", "K7", "M7", "Q7" }.Select(c => users.Cell(c).GetString()));
        Assert.Equal(2, users.Cell("I7").GetDouble());
        var groups = workbook.Worksheet(3);
        Assert.Equal("Parks team", groups.Cell("M7").GetString());
        // L7 is a numeric cell on the group's row, next to its title in M7.
        Assert.Equal(2, groups.Cell("L7").GetDouble());
    }

    [Fact]
    public void Csv_export_writes_users_without_names_or_email()
    {
        var project = LoadedProject();
        var file = Path.Combine(_folder, "Portal Genius export.csv");

        new CsvExporter().WriteUsersToCSVFile(file, project.Data.Users);

        // The file is read with ";" as delimiter, so an export that used commas would yield one
        // single column and fail the header check.
        using var reader = new CsvReader(new StreamReader(file), new CsvConfiguration(CultureInfo.CurrentUICulture) { Delimiter = ";" });
        reader.Read();
        // The first Read loads the header line and ReadHeader keeps it as HeaderRecord.
        reader.ReadHeader();
        // Only two columns are written, although the user also has a name and an e-mail address.
        Assert.Equal(new[] { "LastLogin", "Username" }, reader.HeaderRecord);
        Assert.True(reader.Read());
        Assert.Equal("jdoe", reader.GetField("Username"));
        // One user gives exactly one data row after the header.
        Assert.False(reader.Read());
    }

    [Fact]
    public void Exports_take_empty_lists_and_overwrite_an_existing_file()
    {
        var project = LoadedProject();
        var word = Path.Combine(_folder, "a.docx");
        var excel = Path.Combine(_folder, "a.xlsx");
        var csv = Path.Combine(_folder, "a.csv");
        foreach (var file in new[] { word, excel, csv })
            File.WriteAllText(file, new string('x', 100000));

        new WordExporter(word, new List<PortalGeniusItem>(), project.PortalUri.AbsoluteUri).CreateAndSaveDocument();
        // Items and users are empty, but the groups list still holds the one group.
        new ExcelExporter(excel, new List<PortalGeniusItem>(), new List<PortalGeniusUser>(), project.Data.Groups, project.PortalUri.AbsoluteUri, true).CreateAndSaveDocument();
        new CsvExporter().WriteUsersToCSVFile(csv, new List<PortalGeniusUser>());

        using (var document = WordprocessingDocument.Open(word, false))
            Assert.Equal("https://localhost/portal/", Assert.Single(document.MainDocumentPart.Document.Body.Descendants<W.Paragraph>(), p => p.InnerText != "").InnerText);
        using var workbook = new XLWorkbook(excel);
        // With no items and no users the groups take the first sheet, under the banner.
        var sheet = Assert.Single(workbook.Worksheets);
        Assert.Equal("groups (1)", sheet.Name);
        Assert.Equal("https://localhost/portal/", sheet.Cell("A3").GetString());
        Assert.Equal("Parks team", sheet.Cell("M7").GetString());
        // Even with no users the CSV keeps its header line; Trim drops the trailing line break.
        Assert.Equal("LastLogin;Username", File.ReadAllText(csv).Trim());
    }

    [Fact]
    public async Task Raw_json_export_writes_a_file_per_item_user_and_group_of_a_saved_project()
    {
        using var store = new LocalStore();
        var portal = JObject.Parse(File.ReadAllText("data/portal/portals/enterprise/portal.json"));
        var content = new ArcGISPortalContent();
        content.Items.Add(JsonConvert.DeserializeObject<ArcGISItem>(File.ReadAllText("data/portal/portals/enterprise/items/a1000000000000000000000000000001.json")));
        content.Users.Add(portal["users"].First(u => (string)u["username"] == "jdoe").ToObject<ArcGISUser>());
        // The content holds one item from its own file, the user named jdoe from the portal file's
        // users array, and the first group.
        content.Groups.Add(portal["groups"][0].ToObject<ArcGISGroup>());
        // The content is saved for project id 7, and the reader below asks for the same id.
        new ArcGISDataWriter(store.DataService, 7).AddData(content);

        // As the export verb, which deletes an existing destination folder and leaves WriteRawData to make it again.
        var destination = Path.Combine(store.Folder, "PortalGenius", "7");
        var data = new ArcGISDataReader(store.DataService, 7).GetDataAsRawData();
        // WriteRawData writes one file per entity into the items, users and groups folders under
        // the destination, named by item id, username and group id.
        await new ArcGISDataExporter().WriteRawData(destination, data);

        // The item file keeps the key "Id"; the user file uses "UserName" and the group file
        // "Title".
        Assert.Equal("a1000000000000000000000000000001", (string)JObject.Parse(File.ReadAllText(Path.Combine(destination, "items", "a1000000000000000000000000000001.json")))["Id"]);
        var user = JObject.Parse(File.ReadAllText(Path.Combine(destination, "users", "jdoe.json")));
        Assert.Equal("jdoe", (string)user["UserName"]);
        // The raw JSON holds the user's details as stored: encrypted.
        Assert.NotEqual("jdoe@example.org", (string)user["Email"]);
        Assert.Equal("Parks team", (string)JObject.Parse(File.ReadAllText(Path.Combine(destination, "groups", "9a000000000000000000000000000001.json")))["Title"]);
    }
}
