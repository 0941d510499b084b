// Stand-in for MahApps.Metro.IconPacks (no registry serves it): only the icon kind enums the desktop program names,
// each with None (the packs' first member) and the members the code uses.
namespace MahApps.Metro.IconPacks
{
    public enum PackIconBootstrapIconsKind
    {
        None,
        Check,
        CheckCircleFill,
        CheckLg,
        SlashCircleFill,
        X,
        XLg
    }

    public enum PackIconBoxIconsKind
    {
        None,
        RegularUserPlus
    }

    public enum PackIconFileIconsKind
    {
        None
    }

    public enum PackIconFontAwesomeKind
    {
        None,
        StarRegular
    }

    public enum PackIconJamIconsKind
    {
        None
    }

    public enum PackIconMaterialKind
    {
        None,
        TableEye
    }

    public enum PackIconMaterialLightKind
    {
        None,
        Account
    }

    public enum PackIconModernKind
    {
        None,
        Map
    }

    public enum PackIconOcticonsKind
    {
        None,
        Globe
    }

    public enum PackIconPicolIconsKind
    {
        None
    }

    public enum PackIconUniconsKind
    {
        None,
        LinkAlt,
        LayerGroupSlash,
        LinkBroken,
        Plus,
        PostStamp
    }

    public enum PackIconVaadinIconsKind
    {
        None,
        Abacus
    }
}
