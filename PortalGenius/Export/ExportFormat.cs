namespace gardaNix.PortalGenius.Export;

public enum ExportFormat
{
  /// <summary>
  /// Unknown is 0, the default value of an unset field. The numbers are explicit, so values stay
  /// stable if members are reordered.
  /// </summary>
  Unknown = 0,
  Word = 1,
  Excel = 2,
  // ReSharper disable once InconsistentNaming
  PDF = 3,
  Csv = 4
}
