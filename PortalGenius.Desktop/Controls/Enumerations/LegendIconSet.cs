namespace gardaNix.PortalGenius.Desktop.Controls.Enumerations
{
    /// <summary>
    /// The icons an icon legend explains: those of one grid. None (the default) shows no set.
    /// </summary>
    public enum LegendIconSet
    {
        None,
        Items,
        Users,
        Groups,
        ServiceInformation
    }
}
