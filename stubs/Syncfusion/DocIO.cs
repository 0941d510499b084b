// Stand-in for Syncfusion DocIO (not served by any registry): only the members PortalGenius calls.
// DocumentFormat.OpenXml does the work: the document is an Open XML word-processing package built in memory.
using System.Collections;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Syncfusion.Drawing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO
{
    /// <summary>
    /// Builds a Word document in memory with DocumentFormat.OpenXml behind DocIO-shaped calls. A
    /// WordDocument owns the package, and every WSection appends its paragraphs and tables to the
    /// same main body; header and footer parts are added and referenced from the section properties
    /// when first used. WTextBody pairs an element with the part that holds it, so a picture's
    /// image goes into the body, header or footer part where its paragraph lies. The character,
    /// cell-width and border setters write into the Open XML properties at once, so Save only pads
    /// empty cells and appends the last section's properties before copying the package out.
    /// FormatType here has only Docx, while DocIO's has many formats.
    /// </summary>
    public enum FormatType { Docx }
}

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// This stub has only None and Single, while DocIO's BorderStyle has many more line styles.
    /// </summary>
    public enum BorderStyle { None, Single }

    public interface IWordDocument
    {
        /// <summary>
        /// In this stub the sections can only be enumerated, while DocIO's section collection also
        /// has Count and an indexer.
        /// </summary>
        CollectionImpl Sections { get; }
        void Save(Stream stream, FormatType formatType);
        void Close();
    }

    public class CollectionImpl : IEnumerable
    {
        internal List<object> Items { get; } = new();

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public sealed class WordDocument : IWordDocument, IDisposable
    {
        readonly MemoryStream _stream = new();
        readonly WordprocessingDocument _package;
        uint _lastPictureId;

        public WordDocument()
        {
            _package = WordprocessingDocument.Create(_stream, WordprocessingDocumentType.Document);
            MainPart = _package.AddMainDocumentPart();
            MainPart.Document = new W.Document(new W.Body());
        }

        internal MainDocumentPart MainPart { get; }

        public CollectionImpl Sections { get; } = new();

        /// <summary>PortalGenius adds one section, so a section's content is not split from the next one's in the body.</summary>
        public WSection AddSection()
        {
            var section = new WSection(this);
            Sections.Items.Add(section);
            return section;
        }

        /// <summary>
        /// The format type is ignored, so the output is always an Open XML .docx package, while
        /// DocIO writes the format it is asked for.
        /// </summary>
        public void Save(Stream stream, FormatType formatType)
        {
            var body = MainPart.Document.Body;
            // Every table cell needs a paragraph, even one nothing was written to.
            foreach (var cell in body.Descendants<W.TableCell>().Where(c => !c.Elements<W.Paragraph>().Any()))
                cell.Append(new W.Paragraph());
            var properties = ((WSection)Sections.Items[^1]).Properties;
            if (properties.Parent == null)
                body.Append(properties);
            _package.Save();
            _package.Clone(stream, true).Dispose();
        }

        public void Close() => Dispose();

        public void Dispose()
        {
            _package.Dispose();
            _stream.Dispose();
        }

        internal uint NextPictureId() => ++_lastPictureId;
    }

    public sealed class WSection
    {
        readonly WordDocument _document;
        readonly WTextBody _body;

        internal WSection(WordDocument document)
        {
            _document = document;
            _body = new WTextBody(document.MainPart.Document.Body, document.MainPart, document);
            // Letter page with one-inch margins, in twentieths of a point.
            Properties = new W.SectionProperties(
                new W.PageSize { Width = 12240U, Height = 15840U },
                new W.PageMargin { Top = 1440, Right = 1440U, Bottom = 1440, Left = 1440U, Header = 720U, Footer = 720U });
            HeadersFooters = new WHeadersFooters(this);
        }

        internal W.SectionProperties Properties { get; }

        public WHeadersFooters HeadersFooters { get; }

        public WParagraph AddParagraph() => _body.AddParagraph();

        public IWTable AddTable() => new WTable(_body);

        internal WTextBody CreateHeader()
        {
            var part = _document.MainPart.AddNewPart<HeaderPart>();
            part.Header = new W.Header();
            Properties.PrependChild(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = _document.MainPart.GetIdOfPart(part) });
            return new WTextBody(part.Header, part, _document);
        }

        internal WTextBody CreateFooter()
        {
            var part = _document.MainPart.AddNewPart<FooterPart>();
            part.Footer = new W.Footer();
            Properties.PrependChild(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = _document.MainPart.GetIdOfPart(part) });
            return new WTextBody(part.Footer, part, _document);
        }
    }

    /// <summary>The section's header and footer, made when first asked for.</summary>
    public sealed class WHeadersFooters
    {
        readonly WSection _section;
        WTextBody _header;
        WTextBody _footer;

        internal WHeadersFooters(WSection section) => _section = section;

        public WTextBody Header => _header ??= _section.CreateHeader();

        public WTextBody Footer => _footer ??= _section.CreateFooter();
    }

    /// <summary>Something that holds paragraphs: the section body, a header, a footer or a table cell.</summary>
    public class WTextBody
    {
        internal WTextBody(OpenXmlCompositeElement element, OpenXmlPart part, WordDocument document)
        {
            Element = element;
            Part = part;
            Document = document;
        }

        internal OpenXmlCompositeElement Element { get; }
        internal OpenXmlPart Part { get; }
        internal WordDocument Document { get; }

        public WParagraph AddParagraph()
        {
            var paragraph = Element.AppendChild(new W.Paragraph());
            return new WParagraph(paragraph, this);
        }
    }

    public interface ICompositeEntity
    {
        EntityCollection ChildEntities { get; }
    }

    public sealed class WParagraph : ICompositeEntity
    {
        readonly W.Paragraph _paragraph;

        internal WParagraph(W.Paragraph paragraph, WTextBody owner)
        {
            _paragraph = paragraph;
            ChildEntities = new EntityCollection(paragraph, owner);
        }

        public EntityCollection ChildEntities { get; }

        public IWTextRange AppendText(string text)
        {
            var run = _paragraph.AppendChild(new W.Run(new W.RunProperties(), new W.Text(text ?? string.Empty) { Space = SpaceProcessingModeValues.Preserve }));
            return new WTextRange(run.RunProperties);
        }
    }

    public sealed class EntityCollection
    {
        readonly W.Paragraph _paragraph;
        readonly WTextBody _owner;

        internal EntityCollection(W.Paragraph paragraph, WTextBody owner)
        {
            _paragraph = paragraph;
            _owner = owner;
        }

        /// <summary>Appends the picture to the paragraph; its image goes into the part (body, header or footer) holding the paragraph.</summary>
        public void Add(WPicture picture) => _paragraph.AppendChild(new W.Run(picture.CreateDrawing(_owner)));
    }

    public sealed class WPicture
    {
        readonly WordDocument _document;
        byte[] _image;
        float _height;
        float _width;
        DW.Extent _extent;
        A.Extents _extents;

        public WPicture(IWordDocument document) => _document = (WordDocument)document;

        /// <summary>Height in points.</summary>
        public float Height
        {
            get => _height;
            set
            {
                _height = value;
                UpdateSize();
            }
        }

        /// <summary>Width in points.</summary>
        public float Width
        {
            get => _width;
            set
            {
                _width = value;
                UpdateSize();
            }
        }

        /// <summary>Takes a PNG or JPEG image.</summary>
        public void LoadImage(byte[] imageBytes) => _image = imageBytes;

        internal W.Drawing CreateDrawing(WTextBody owner)
        {
            // Any image whose header does not read PNG is stored as JPEG here, while DocIO
            // recognises its other supported image formats from their content.
            bool png = _image.Length > 3 && _image[1] == 'P' && _image[2] == 'N' && _image[3] == 'G';
            var imagePart = owner.Part.AddNewPart<ImagePart>(png ? "image/png" : "image/jpeg");
            imagePart.FeedData(new MemoryStream(_image));
            string relationshipId = owner.Part.GetIdOfPart(imagePart);
            uint id = _document.NextPictureId();
            _extent = new DW.Extent();
            _extents = new A.Extents();
            UpdateSize();
            return new W.Drawing(new DW.Inline(
                _extent,
                new DW.DocProperties { Id = id, Name = $"Picture {id}" },
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = id, Name = $"Picture {id}" },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = relationshipId }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, _extents),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U });
        }

        // Drawing sizes are in EMU, 12700 to the point.
        void UpdateSize()
        {
            if (_extent == null)
                return;
            _extent.Cx = _extents.Cx = (long)(_width * 12700);
            _extent.Cy = _extents.Cy = (long)(_height * 12700);
        }
    }

    public interface IWTextRange
    {
        WCharacterFormat CharacterFormat { get; }
    }

    sealed class WTextRange : IWTextRange
    {
        internal WTextRange(W.RunProperties properties) => CharacterFormat = new WCharacterFormat(properties);

        public WCharacterFormat CharacterFormat { get; }
    }

    /// <summary>Sizes and the raise (Position) are in points; Open XML stores half-points.</summary>
    public sealed class WCharacterFormat
    {
        readonly W.RunProperties _properties;
        string _fontName;
        float _fontSize;
        bool _bold;
        Color _textColor;
        float _position;

        internal WCharacterFormat(W.RunProperties properties) => _properties = properties;

        public string FontName
        {
            get => _fontName;
            set
            {
                _fontName = value;
                _properties.RunFonts = new W.RunFonts { Ascii = value, HighAnsi = value, EastAsia = value, ComplexScript = value };
            }
        }

        public float FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                _properties.FontSize = new W.FontSize { Val = HalfPoints(value) };
                _properties.FontSizeComplexScript = new W.FontSizeComplexScript { Val = HalfPoints(value) };
            }
        }

        public bool Bold
        {
            get => _bold;
            set
            {
                _bold = value;
                _properties.Bold = value ? new W.Bold() : null;
            }
        }

        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                _properties.Color = new W.Color { Val = $"{value.R:X2}{value.G:X2}{value.B:X2}" };
            }
        }

        public float Position
        {
            get => _position;
            set
            {
                _position = value;
                _properties.Position = new W.Position { Val = HalfPoints(value) };
            }
        }

        static string HalfPoints(float points) => ((int)Math.Round(points * 2)).ToString();
    }

    public interface IWTable
    {
        RowFormat TableFormat { get; }
        IReadOnlyList<WTableRow> Rows { get; }
        WTableCell this[int row, int column] { get; }
        void ResetCells(int rowsCount, int columnsCount);
        void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex);
    }

    sealed class WTable : IWTable
    {
        // Text width of the Letter page between one-inch margins, in twentieths of a point.
        const int TextWidth = 9360;
        readonly W.Table _table;
        readonly WTextBody _owner;
        readonly List<WTableRow> _rows = new();

        internal WTable(WTextBody owner)
        {
            _owner = owner;
            var properties = new W.TableProperties(new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" });
            _table = owner.Element.AppendChild(new W.Table(properties, new W.TableGrid()));
            TableFormat = new RowFormat(properties);
        }

        public RowFormat TableFormat { get; }

        public IReadOnlyList<WTableRow> Rows => _rows;

        public WTableCell this[int row, int column] => _rows[row].Cells[column];

        /// <summary>Replaces all rows with rowsCount rows of columnsCount empty cells sharing the text width.</summary>
        public void ResetCells(int rowsCount, int columnsCount)
        {
            _table.RemoveAllChildren<W.TableRow>();
            _rows.Clear();
            int cellWidth = TextWidth / columnsCount;
            _table.GetFirstChild<W.TableGrid>().RemoveAllChildren();
            for (int c = 0; c < columnsCount; c++)
                _table.GetFirstChild<W.TableGrid>().AppendChild(new W.GridColumn { Width = cellWidth.ToString() });
            for (int r = 0; r < rowsCount; r++)
            {
                var row = _table.AppendChild(new W.TableRow());
                var cells = new List<WTableCell>();
                for (int c = 0; c < columnsCount; c++)
                    cells.Add(new WTableCell(row.AppendChild(new W.TableCell(new W.TableCellProperties())), _owner, cellWidth / 20f));
                _rows.Add(new WTableRow(cells));
            }
        }

        /// <summary>Joins the cells startCellIndex..endCellIndex of the row into the first one, which takes their paragraphs and widths.</summary>
        public void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex)
        {
            // In this stub the merged cells' elements leave the table, but their WTableCell
            // objects stay in Rows[rowIndex].Cells. DocIO instead keeps them in the row and marks
            // them as continuing the merge.
            var cells = _rows[rowIndex].Cells;
            var first = cells[startCellIndex];
            for (int c = startCellIndex + 1; c <= endCellIndex; c++)
            {
                first.Width += cells[c].Width;
                foreach (var paragraph in cells[c].Element.Elements<W.Paragraph>().ToList())
                {
                    paragraph.Remove();
                    first.Element.AppendChild(paragraph);
                }
                cells[c].Element.Remove();
            }
            first.Element.GetFirstChild<W.TableCellProperties>().GridSpan = new W.GridSpan { Val = endCellIndex - startCellIndex + 1 };
        }
    }

    public sealed class WTableRow
    {
        internal WTableRow(List<WTableCell> cells) => Cells = cells;

        public IReadOnlyList<WTableCell> Cells { get; }
    }

    public sealed class WTableCell : WTextBody
    {
        float _width;

        internal WTableCell(W.TableCell cell, WTextBody owner, float width) : base(cell, owner.Part, owner.Document) => Width = width;

        /// <summary>Width in points.</summary>
        public float Width
        {
            get => _width;
            set
            {
                _width = value;
                Element.GetFirstChild<W.TableCellProperties>().TableCellWidth =
                    new W.TableCellWidth { Type = W.TableWidthUnitValues.Dxa, Width = ((int)Math.Round(value * 20)).ToString() };
            }
        }
    }

    /// <summary>The table's format; only its borders are used.</summary>
    public sealed class RowFormat
    {
        internal RowFormat(W.TableProperties properties) => Borders = new Borders(properties);

        public Borders Borders { get; }
    }

    /// <summary>All borders of the table, outside and between cells. A new table has single lines.</summary>
    public sealed class Borders
    {
        readonly W.TableProperties _properties;
        BorderStyle _borderType;

        internal Borders(W.TableProperties properties)
        {
            _properties = properties;
            BorderType = BorderStyle.Single;
        }

        public BorderStyle BorderType
        {
            get => _borderType;
            set
            {
                _borderType = value;
                var line = value == BorderStyle.None ? W.BorderValues.None : W.BorderValues.Single;
                uint size = value == BorderStyle.None ? 0U : 4U;
                _properties.TableBorders = new W.TableBorders(
                    new W.TopBorder { Val = line, Size = size },
                    new W.LeftBorder { Val = line, Size = size },
                    new W.BottomBorder { Val = line, Size = size },
                    new W.RightBorder { Val = line, Size = size },
                    new W.InsideHorizontalBorder { Val = line, Size = size },
                    new W.InsideVerticalBorder { Val = line, Size = size });
            }
        }
    }
}
