/*
 * Holds six attached properties, each storing an icon kind from a different MahApps icon pack, so
 * a button or any other element can carry its icon choice in XAML for a style or template to read.
 * The class is not a DependencyObject itself; it only owns the registrations. Each property has a
 * static Get and Set pair that reads or writes the value on the element passed in.
 */
using System.Windows;
using MahApps.Metro.IconPacks;

namespace gardaNix.PortalGenius.Desktop.Controls
{
    public class IconButton
    {
        /// <summary>
        /// The default here is a number cast into the enum rather than a named member; the
        /// Material, FileIcons and Unicons defaults below are given the same way.
        /// </summary>
        public static readonly DependencyProperty JamIconsIconProperty = DependencyProperty.RegisterAttached(
            "JamIconsIcon", typeof(PackIconJamIconsKind), typeof(IconButton),
            new UIPropertyMetadata((PackIconJamIconsKind)4));

        /// <summary>
        /// The MaterialLight and Vaadin defaults are named members, Account and Abacus, so an
        /// element that never sets them still holds a defined member.
        /// </summary>
        public static readonly DependencyProperty MaterialLightIconProperty = DependencyProperty.RegisterAttached(
            "MaterialLightIcon", typeof(PackIconMaterialLightKind), typeof(IconButton),
            new UIPropertyMetadata(PackIconMaterialLightKind.Account));

        public static readonly DependencyProperty VaadinIconProperty = DependencyProperty.RegisterAttached(
            "VaadinIcon", typeof(PackIconVaadinIconsKind), typeof(IconButton),
            new UIPropertyMetadata(PackIconVaadinIconsKind.Abacus));

        public static readonly DependencyProperty MaterialIconProperty = DependencyProperty.RegisterAttached(
            "MaterialIcon", typeof(PackIconMaterialKind), typeof(IconButton),
            new UIPropertyMetadata((PackIconMaterialKind)4));

        public static readonly DependencyProperty FileIconsIconProperty = DependencyProperty.RegisterAttached(
            "FileIconsIcon", typeof(PackIconFileIconsKind), typeof(IconButton),
            new UIPropertyMetadata((PackIconFileIconsKind)58));

        public static readonly DependencyProperty UniconsIconProperty = DependencyProperty.RegisterAttached(
            "UniconsIcon", typeof(PackIconUniconsKind), typeof(IconButton),
            new UIPropertyMetadata((PackIconUniconsKind)12));

        /// <summary>
        /// XAML finds an attached property through the Get and Set naming pattern, so renaming
        /// either method or the registered name breaks markup that sets UniconsIcon.
        /// </summary>
        public static PackIconUniconsKind GetUniconsIcon(DependencyObject obj)
        {
            return (PackIconUniconsKind)obj.GetValue(UniconsIconProperty);
        }

        /// <summary>
        /// The value is stored on the element passed in, not on IconButton; a null element makes
        /// the call throw.
        /// </summary>
        public static void SetUniconsIcon(DependencyObject obj, PackIconUniconsKind value)
        {
            obj.SetValue(UniconsIconProperty, value);
        }

        public static PackIconJamIconsKind GetJamIconsIcon(DependencyObject obj)
        {
            return (PackIconJamIconsKind)obj.GetValue(JamIconsIconProperty);
        }

        public static void SetJamIconsIcon(DependencyObject obj, PackIconJamIconsKind value)
        {
            obj.SetValue(JamIconsIconProperty, value);
        }

        public static PackIconMaterialLightKind GetMaterialLightIcon(DependencyObject obj)
        {
            return (PackIconMaterialLightKind)obj.GetValue(MaterialLightIconProperty);
        }

        public static void SetMaterialLightIcon(DependencyObject obj, PackIconMaterialLightKind value)
        {
            obj.SetValue(MaterialLightIconProperty, value);
        }

        public static PackIconVaadinIconsKind GetVaadinIcon(DependencyObject obj)
        {
            return (PackIconVaadinIconsKind)obj.GetValue(VaadinIconProperty);
        }

        public static void SetVaadinIcon(DependencyObject obj, PackIconVaadinIconsKind value)
        {
            obj.SetValue(VaadinIconProperty, value);
        }

        public static PackIconMaterialKind GetMaterialIcon(DependencyObject obj)
        {
            return (PackIconMaterialKind)obj.GetValue(MaterialIconProperty);
        }

        public static void SetMaterialIcon(DependencyObject obj, PackIconMaterialKind value)
        {
            obj.SetValue(MaterialIconProperty, value);
        }

        public static PackIconFileIconsKind GetFileIconsIcon(DependencyObject obj)
        {
            return (PackIconFileIconsKind)obj.GetValue(FileIconsIconProperty);
        }

        public static void SetFileIconsIcon(DependencyObject obj, PackIconFileIconsKind value)
        {
            obj.SetValue(FileIconsIconProperty, value);
        }
    }
}
