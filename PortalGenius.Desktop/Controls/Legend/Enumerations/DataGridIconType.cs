/*
 * Enumerations shared by the legend converters and view models: what an icon means, which icon
 * pack family holds it, and a size scale.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations
{
    public enum DataGridIconType
    {
        /// <summary>
        /// Unknown is zero, so a default DataGridIconType lands in each shown converter's default
        /// branch.
        /// </summary>
        Unknown,
        BrokenDependenciesOrReferences,
        ServiceUrlBroken,
        HasDependenciesOrReferences,
        HasNoOperationalLayers,
        ContainsDeprecatedBaseMap,
        IsFeatured,
        IsView,
        IsExternalUser,
        IsExternalItem,
        IsSingleLayer,
        IsOriginalServiceItem
    }

    public enum IconFamily
    {
        Unknown,
        Material ,
        Unicons ,
        IconBoxIcons ,
        Modern ,
        MaterialLight ,
        Octicons ,
        FontAwesome ,
        IconPicolIcons 
    }

    public enum IconSize
    {
        Unknown,
        Small,
        Normal,
        Large
    }
}
