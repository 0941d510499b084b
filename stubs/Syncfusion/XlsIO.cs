// Stand-in for Syncfusion XlsIO (not served by any registry): only the members PortalGenius calls.
// ClosedXML does the work: workbook, sheets, cell values, styles, merges, borders, autofit and pictures are ClosedXML's.
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using Syncfusion.Drawing;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Excel2016 }

    public enum ExcelHAlign { HAlignLeft, HAlignCenter }

    public enum ExcelLineStyle { Thin, Thick }

    /// <summary>The values are the indexes of Excel's built-in colour palette, which the file stores as is.</summary>
    public enum ExcelKnownColors
    {
        Black = 8,
        White = 9,
        Red = 10,
        Yellow = 13,
        Green = 17,
        Grey_25_percent = 22,
        Orange = 53,
        Grey_80_percent = 63
    }

    public sealed class ExcelEngine : IDisposable
    {
        readonly ExcelApplication _application = new();

        public IApplication Excel => _application;

        public void Dispose() => _application.Dispose();
    }

    public interface IApplication
    {
        /// <summary>
        /// In this stub the version is kept but never read, so every save writes xlsx; in
        /// Syncfusion XlsIO the DefaultVersion picks the file format that SaveAs writes.
        /// </summary>
        ExcelVersion DefaultVersion { get; set; }
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Create(int numberOfSheets);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        bool ReadOnlyRecommended { get; set; }
        void SaveAs(Stream stream);
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
        IWorksheet Create();
    }

    public interface IWorksheet
    {
        /// <summary>The whole sheet; index it with an address such as "A1" or "A1:ZZ2".</summary>
        IRange Range { get; }
        string Name { get; set; }
        IRange UsedRange { get; }
        IPictures Pictures { get; }
    }

    public interface IPictures
    {
        /// <summary>Places the picture's top-left corner on the cell at the 1-based row and column.</summary>
        IPictureShape AddPicture(int topRow, int leftColumn, Stream stream);
    }

    /// <summary>Size in pixels.</summary>
    public interface IPictureShape
    {
        int Height { get; set; }
        int Width { get; set; }
    }

    public interface IRange
    {
        IRange this[string name] { get; }
        double RowHeight { get; set; }
        string Text { get; set; }
        DateTime DateTime { get; set; }
        double Number { get; set; }
        IStyle CellStyle { get; }
        void Merge();
        void BorderAround(ExcelLineStyle borderLine, ExcelKnownColors borderColor);
        void BorderAround(ExcelLineStyle borderLine, Color borderColor);
        void BorderInside(ExcelLineStyle borderLine, Color borderColor);
        void AutofitColumns();
    }

    public interface IStyle
    {
        IFont Font { get; }
        ExcelHAlign HorizontalAlignment { get; set; }
        /// <summary>Solid fill colour of the cells.</summary>
        Color Color { get; set; }
    }

    public interface IFont
    {
        bool Bold { get; set; }
        double Size { get; set; }
        ExcelKnownColors Color { get; set; }
        Color RGBColor { get; set; }
    }

    static class XlsConvert
    {
        internal static XLColor ToXLColor(Color color) => XLColor.FromArgb(color.R, color.G, color.B);

        internal static Color FromXLColor(XLColor color) => Color.FromArgb(color.Color.R, color.Color.G, color.Color.B);

        internal static XLBorderStyleValues ToXLBorder(ExcelLineStyle lineStyle) =>
            lineStyle == ExcelLineStyle.Thick ? XLBorderStyleValues.Thick : XLBorderStyleValues.Thin;
    }

    sealed class ExcelApplication : IApplication, IWorkbooks, IDisposable
    {
        readonly List<XLWorkbook> _workbooks = new();

        // ClosedXML always writes the xlsx format of Excel 2007 and later.
        public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel2016;

        public IWorkbooks Workbooks => this;

        public IWorkbook Create(int numberOfSheets)
        {
            var workbook = new XLWorkbook();
            _workbooks.Add(workbook);
            var result = new Workbook(workbook);
            for (int i = 0; i < numberOfSheets; i++)
                result.Create();
            return result;
        }

        public void Dispose() => _workbooks.ForEach(w => w.Dispose());
    }

    sealed class Workbook : IWorkbook, IWorksheets
    {
        readonly XLWorkbook _workbook;

        internal Workbook(XLWorkbook workbook) => _workbook = workbook;

        public IWorksheets Worksheets => this;

        public bool ReadOnlyRecommended
        {
            get => _workbook.FileSharing.ReadOnlyRecommended;
            set => _workbook.FileSharing.ReadOnlyRecommended = value;
        }

        public void SaveAs(Stream stream) => _workbook.SaveAs(stream);

        public IWorksheet this[int index] => new Worksheet(_workbook.Worksheet(index + 1));

        public IWorksheet Create()
        {
            int number = _workbook.Worksheets.Count + 1;
            while (_workbook.Worksheets.Contains($"Sheet{number}"))
                number++;
            return new Worksheet(_workbook.AddWorksheet($"Sheet{number}"));
        }
    }

    sealed class Worksheet : IWorksheet, IPictures
    {
        readonly IXLWorksheet _sheet;

        internal Worksheet(IXLWorksheet sheet) => _sheet = sheet;

        public IRange Range => new CellRange(_sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));

        public string Name
        {
            get => _sheet.Name;
            set => _sheet.Name = value;
        }

        public IRange UsedRange => new CellRange(_sheet.RangeUsed() ?? _sheet.Range("A1"));

        public IPictures Pictures => this;

        public IPictureShape AddPicture(int topRow, int leftColumn, Stream stream) =>
            new PictureShape(_sheet.AddPicture(stream).MoveTo(_sheet.Cell(topRow, leftColumn)));
    }

    sealed class PictureShape : IPictureShape
    {
        readonly IXLPicture _picture;

        internal PictureShape(IXLPicture picture) => _picture = picture;

        public int Height
        {
            get => _picture.Height;
            set => _picture.Height = value;
        }

        public int Width
        {
            get => _picture.Width;
            set => _picture.Width = value;
        }
    }

    sealed class CellRange : IRange
    {
        readonly IXLRange _range;

        internal CellRange(IXLRange range) => _range = range;

        public IRange this[string name] => new CellRange(_range.Worksheet.Range(name));

        public double RowHeight
        {
            get => _range.FirstRow().WorksheetRow().Height;
            set
            {
                foreach (var row in _range.Rows())
                    row.WorksheetRow().Height = value;
            }
        }

        public string Text
        {
            get => _range.FirstCell().GetString();
            set => _range.Value = value is null ? Blank.Value : value;
        }

        // ClosedXML gives a date cell a date number format, so Excel shows a date, not a serial number.
        public DateTime DateTime
        {
            get => _range.FirstCell().GetDateTime();
            set => _range.Value = value;
        }

        public double Number
        {
            get => _range.FirstCell().GetDouble();
            set => _range.Value = value;
        }

        public IStyle CellStyle => new CellStyle(_range.Style);

        public void Merge() => _range.Merge();

        public void BorderAround(ExcelLineStyle borderLine, ExcelKnownColors borderColor) =>
            BorderAround(borderLine, XLColor.FromIndex((int)borderColor));

        public void BorderAround(ExcelLineStyle borderLine, Color borderColor) =>
            BorderAround(borderLine, XlsConvert.ToXLColor(borderColor));

        void BorderAround(ExcelLineStyle borderLine, XLColor borderColor)
        {
            _range.Style.Border.OutsideBorder = XlsConvert.ToXLBorder(borderLine);
            _range.Style.Border.OutsideBorderColor = borderColor;
        }

        public void BorderInside(ExcelLineStyle borderLine, Color borderColor)
        {
            _range.Style.Border.InsideBorder = XlsConvert.ToXLBorder(borderLine);
            _range.Style.Border.InsideBorderColor = XlsConvert.ToXLColor(borderColor);
        }

        // Widths follow the contents of this range's rows only.
        public void AutofitColumns() =>
            _range.Worksheet.Columns(_range.RangeAddress.FirstAddress.ColumnNumber, _range.RangeAddress.LastAddress.ColumnNumber)
                .AdjustToContents(_range.RangeAddress.FirstAddress.RowNumber, _range.RangeAddress.LastAddress.RowNumber);
    }

    sealed class CellStyle : IStyle
    {
        readonly IXLStyle _style;

        internal CellStyle(IXLStyle style) => _style = style;

        public IFont Font => new CellFont(_style.Font);

        public ExcelHAlign HorizontalAlignment
        {
            // Every alignment other than centre reads back as HAlignLeft here, including
            // ClosedXML's default general alignment, where Syncfusion XlsIO reports HAlignGeneral.
            get => _style.Alignment.Horizontal == XLAlignmentHorizontalValues.Center ? ExcelHAlign.HAlignCenter : ExcelHAlign.HAlignLeft;
            set => _style.Alignment.Horizontal = value == ExcelHAlign.HAlignCenter ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left;
        }

        public Color Color
        {
            get => XlsConvert.FromXLColor(_style.Fill.BackgroundColor);
            set => _style.Fill.BackgroundColor = XlsConvert.ToXLColor(value);
        }
    }

    sealed class CellFont : IFont
    {
        readonly IXLFont _font;

        internal CellFont(IXLFont font) => _font = font;

        public bool Bold
        {
            get => _font.Bold;
            set => _font.Bold = value;
        }

        public double Size
        {
            get => _font.FontSize;
            set => _font.FontSize = value;
        }

        public ExcelKnownColors Color
        {
            get => (ExcelKnownColors)_font.FontColor.Indexed;
            set => _font.FontColor = XLColor.FromIndex((int)value);
        }

        public Color RGBColor
        {
            get => XlsConvert.FromXLColor(_font.FontColor);
            set => _font.FontColor = XlsConvert.ToXLColor(value);
        }
    }
}
