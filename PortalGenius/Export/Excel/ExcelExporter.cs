/*
 * Builds an .xlsx report of portal items, users and groups with Syncfusion XlsIO and saves it to
 * the path given at construction. The constructor trims the lists when full export is off and
 * records a limited flag. CreateAndSaveDocument then lays out a banner (two pictures, portal URL,
 * today's date, optional notice) on the first sheet and calls one Add*ToSheet method per non-empty
 * list. Each of those writes a styled title bar and column headers one row above _startRowIndex,
 * then one row per record, using ChangeColumn for boolean flags and ChangeNumber for counts.
 * _startRowIndex is shared state that CreateAndSaveDocument may shift before any sheet is filled,
 * so that order matters.
 */
using gardaNix.PortalGenius.Domain;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.XlsIO;
using Syncfusion.Drawing;
using System.IO;

namespace gardaNix.PortalGenius.Export.Excel;

public class ExcelExporter
{
  private readonly string _fileName;
  private readonly List<PortalGeniusItem> _items;
  private readonly List<PortalGeniusUser> _users;
  private readonly List<PortalGeniusGroup> _groups;
  private readonly string _portalUrl;
  private readonly bool _useLimitedExport;
  /// <summary>
  /// Row where data starts; the header sits one row above it. 7 leaves rows 1–5 for the banner and
  /// row 6 for headers. CreateAndSaveDocument adds 2 in limited mode, so headers move to row 8 and
  /// data to row 9, clearing the notice in row 6. It is not readonly because of that shift, and a
  /// second CreateAndSaveDocument call on the same instance in limited mode shifts it again
  /// (7→9→11).
  /// </summary>
  private int _startRowIndex = 7;
  /// <summary>
  /// Fill and border colours used only by AddTitleBarToSheet for the header row.
  /// </summary>
  private readonly Color _green = Color.FromArgb(129, 184, 68);
  private readonly Color _gray = Color.FromArgb(104, 106, 118);

  /// <summary>
  /// With useFullExport false, Take keeps at most the first 25 items, 5 users and 2 groups; shorter
  /// lists stay as they are (3 users stay 3). All three lists must be non-null, since Take or the
  /// later Count checks dereference them.
  /// </summary>
  public ExcelExporter(string fileName, List<PortalGeniusItem> items, List<PortalGeniusUser> users, List<PortalGeniusGroup> groups, string portalUrl, bool useFullExport)
  {
    _fileName = fileName;
    _items = useFullExport ? items : items.Take(25).ToList();
    _users = useFullExport ? users : users.Take(5).ToList();
    _groups = useFullExport ? groups : groups.Take(2).ToList();
    _portalUrl = portalUrl;
    _useLimitedExport = !useFullExport;
  }

  /// <summary>
  /// The ExcelEngine is disposed when this method returns, so the workbook and sheets are only
  /// usable inside it.
  /// </summary>
  public void CreateAndSaveDocument()
  {
    using ExcelEngine excelEngine = new();
    IApplication application = excelEngine.Excel;
    application.DefaultVersion = ExcelVersion.Excel2016;
    IWorkbook workbook = application.Workbooks.Create(1);
    IWorksheet worksheet = workbook.Worksheets[0];

    // Both pictures are anchored at row 2 in columns 1 and 4 (see AddImage). The files are opened
    // by relative path, so they resolve against the working directory; a missing file throws
    // before anything is saved.
    AddImage(worksheet, "ixlaNia.png", 1, 144, 30);
    AddImage(worksheet, "portalgenius.png", 4, 84, 45);
    // Rows 1–2 are merged across A:ZZ as the picture strip, and row 2 is made 45 high so the 30-
    // and 45-high pictures fit.
    worksheet.Range["A1"].RowHeight = 10;
    worksheet.Range["A1:ZZ2"].Merge();
    worksheet.Range["A2"].RowHeight = 45;
    worksheet.Range["A3"].Text = _portalUrl;
    worksheet.Range["A3:ZZ3"].Merge();
    worksheet.Range["A3"].CellStyle.Font.Bold = true;
    // Today's date without time is stored as a date value, not text.
    worksheet.Range["A4"].DateTime = System.DateTime.Now.Date;
    worksheet.Range["A4"].CellStyle.Font.Bold = true;
    worksheet.Range["A4"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;
    worksheet.Range["A4:ZZ4"].Merge();
    // Row 5 is a merged spacer between the banner and the header row.
    worksheet.Range["A5:ZZ5"].Merge();

    // In limited mode headers and data move two rows down, and row 6 gets a bold, centred notice
    // merged across A:M.
    if (_useLimitedExport)
    {
      _startRowIndex = _startRowIndex + 2;
      worksheet.Range["A6:M6"].Merge();
      worksheet.Range["A6"].Text = "because of the use of the trial-version of Portal Genius the export to Excel is limited";
      worksheet.Range["A6"].CellStyle.Font.Bold = true;
      worksheet.Range["A6"].CellStyle.Font.Size = 15;
      worksheet.Range["A6"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
      worksheet.Range["A6"].CellStyle.Font.Color = ExcelKnownColors.Grey_80_percent;
    }

    // The first non-empty list reuses worksheet 0, which holds the banner; every later one gets a
    // new sheet without the banner, whose header row still sits at _startRowIndex - 1. Example: no
    // items, 3 users, 2 groups puts users on sheet 0 and groups on a new sheet. If all lists are
    // empty, sheet 0 keeps its default name and holds only the banner.
    if (_items.Count > 0)
    {
      AddItemsToSheet(worksheet);
      // The count in the name is after trimming, so limited mode shows at most "items (25)".
      worksheet.Name = $"items ({_items.Count})";
      // Autofit runs after the rows are written so widths fit the final contents.
      worksheet.UsedRange.AutofitColumns();
    }
    if (_users.Count > 0)
    {
      var sheet = _items.Count == 0 ? worksheet : workbook.Worksheets.Create();
      sheet.Name = $"users ({_users.Count})";
      AddUsersToSheet(sheet);
      sheet.UsedRange.AutofitColumns();
    }
    if (_groups.Count > 0)
    {
      // Groups reuse sheet 0 only when both items and users are empty.
      var sheet = _items.Count == 0 && _users.Count == 0 ? worksheet : workbook.Worksheets.Create();
      sheet.Name = $"groups ({_groups.Count})";
      AddGroupsToSheet(sheet);
      sheet.UsedRange.AutofitColumns();
    }

    // Excel suggests opening the saved file read-only; this does not lock it.
    workbook.ReadOnlyRecommended = true;
    var stream = new MemoryStream { Position = 0 };
    // FileMode.Create overwrites an existing file; the stream is disposed when the method returns,
    // after SaveAs has written the workbook.
    using var file = new FileStream(_fileName, FileMode.Create);
    stream.CopyTo(file);
    workbook.SaveAs(file);
  }

  /// <summary>
  /// Writes the title bar and headers first, then one row per item from _startRowIndex; the column
  /// letters A–T must match AddItemColumnsToSheet.
  /// </summary>
  private void AddItemsToSheet(IWorksheet worksheet)
  {
    AddTitleBarToSheet(worksheet);
    AddItemColumnsToSheet(worksheet);

    int rowIndex = _startRowIndex;
    foreach (PortalGeniusItem item in _items)
    {
      if (_useLimitedExport && rowIndex > 5)
        return;

      // Relationships use green rather than red when set.
      ChangeColumn(worksheet.Range[$"A{rowIndex}"], item.HasDependenciesOrReferences, false);
      worksheet.Range[$"B{rowIndex}"].Text = item.Status.ToString();
      // A broken service URL gives an orange cell; "#FFA500" also sets the exact font RGB over the
      // palette orange.
      ChangeColumn(worksheet.Range[$"C{rowIndex}"], item.ServiceUrlBroken, Syncfusion.Drawing.Color.Orange, ExcelKnownColors.Orange, true, "#FFA500");
      ChangeColumn(worksheet.Range[$"D{rowIndex}"], item.ContainsDeprecatedBaseMap, true);
      ChangeColumn(worksheet.Range[$"E{rowIndex}"], item.HasNoOperationalLayers, Syncfusion.Drawing.Color.Orange, ExcelKnownColors.Orange, true, "#FFA500");
      // Number of groups the item is shared in; zero is written but shown in white.
      ChangeNumber(worksheet.Range[$"F{rowIndex}"], item.SharedInGroups.Count);
      ChangeColumn(worksheet.Range[$"G{rowIndex}"], item.IsExternalItem, Syncfusion.Drawing.Color.Yellow, ExcelKnownColors.Yellow, true, "");
      worksheet.Range[$"G{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
      ChangeColumn(worksheet.Range[$"H{rowIndex}"], item.IsFeatured, Syncfusion.Drawing.Color.Yellow, ExcelKnownColors.Yellow, true, "");
      worksheet.Range[$"H{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
      ChangeColumn(worksheet.Range[$"I{rowIndex}"], item.IsView, Syncfusion.Drawing.Color.Yellow, ExcelKnownColors.Yellow, true, "");
      worksheet.Range[$"I{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
      worksheet.Range[$"J{rowIndex}"].Text = item.Title;
      worksheet.Range[$"K{rowIndex}"].Text = item.Type.ToString();
      // Owner must be non-null; Folder and ServiceUrl may be null and then set the cell text from
      // null.
      worksheet.Range[$"L{rowIndex}"].Text = item.Owner.Username;
      worksheet.Range[$"M{rowIndex}"].Text = item.Folder?.Title;
      worksheet.Range[$"N{rowIndex}"].Text = item.Access.ToString();
      worksheet.Range[$"O{rowIndex}"].Text = item.Id;
      // Dates are stored as DateTime values so Excel can sort and format them.
      worksheet.Range[$"P{rowIndex}"].DateTime = item.Created;
      worksheet.Range[$"Q{rowIndex}"].DateTime = item.Modified;
      worksheet.Range[$"R{rowIndex}"].Text = item.ServiceUrl?.ToString();
      // The view count is written as text, not as a number.
      worksheet.Range[$"S{rowIndex}"].Text = item.NumberOfViews.ToString();
      worksheet.Range[$"T{rowIndex}"].Text = item.CategoriesComplete;

      rowIndex++;
    }
  }

  /// <summary>
  /// Common case: a set flag is filled red, or green when useRedColor is false.
  /// </summary>
  private void ChangeColumn(IRange range, bool valueToCheck, bool useRedColor = true)
  {
    ChangeColumn(range, valueToCheck, Color.Red, ExcelKnownColors.Red, useRedColor);
  }

  /// <summary>
  /// Writes the flag as 0 or 1 and colours the cell. Unset: 0 with a white font, and no fill or
  /// border. Set: 1, filled with colorInsteadOfRed (green if useRedColor is false), font
  /// textColorInsteadOfRed (or green), and a thin light-grey border. Font and fill share a colour,
  /// so the digit blends in but stays available for sorting and filtering.
  /// </summary>
  private void ChangeColumn(IRange range, bool valueToCheck, Color colorInsteadOfRed, ExcelKnownColors textColorInsteadOfRed, bool useRedColor = true, string htmlColor = "")
  {
    range.Number = 0;
    ExcelKnownColors textColor = ExcelKnownColors.White;
    if (valueToCheck)
    {
      range.Number = 1;
      range.CellStyle.Color = useRedColor ? colorInsteadOfRed : Syncfusion.Drawing.Color.Green;
      textColor = useRedColor ? textColorInsteadOfRed : ExcelKnownColors.Green;
      range.BorderAround(ExcelLineStyle.Thin, ExcelKnownColors.Grey_25_percent);
    }
    range.CellStyle.Font.Color = textColor;
    // Only when htmlColor is non-empty and the flag is set is the font given that exact RGB,
    // overriding the palette colour chosen above; an empty string leaves the palette colour.
    if (!string.IsNullOrEmpty(htmlColor) & valueToCheck)
    {
      range.CellStyle.Font.RGBColor = Syncfusion.Drawing.ColorTranslator.FromHtml(htmlColor);
    }
  }

  /// <summary>
  /// Writes the count as a number; 0 gets a white font, positive counts black (e.g. 3 folders shows
  /// "3", 0 folders looks blank).
  /// </summary>
  private void ChangeNumber(IRange range, int valueToCheck)
  {
    range.Number = valueToCheck;
    range.CellStyle.Font.Color = valueToCheck > 0 ? ExcelKnownColors.Black : ExcelKnownColors.White;
  }

  /// <summary>
  /// Labels go in the title bar row, one above the data; letters must stay in step with
  /// AddItemsToSheet.
  /// </summary>
  private void AddItemColumnsToSheet(IWorksheet worksheet)
  {
    int rowIndex = _startRowIndex - 1;

    worksheet.Range[$"A{rowIndex}"].Text = "relationships";
    worksheet.Range[$"B{rowIndex}"].Text = "status";
    worksheet.Range[$"C{rowIndex}"].Text = "url status";
    worksheet.Range[$"D{rowIndex}"].Text = "out of support basemap";
    worksheet.Range[$"E{rowIndex}"].Text = "no operational layers";
    worksheet.Range[$"F{rowIndex}"].Text = "groups";
    worksheet.Range[$"G{rowIndex}"].Text = "external";
    worksheet.Range[$"H{rowIndex}"].Text = "featured";
    worksheet.Range[$"I{rowIndex}"].Text = "view";
    worksheet.Range[$"J{rowIndex}"].Text = "title";
    worksheet.Range[$"K{rowIndex}"].Text = "type";
    worksheet.Range[$"L{rowIndex}"].Text = "owner";
    worksheet.Range[$"M{rowIndex}"].Text = "folder";
    worksheet.Range[$"N{rowIndex}"].Text = "access";
    worksheet.Range[$"O{rowIndex}"].Text = "itemid";
    worksheet.Range[$"P{rowIndex}"].Text = "created";
    worksheet.Range[$"Q{rowIndex}"].Text = "modified";
    worksheet.Range[$"R{rowIndex}"].Text = "service url";
    worksheet.Range[$"S{rowIndex}"].Text = "number of views";
    worksheet.Range[$"T{rowIndex}"].Text = "categories";
  }

  /// <summary>
  /// Styles the full header row A:ZZ with fill, thick grey borders around and inside, and bold
  /// white centred text. It reads the current _startRowIndex, so it must run after the limited-mode
  /// shift in CreateAndSaveDocument.
  /// </summary>
  private void AddTitleBarToSheet(IWorksheet worksheet)
  {
    worksheet.Range[$"A{_startRowIndex - 1}:ZZ{_startRowIndex - 1}"].CellStyle.Color = _green;
    worksheet.Range[$"A{_startRowIndex - 1}:ZZ{_startRowIndex - 1}"].BorderAround(ExcelLineStyle.Thick, _gray);
    worksheet.Range[$"A{_startRowIndex - 1}:ZZ{_startRowIndex - 1}"].BorderInside(ExcelLineStyle.Thick, _gray);

    worksheet.Range[$"A{_startRowIndex - 1}:ZZ{_startRowIndex - 1}"].CellStyle.Font.Bold = true;
    worksheet.Range[$"A{_startRowIndex - 1}:ZZ{_startRowIndex - 1}"].CellStyle.Font.Color = ExcelKnownColors.White;
    worksheet.Range[$"A{_startRowIndex - 1}:ZZ{_startRowIndex - 1}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
  }

  /// <summary>
  /// Users use columns A–Q: flags in A–D, centred counts in E–I, then text and dates; letters must
  /// match AddUserColumnsToSheet.
  /// </summary>
  private void AddUsersToSheet(IWorksheet worksheet)
  {
    AddTitleBarToSheet(worksheet);
    AddUserColumnsToSheet(worksheet);

    int rowIndex = _startRowIndex;
    foreach (PortalGeniusUser user in _users)
    {
      if (_useLimitedExport && rowIndex > 5)
        return;

      // Orange without htmlColor, so this font keeps the palette orange, unlike column C which
      // gets the exact RGB.
      ChangeColumn(worksheet.Range[$"A{rowIndex}"], user.HasItemsWithBrokenUrl, Syncfusion.Drawing.Color.Orange, ExcelKnownColors.Orange, true, "");
      ChangeColumn(worksheet.Range[$"B{rowIndex}"], user.HasItemsWithDeprecatedBasemaps, true);
      ChangeColumn(worksheet.Range[$"C{rowIndex}"], user.HasItemsWithNoOperationalLayers, Syncfusion.Drawing.Color.Orange, ExcelKnownColors.Orange, true, "#FFA500");
      // External users are marked green rather than red.
      ChangeColumn(worksheet.Range[$"D{rowIndex}"], user.IsExternalUser, false);

      // Level is shown like a count, so level 0 appears blank in white.
      ChangeNumber(worksheet.Range[$"E{rowIndex}"], user.Level);
      worksheet.Range[$"E{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      ChangeNumber(worksheet.Range[$"F{rowIndex}"], user.Folders.Count);
      worksheet.Range[$"F{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      ChangeNumber(worksheet.Range[$"G{rowIndex}"], user.GroupsMembership.Count);
      worksheet.Range[$"G{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      ChangeNumber(worksheet.Range[$"H{rowIndex}"], user.GroupsAdmin.Count);
      worksheet.Range[$"H{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      ChangeNumber(worksheet.Range[$"I{rowIndex}"], user.Items.Count);
      worksheet.Range[$"I{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      worksheet.Range[$"J{rowIndex}"].Text = user.Username;
      worksheet.Range[$"K{rowIndex}"].Text = user.Name;
      worksheet.Range[$"L{rowIndex}"].Text = user.Role;
      worksheet.Range[$"M{rowIndex}"].Text = user.LicenseType;
      worksheet.Range[$"N{rowIndex}"].DateTime = user.LastLogin;
      worksheet.Range[$"O{rowIndex}"].DateTime = user.Created;
      worksheet.Range[$"P{rowIndex}"].DateTime = user.Modified;
      worksheet.Range[$"Q{rowIndex}"].Text = user.EmailAddress;

      rowIndex++;
    }
  }

  private void AddUserColumnsToSheet(IWorksheet worksheet)
  {
    int rowIndex = _startRowIndex - 1;

    worksheet.Range[$"A{rowIndex}"].Text = "url status";
    worksheet.Range[$"B{rowIndex}"].Text = "out of support basemap";
    worksheet.Range[$"C{rowIndex}"].Text = "no operational layers";
    worksheet.Range[$"D{rowIndex}"].Text = "external";
    worksheet.Range[$"E{rowIndex}"].Text = "level";
    worksheet.Range[$"F{rowIndex}"].Text = "folders";
    worksheet.Range[$"G{rowIndex}"].Text = "groups";
    worksheet.Range[$"H{rowIndex}"].Text = "groups admin";
    worksheet.Range[$"I{rowIndex}"].Text = "content";
    worksheet.Range[$"J{rowIndex}"].Text = "username";
    worksheet.Range[$"K{rowIndex}"].Text = "name";
    worksheet.Range[$"L{rowIndex}"].Text = "role";
    worksheet.Range[$"M{rowIndex}"].Text = "license type";
    worksheet.Range[$"N{rowIndex}"].Text = "last login";
    worksheet.Range[$"O{rowIndex}"].Text = "created";
    worksheet.Range[$"P{rowIndex}"].Text = "modified";
    worksheet.Range[$"Q{rowIndex}"].Text = "email";
  }

  private void AddGroupsToSheet(IWorksheet worksheet)
  {
    AddTitleBarToSheet(worksheet);
    AddGroupColumnsToSheet(worksheet);

    int rowIndex = _startRowIndex;
    foreach (PortalGeniusGroup group in _groups)
    {
      if (_useLimitedExport && rowIndex > 5)
        return;

      ChangeColumn(worksheet.Range[$"A{rowIndex}"], group.ContainsItemsWithBrokenUrl, true);
      ChangeColumn(worksheet.Range[$"B{rowIndex}"], group.ContainsItemsWithDeprecatedBasemaps, true);
      ChangeColumn(worksheet.Range[$"C{rowIndex}"], group.ContainsItemsWithNoOperationalLayers, Syncfusion.Drawing.Color.Orange, ExcelKnownColors.Orange, true, "#FFA500");
      ChangeColumn(worksheet.Range[$"D{rowIndex}"], group.HasNoMembers, true);
      ChangeColumn(worksheet.Range[$"E{rowIndex}"], group.HasNoContent, true);
      ChangeColumn(worksheet.Range[$"F{rowIndex}"], group.HasDependenciesOrReferences, false);
      ChangeColumn(worksheet.Range[$"G{rowIndex}"], group.HasExternalItems, false);
      ChangeColumn(worksheet.Range[$"H{rowIndex}"], group.HasExternalUsers, false);
      ChangeColumn(worksheet.Range[$"I{rowIndex}"], group.IsFeatured, false);

      ChangeNumber(worksheet.Range[$"J{rowIndex}"], group.Members.Count);
      worksheet.Range[$"J{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      ChangeNumber(worksheet.Range[$"K{rowIndex}"], group.Managers.Count);
      worksheet.Range[$"K{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      ChangeNumber(worksheet.Range[$"L{rowIndex}"], group.Items.Count);
      worksheet.Range[$"L{rowIndex}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;

      worksheet.Range[$"M{rowIndex}"].Text = group.Title;
      // Owner must be non-null for the username lookup.
      worksheet.Range[$"N{rowIndex}"].Text = group.Owner.Username;
      worksheet.Range[$"O{rowIndex}"].Text = group.Access.ToString();
      worksheet.Range[$"P{rowIndex}"].Text = group.Id;
      worksheet.Range[$"Q{rowIndex}"].DateTime = group.Created;
      worksheet.Range[$"R{rowIndex}"].DateTime = group.Modified;

      rowIndex++;
    }
  }

  private void AddGroupColumnsToSheet(IWorksheet worksheet)
  {
    int rowIndex = _startRowIndex - 1;

    worksheet.Range[$"A{rowIndex}"].Text = "url status";
    worksheet.Range[$"B{rowIndex}"].Text = "out of support basemap";
    worksheet.Range[$"C{rowIndex}"].Text = "no operational layers";
    worksheet.Range[$"D{rowIndex}"].Text = "no users";
    worksheet.Range[$"E{rowIndex}"].Text = "no content";
    worksheet.Range[$"F{rowIndex}"].Text = "relations";
    worksheet.Range[$"G{rowIndex}"].Text = "external items";
    worksheet.Range[$"H{rowIndex}"].Text = "external users";
    worksheet.Range[$"I{rowIndex}"].Text = "featured";
    worksheet.Range[$"J{rowIndex}"].Text = "users";
    worksheet.Range[$"K{rowIndex}"].Text = "administrators";
    worksheet.Range[$"L{rowIndex}"].Text = "content";
    worksheet.Range[$"M{rowIndex}"].Text = "title";
    worksheet.Range[$"N{rowIndex}"].Text = "owner";
    worksheet.Range[$"O{rowIndex}"].Text = "access";
    worksheet.Range[$"P{rowIndex}"].Text = "groupid";
    worksheet.Range[$"Q{rowIndex}"].Text = "created";
    worksheet.Range[$"R{rowIndex}"].Text = "modified";
  }

  /// <summary>
  /// Opens the image read-only, places it at row 2 in the given column, then sets its height and
  /// width; the file stream is disposed when the method returns.
  /// </summary>
  private void AddImage(IWorksheet worksheet, string image, int column, int width, int height)
  {
    using FileStream streamImage = new(image, FileMode.Open, FileAccess.Read);
    IPictureShape picture = worksheet.Pictures.AddPicture(2, column, streamImage);
    picture.Height = height;
    picture.Width = width;
  }
}
