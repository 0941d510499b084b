/*
 * Builds a Word document with Syncfusion DocIO from a list of portal items and writes it to disk
 * as a .docx file. CreateAndSaveDocument drives the whole run: it writes the portal URL as a bold
 * heading in a single section, then adds for each item a borderless three-row table (title, type,
 * id) and, if the item has relationships, a second borderless table filled by
 * CreateRelationshipTable and CreateInnerTable. Header and footer images are added only after all
 * content, and SaveDocument then writes the result to the target file. The two formatting helpers
 * keep font, size and color consistent across all of this text.
 */
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Comparers;
namespace gardaNix.PortalGenius.Export.Word;
public class WordExporter
{
    const string FONT = "Verdana";
    /// <summary>
    /// _green colors item titles; _gray colors the "relationships" label and every relationship
    /// row.
    /// </summary>
    readonly Color _green = Color.FromArgb(129, 184, 68);
    readonly Color _gray = Color.FromArgb(104, 106, 118);

    readonly string _fileName;
    readonly string _portalUrl;
    readonly List<PortalGeniusItem> _items;

    public WordExporter(string fileName, List<PortalGeniusItem> items, string portalUrl)
    {
        _fileName = fileName;
        _items = items;
        // A null URL is stored as an empty string, so the heading paragraph is then empty.
        _portalUrl = portalUrl ?? string.Empty;
    }

    public void CreateAndSaveDocument()
    {
        using (var document = new WordDocument())
        {
            var section = document.AddSection();
          
            var range = section.AddParagraph().AppendText($"{_portalUrl}");
            range.CharacterFormat.FontName = FONT;
            range.CharacterFormat.FontSize = 14;
            range.CharacterFormat.Bold = true;

            foreach (var item in _items)
            {
                // Empty paragraphs before and after each item's first table keep that item's
                // tables apart from the ones around them.
                section.AddParagraph();

                var tableEntity = section.AddTable();
                tableEntity.TableFormat.Borders.BorderType = BorderStyle.None;
                // Three rows by one column; rows 0, 1 and 2 receive the title, type and id below.
                tableEntity.ResetCells(3, 1);

                range = tableEntity[0, 0].AddParagraph().AppendText(item.Title);
                SetCapitalFormat(range, true);

                range = tableEntity[1, 0].AddParagraph().AppendText(item.Type.ToString());
                SetFormat(range);

                range = tableEntity[2, 0].AddParagraph().AppendText(item.Id);
                SetFormat(range);

                section.AddParagraph();

                if (item.Relationships.Count > 0)
                {
                    var table = section.AddTable();
                    table.TableFormat.Borders.BorderType = BorderStyle.None;
                    CreateRelationshipTable(table, item.Relationships);
                }
            }

            // These calls loop over document.Sections, so they must come after all content is
            // added; here that means the single section. The image names are relative paths, so
            // they resolve against the process's current directory.
            AddHeaderOrFooter(document, "portalgenius.png", true, 56);
            AddHeaderOrFooter(document, "ixlaNia.png", false, 144);

            SaveDocument(document);
        }
    }

    void AddHeaderOrFooter(IWordDocument document, string fileName, bool header, int width)
    {
        foreach (WSection section in document.Sections)
        {
            // The image file is read again and a new picture is built for each section.
            var picture = new WPicture(document);
            var picBytes = File.ReadAllBytes(fileName);
            picture.LoadImage(picBytes);

            picture.Height = 30;
            picture.Width = width;

            if (header)
            {
                section.HeadersFooters.Header.AddParagraph().ChildEntities.Add(picture);
            }
            else
            {
                var footerParagraph = section.HeadersFooters.Footer.AddParagraph();
                footerParagraph.ChildEntities.Add(picture);
                // The date is taken from the local clock at export time, formatted as
                // day-month-year.
                var exportText = $"Portal Genius export items {DateTime.Now:dd-MM-yyyy}";
                var range = footerParagraph.AppendText($"                 {exportText}");
                // Raises the footer text by 12 beside the 30-high picture.
                range.CharacterFormat.Position = 12;
                range.CharacterFormat.FontName = FONT;
                range.CharacterFormat.FontSize = 8;
            }
        }
    }

    /// <summary>
    /// With itemDependency true the text is 8pt gray, as in relationship rows; with false it is
    /// 10pt black, as in an item's type and id.
    /// </summary>
    void SetFormat(IWTextRange textRange, bool itemDependency = false)
    {
        textRange.CharacterFormat.FontName = FONT;
        textRange.CharacterFormat.FontSize = itemDependency ? 8 : 10;
        textRange.CharacterFormat.TextColor = itemDependency ? _gray : Color.Black;
    }

    /// <summary>
    /// A title gets 12pt bold green; a label gets 10pt bold gray.
    /// </summary>
    void SetCapitalFormat(IWTextRange textRange, bool title)
    {
        textRange.CharacterFormat.FontName = FONT;
        textRange.CharacterFormat.FontSize = title ? 12 : 10;
        textRange.CharacterFormat.Bold = true;
        textRange.CharacterFormat.TextColor = title ? _green : _gray;
    }

    void CreateRelationshipTable(IWTable table, List<PortalGeniusEntityRelationship> relationships)
    {
        // One header row plus one row per relationship, in three columns; for example, 2
        // relationships give 3 rows.
        table.ResetCells(relationships.Count + 1, 3);

        var range = table[0, 0].AddParagraph().AppendText("relationships");
        SetCapitalFormat(range, false);
        range.CharacterFormat.Bold = true;

        CreateInnerTable(table, relationships);
    }

    void CreateInnerTable(IWTable table, List<PortalGeniusEntityRelationship> relationships)
    {
        // Row 0 holds the header, so data rows start at 1.
        var currentRow = 1;
        IComparer<PortalGeniusEntityRelationship> comparer = new PortalGeniusEntityRelationshipComparer();

        // List.Sort reorders the item's own relationship list in place, so the new order remains
        // after the export.
        relationships.Sort(comparer);

        foreach (var relationship in relationships)
        {
            // Column 0 always holds the relationship type.
            var range = table[currentRow, 0].AddParagraph().AppendText(relationship.RelationshipType.ToString());
            SetFormat(range, true);

            // Column 1 depends on the kind: principal shows the target id, oauthClient its title,
            // groupScopes the word "group" and redirectUri the Url; any other kind leaves it
            // empty.
            if (relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.principal
                && relationship.ToEntityID != null)
            {
                range = table[currentRow, 1].AddParagraph().AppendText(relationship.ToEntityID);
                SetFormat(range, true);
            }

            if (relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.oauthClient && !String.IsNullOrEmpty(relationship.Title))
            {
                range = table[currentRow, 1].AddParagraph().AppendText(relationship.Title);
                SetFormat(range, true);
            }

            if (relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.groupScopes)
            {
                range = table[currentRow, 1].AddParagraph().AppendText("group");
                SetFormat(range, true);
            }

            if (relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.redirectUri)
            {
                range = table[currentRow, 1].AddParagraph().AppendText(relationship.Url);
                SetFormat(range, true);
            }

            // Column 2 shows the title, adding " | subtitle" when there is one, or else the target
            // id. For example, Title "Read" with SubTitle "api" gives "Read | api".
            if (relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.groupScopes || relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.principal
                || relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.apiScope || (relationship.EntityRelationshipType == PortalGeniusEntityRelationshipType.oauthResource && !String.IsNullOrEmpty(relationship.Title)))
            {
                if (String.IsNullOrEmpty(relationship.Title))
                {
                    if (!String.IsNullOrEmpty(relationship.ToEntityID))
                    {
                        range = table[currentRow, 2].AddParagraph().AppendText(relationship.ToEntityID);
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(relationship.SubTitle))
                    {
                        range = table[currentRow, 2].AddParagraph().AppendText(relationship.Title);
                    }
                    else
                    {
                        range = table[currentRow, 2].AddParagraph().AppendText($"{relationship.Title} | {relationship.SubTitle}");
                    }
                }

                // If neither a title nor a target id was written, range still points at an earlier
                // cell's text, and this call formats that text again.
                SetFormat(range, true);
            }

            
            var row = table.Rows[currentRow];
            // Widths are set on data rows only; the header row keeps the table's defaults.
            row.Cells[0].Width = 75;
            row.Cells[1].Width = 180;
            row.Cells[2].Width = 280;
            
            // For every kind except principal and groupScopes, columns 1 and 2 are merged into one
            // wide cell.
            if ((relationship.EntityRelationshipType != PortalGeniusEntityRelationshipType.principal) 
                && (relationship.EntityRelationshipType != PortalGeniusEntityRelationshipType.groupScopes)) 
            {
                table.ApplyHorizontalMerge(currentRow, 1, 2);
            }
            
            currentRow++;
        }
    }

    void SaveDocument(IWordDocument document)
    {
        // The document is saved to memory and closed before the file is opened; FileMode.Create
        // overwrites any existing file.
        var stream = new MemoryStream();
        document.Save(stream, FormatType.Docx);
        document.Close();

        // Saving leaves the stream positioned at its end, so without this rewind CopyTo would
        // write an empty file.
        stream.Position = 0;
        using (var fileStream = new FileStream(_fileName, FileMode.Create))
        {
            stream.CopyTo(fileStream);
        }
    }
}
