/*
 * View model for one legend entry, holding the text, icon, brushes and layout values a template
 * binds to. The icon is set indirectly through the write-only IconName, which parses a name within
 * the current IconFamily and stores the resulting pack kind in Icon. Most properties raise change
 * notification through MvvmCross SetProperty; IconFamily, Dimension, IconDimension and Opacity are
 * plain auto-properties and do not.
 */
using System.Windows;
using System.Windows.Media;
using MvvmCross.ViewModels;
using MahApps.Metro.IconPacks;

using gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.ViewModels
{
    class IconLegendItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Defaults: Dimension 20, IconDimension 25, Opacity 1, and a black border of thickness 1
        /// with a left margin of 5. Text is white with margins of 3 on the left and 15 on the
        /// right, and ShowIcon starts as true.
        /// </summary>
        public IconLegendItemViewModel()
        {
            Dimension = 20;
            IconDimension = 25;
            Opacity = 1;

            LegendBorderColor = Brushes.Black;
            LegendItemTextColor = Brushes.White;
            ShowIcon = true;
            BorderWidth = new Thickness(1);
            BorderMargin = new Thickness(5, 0, 0, 0);
            LegendTextMargin = new Thickness(3, 0, 15, 0);
        }

        private string _legendText;
        public string LegendText
        {
            get => _legendText;
            set => SetProperty(ref _legendText, value);
        }

        /// <summary>
        /// The setter reads IconFamily when it is called, so IconFamily must be assigned first;
        /// setting IconFamily afterwards does not reparse. Unknown or any unlisted family leaves
        /// Icon unchanged. Example: with IconFamily.Octicons, "Globe" sets Icon to EnumHelper's
        /// result for PackIconOcticonsKind.
        /// </summary>
        public string IconName
		{
            set
            {
                switch (IconFamily)
                {
                    case IconFamily.Material:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconMaterialKind>(value);
                        break;

                    case IconFamily.Unicons:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconUniconsKind>(value);
                        break;

                    case IconFamily.IconBoxIcons:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconBoxIconsKind>(value);
                        break;

                    case IconFamily.MaterialLight:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconMaterialLightKind>(value);
                        break;

                    case IconFamily.Modern:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconModernKind>(value);
                        break;

                    case IconFamily.Octicons:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconOcticonsKind>(value);
                        break;

                    case IconFamily.FontAwesome:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconFontAwesomeKind>(value);
                        break;

                    case IconFamily.IconPicolIcons:
                        Icon = EnumHelper.ParseTextToEnumValue<PackIconPicolIconsKind>(value);
                        break;
                }
            }
		}

        private Brush _legendItemTextColor;
        public Brush LegendItemTextColor
        {
            get => _legendItemTextColor;
            set => SetProperty(ref _legendItemTextColor, value);
        }

        private Thickness _borderWidth ;
        public Thickness BorderWidth
        {
            get => _borderWidth;
            set => SetProperty(ref _borderWidth, value);
        }

        private Thickness _legendTextMargin;
        public Thickness LegendTextMargin
        {
            get => _legendTextMargin;
            set => SetProperty(ref _legendTextMargin, value);
        }

        private Thickness _borderMargin;
        public Thickness BorderMargin
        {
            get => _borderMargin;
            set => SetProperty(ref _borderMargin, value);
        }

        /// <summary>
        /// Typed as object so it can carry a kind from any icon pack; which enum type it holds
        /// depends on IconFamily.
        /// </summary>
        private object _icon;
		public object Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        private Brush _color;
        public Brush Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }
        /// <summary>
        /// No change notification, so a change made after binding is not pushed to the view;
        /// IconName relies on this being set beforehand.
        /// </summary>
        public IconFamily IconFamily { get; set; }

        public double Dimension { get; set; }
        public double IconDimension { get; set; }

        /// <summary>
        /// Only code in the same assembly can change Opacity, and the constructor sets it to 1.
        /// </summary>
        public double Opacity { get; internal set; }

        private Brush _legendBorderColor;
        public Brush LegendBorderColor
        {
            get => _legendBorderColor;
            set => SetProperty(ref _legendBorderColor, value);
        }

        private bool _showIcon;
        public bool ShowIcon
        {
            get => _showIcon;
            set => SetProperty(ref _showIcon, value);
        }
    }
}
